/*
 * Renders DataTables as fixed-width, pipe-separated text reports and serves one as a file
 * download, alongside a few RT01 filter helpers and page-wide fields. btnBalanceParkedAmount_Click
 * picks a bank code from the hdnIs* flags and loads the balance-parked data for the chosen month
 * and financial year. It writes that data into a per-year folder under UserFiles, then streams the
 * file back as an attachment. The WriteDataTable family lays out each row from the same column
 * positions and padding as the header, so every row lines up under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.Framework.FileUtility;
using Jalsano.TDS.BusinessObjects;
using Jalsano.Security;
using System.Configuration;
using Jalsano.Framework.Logger;
using System.IO;

public partial class Challan_ChallansPaymentIntegration : BasePage
{
    #region Events

    /// <summary>
    /// Precondition: the table needs at least 11 columns, since columns 0 to 10 are read by index
    /// in both the header and the rows. The balanceparkedAmount argument is not read in this
    /// method.
    /// </summary>
    public void WriteDataTableWithout26QCforTMB(DataTable sourceTable, TextWriter writer, bool includeHeaders,bool balanceparkedAmount)
    {
        if (includeHeaders)
        {
            // A border, header line and border are written only when includeHeaders is true.
            // Otherwise a blank line and one border separate this block from earlier output on the
            // same writer.
            writer.WriteLine("-".PadRight(205, '-'));
            writer.WriteLine(
              "|" + sourceTable.Columns[0].ToString().PadRight(10, ' ') + ("|" + sourceTable.Columns[1].ToString()).PadRight(13, ' ') + ("|" + sourceTable.Columns[2].ToString()).PadRight(51, ' ') +
              ("|" + sourceTable.Columns[3].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[4].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[5].ToString()).PadRight(16, ' ') +
              ("|" + sourceTable.Columns[6].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[7].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[8].ToString()).PadRight(16, ' ') +
              ("|" + sourceTable.Columns[9].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[10].ToString()).PadRight(16, ' ') + "|"
              );
            writer.WriteLine("-".PadRight(205, '-'));

        }
        else
        {
            writer.WriteLine("");
            writer.WriteLine("-".PadRight(205, '-'));
        }

        string[] lineValues = null;
        foreach (DataRow row in sourceTable.Rows)
        {
            // DBNull cells turn into empty strings here, so missing values print as blank padded
            // cells.
            lineValues =
                row.ItemArray.Select(o => o.ToString())
                .ToArray();

            // Text columns 0 to 2 are left-aligned and columns 3 to 10 are right-aligned in 15
            // characters; for example, 1250.00 gets 8 leading spaces. Values longer than their pad
            // are not cut, so they widen that row.
            writer.WriteLine(
              "|" + lineValues[0].PadRight(10, ' ') + ("|" + lineValues[1]).PadRight(13, ' ') + ("|" + lineValues[2]).PadRight(51,' ') + "|" +
              lineValues[3].PadLeft(15, ' ') + "|" + lineValues[4].PadLeft(15, ' ') + "|" + lineValues[5].PadLeft(15, ' ') + "|" + lineValues[6].PadLeft(15, ' ') + "|" +
              lineValues[7].PadLeft(15, ' ') + "|" + lineValues[8].PadLeft(15, ' ') + "|" + lineValues[9].PadLeft(15, ' ') + "|" + lineValues[10].PadLeft(15, ' ') + "|"
              );
        }

        writer.WriteLine("-".PadRight(205, '-'));
        // The writer is flushed but not closed; the caller owns it and disposes it.
        writer.Flush();
    }


    public void WriteDataTable(DataTable sourceTable, TextWriter writer, bool includeHeaders,bool balanceparkedAmount)
    {
        if (includeHeaders)
        {
            // If any of these four flags is "1", the wide layout is used, with ten columns and a
            // second 51-wide text column. The same test is repeated before the rows and before the
            // closing border, so all three parts agree.
            if (hdnIsAB.Value == "1" || hdnIsBOM.Value == "1" || hdnIsCB.Value == "1" || hdnIsUCO.Value == "1")
            {
                // The wide width is 11+17+51+13+51+5×16+1 = 224, matching both the header and each
                // row.
                writer.WriteLine("-".PadRight(224, '-'));
                writer.WriteLine(
                        "|" + sourceTable.Columns[0].ToString().PadRight(10, ' ') + ("|" + sourceTable.Columns[1].ToString()).PadRight(17, ' ') + ("|" + sourceTable.Columns[2].ToString()).PadRight(51, ' ') +
                         ("|" + sourceTable.Columns[3].ToString()).PadRight(13, ' ') + ("|" + sourceTable.Columns[4].ToString()).PadRight(51, ' ') + ("|" + sourceTable.Columns[5].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[6].ToString()).PadRight(16, ' ') +
                         ("|" + sourceTable.Columns[7].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[8].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[9].ToString()).PadRight(16, ' ') + "|"
                        );
                writer.WriteLine("-".PadRight(224, '-'));
            }
            else
            {
                // The narrow width is 11+13+51+5×16+1 = 156 for eight columns.
                writer.WriteLine("-".PadRight(156, '-'));
                writer.WriteLine(
                  "|" + sourceTable.Columns[0].ToString().PadRight(10, ' ') + ("|" + sourceTable.Columns[1].ToString()).PadRight(13, ' ') + ("|" + sourceTable.Columns[2].ToString()).PadRight(51, ' ') +
                  ("|" + sourceTable.Columns[3].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[4].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[5].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[6].ToString()).PadRight(16, ' ') +
                  ("|" + sourceTable.Columns[7].ToString()).PadRight(16, ' ') + "|"
                  );
                writer.WriteLine("-".PadRight(156, '-'));
            }
        }
        else
        {
            // With no header, this border takes the width of the rows' layout.
            writer.WriteLine("");
            writer.WriteLine("-".PadRight(hdnIsAB.Value == "1" || hdnIsBOM.Value == "1" || hdnIsCB.Value == "1" || hdnIsUCO.Value == "1" ? 224 : 156, '-'));
        }

        string[] lineValues = null;
        foreach (DataRow row in sourceTable.Rows)
        {
            lineValues =
                row.ItemArray.Select(o => o.ToString())
                .ToArray();
            if (hdnIsAB.Value == "1" || hdnIsBOM.Value == "1" || hdnIsCB.Value == "1" || hdnIsUCO.Value == "1")
            {
                writer.WriteLine(
                    "|" + lineValues[0].PadRight(10, ' ') + ("|" + lineValues[1]).PadRight(17, ' ') + ("|" + lineValues[2]).PadRight(51, ' ') +
                      ("|" + lineValues[3]).PadRight(13, ' ') + ("|" + lineValues[4]).PadRight(51, ' ') + "|" + lineValues[5].PadLeft(15, ' ') + "|" + lineValues[6].PadLeft(15, ' ') + "|" +
                      lineValues[7].PadLeft(15, ' ') + "|" + lineValues[8].PadLeft(15, ' ') + "|" + lineValues[9].PadLeft(15, ' ') + "|"
                      );
            }
            else
            {
                writer.WriteLine(
                        "|" + lineValues[0].PadRight(10, ' ') + ("|" + lineValues[1]).PadRight(13, ' ') + ("|" + lineValues[2]).PadRight(51, ' ') + "|" +
                      lineValues[3].PadLeft(15, ' ') + "|" + lineValues[4].PadLeft(15, ' ') + "|" + lineValues[5].PadLeft(15, ' ') + "|" + lineValues[6].PadLeft(15, ' ') + "|" +
                      lineValues[7].PadLeft(15, ' ') + "|"
                      );
            }
        }

        if (hdnIsAB.Value == "1" || hdnIsBOM.Value == "1" || hdnIsCB.Value == "1" || hdnIsUCO.Value == "1")
        {
             writer.WriteLine("-".PadRight(224, '-'));
        }
        else
        {
            writer.WriteLine("-".PadRight(156, '-'));
        }
        
        writer.Flush();
    }

    private void WriteToLogFile(string status)
    {

        // Opens the log in append mode, so each call adds one timestamped line to
        // UserFiles\ChallanPaymentLog.txt under the site root.
        StreamWriter sw = new StreamWriter(this.Server.MapPath("~") + @"\UserFiles\ChallanPaymentLog.txt", true);
        sw.WriteLine(DateTime.Now.ToString() + " : " + status);
        if (sw != null)
        {
            sw.Close();
            sw.Dispose();
        }
    }
    #region Button Events
    protected void btnBalanceParkedAmount_Click(object sender, EventArgs e)
    {
        // Only the exact setting "1" turns this on; a missing key or any other value leaves it
        // false.
        bool isEnableTan = ConfigurationManager.AppSettings["EnableTan"] != null && ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false;
        string BasePath = this.Server.MapPath("~");
        string tmpvalue = SessionHelper.Current.FinYear;
        // Builds the folder label from the session year, for example 1234 becomes "1234-35":
        // Substring(2) keeps the last two digits of the next year.
        string fivalue = tmpvalue + "-" + (Convert.ToInt32(tmpvalue) + 1).ToString().Substring(2);


        // The first flag found set in this chain decides the code, so if both hdnIsUCO and hdnIsCB
        // are "1" the result is 3. hdnIsUBI gives 1 or 9 depending on EnableTan. If no flag is
        // set, the code is 2.
        DataTable dt = new ChallanFacade().GetBalanceParkedAmount(Common.ConvertToInt(ddlMonth.SelectedValue), Convert.ToInt32(tmpvalue),
                    (hdnIsUBI.Value == "1" && isEnableTan == false) ? 1 : hdnIsUCO.Value == "1" ? 3 : hdnIsSBP.Value == "1" ? 4 : hdnIsCB.Value == "1" ? 5 :
                    (hdnIsKB.Value == "1") ? 6 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : (hdnIsUBI.Value == "1" && isEnableTan == true) ? 9 :
                    hdnIsUB.Value == "1" ? 10 : hdnIsSynd.Value == "1" ? 11 : hdnIsOBC.Value == "1" ? 12 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15 :
                    hdnIsTMB.Value == "1" ? 16 : hdnIsBOM.Value == "1" ? 17 : 2);
        // Each folder level, UserFiles, then the year label, then "1", goes to CreateFolder before
        // the next level is added to the path.
        string FilePath = BasePath + @"\UserFiles";
        CreateFolder(FilePath);
        FilePath = FilePath + @"\" + fivalue;
        CreateFolder(FilePath);
        FilePath = FilePath + "\\" + "1";
        CreateFolder(FilePath);
        // The using block disposes the writer, so the file is fully written and closed before
        // FileInfo checks it and TransmitFile sends it.
        using (StreamWriter writer = new StreamWriter(FilePath + @"\" + "BalanceParkedAmount" + @"" + ddlMonth.SelectedItem.Text + ".txt"))
        {
            WriteDataTableWithout26QC(dt, writer, true,true);
        }
        FileInfo file = new FileInfo(FilePath + @"\" + "BalanceParkedAmount" + @"" + ddlMonth.SelectedItem.Text + ".txt");
        string fname = "BalanceParkedAmount" + @"" + ddlMonth.SelectedItem.Text + ".txt";
        // Nothing is sent if the file is absent. Response.End stops the rest of the page's
        // processing once the file has been transmitted.
        if (file.Exists)
        {
            Response.ClearContent();
            Response.ContentType = "application/octet-stream";
            Response.AddHeader("Content-Disposition", "attachment; filename=" + fname);
            Response.TransmitFile(FilePath + @"\" + fname);
            Response.End();
        }

    }
    #endregion


 
    #endregion

    #region Variables
    string ZAOCode = string.Empty;
    SecureRandom r = new SecureRandom();
    string Key = "";

    #endregion
    #region Static Method
    /// <summary>
    /// Matches "94A" and every "195" entry. RT01CondiNatPayment below narrows "195" to entries
    /// whose EntryType is 4.
    /// </summary>
    private static bool RT01CondiNatPaymentFirst(RT01 item)
    {
        return item.NatureofPayment == "94A" || item.NatureofPayment == "195";
    }

    /// <summary>
    /// Key selector returning ChallanSerialNo; RT01select, RT01Slect1 and RT01select1 return the
    /// same field.
    /// </summary>
    private static string RT01Slect(RT01 item)
    {
        return item.ChallanSerialNo;
    }

    private static string RT01select(RT01 item)
    {
        return item.ChallanSerialNo;
    }

    private static bool RT01CondiNatPayment(RT01 item)
    {
        return item.NatureofPayment == "94A" || (item.NatureofPayment == "195" && item.EntryType == 4);
    }

    private static string RT01Slect1(RT01 item)
    {
        return item.ChallanSerialNo;
    }

    private static string RT01select1(RT01 item)
    {
        return item.ChallanSerialNo;
    }
    #endregion



    /// <summary>
    /// These fields are static, so one value is shared by every instance of this page in the
    /// application, not kept per request or per user.
    /// </summary>
    private static bool ABConcept = false;
    private static string StaffBranchCode = string.Empty;
    private static string OPBranchCode = string.Empty;
    private static string VendorBranchcode = string.Empty;
    private static bool Allowed26QC = false;

}
