/*
 * Generates the day's OLTAS challan files and drives the paging and column layout of two challan
 * grids on this page. The generate handler reads session, drop-down and hidden-field values and
 * writes RT01/RT04, RT02, TTUM and a zipped deduction link file under UserFiles. It then copies
 * them to a History folder, shows encrypted download links and records the run through the
 * facades. The locked-deduction grid and the temporary-challan grid each have first, previous,
 * next, last, go-to and page-size handlers, and both grids keep their page in the same
 * selectedPageIndex and selectedPageSize hidden fields. Each paging handler recounts rows from the
 * database, clamps the page, rebinds the repeater and refreshes the status controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using System.Data.SqlClient;
using System.Web.Services;


public partial class Challan_ChallansPaymentIntegration : BasePage
{
    /// <summary>
    /// Files are written and linked first, and the run is recorded through the facades only after
    /// that. TTUM and the trailers are produced only when RT01 data exists.
    /// </summary>
    protected void btnGenerateFiles_Click(object sender, EventArgs e)
    {
        ChallanFacade facade = new ChallanFacade();
        // The alert says the files were already generated for the day. A blocked state returns
        // here, before any folder or file is touched.
        if (facade.IsOltasBlocked())
        {
            ShowAlertMessage("Files has been Generated already for the day.\\nCannot Generate");
            return;
        }

        {
            string strMapPath = Server.MapPath("~");
            string strMessage = string.Empty;
            int branchID = Convert.ToInt32(SessionHelper.Current.SelectedBranchID);
            int finYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
            // Builds the financial-year label: finYear 2023 gives "2023" + "-" +
            // "2024".Substring(2), i.e. "2023-24".
            string finstr = Common.ConvertToString(finYear) + "-" + Common.ConvertToString(finYear + 1).Substring(2);
            string strMapPath1 = "";

            // CreateFolder runs at each level, parent before child. History sits at year level and
            // is shared by all branches, while output goes to a per-branch Oltas folder; e.g.
            // branch 5 in 2023 writes to UserFiles\2023-24\5\Oltas.
            strMapPath1 = strMapPath + "\\UserFiles";
            CreateFolder(strMapPath1);
            strMapPath1 = strMapPath1 + "\\" + finstr;
            CreateFolder(strMapPath1);
            string historyPath = strMapPath1 + "\\History";
            CreateFolder(historyPath);
            strMapPath1 = strMapPath1 + "\\" + branchID + "\\Oltas";
            // FileFolder starts as the Oltas folder and is later extended to the TTUM file's full
            // path. The history map and the TTUM link both use that extended path.
            string FileFolder = strMapPath1;
            CreateFolder(strMapPath1);
            // RT02 FILE NAME  
            string RT02FileFullPath = strMapPath1 + "\\C7220080290179" + System.DateTime.Now.ToString("ddMMyy") + "03.txt";

            // DEDUCTION LINK TEXT FILE
            string ChallanLinkTextFileFullPath = strMapPath1 + "\\DedCha_" + System.DateTime.Now.ToString("ddMMyy") + ".txt";
            string ChallanLinkTextZipFullPath = strMapPath1 + "\\DedCha_" + System.DateTime.Now.ToString("ddMMyy") + ".zip";
            Dictionary<string, string> dicOLTASFiles = new Dictionary<string, string>();

            StreamWriter swLinkText = new StreamWriter(ChallanLinkTextFileFullPath);
            List<string> lstLinkText = new List<string>();
            foreach (string line in lstLinkText)
            {
                swLinkText.WriteLine(line);
            }
            swLinkText.Close();
            swLinkText.Dispose();

            // The text file is stored at the zip's root (empty directory name in the archive). The
            // zip, not the text file, gets the history copy and the download link.
            Ionic.Zip.ZipFile newZIP = new Ionic.Zip.ZipFile();
            newZIP.AddFile(ChallanLinkTextFileFullPath, "");
            newZIP.Save(ChallanLinkTextZipFullPath);
            newZIP.Dispose();

            // RT01 & RT04 FILE NAME  
            string RT01RT04FullPath = "";

            // Names carry only the day (ddMMyy), so a second run on the same day reuses the same
            // paths. That is why existing RT01/RT04 and RT02 files are deleted before writing.
            string filename = System.DateTime.Now.ToString("ddMMyy") + "30.029";
            strMessage = "Oltas file " + filename;
            RT01RT04FullPath = strMapPath1 + "\\" + filename;

            if (File.Exists(RT01RT04FullPath))
            {
                File.Delete(RT01RT04FullPath);
            }

            if (File.Exists(RT02FileFullPath))
            {
                File.Delete(RT02FileFullPath);
            }

            // Both writers are opened before any data is fetched, so both files exist on disk even
            // when no RT01 record comes back.
            StreamWriter swRT01RT04Write = new StreamWriter(RT01RT04FullPath);
            StreamWriter swRT02 = new StreamWriter(RT02FileFullPath);
            string tempRTFile = "";
            // The bank argument here is 1 when hdnIsUBI is "1" and 2 otherwise; the TTUM call
            // below tells many more flags apart.
            List<RT01> lstRT01Data = new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue),
                false, false, hdnIsUBI.Value == "1" ? 1 : 2, StaffBranchCode, OPBranchCode, ABConcept, VendorBranchcode);


            // write RT04 data
            RT04 objRT04Bank = new RT04();
            // Two trailer objects share every field except MajorHeadCode. objRT04Bank totals
            // records of head 0020, and objRT04BankBranch totals all others under 0021.
            RT04 objRT04BankBranch = new RT04();
            objRT04BankBranch.RecordType = objRT04Bank.RecordType = "04";
            objRT04BankBranch.BankCode = objRT04Bank.BankCode = hdnIsUBI.Value == "1" ? "029" : "026";
            objRT04BankBranch.BranchCode = objRT04Bank.BranchCode = "0660";
            objRT04Bank.MajorHeadCode = "0020";
            objRT04BankBranch.MajorHeadCode = "0021";
            objRT04BankBranch.ErrorRefundCount = objRT04Bank.ErrorRefundCount = "0";
            objRT04BankBranch.ErrorChallanCount = objRT04Bank.ErrorChallanCount = "0";
            objRT04BankBranch.TotalRefundAmount = objRT04Bank.TotalRefundAmount = 0.00;
            objRT04BankBranch.BranchCount = objRT04Bank.BranchCount = "0001";
            // Both trailers take the run date in ddMMyy with a blank refund date, and refund and
            // error counts are fixed at zero.
            objRT04BankBranch.Trans_Date = objRT04Bank.Trans_Date = System.DateTime.Now.ToString("ddMMyy");
            objRT04BankBranch.Refund_Date = objRT04Bank.Refund_Date = "";

            int iCount = 0;
            int iBankBranchCount = 0;
            double dTotalChallan = 0;
            double dBankBranchTotalChallan = 0;


            // Each RT01 line goes unchanged to both files; only the trailers differ. tempRTFile
            // keeps RT1FileNumber minus its first character, e.g. "X1234" gives "1234", and after
            // the loop holds the last record's value. An empty RT1FileNumber makes the length -1,
            // so Substring throws.
            foreach (RT01 objRT01 in lstRT01Data)
            {
                tempRTFile = objRT01.RT1FileNumber.Substring(1, objRT01.RT1FileNumber.Length - 1);
                // ZAOCode is stamped on each record before ToString, so it appears in both files'
                // lines.
                objRT01.ZAOCode = ZAOCode;

                // Example: amounts 100 (0020), 50 (0021) and 25 (0020) give the bank trailer count
                // 2 and total 125, and the branch trailer count 1 and total 50.
                if (objRT01.MajorHeadCode == "0020")
                {
                    iCount++;
                    dTotalChallan += objRT01.TotalAmountpaid;
                }
                else
                {
                    iBankBranchCount++;
                    dBankBranchTotalChallan += objRT01.TotalAmountpaid;
                }
                swRT01RT04Write.WriteLine(objRT01.ToString());
                swRT02.WriteLine(objRT01.ToString());
            }

            // Trailers are written only when at least one RT01 record exists. On an empty list both
            // writers are closed with no trailer and only the alert is shown.
            if (lstRT01Data.Count > 0)
            {
                objRT04Bank.ChallanCount = iCount.ToString();
                objRT04Bank.TotalChallanAmount = dTotalChallan;
                objRT04BankBranch.ChallanCount = iBankBranchCount.ToString();
                objRT04BankBranch.TotalChallanAmount = dBankBranchTotalChallan;
                // The RT01/RT04 file is written and closed before the trailer objects are changed
                // below, because the same two objects are reused for the RT02 trailers.
                swRT01RT04Write.WriteLine(objRT04Bank.ToString());
                swRT01RT04Write.WriteLine(objRT04BankBranch.ToString());
                swRT01RT04Write.Close();
                swRT01RT04Write.Dispose();

                // Reuses the trailers for RT02: record type becomes 02 and branch code 0179, and
                // counts and totals are set again. BranchScroll is "C" or "I" plus tempRTFile,
                // formatted by ToRT02String.
                objRT04BankBranch.BranchCode = objRT04Bank.BranchCode = "0179";
                objRT04BankBranch.RecordType = objRT04Bank.RecordType = "02";

                objRT04Bank.ChallanCount = iCount.ToString();
                objRT04Bank.TotalChallanAmount = dTotalChallan;
                objRT04Bank.ZAOCode = ZAOCode;
                objRT04Bank.BranchScroll = "C" + tempRTFile;

                objRT04BankBranch.ChallanCount = iBankBranchCount.ToString();
                objRT04BankBranch.TotalChallanAmount = dBankBranchTotalChallan;
                objRT04BankBranch.ZAOCode = ZAOCode;
                objRT04BankBranch.BranchScroll = "I" + tempRTFile;

                swRT02.WriteLine(objRT04Bank.ToRT02String());
                swRT02.WriteLine(objRT04BankBranch.ToRT02String());
                swRT02.Close();
                swRT02.Dispose();


                //TTUM

                string ttumPrefix = "TTUM_";
                // The TTUM name uses the same ddMMyy stamp, and an existing file of that name is
                // deleted first.
                string filename1 = ttumPrefix + DateTime.Now.ToString("ddMMyy") + ".VAL";
                FileFolder = FileFolder + "\\" + filename1;
                if (File.Exists(FileFolder))
                {
                    File.Delete(FileFolder);
                }

                StreamWriter swTTUMWrite = new StreamWriter(FileFolder);

                // The bank number comes from the first hidden flag equal to "1", in this order:
                // UBI 1, UCO 3, SBP 4, CB 5, KB 6, CBI 7, AB 8, UB 10, Synd 11, OBC 12, Corp 14,
                // JK 15, TMB 16, BOM 17. With no flag set it is 2.
                List<TTUM> lstTTUM = new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().GetTTUMData(Common.ConvertToInt(ddlMonth.SelectedValue), false, Common.ConvertToInt(SessionHelper.Current.FinYear), hdnIsUBI.Value == "1" ? 1 : hdnIsUCO.Value == "1" ? 3 : hdnIsSBP.Value == "1" ? 4 : hdnIsCB.Value == "1" ? 5 : hdnIsKB.Value == "1" ? 6 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : hdnIsUB.Value == "1" ? 10 : hdnIsSynd.Value == "1" ? 11 : hdnIsOBC.Value == "1" ? 12 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15 : hdnIsTMB.Value == "1" ? 16 : hdnIsBOM.Value == "1" ? 17 : 2, ABConcept, VendorBranchcode);
                double TTUMAmount = 0;
                // Amounts are summed after Common.ConvertToDouble, so the file carries one total
                // rather than a line per fetched record.
                foreach (TTUM objTTUM in lstTTUM)
                {
                    TTUMAmount += Common.ConvertToDouble(objTTUM.Amount);
                }

                TTUM objTTUMRecord = new TTUM();
                // Only one TTUM line is produced: a credit of the fetched total to the account
                // number typed on the page. The particulars are padded to fixed widths of 30 and
                // 20 characters.
                objTTUMRecord.AccountNo = txtAccountNo.Text.Trim();
                objTTUMRecord.TranType = "C";
                objTTUMRecord.Date = DateTime.Now.ToString("ddMMyyyy");
                objTTUMRecord.Particular1 = "Park Road";
                objTTUMRecord.Particular2 = "";
                objTTUMRecord.Particular1 = objTTUMRecord.Particular1.PadRight(30);
                objTTUMRecord.Particular2 = objTTUMRecord.Particular2.PadRight(20);

                // Writes the amount in hundredths without a decimal point, then left-pads it with
                // zeros to 18 characters. For example, 1234.5 becomes "1234"+"5"+"0" = "123450",
                // 1234 becomes "123400", and 1234.56 becomes "123456".
                string[] arrAmount = TTUMAmount.ToString().Split('.');
                string finalTTUMAmount = "";
                if (arrAmount.Length > 1)
                {
                    if (arrAmount[1].Length < 2) { finalTTUMAmount = arrAmount[0] + arrAmount[1] + "0"; }
                    else
                    {
                        finalTTUMAmount = arrAmount[0] + arrAmount[1];
                    }
                }
                else
                {
                    finalTTUMAmount = arrAmount[0] + "00";
                }

                objTTUMRecord.Amount = finalTTUMAmount.PadLeft(18, '0');
                swTTUMWrite.WriteLine(objTTUMRecord.ToString());

                swTTUMWrite.Close();
                swTTUMWrite.Dispose();


                strMessage = strMessage + "TTUM File " + filename1 + " is Created by " +
                             SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName +
                             " on " + DateTime.Now.ToString();


                // Maps each generated file to its History copy. The RT02 and zip names carry a
                // time (HHmmss), so each run keeps its own copy. The TTUM and
                // RT01/RT04 names carry only the date, so a same-day rerun overwrites their
                // copies.
                dicOLTASFiles.Add(RT02FileFullPath, historyPath + "\\C7220080290179" + System.DateTime.Now.ToString("ddMMyyHHmmss") + "03.txt");
                dicOLTASFiles.Add(ChallanLinkTextZipFullPath, historyPath + "\\DedCha_" + System.DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
                dicOLTASFiles.Add(FileFolder, historyPath + "\\TTUM_" + System.DateTime.Now.ToString("ddMMyy") + ".VAL");
                dicOLTASFiles.Add(RT01RT04FullPath, historyPath + "\\" + System.DateTime.Now.ToString("ddMMyy") + "30.029");


                // Each link appears only if its file exists. It points to Download.aspx with the
                // full server path encrypted under Key by Encrypt_Query_String_Others.
                if (File.Exists(RT02FileFullPath))
                {
                    hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(RT02FileFullPath, Key, false);
                    hlnkDownloadRT02.Text = "Download RT01&RT02 File";
                    hlnkDownloadRT02.Visible = true;
                }

                if (File.Exists(RT01RT04FullPath))
                {
                    hlnDownloadRT.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(RT01RT04FullPath, Key, false);
                    hlnDownloadRT.Text = "Download RT01&RT04 File";
                    hlnDownloadRT.Visible = true;
                }

                if (File.Exists(ChallanLinkTextZipFullPath))
                {
                    hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(ChallanLinkTextZipFullPath, Key, false);
                    hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
                    hlinkDownloadText.Visible = true;
                }

                if (File.Exists(FileFolder))
                {
                    hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(FileFolder, Key, false);
                    hlinkDownloadTTUM.Text = "Download TTUM File";
                    hlinkDownloadTTUM.Visible = true;
                }
                // Runs only in the non-empty branch, after all files and links exist. It updates
                // the RT file number, sets the OLTAS status for the selected month, and saves both
                // file names with the current time.
                new Jalsano.TDS.BusinessLayer.Facade.TextImportFacade().UpdateRTFileNo(false);
                new Jalsano.TDS.BusinessLayer.Facade.TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, false, true);
                new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().SaveOltasFileDetails(filename1, filename, System.DateTime.Now);
            }
            else
            {
                swRT01RT04Write.Close();
                swRT02.Close();
                ShowAlertMessage("No Records to Generate OLTAS and TTUM Files");
            }

            // The history map is filled only when RT01 data existed, so an empty run copies
            // nothing. File.Copy overwrites a history file of the same name.
            foreach (KeyValuePair<string, string> file in dicOLTASFiles)
            {
                File.Copy(file.Key, file.Value, true);
            }




        }
    }

    /// <summary>
    /// Opens the report viewer in a window named Reports through a startup script, and only when
    /// the current handler is a BasePage. A fresh SecureRandom key encrypts the report name, month
    /// and null flag for this click. Convert.ToBoolean throws FormatException unless
    /// hdnIsChalanNull holds "True" or "False" in any case.
    /// </summary>
    protected void btnBranchList_Click(object sender, EventArgs e)
    {
        BasePage CurrentPage = HttpContext.Current.Handler as BasePage;
        if (CurrentPage != null)
        {
            string key = new SecureRandom().GetRandomKey();
            ScriptManager.RegisterStartupScript(CurrentPage, CurrentPage.GetType(), "OpenReport", "window.open('../ReportViewer/ReportViewer.aspx?rpt=" + Encrypt_Query_String_Others("Deductor", key, false) + "&month=" + Encrypt_Query_String_Others(ddlMonth.SelectedValue, key, false) + "&IsNull=" + Encrypt_Query_String_Others(Convert.ToBoolean(hdnIsChalanNull.Value).ToString(), key, false) + "','Reports');", true);
        }
    }
    /// <summary>
    /// The button's current text picks the state: "Disable Make Payment" saves true, and any other
    /// text saves false. The alerts and RefreshButton run only when SavePaymentStatus reports
    /// success; on failure nothing is shown.
    /// </summary>
    protected void btnDisableMakePayment_Click(object sender, EventArgs e)
    {
        bool state = btnDisableMakePayment.Text == "Disable Make Payment" ? true : false;
        if (new ChallanFacade().SavePaymentStatus(state) == true)
        {
            if (state)
            {
                ShowAlertMessage("Disabled Successfully");

            }
            else
            {
                ShowAlertMessage("Enabled Successfully");
            }

            RefreshButton();


        }

    }
    /// <summary>
    /// Acts only when hdnIsJK is "1". It clears the two session click counters, calls
    /// EnableBulkMakePayment, and deletes any ExceptionReport.xls, Errors.html and Errors.xml in
    /// the year's History folder, so none of them remains when UpdateErrorLink gets those paths.
    /// Convert.ToInt32 throws if FinYear is not numeric.
    /// </summary>
    protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (hdnIsJK.Value == "1")
        {
            Session["btnMismatchClick"] = 0;
            Session["btnExceptionClick"] = 0;

            EnableBulkMakePayment();
            string path1 = string.Empty;
            string strMapPath = Server.MapPath("~");
            string fromFinYear = SessionHelper.Current.FinYear;
            string finstr = fromFinYear + "-" + Convert.ToString(Convert.ToInt32(fromFinYear) + 1).Substring(2);

            path1 = strMapPath + "\\UserFiles";
            CreateFolder(path1);
            path1 = path1 + "\\" + finstr;
            CreateFolder(path1);
            path1 = path1 + "\\History";
            CreateFolder(path1);

            if (System.IO.File.Exists(path1 + "\\ExceptionReport.xls"))
            {
                System.IO.File.Delete(path1 + "\\ExceptionReport.xls");
            }
            if (System.IO.File.Exists(path1 + "\\Errors.html"))
            {
                System.IO.File.Delete(path1 + "\\Errors.html");
            }
            if (System.IO.File.Exists(path1 + "\\Errors.xml"))
            {
                System.IO.File.Delete(path1 + "\\Errors.xml");
            }

            UpdateErrorLink(path1 + "\\Errors.html", path1 + "\\ExceptionReport.xls");
        }
    }
    /// <summary>
    /// Header and item rows hide the same columns, so cells stay aligned. When any of the IB, KB,
    /// Corp, TMB or BOM flags is "1", the BSR code, challan number and challan date columns are
    /// hidden; otherwise surcharge and cess are hidden. Each id must exist in the template, or the
    /// cast or the Visible access throws.
    /// </summary>
    protected void rptBulkChallan_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            if (hdnIsIB.Value == "1" || hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1")
            {
                //Hide 
                Label lblBSRCode = e.Item.FindControl("lblBSRCode") as Label;
                lblBSRCode.Visible = false;
                HtmlTableCell tdBSRCode = (HtmlTableCell)e.Item.FindControl("tdBSRCODE");
                tdBSRCode.Visible = false;
                HtmlTableCell tdChallanNo = (HtmlTableCell)e.Item.FindControl("tdChallanNO");
                tdChallanNo.Visible = false;
                HtmlTableCell tdChallandate = (HtmlTableCell)e.Item.FindControl("tdChallanDate");
                tdChallandate.Visible = false;
                return;
            }

            Label lblSurcharge = e.Item.FindControl("lblSurcharge") as Label;
            lblSurcharge.Visible = false;
            HtmlTableCell tdSurcharge = (HtmlTableCell)e.Item.FindControl("tdSurchage");
            tdSurcharge.Visible = false;
            HtmlTableCell tdCess = (HtmlTableCell)e.Item.FindControl("tdCess");
            tdCess.Visible = false;
            return;

        }
        else if (e.Item.ItemType == ListItemType.Header)
        {
            if (hdnIsIB.Value == "1" || hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1")
            {
                //Hide 
                Label lblHeadChallanNo = e.Item.FindControl("lblHeadChallanNo") as Label;
                lblHeadChallanNo.Visible = false;
                Label lblHeadChallanDate = e.Item.FindControl("lblHeadChallanDate") as Label;
                lblHeadChallanDate.Visible = false;
                Label lblBSRCode = e.Item.FindControl("lblHeadBSRCode") as Label;
                lblBSRCode.Visible = false;
                HtmlTableCell thBSRCode = (HtmlTableCell)e.Item.FindControl("thBSRCODE");
                thBSRCode.Visible = false;
                HtmlTableCell thChallanNo = (HtmlTableCell)e.Item.FindControl("thChallanNo");
                thChallanNo.Visible = false;
                HtmlTableCell thChallanDate = (HtmlTableCell)e.Item.FindControl("thChallanDate");
                thChallanDate.Visible = false;

                return;
            }
            Label lblHeadSurchargeAmt = e.Item.FindControl("lblHeadSurchargeAmt") as Label;
            lblHeadSurchargeAmt.Visible = false;
            Label lblHeadCessAmt = e.Item.FindControl("lblHeadCessAmt") as Label;
            lblHeadCessAmt.Visible = false;
            HtmlTableCell thSurcharge = (HtmlTableCell)e.Item.FindControl("thSurcharge");
            thSurcharge.Visible = false;
            HtmlTableCell thCess = (HtmlTableCell)e.Item.FindControl("thCess");
            thCess.Visible = false;

        }
    }
    /// <summary>
    /// Wires each data row's checkbox to the client function UpdateCheckBoxStatus; header and
    /// footer rows are skipped.
    /// </summary>
    protected void rptTempChallan_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            CheckBox chkSelect = (CheckBox)e.Item.FindControl("chkSelect");

            chkSelect.Attributes.Add("onclick", "javascript:UpdateCheckBoxStatus()");

        }
    }
    /// <summary>
    /// Handles a page-size change for the locked-deduction grid. A non-integer go-to box returns
    /// before the new size is stored. totalPage is a ceiling division: 45 rows at size 20 give
    /// (45-5)/20 + 1 = 3. A larger request is clamped, e.g. 7 becomes 3, and with no rows the page
    /// becomes 0.
    /// </summary>
    protected void ddlGoTo_SelectedIndexChanged(object sender, EventArgs e)
    {
        int requestedPageIndex;
        if (!int.TryParse(txtGoToPage.Text, out requestedPageIndex))
        {
            return;
        }

        selectedPageSize.Value = ddlGoTo.Text;
        int requestedPageSize = Convert.ToInt32(selectedPageSize.Value);

        // The count is re-read on every postback, so the page total follows rows added or removed
        // since the last request. A page size of 0 would divide by zero below.
        int totalRowCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));

        int totalPage = (totalRowCount - (totalRowCount % requestedPageSize)) / requestedPageSize +
        ((totalRowCount % requestedPageSize) > 0 ? 1 : 0);
        int currPageIndex;
        if (requestedPageIndex > totalPage)
            currPageIndex = requestedPageIndex = totalPage;
        else
            currPageIndex = requestedPageIndex;

        selectedPageIndex.Value = currPageIndex.ToString();

        LoadLockedDedDetails(currPageIndex, requestedPageSize);

        UpdateStatus(currPageIndex, totalRowCount, requestedPageSize); // update status client ui control
    }

    /// <summary>
    /// Always loads page 1 and then recounts rows only for the status line.
    /// </summary>
    protected void btnFirst_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);
        selectedPageIndex.Value = "1";
        LoadLockedDedDetails(1, pageSize);

        int totalRowCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));
        UpdateStatus(1, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Stops on page 1 because the new index would be 0. The row count is fetched before that check
    /// either way.
    /// </summary>
    protected void btnPrevious_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        int totalRowCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));

        int currPageIndex = Convert.ToInt32(selectedPageIndex.Value) - 1;

        if (currPageIndex <= 0)
            return;

        selectedPageIndex.Value = currPageIndex.ToString();
        LoadLockedDedDetails(currPageIndex, pageSize);

        UpdateStatus(currPageIndex, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Non-integer or below-1 input restores the box to the stored page and does nothing else. A
    /// larger page is clamped to the last one; with zero rows that is page 0, which is then loaded.
    /// </summary>
    protected void txtGoToPage_TextChanged(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);
        int requestedPageIndex;
        if (!int.TryParse(txtGoToPage.Text, out requestedPageIndex))
        {
            txtGoToPage.Text = selectedPageIndex.Value;
            return;
        }

        if (requestedPageIndex < 1)
        {
            txtGoToPage.Text = selectedPageIndex.Value;
            return;
        }

        int totalRowCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));

        int totalPage = (totalRowCount - (totalRowCount % pageSize)) / pageSize +
        ((totalRowCount % pageSize) > 0 ? 1 : 0);
        int currPageIndex;
        if (requestedPageIndex > totalPage)
        {
            requestedPageIndex = totalPage;
            currPageIndex = totalPage;
        }
        else
            currPageIndex = requestedPageIndex;

        selectedPageIndex.Value = currPageIndex.ToString();
        LoadLockedDedDetails(currPageIndex, pageSize);

        UpdateStatus(currPageIndex, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Returns unchanged when the next index passes the page count, e.g. from page 3 of 3.
    /// </summary>
    protected void btnNext_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);
        int totalRowCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));
        int totalPage = (totalRowCount - (totalRowCount % pageSize)) / pageSize +
        ((totalRowCount % pageSize) > 0 ? 1 : 0);
        int currPageIndex = Convert.ToInt32(selectedPageIndex.Value) + 1;

        if (totalPage < currPageIndex)
            return;

        selectedPageIndex.Value = currPageIndex.ToString();
        LoadLockedDedDetails(currPageIndex, pageSize);

        UpdateStatus(currPageIndex, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Jumps to totalPage from the same ceiling division. With zero rows that is 0, which is passed
    /// to the loader and status as it is.
    /// </summary>
    protected void btnLast_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);
        int totalRowCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));
        int totalPage = (totalRowCount - (totalRowCount % pageSize)) / pageSize +
        ((totalRowCount % pageSize) > 0 ? 1 : 0);

        selectedPageIndex.Value = totalPage.ToString();
        LoadLockedDedDetails(totalPage, pageSize);

        UpdateStatus(totalPage, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Follows the same flow as ddlGoTo_SelectedIndexChanged for the temporary-challan grid, but
    /// counts with GetTempChallanDetailCount, reads the size from cmbGoTo and writes the final page
    /// into txtGoToPage1. Like every temp-grid handler, it calls UpdateSession before touching the
    /// page and UpdateSelectUnselect after the reload.
    /// </summary>
    protected void cmbGoTo1_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateSession();
        int requestedPageIndex;
        if (!int.TryParse(txtGoToPage1.Text, out requestedPageIndex))
        {
            return;
        }

        selectedPageSize.Value = cmbGoTo.Text;
        int requestedPageSize = Convert.ToInt32(selectedPageSize.Value);

        int totalRowCount = new ChallanFacade().GetTempChallanDetailCount();

        int totalPage = (totalRowCount - (totalRowCount % requestedPageSize)) / requestedPageSize +
        ((totalRowCount % requestedPageSize) > 0 ? 1 : 0);
        int currPageIndex;
        if (requestedPageIndex > totalPage)
            currPageIndex = requestedPageIndex = totalPage;
        else
            currPageIndex = requestedPageIndex;

        selectedPageIndex.Value = currPageIndex.ToString();

        LoadTempChallansPaged(currPageIndex, requestedPageSize);
        txtGoToPage1.Text = currPageIndex.ToString();
        UpdateSelectUnselect();
        UpdateTempChallanStatus(currPageIndex, totalRowCount, requestedPageSize); // update status client ui control
    }

    /// <summary>
    /// Always loads page 1 of the temporary challans.
    /// </summary>
    protected void btnFirst1_Click(object sender, EventArgs e)
    {
        UpdateSession();
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        int totalRowCount = new ChallanFacade().GetTempChallanDetailCount();

        selectedPageIndex.Value = "1";
        LoadTempChallansPaged(1, pageSize);
        UpdateSelectUnselect();
        UpdateTempChallanStatus(1, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Stops on page 1, as the locked grid's Previous does.
    /// </summary>
    protected void btnPrevious1_Click(object sender, EventArgs e)
    {
        UpdateSession();
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        int totalRowCount = new ChallanFacade().GetTempChallanDetailCount();

        int currPageIndex = Convert.ToInt32(selectedPageIndex.Value) - 1;

        if (currPageIndex <= 0)
            return;

        selectedPageIndex.Value = currPageIndex.ToString();
        LoadTempChallansPaged(currPageIndex, pageSize);
        UpdateSelectUnselect();
        UpdateTempChallanStatus(currPageIndex, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Applies the go-to rules of txtGoToPage_TextChanged to the temporary grid: bad or below-1
    /// input restores the box, and a larger page is clamped to the last.
    /// </summary>
    protected void txtGoToPage1_TextChanged(object sender, EventArgs e)
    {
        UpdateSession();
        int pageSize = Convert.ToInt32(selectedPageSize.Value);
        int requestedPageIndex;
        if (!int.TryParse(txtGoToPage1.Text, out requestedPageIndex))
        {
            txtGoToPage1.Text = selectedPageIndex.Value;
            return;
        }

        if (requestedPageIndex < 1)
        {
            txtGoToPage1.Text = selectedPageIndex.Value;
            return;
        }

        int totalRowCount = new ChallanFacade().GetTempChallanDetailCount();

        int totalPage = (totalRowCount - (totalRowCount % pageSize)) / pageSize +
        ((totalRowCount % pageSize) > 0 ? 1 : 0);
        int currPageIndex;
        if (requestedPageIndex > totalPage)
        {
            requestedPageIndex = totalPage;
            currPageIndex = totalPage;
        }
        else
            currPageIndex = requestedPageIndex;

        selectedPageIndex.Value = currPageIndex.ToString();
        LoadTempChallansPaged(currPageIndex, pageSize);
        UpdateSelectUnselect();
        UpdateTempChallanStatus(currPageIndex, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Returns unchanged when the next index passes the temporary grid's page count.
    /// </summary>
    protected void btnNext1_Click(object sender, EventArgs e)
    {
        UpdateSession();
        int pageSize = Convert.ToInt32(selectedPageSize.Value);
        int totalRowCount = new ChallanFacade().GetTempChallanDetailCount();
        int totalPage = (totalRowCount - (totalRowCount % pageSize)) / pageSize +
        ((totalRowCount % pageSize) > 0 ? 1 : 0);
        int currPageIndex = Convert.ToInt32(selectedPageIndex.Value) + 1;

        if (totalPage < currPageIndex)
            return;

        selectedPageIndex.Value = currPageIndex.ToString();
        LoadTempChallansPaged(currPageIndex, pageSize);
        UpdateSelectUnselect();
        UpdateTempChallanStatus(currPageIndex, totalRowCount, pageSize);  // update status client ui control
    }

    /// <summary>
    /// Jumps to the last page, which is 0 when there are no temporary challans.
    /// </summary>
    protected void btnLast1_Click(object sender, EventArgs e)
    {
        UpdateSession();
        int pageSize = Convert.ToInt32(selectedPageSize.Value);
        int totalRowCount = new ChallanFacade().GetTempChallanDetailCount();
        int totalPage = (totalRowCount - (totalRowCount % pageSize)) / pageSize +
        ((totalRowCount % pageSize) > 0 ? 1 : 0);

        selectedPageIndex.Value = totalPage.ToString();
        LoadTempChallansPaged(totalPage, pageSize);
        UpdateSelectUnselect();
        UpdateTempChallanStatus(totalPage, totalRowCount, pageSize);  // update status client ui control
    }
    #region Methods

    /// <summary>
    /// Loads one page for the selected month and binds a projection. Math.Round without a mode
    /// rounds halves to even (2.5 to 2, 3.5 to 4). A challan number of "0" and Common.DefaultDate
    /// show as blank, and other dates print as dd/MM/yyyy. The query runs when DataBind enumerates
    /// it.
    /// </summary>
    private void LoadLockedDedDetails(int pageIndex, int pageSize)
    {
        List<Jalsano.TDS.BusinessObjects.Challan> listBulkChallan = new ChallanFacade().GetLockedDedDetailsMonthwise(pageIndex, pageSize, Convert.ToInt16(ddlMonth.SelectedValue));

        rptBulkChallan.DataSource = from challan in listBulkChallan
                                    select new
                                    {
                                        BranchName = challan.BranchName,
                                        BranchID = challan.BranchID,
                                        IncomeTax = Math.Round(challan.IncomeTax),
                                        Surcharge = Math.Round(challan.Surcharge),
                                        EducationCess = Math.Round(challan.EducationCess),
                                        TotalAmount = Math.Round(challan.TotalDedAmount),
                                        SectionId = challan.SectionID,
                                        SectionName = challan.SectionName,
                                        CompanyType = challan.IsCompany ? "Company" : "NonCompany",
                                        HasPartPayment = challan.HasPartPayment,
                                        ChallanNo = challan.BankChallanNumber == "0" ? "" : challan.BankChallanNumber,
                                        ChallanDate = challan.ChallanPaidDate == Common.DefaultDate ? "" : challan.ChallanPaidDate.ToString("dd/MM/yyyy"),
                                        BSRCode = challan.BankBSRCode,
                                        ChallanID = challan.ChallanID,

                                    };

        rptBulkChallan.DataBind();

    }
    /// <summary>
    /// Writes the page state back to the hidden fields and builds the status line. start =
    /// (page-1)*size+1 and end = min(start+size-1, total); page 3, size 20, 45 rows gives "Showing
    /// 41-45 of 45 [Page 3 of 3]". Zero rows disable every control, set the box to 0, and return
    /// before the last two assignments.
    /// </summary>
    private void UpdateStatus(int currentPageIndex, int totalRowCount, int pageSize)
    {
        selectedPageIndex.Value = currentPageIndex.ToString();
        selectedPageSize.Value = pageSize.ToString();
        int startRowNumber = (currentPageIndex - 1) * pageSize + 1;
        int endRowNumber = ((startRowNumber + pageSize) - 1) > totalRowCount ? totalRowCount : (startRowNumber + pageSize) - 1;

        int totalPages = (totalRowCount - (totalRowCount % pageSize)) / pageSize +
        ((totalRowCount % pageSize) > 0 ? 1 : 0);

        if (totalRowCount > 0)
        {
            ddlGoTo.Enabled = true;
            txtGoToPage.Enabled = true;
            lblGridStatus.Text =
                string.Format("Showing {0}-{1} of {2} [Page {3} of {4}]",
                    startRowNumber, endRowNumber, totalRowCount, currentPageIndex, totalPages);
        }
        else
        {
            lblGridStatus.Text = "Showing 0-0 of 0 [Page 0 of 0]";
            btnFirst.Enabled = false;
            btnPrevious.Enabled = false;
            btnNext.Enabled = false;
            btnLast.Enabled = false;

            ddlGoTo.Enabled = false;
            txtGoToPage.Enabled = false;
            txtGoToPage.Text = "0";
            return;
        }
        // First and Previous are off on page 1, and Next and Last are off on the last page; a
        // single page disables all four.
        if (currentPageIndex == 1)
        {
            btnFirst.Enabled = false;
            btnPrevious.Enabled = false;
            if (currentPageIndex == totalPages)
            {
                btnNext.Enabled = false;
                btnLast.Enabled = false;
            }
            else
            {
                btnNext.Enabled = true;
                btnLast.Enabled = true;
            }
        }
        else
        {
            btnFirst.Enabled = true;
            btnPrevious.Enabled = true;
            if (currentPageIndex == totalPages)
            {
                btnNext.Enabled = false;
                btnLast.Enabled = false;
            }
            else
            {
                btnNext.Enabled = true;
                btnLast.Enabled = true;
            }
        }
        ddlGoTo.Text = pageSize.ToString();
        txtGoToPage.Text = currentPageIndex.ToString();

    }
    #endregion
}
