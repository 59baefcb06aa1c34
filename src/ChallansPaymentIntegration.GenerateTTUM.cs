/*
 * Builds a daily posting file for the month chosen in ddlMonth and offers it for download. The
 * handler first stops if ChallanFacade reports the day blocked. It then creates a folder tree
 * under the site root for the financial year and branch, loads RT01 rows and totals them by major
 * head into two RT04 summaries. When rows exist, it loads TTUM rows and a month table, inner-joins
 * them on branch, form type and a month key, and writes one of several layouts chosen by the
 * hdnIs* hidden fields. Afterwards it shows a download link, calls SetOltasStatus, switches
 * controls, and copies the file into History when hdnIsUBI is "1".
 */
using System;
using System.Text;

#region Default - v3.5
using System.IO;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
#endregion

using System.Collections.Generic;
using System.Globalization;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.Framework;
using Jalsano.Framework.Utility.Licensing;
using Jalsano.Framework.Exception;
using Jalsano.Framework.Web.UI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Jalsano.TDS.BusinessObjects.Reports;

using System.Linq;
using System.Configuration;
public partial class Challan_ChallansPaymentIntegration : BasePage
{
    #region Events
    /// <summary>
    /// One request runs the whole job. Every layout writes to the single path held in Folder, so
    /// filename and Folder must be settled before any writer opens the file. Session values
    /// (branch, financial year) and ddlMonth feed every query, so they must be set before the
    /// click.
    /// </summary>
    protected void btnGenerateTTUM_Click(object sender, EventArgs e)
    {
        // The START and END lines, and the Before/After pairs around each facade call, let the
        // last log line show which step a failed request reached.
        WriteToLogFile("===  btnGenerateTTUM_Click START ===");
        WriteToLogFile("Before IsOltasBlocked()");
        try
        {
            // If the check itself throws, the catch below passes the error on and nothing is
            // generated.
            if (new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().IsOltasBlocked())
            {
                // The string is verbatim, so the backslash and the n reach ShowAlertMessage as two
                // characters, not as a newline. Returning here means no folder, file or status
                // change is made.
                BasePage.ShowAlertMessage(@"TTUM has been Generated already for the day.\nCannot Generate");
                return;
            }
        }
        catch (Exception)
        {
            throw;
        }
        WriteToLogFile("After IsOltasBlocked()");
        
        // Server.MapPath("~") is the physical application root, and all output goes below its
        // UserFiles folder.
        string Path = Server.MapPath("~");
        string strinfomsg = string.Empty;

        int BranchID = Convert.ToInt32(SessionHelper.Current.SelectedBranchID);

        int finyr = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // Builds the financial-year label from the session year. Example: finyr 2023 gives "2023"
        // + '-' + "2024".Substring(2), which is "2023-24".
        string FinYear = Common.ConvertToString(finyr) + '-' + Common.ConvertToString(finyr + 1).Substring(2);
        // MapPath("..") resolves one level above the current page's folder. The Templates folder
        // is used only by the hdnIsCB layout, which copies TTUM.xls from it.
        string m_templatesfolder = Server.MapPath("..") + "\\Templates";
        string Folder = "";
        string DownloadFolder = "";
        Folder = Path + "\\UserFiles";
        // Folders are created outer to inner: UserFiles, then the year folder, then History and
        // the branch's Oltas folder. Each parent is therefore in place before its child is asked
        // for.
        CreateFolder(Folder);

        Folder = Folder + "\\" + FinYear;
        CreateFolder(Folder);

        // Maps a generated file path to the path of its History copy. It is filled only in the
        // hdnIsUBI case and used at the very end, after every writer has been closed.
        Dictionary<string, string> downloadList = new Dictionary<string, string>();

        // History sits under the year folder and is shared by all branches, while generated files
        // go under the branch's own folder.
        DownloadFolder = Folder + "\\History";
        CreateFolder(DownloadFolder);

        // Example: with FinYear "2023-24" and BranchID 12 this gives
        // root\UserFiles\2023-24\12\Oltas. FilePath keeps this folder so a new file name can be
        // joined to it later.
        Folder = Folder + "\\" + BranchID + "\\Oltas";
        string FilePath = Folder;
        CreateFolder(Folder);
        // Example: on 5 March 2024 this gives "05032430.029". When RT01List is empty nothing is
        // written under this name. Otherwise filename and Folder are both reassigned before any
        // file is written.
        string filename = DateTime.Now.ToString("ddMMyy") + "30.029";
        Folder = Folder + "\\" + filename;
        // Takes the value from each RT01 in turn, so only the last row's number reaches the
        // BranchScroll fields.
        string ScrollNumber = "";

        WriteToLogFile("Before GetRT01Data()");
        WriteToLogFile("ABConcept = " + ABConcept);
        WriteToLogFile("StaffBranchCode = " + StaffBranchCode);
        WriteToLogFile("OPBranchCode = " + OPBranchCode);
        WriteToLogFile("VendorBranchcode = " + VendorBranchcode);
        WriteToLogFile("Month = " + ddlMonth.SelectedValue);
        // The bank code comes from the hidden fields in a fixed order: the first field equal to
        // "1" wins, and 2 is used when none is set. This chain checks fewer fields than the one
        // used for GetTTUMData, and tests hdnIsUCO last. With only hdnIsKB, hdnIsSynd, hdnIsOBC or
        // hdnIsSBP set, this call therefore receives 2.
        List<RT01> RT01List = new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().GetRT01Data(Common.ConvertToInt(this.ddlMonth.SelectedValue), true, false, hdnIsUBI.Value == "1" ? 1 : hdnIsCB.Value == "1" ? 5 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : hdnIsUB.Value == "1" ? 10 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15 : hdnIsTMB.Value == "1" ? 16 : hdnIsBOM.Value == "1" ? 17 : hdnIsUCO.Value =="1" ? 3 : 2, StaffBranchCode, OPBranchCode, ABConcept, VendorBranchcode);
        WriteToLogFile("After GetRT01Data(). RT01List.Count() = " + RT01List.Count());

        // Two summaries: RT04Company gathers rows whose major head is "0020", and RT04NonCompany
        // gathers all others. Fields shared by both are set in one chained assignment.
        RT04 RT04Company = new RT04();
        RT04 RT04NonCompany = new RT04();
        
        WriteToLogFile("After RT04Company and RT04NonCompany--1");
        RT04NonCompany.RecordType = RT04Company.RecordType = "04";
        // BankCode is "029" when hdnIsUBI is "1" and "026" for every other page.
        RT04NonCompany.BankCode = RT04Company.BankCode = hdnIsUBI.Value == "1" ? "029" : "026";
        RT04NonCompany.BranchCode = RT04Company.BranchCode = "0660";
        RT04Company.MajorHeadCode = "0020";
        RT04NonCompany.MajorHeadCode = "0021";
        RT04NonCompany.ErrorRefundCount = RT04Company.ErrorRefundCount = "0";
        RT04NonCompany.ErrorChallanCount = RT04Company.ErrorChallanCount = "0";
        RT04NonCompany.TotalRefundAmount = RT04Company.TotalRefundAmount = 0;
        RT04NonCompany.BranchCount = RT04Company.BranchCount = "0001";
        // Trans_Date is today's date as a ddMMyy string, the same pattern used in the file names.
        RT04NonCompany.Trans_Date = RT04Company.Trans_Date = DateTime.Now.ToString("ddMMyy");
        RT04NonCompany.Refund_Date = RT04Company.Refund_Date = "";
        WriteToLogFile("After RT04Company and RT04NonCompany--2");
        int ChallanCompany = 0;
        int ChallanNonCompany = 0;
        double TotalChallanCompany = 0;
        double TotalChallanNonCompany = 0;
        // Only a MajorHeadCode exactly equal to "0020" counts as company. Any other value, null
        // included, counts as non-company. Example: rows 0020/100, 0020/200 and 0021/50 give
        // ChallanCompany 2 with total 300, and ChallanNonCompany 1 with total 50. Totals are
        // doubles, so long sums can carry binary rounding.
        foreach (RT01 r in RT01List)
        {
            // Drops the first character of the file number, so "X1234" becomes "1234". An empty
            // RT1FileNumber makes Substring throw, because the length argument becomes -1.
            ScrollNumber = r.RT1FileNumber.Substring(1, r.RT1FileNumber.Length - 1);
            // Writes the page's ZAOCode onto each RT01 object in the returned list.
            r.ZAOCode = this.ZAOCode;
            if (r.MajorHeadCode == "0020")
            {
                ChallanCompany++;
                TotalChallanCompany += r.TotalAmountpaid;
            }
            else
            {
                ChallanNonCompany++;
                TotalChallanNonCompany += r.TotalAmountpaid;
            }
        }

        WriteToLogFile("Before RT01List.Count > 0");

        // With no RT01 rows, TTUM data is never fetched, no file is written, the status is left
        // unchanged and only the alert is shown.
        if (RT01List.Count > 0)
        {
            RT04Company.ChallanCount = ChallanCompany.ToString();
            RT04Company.TotalChallanAmount = TotalChallanCompany;

            RT04NonCompany.ChallanCount = ChallanNonCompany.ToString();
            RT04NonCompany.TotalChallanAmount = TotalChallanNonCompany;

            // Replaces the BranchCode "0660" and RecordType "04" set above with "0179" and "02".
            // Counts and totals are assigned again below with the same values.
            RT04NonCompany.BranchCode = RT04Company.BranchCode = "0179";
            RT04NonCompany.RecordType = RT04Company.RecordType = "02";

            RT04Company.ChallanCount = ChallanCompany.ToString();
            RT04Company.TotalChallanAmount = TotalChallanCompany;
            RT04Company.ZAOCode = this.ZAOCode;
            // The company scroll is "C" and the non-company scroll is "I", each followed by the
            // ScrollNumber of the last RT01 row.
            RT04Company.BranchScroll = "C" + ScrollNumber;

            RT04NonCompany.ChallanCount = ChallanNonCompany.ToString();
            RT04NonCompany.TotalChallanAmount = TotalChallanNonCompany;
            RT04NonCompany.ZAOCode = this.ZAOCode;
            RT04NonCompany.BranchScroll = "I" + ScrollNumber;

            

            // The first field that matches picks the name. hdnIsCB gives
            // "\FUNDTRANSFER_ddMMyy.xls" with a leading backslash, and hdnIsSynd gives
            // "GEFU_ddMMyy.VAL". All others get "TTUM_ddMMyy" with ".DAT" for hdnIsKB, hdnIsCorp,
            // hdnIsTMB or hdnIsBOM, ".txt" for hdnIsJK, and ".VAL" otherwise.
            filename = hdnIsCB.Value == "1" ? "\\FUNDTRANSFER_" + DateTime.Now.ToString("ddMMyy") + ".xls" : hdnIsSynd.Value == "1" ? "GEFU_" + DateTime.Now.ToString("ddMMyy") + ".VAL" : "TTUM_" + DateTime.Now.ToString("ddMMyy") + (hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1" ? ".DAT" : hdnIsJK.Value == "1" ? ".txt" : ".VAL");
            // For the FUNDTRANSFER name, the joined path holds two separators in a row, because
            // the name already starts with a backslash.
            Folder = FilePath + "\\" + filename;
            // Deleting first means the later File.Exists check is true only when this run has
            // written the file again.
            if (System.IO.File.Exists(Folder))
            {
                System.IO.File.Delete(Folder);
            }

            WriteToLogFile("Before GetTTUMData()");
            // Same first-match rule over a longer list of fields: hdnIsUBI 1, hdnIsUCO 3, hdnIsSBP
            // 4, hdnIsCB 5, hdnIsKB 6, hdnIsCBI 7, hdnIsAB 8, hdnIsUB 10, hdnIsSynd 11, hdnIsOBC
            // 12, hdnIsCorp 14, hdnIsJK 15, hdnIsTMB 16, hdnIsBOM 17, and 2 when none is set.
            List<TTUM> TTUMList = new ChallanFacade().GetTTUMData(Common.ConvertToInt(this.ddlMonth.SelectedValue), true, Common.ConvertToInt(SessionHelper.Current.FinYear), hdnIsUBI.Value == "1" ? 1 : hdnIsUCO.Value =="1" ? 3 : hdnIsSBP.Value =="1" ? 4 : hdnIsCB.Value == "1" ? 5 : hdnIsKB.Value == "1" ? 6 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : hdnIsUB.Value == "1" ? 10 : hdnIsSynd.Value == "1" ? 11 : hdnIsOBC.Value == "1" ? 12 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15 : hdnIsTMB.Value == "1" ? 16 : hdnIsBOM.Value == "1" ? 17 : 2, ABConcept, VendorBranchcode);
            WriteToLogFile("After GetTTUMData()");

            WriteToLogFile("Before GetTTUMMonthList()");
            // The joins below read BRANCHID as int and FORMTYPE and MONTHYEAR as string through
            // Field<T>. A column of another type makes Field throw InvalidCastException.
            DataTable dtTTUMMonth = new ChallanFacade().GetTTUMMonthList(hdnIsUBI.Value == "1" ? 1 : hdnIsUCO.Value =="1" ? 3 : hdnIsSBP.Value =="1" ? 4 : hdnIsCB.Value == "1" ? 5 : hdnIsKB.Value == "1" ? 6 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : hdnIsUB.Value == "1" ? 10 : hdnIsSynd.Value == "1" ? 11 : hdnIsOBC.Value == "1" ? 12 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15 : hdnIsTMB.Value == "1" ? 16 : hdnIsBOM.Value == "1" ? 17 : 2, ABConcept, StaffBranchCode, VendorBranchcode);
            WriteToLogFile("After GetTTUMMonthList()");

            // Each layout sets this back to 0 before summing its own rows.
            double totalAmount=0;
            if (hdnIsCB.Value == "1")
            {
                // Only TTUM rows with a matching pending-month row (same branch, form type and
                // month key) survive this inner join. Rows for months not in dtTTUMMonth are left
                // out of the file and out of totalAmount.
                List<TTUMEXCEL> tEx = (from tt in TTUMList
                                       join t in dtTTUMMonth.AsEnumerable()
                                       on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                                             equals new
                                             {
                                                 // The TTUM side of the month key pads the month
                                                 // number to two digits and adds two year digits:
                                                 // FinYear+1 for months 1 to 3, FinYear otherwise.
                                                 // Example: FinYear "2023" with month "2" gives
                                                 // "0224", and month "11" gives "1123". A row matches
                                                 // only if MONTHYEAR has the same MMyy form.
                                                 // Anonymous keys compare every property by value, so
                                                 // both sides must also use int BranchID.
                                                 BranchID = t.Field<int>("BRANCHID"),
                                                 FormType = t.Field<string>("FORMTYPE"),
                                                 MonthYear = t.Field<string>("MONTHYEAR")
                                             }
                                       select new TTUMEXCEL
                                       {
                                           // AppSettings.Get returns null for a missing key, so
                                           // TODP, TOGL and TxnDescription are empty in the sheet
                                           // when they are not configured.
                                           FromDP = Common.ConvertToInt(tt.Particular1).ToString(),
                                           FromGL = tt.AccountNo,
                                           Amount = tt.Amount,
                                           TODP = ConfigurationManager.AppSettings.Get("TODP"),
                                           TOGL = ConfigurationManager.AppSettings.Get("TOGL"),
                                           TxnDescription = ConfigurationManager.AppSettings.Get("TxnDescription")
                                       }).ToList<TTUMEXCEL>();
                string colname = "TTUM,2,0;";

                DataSet dstFileGenerateSuccess = new System.Data.DataSet();
                // The projected rows become the only table in the DataSet that WriteExcel
                // receives.
                dstFileGenerateSuccess.Tables.Add(ToNullDataTable(tEx));
                string ReportDesignPath = m_templatesfolder + "\\TTUM.xls";
                // The template is copied over the target path first, with overwrite on. WriteExcel
                // then fills that copy and the template is left unchanged.
                System.IO.File.Copy(ReportDesignPath, Folder, true);

                // This layout computes no total, so totalAmount stays 0.
                totalAmount = 0;
                WriteExcel(dstFileGenerateSuccess, Folder, colname);
            }
            else if (hdnIsSynd.Value == "1")
            {
                StreamWriter swriter;

                string sdate;
                string smonth;
                string syear;
                string filler;
                // sdate (yyyyMMdd) is used in the header and in both date fields of every entry
                // line. smonth is the current culture's short month name in upper case, for
                // example "MAR".
                sdate = DateTime.Now.ToString("yyyyMMdd");
                smonth = DateTime.Now.ToString("MMM").ToUpper();
                syear = DateTime.Now.ToString("yyyy");
                // filler is only padded to make runs of spaces, 381 and 16 wide.
                filler = "";

                // StreamWriter(path) creates or overwrites the file and writes UTF-8 without a
                // byte order mark.
                swriter = new StreamWriter(Folder);
                // Header line: "1" followed by the date, for example "120240305".
                swriter.WriteLine("1" + sdate);
                List<TTUM> TTUMSyndList = (from tt in TTUMList
                                           join t in dtTTUMMonth.AsEnumerable()
                                           on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                          equals new
                          {
                              BranchID = t.Field<int>("BRANCHID"),
                              FormType = t.Field<string>("FORMTYPE"),
                              MonthYear = t.Field<string>("MONTHYEAR")
                          }
                                           select new TTUM
                                           {
                                               // MONTHYEAR values longer than 24 characters are
                                               // padded to 30. Shorter ones pass through unchanged.
                                               AccountNo = tt.AccountNo,
                                               TranType = "D",
                                               Date = DateTime.Now.ToString("ddMMyyyy"),
                                               MonthYear = t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"),
                                               Particular1 = tt.Particular1,
                                               Particular2 = tt.Particular2,
                                               Amount = tt.Amount
                                           }).ToList<TTUM>();
                totalAmount = 0;
                foreach (TTUM t in TTUMSyndList)
                {
                    totalAmount += Common.ConvertToDouble(t.Amount);
                    // Debit line: "203", the account padded to 16, and Particular1 zero-padded to
                    // 4, then fixed digits, dates, "D" and the amount twice. Only the point is
                    // removed from the stored amount string, so the digits depend on its decimals:
                    // "1500.50" gives "00000000150050", but "1500.5" gives "00000000015005".
                    // PadRight never cuts, so a narrative longer than 40 makes the line longer.
                    swriter.WriteLine("203" + t.AccountNo.PadRight(16, ' ') +
                        "0" + t.Particular1.PadLeft(4, '0') + "01005" +
                        sdate + "D" + sdate + "00001" + t.Amount.ToString().Replace(".", "").PadLeft(14, '0') +
                        t.Amount.ToString().Replace(".", "").PadLeft(14, '0') + "000000010000000000011           " +
                        (t.Particular1 + " " +
                        t.Particular2 + " " +
                        smonth + " " + syear).PadRight(40, ' ') +
                        filler.PadRight(381, ' ') + "300000000000N" + filler.PadRight(16, ' ')
                        );

                    // Credit line for the same amount and narrative, with type "C". The account
                    // depends on Particular2: "27Q", "26QI" and "26QV" each have their own, and
                    // every other form type uses the last one.
                    swriter.WriteLine("203" +
                        (t.Particular2 == "27Q" ? "170831270".PadRight(16, ' ') :
                        t.Particular2 == "26QI" ? "170831261".PadRight(16, ' ') :
                        t.Particular2 == "26QV" ? "170831262".PadRight(16, ' ') :
                        "170831240".PadRight(16, ' ')) +
                        "0292601005" +
                        sdate + "C" + sdate + "00001" +
                        t.Amount.ToString().Replace(".", "").PadLeft(14, '0') +
                        t.Amount.ToString().Replace(".", "").PadLeft(14, '0') +
                        "000000010000000000011           " +
                        (t.Particular1 + " " +
                        t.Particular2 + " " +
                        smonth + " " + syear).PadRight(40, ' ') +
                        filler.PadRight(381, ' ') + "300000000000N" + filler.PadRight(16, ' ')
                        );
                }
                // The trailer count is the number of entries, not lines. Each entry wrote two
                // lines, so the count is half the line total. The amount is totalAmount with two
                // decimals and the point removed, padded to 15.
                swriter.WriteLine("3" +
                                TTUMSyndList.Count.ToString().PadLeft(9, '0') +
                                totalAmount.ToString("0.00").Replace(".", "").PadLeft(15, '0') +
                                TTUMSyndList.Count.ToString().PadLeft(9, '0') +
                                totalAmount.ToString("0.00").Replace(".", "").PadLeft(15, '0'));

                // Close flushes the data and releases the file before the existence check and the
                // History copy at the end. Calling Dispose after Close has no further effect.
                swriter.Close();
                swriter.Dispose();
            }
            else if (hdnIsOBC.Value == "1")
            {
                StreamWriter swriter;

                swriter = new StreamWriter(Folder);
                // Pipe-delimited layout: one debit line for each joined row, then a single
                // balancing credit line.
                List<TTUM> TTUMOBCList = (from tt in TTUMList
                                          join t in dtTTUMMonth.AsEnumerable()
                                          on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                          equals new
                          {
                              BranchID = t.Field<int>("BRANCHID"),
                              FormType = t.Field<string>("FORMTYPE"),
                              MonthYear = t.Field<string>("MONTHYEAR")
                          }
                                          select new TTUM
                                          {
                                              AccountNo = tt.AccountNo,
                                              TranType = "D",
                                              Date = DateTime.Now.ToString("ddMMyyyy"),
                                              MonthYear = t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"),
                                              Particular1 = tt.Particular1,
                                              Particular2 = tt.Particular2,
                                              Amount = tt.Amount
                                          }).ToList<TTUM>();
                DateTime GenerateDate;
                totalAmount = 0;
                foreach (TTUM t in TTUMOBCList)
                {
                    totalAmount += Common.ConvertToDouble(t.Amount);
                    // Builds "01/MM/20yy" from the table's MONTHYEAR, so "0324" gives
                    // "01/03/2024". Read as day/month/year, this shows as "Mar2024" in the
                    // narrative. MonthYear needs at least four characters, or Substring throws.
                    GenerateDate = Common.ConvertToDateTime("01/" + t.MonthYear.Substring(0, 2) + "/20" + t.MonthYear.Substring(2, 2));
                    // Amount is written as its stored string. The line ends with a pipe followed
                    // by a space character.
                    swriter.WriteLine(t.AccountNo + "|" + t.Particular1 + "|INR|" + t.Amount + "|D|" + t.Particular1 + "-" + t.Particular2 + "-" + GenerateDate.ToString("MMMyyyy") + "|" + ' ');
                }
                // The credit goes to the account typed in txtAccountNo, for the sum of all debits
                // with two decimals. Example: debits 100.5 and 200 give 300.50.
                swriter.WriteLine(txtAccountNo.Text + "|9996|INR|" + totalAmount.ToString("0.00") + "|C|9996-Credit|" + ' ');
                swriter.Close();
                swriter.Dispose();

            }
            else if (hdnIsKB.Value == "1" || hdnIsUCO.Value == "1" || hdnIsAB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsBOM.Value == "1")
            {
                // Shared layout for the hdnIsKB, hdnIsUCO, hdnIsAB, hdnIsCorp and hdnIsBOM pages.
                // Each row and the closing credit are formatted by ToStringKB with a bank code.
                StreamWriter swriter;

                swriter = new StreamWriter(Folder);
                List<TTUM> TTUMKBList = (from tt in TTUMList
                                         join t in dtTTUMMonth.AsEnumerable()
                                         on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                          equals new
                          {
                              BranchID = t.Field<int>("BRANCHID"),
                              FormType = t.Field<string>("FORMTYPE"),
                              MonthYear = t.Field<string>("MONTHYEAR")
                          }
                                         select new TTUM
                                         {
                                             // Particular2 is "eTDS" for hdnIsKB or hdnIsCorp and
                                             // "eTds 281" for hdnIsAB. Otherwise it is fixed text
                                             // plus the upper-case short month name and the year
                                             // digits, so MONTHYEAR "0324" ends in "MAR24". The
                                             // month name comes from CurrentCulture.
                                             AccountNo = tt.AccountNo,
                                             TranType = "D",
                                             Date = DateTime.Now.ToString("ddMMyyyy"),
                                             MonthYear = t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"),
                                             Particular1 = tt.Particular1,
                                             Particular2 = hdnIsKB.Value == "1" || hdnIsCorp.Value =="1" ? "eTDS" : hdnIsAB.Value =="1" ? "eTds 281" : "To TR TDS to HO Fin Pool " + CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(Common.ConvertToInt(t.Field<string>("MONTHYEAR").Substring(0, 2))).ToUpper() +
                                                    t.Field<string>("MONTHYEAR").Substring(2),
                                             Amount = tt.Amount
                                         }).ToList<TTUM>();
                totalAmount = 0;
                string particular2 = string.Empty;
                foreach (TTUM t in TTUMKBList)
                {
                    totalAmount += Common.ConvertToDouble(t.Amount);
                    // Keeps the last row's Particular2. That value is the credit narrative for the
                    // hdnIsUCO and hdnIsBOM pages.
                    particular2 = t.Particular2;
                    // For pages that reach this layout, the code passed is 6 for hdnIsKB, 3 for
                    // hdnIsUCO, 14 for hdnIsCorp, and 8 for hdnIsAB and hdnIsBOM.
                    swriter.WriteLine(t.ToStringKB(hdnIsKB.Value == "1" ? 6 : hdnIsCBI.Value == "1" ? 7 : hdnIsUCO.Value =="1" ? 3 : hdnIsSynd.Value =="1" ? 11 : hdnIsCorp.Value =="1" ? 14 : 8));
                }
                TTUM trans = new TTUM();
                trans.AccountNo = txtAccountNo.Text.Trim();
                trans.TranType = "C";
                trans.Date = DateTime.Now.ToString("ddMMyyyy");
                // Particular1 is "001" padded to 8 for hdnIsKB or hdnIsCorp. Otherwise it is the
                // TODP setting padded to 8, or "7101" padded to 8 when that setting is missing.
                trans.Particular1 = hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" ? "001".PadRight(8, ' ') : ConfigurationManager.AppSettings["TODP"] != null ? ConfigurationManager.AppSettings["TODP"].PadRight(8, ' ') : "7101".PadRight(8, ' ');
                trans.Particular2 = hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" ? "eTDS" : hdnIsAB.Value == "1" ? "eTds 281" : particular2;
                // The total is written with two decimals: 1234.5 gives "1234.50".
                trans.Amount = totalAmount.ToString("0.00");
                swriter.WriteLine(trans.ToStringKB(hdnIsKB.Value == "1" ? 6 : hdnIsUCO.Value == "1" ? 3 : hdnIsCorp.Value == "1" ? 14 : 8));

                swriter.Close();
                swriter.Dispose();

            }
            else if (hdnIsCBI.Value == "1")
            {
                // In this layout debits carry TranType "54" and the closing credit "01". All
                // amounts are digits only, zero-padded to 16.
                StreamWriter swriter;

                swriter = new StreamWriter(Folder);
                List<TTUM> TTUMCBIList = (from tt in TTUMList
                                          join t in dtTTUMMonth.AsEnumerable()
                                          on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                          equals new
                          {
                              BranchID = t.Field<int>("BRANCHID"),
                              FormType = t.Field<string>("FORMTYPE"),
                              MonthYear = t.Field<string>("MONTHYEAR")
                          }
                                          select new TTUM
                                          {
                                              AccountNo = tt.AccountNo,
                                              TranType = "54",
                                              Date = DateTime.Now.ToString("ddMMyyyy"),
                                              MonthYear = t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"),
                                              Particular1 = tt.Particular1,
                                              Particular2 = "eTDS Dr",
                                              Amount = tt.Amount
                                          }).ToList<TTUM>();
                totalAmount = 0;
                foreach (TTUM t in TTUMCBIList)
                {
                    totalAmount += Common.ConvertToDouble(t.Amount);
                    // The point is stripped after the amount has been added to totalAmount, because
                    // the stripped string no longer parses as the original value. Keep this order.
                    t.Amount = t.Amount.Replace(".", "").PadLeft(16, '0');
                    swriter.WriteLine(t.ToStringCBI());
                }
                TTUM trans = new TTUM();
                // The credit account is left-padded with zeros to 17 characters.
                trans.AccountNo = txtAccountNo.Text.Trim().PadLeft(17, '0');
                trans.TranType = "01";
                trans.Date = DateTime.Now.ToString("ddMMyyyy");
                trans.Particular1 = "";
                trans.Particular2 = "eTDS Cr";
                // Turns the total into hundredths without a point, using the text of totalAmount.
                // Example: 1500.5 splits into "1500" and "5" and becomes "150050". 1500 has no
                // fraction and becomes "150000". 1500.25 becomes "150025".
                string t1 = totalAmount.ToString();
                string[] str = t1.Split('.');
                string strFinal = "";
                if (str.Length > 1)
                {
                    if (str[1].Length < 2)
                    {
                        strFinal = str[0] + str[1] + "0";
                    }
                    else
                    {
                        strFinal = str[0] + str[1];
                    }
                }
                else
                {
                    strFinal = str[0] + "00";
                }
                // Padded to 16, the same width as the debit amounts.
                trans.Amount = strFinal.PadLeft(16, '0');
                swriter.WriteLine(trans.ToStringCBI());
                swriter.Close();
                swriter.Dispose();

            }
            else if (hdnIsKGSGB.Value == "1")
            {
                StreamWriter swriter;

                swriter = new StreamWriter(Folder);
                // In this layout MonthYear becomes month name plus year digits, so "0324" gives
                // "MAR24". Particular1 is Particular1 followed by MONTHYEAR, padded to 30.
                List<TTUM> TTUMSGBList = (from tt in TTUMList
                                          join t in dtTTUMMonth.AsEnumerable()
                                          on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                          equals new
                          {
                              BranchID = t.Field<int>("BRANCHID"),
                              FormType = t.Field<string>("FORMTYPE"),
                              MonthYear = t.Field<string>("MONTHYEAR")
                          }
                                          select new TTUM
                                          {
                                              AccountNo = tt.AccountNo,
                                              TranType = "D",
                                              Date = DateTime.Now.ToString("ddMMyyyy"),
                                              MonthYear = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(Common.ConvertToInt(t.Field<string>("MONTHYEAR").Substring(0, 2))).ToUpper() +
                                                t.Field<string>("MONTHYEAR").Substring(2),
                                              Particular1 = (tt.Particular1 + (t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"))).PadRight(30),
                                              Particular2 = tt.Particular2.Trim(),
                                              Amount = tt.Amount
                                          }).ToList<TTUM>();
                totalAmount = 0;
                string particular2 = string.Empty;
                foreach (TTUM t in TTUMSGBList)
                {
                    totalAmount += Common.ConvertToDouble(t.Amount);
                    // Unlike the other layouts, this keeps the first row's MonthYear, because it
                    // is only set while still empty.
                    if (particular2 == string.Empty)
                    {
                        particular2 = t.MonthYear;
                    }
                    swriter.WriteLine(t.ToStringKGSGB());
                }

                TTUM trans = new TTUM();
                trans.AccountNo = txtAccountNo.Text.Trim();
                trans.TranType = "C";
                // The credit record's Date field holds fixed text instead of a date. ToStringKGSGB
                // decides where it is placed.
                trans.Date = "TDS PARKING ACCOUNT HO";
                trans.MonthYear = particular2;
                trans.Amount = totalAmount.ToString("0.00");
                swriter.WriteLine(trans.ToStringKGSGB());

                swriter.Close();
                swriter.Dispose();

            }
            else if (hdnIsJK.Value == "1")
            {
                StreamWriter swriter;

                swriter = new StreamWriter(Folder);
                // Each entry is followed at once by its own credit line, and no single closing
                // total line is written, so totalAmount stays 0 here.
                List<TTUM> TTUMJKList = (from tt in TTUMList
                                         join t in dtTTUMMonth.AsEnumerable()
                                         on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                          equals new
                          {
                              BranchID = t.Field<int>("BRANCHID"),
                              FormType = t.Field<string>("FORMTYPE"),
                              MonthYear = t.Field<string>("MONTHYEAR")
                          }
                                         select new TTUM
                                         {
                                             // MonthYear here is "MM-yyyy": month "4" with FinYear
                                             // "2023" gives "04-2023", and month "1" gives
                                             // "01-2024".
                                             AccountNo = tt.AccountNo,
                                             TranType = "D",
                                             Date = DateTime.Now.ToString("ddMMyyyy"),
                                             MonthYear = tt.MonthYear.PadLeft(2, '0') + "-" + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString() : SessionHelper.Current.FinYear),
                                             Particular2 = tt.Particular2.PadRight(20),
                                             Amount = tt.Amount
                                         }).ToList<TTUM>();
                totalAmount = 0;
                string filName = "";
                foreach (TTUM t in TTUMJKList)
                {
                    // Fixed-width debit: account to 16, "INR", the first four account characters
                    // padded to 8, "D", the amount right-aligned in 17, the narrative padded to
                    // 30, 55 spaces, the amount again and 348 spaces. Math.Round on decimal rounds
                    // half to even: "2.345" prints "2.34" and "1500.567" prints "1500.57". An
                    // account shorter than four characters makes Substring throw.
                    swriter.WriteLine(t.AccountNo.PadRight(16, ' ') + "INR" + t.AccountNo.Substring(0, 4).PadRight(8, ' ') + "D" + Math.Round(Convert.ToDecimal(t.Amount), 2).ToString().PadLeft(17, ' ') + ("TDS of " + t.MonthYear + " for " + t.AccountNo.Substring(0, 4)).PadRight(30, ' ') + filName.PadRight(55, ' ') + Math.Round(Convert.ToDecimal(t.Amount), 2).ToString().PadLeft(17, ' ') + filName.PadRight(348, ' '));
                    // The credit mirrors the debit but uses txtAccountNo and its first four
                    // characters. The narrative still names the debit account's first four
                    // characters. PadLeft on the empty filName also gives 55 spaces.
                    swriter.WriteLine(txtAccountNo.Text.Trim().PadRight(16, ' ') + "INR" + txtAccountNo.Text.Trim().Substring(0, 4).PadRight(8, ' ') + "C" + Math.Round(Convert.ToDecimal(t.Amount), 2).ToString().PadLeft(17, ' ') + ("TDS of " + t.MonthYear + " for " + t.AccountNo.Substring(0, 4)).PadRight(30, ' ') + filName.PadLeft(55, ' ') + Math.Round(Convert.ToDecimal(t.Amount), 2).ToString().PadLeft(17, ' ') + filName.PadRight(348, ' '));
                }
                swriter.Close();
                swriter.Dispose();
            }
            else if (hdnIsTMB.Value == "1")
            {
                StreamWriter swriter;

                swriter = new StreamWriter(Folder);
                List<TTUM> TTUMTMBList =
                (from tt in TTUMList
                 join t in dtTTUMMonth.AsEnumerable()
                 on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                  equals new
                  {
                      BranchID = t.Field<int>("BRANCHID"),
                      FormType = t.Field<string>("FORMTYPE"),
                      MonthYear = t.Field<string>("MONTHYEAR")
                  }
                 select new TTUM
                 {
                     // Particular2 reads "Tds remittance for MAR -24" for MONTHYEAR "0324". The
                     // amount is rounded to a whole number: "1500.75" becomes "1501" and "1500.25"
                     // becomes "1500".
                     AccountNo = tt.AccountNo,
                     TranType = "D",
                     Date = DateTime.Now.ToString("ddMMyyyy"),
                     MonthYear = t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"),
                     Particular1 = tt.Particular1,
                     Particular2 = "Tds remittance for " + CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(Common.ConvertToInt(t.Field<string>("MONTHYEAR").Substring(0, 2))).ToUpper() +
                                   " -" + t.Field<string>("MONTHYEAR").Substring(2),
                     Amount = Convert.ToDouble(tt.Amount).ToString("0")
                 }).ToList<TTUM>();

                totalAmount = 0;
                string particular2 = string.Empty;
                foreach (TTUM t in TTUMTMBList)
                {
                    // The sum is taken over amounts already rounded, so the credit equals the sum
                    // of the printed debits.
                    totalAmount += Common.ConvertToDouble(t.Amount);
                    particular2 = t.Particular2;
                    swriter.WriteLine(t.ToStringTMB());
                }
                TTUM trans = new TTUM();
                trans.AccountNo = txtAccountNo.Text.Trim();
                trans.TranType = "C";
                trans.Date = DateTime.Now.ToString("ddMMyyyy");
                trans.Particular1 = "";
                trans.Particular2 = particular2;
                // Formatted with "0", the same whole-number form as the debit lines.
                trans.Amount = totalAmount.ToString("0");
                swriter.WriteLine(trans.ToStringTMB());

                swriter.Close();
                swriter.Dispose();

            }
            else
            {
                StreamWriter swriter;

                swriter = new StreamWriter(Folder);
                // Layout for every page not matched above, such as hdnIsUBI, hdnIsUB, hdnIsSBP, or
                // no field set. Amounts are digits only, zero-padded to 18.
                List<TTUM> TTUMUBIList = (from tt in TTUMList
                                          join t in dtTTUMMonth.AsEnumerable()
                                          on new { BranchID = tt.BranchID, FormType = tt.Particular2, MonthYear = tt.MonthYear.PadLeft(2, '0') + (tt.MonthYear == "1" || tt.MonthYear == "2" || tt.MonthYear == "3" ? (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1).ToString().Substring(2, 2) : SessionHelper.Current.FinYear.Substring(2, 2)) }
                          equals new
                          {
                              BranchID = t.Field<int>("BRANCHID"),
                              FormType = t.Field<string>("FORMTYPE"),
                              MonthYear = t.Field<string>("MONTHYEAR")
                          }
                                          select new TTUM
                                          {
                                              // Particular1 is Particular1 followed by MONTHYEAR,
                                              // padded to 30. Particular2 is padded to 20,
                                              // matching the widths used for the credit record.
                                              AccountNo = tt.AccountNo,
                                              TranType = "D",
                                              Date = DateTime.Now.ToString("ddMMyyyy"),
                                              MonthYear = t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"),
                                              Particular1 = (tt.Particular1 + (t.Field<string>("MONTHYEAR").Length > 24 ? t.Field<string>("MONTHYEAR").PadRight(30) : t.Field<string>("MONTHYEAR"))).PadRight(30),
                                              Particular2 = tt.Particular2.PadRight(20),
                                              Amount = tt.Amount
                                          }).ToList<TTUM>();
                totalAmount = 0;
                foreach (TTUM t in TTUMUBIList)
                {
                    totalAmount += Common.ConvertToDouble(t.Amount);
                    // Example: "1500.50" becomes "000000000000150050". As with the other stripped
                    // layouts, the amount is added to the total first.
                    t.Amount = t.Amount.Replace(".", "").PadLeft(18, '0');
                    swriter.WriteLine(t.ToString());//Particular1 30 Characters length
                }
                TTUM trans = new TTUM();
                trans.AccountNo = txtAccountNo.Text.Trim();
                trans.TranType = "C";
                trans.Date = DateTime.Now.ToString("ddMMyyyy");
                // For hdnIsUB the credit narrative is the TxnDescription setting, or "Pooling
                // Text" when it is missing. Other pages that reach here get fixed text.
                trans.Particular1 = hdnIsCB.Value == "1" ? "Sample Branch Area" : hdnIsUB.Value == "1" ? ConfigurationManager.AppSettings["TxnDescription"] != null ? ConfigurationManager.AppSettings["TxnDescription"] : "Pooling Text" : "Example Road";
                trans.Particular2 = "";
                trans.Particular1 = trans.Particular1.PadRight(30);
                trans.Particular2 = trans.Particular2.PadRight(20);
                // Same hundredths build as in the other layout, for example 250.5 becomes "25050",
                // but padded to 18 to match the debit amounts.
                string t1 = totalAmount.ToString();
                string[] str = t1.Split('.');
                string strFinal = "";
                if (str.Length > 1)
                {
                    if (str[1].Length < 2)
                    {
                        strFinal = str[0] + str[1] + "0";
                    }
                    else
                    {
                        strFinal = str[0] + str[1];
                    }
                }
                else
                {
                    strFinal = str[0] + "00";
                }
                trans.Amount = strFinal.PadLeft(18, '0');
                swriter.WriteLine(trans.ToString());

                swriter.Close();
                swriter.Dispose();
            }

            // The message holds the file name, the signed-in user's name and the current time in
            // the default format.
            strinfomsg = strinfomsg + "TTUM File " + filename + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
            if (hdnIsUBI.Value == "1")
            {
                // Only for hdnIsUBI pages: the file is later copied to History under the same
                // TTUM_ddMMyy.VAL name.
                downloadList.Add(Folder, DownloadFolder + "\\" + "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL");
            }
            if (File.Exists(Folder))
            {
                // The link carries the file path, encrypted with Encrypt_Query_String_Others and
                // Key, to the download page. It is set only if the file exists.
                hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(Folder,Key,false);
                hlinkDownloadTTUM.Text = hdnIsSynd.Value == "1" ? "Download GEFU File" : "Download TTUM File";
                hlinkDownloadTTUM.Visible = true;
            }

            WriteToLogFile("Before SetOltasStatus()");
            // Runs inside the branch with records, after writing, whether or not a file was
            // produced.
            new TextImportFacade().SetOltasStatus(Common.ConvertToInt(this.ddlMonth.SelectedValue), -1, -1, false, true, true, true);
            WriteToLogFile("After SetOltasStatus()");
            // Pages with hdnIsKB, hdnIsCorp, hdnIsTMB or hdnIsBOM set have the Create button and
            // transaction inputs hidden and disabled. All other pages see them.
            btnCreate.Visible = hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1" ? false : true;
            txtTransactionDate.Visible = hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1" ? false : true;
            txtTransactionNo.Visible = hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1" ? false : true;
            btnCreate.Enabled = hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1" ? false : true;
            btnClearOltas.Visible = true;
            btnClearOltas.Enabled = true;
            transactionSection.Visible = true;
            // Generate is disabled after one run in this page state.
            btnGenerateTTUM.Enabled = false;
            if (hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1")
            {
                // For those four pages, the Oltas button is offered and the transaction section
                // shown just above is hidden again.
                btnGenerateOltas.Visible = true;
                btnGenerateOltas.Enabled = true;
                transactionSection.Visible = false;
            }
        }
        else
        {
            BasePage.ShowAlertMessage("No Records to Generate TTUM Files");
        }

        // Copies run only after every writer has closed. Overwrite replaces an earlier History
        // copy from the same day, and the list is empty unless hdnIsUBI was set.
        foreach (KeyValuePair<string, string> kvp in downloadList)
        {
            System.IO.File.Copy(kvp.Key, kvp.Value, true);
        }

        WriteToLogFile("===  btnGenerateTTUM END ===");
    }
    #endregion
}
