/*
 * Handles the OLTAS generate button on the challan payment page. When one of the bank hidden flags
 * is "1", it hands off to that bank's generator; otherwise it builds the files itself under
 * UserFiles, then the financial-year folder, then the branch folder. In that path it writes a
 * vendor summary and fetches challan rows from the facades. Depending on hdnIsUBI, it then writes
 * either RT01 records with RT04 and RT02 trailers plus TTUM entries, or two zipped text files that
 * split 94A/195 records from the rest. Produced files become download links carrying an encrypted
 * path, and collected source-to-history pairs are copied into History at the end.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.IO;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.Framework;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
public partial class Challan_ChallansPaymentIntegration : BasePage
{
    protected void btnGenerateOltas_Click(object sender, EventArgs e)
    {
        WriteToLogFile("==== btnGenerateOltas - START ====");
        // The flags are tested in this order and only the first one set to "1" is acted on; KB and
        // TMB both call GenerateFilesForKB(false), while Corp calls it with true.
        if (hdnIsUCO.Value == "1")
            GenerateFilesForUCO();
        else if (hdnIsIB.Value == "1")
            GenerateFilesForIB();
        else if (hdnIsUBI.Value == "1")
            GenerateFilesForUBI();
        else if (hdnIsSynd.Value == "1")
            GenerateFilesForCalmera();
        else if (hdnIsOBC.Value == "1")
            GenerateFilesForZENVIVO();
        else if (hdnIsSBP.Value == "1")
            GenerateFilesForSBP();
        else if (hdnIsCB.Value == "1")
            GenerateFilesForCB();
        else if (hdnIsKB.Value == "1")
            GenerateFilesForKB(false);
        else if (hdnIsCBI.Value == "1")
            GenerateFilesForCBI();
        else if (hdnIsAB.Value == "1")
            GenerateFilesForAB();
        else if (hdnIsUB.Value == "1")
            GenerateFilesForUB();
        else if (hdnIsCorp.Value == "1")
            GenerateFilesForKB(true);
        else if (hdnIsJK.Value == "1")
            GenerateFilesForJK();
        else if (hdnIsTMB.Value == "1")
            GenerateFilesForKB(false);
        else if (hdnIsBOM.Value == "1")
            GenerateFilesForBOM();
        else
        {
            // This fallback runs only when none of the flags above is "1"; Server.MapPath("~")
            // gives the application root on disk, under which every path below is built.
            string path = Server.MapPath("~");
            String finalmsg = string.Empty;
            int selectedBranchID = Convert.ToInt32(SessionHelper.Current.SelectedBranchID);
            WriteToLogFile("BranchID : " + selectedBranchID);
            int finyear = Common.ConvertToInt(SessionHelper.Current.FinYear);
            // The year folder is named from the session financial year, for example 2023 gives
            // "2023-" plus "2024".Substring(2), that is "2023-24".
            string folderName = Common.ConvertToString(finyear) + "-" + Common.ConvertToString((finyear + 1)).Substring(2);
            string folder = "";
            string history = "";
            // Each level is created before the next is appended, so UserFiles, the year folder and
            // its History subfolder all exist before any file is written or copied.
            folder = path + "\\UserFiles";
            CreateFolder(folder);
            folder = folder + "\\" + folderName;
            CreateFolder(folder);
            history = folder + "\\" + "History";
            CreateFolder(history);
            WriteToLogFile("History : " + history);
            // Collects source file to History destination pairs; they are only copied after
            // generation, and Add throws if the same source path is added twice.
            Dictionary<string, string> files = new Dictionary<string, string>();
            string BranchFolder = "";
            Ionic.Zip.ZipFile zip = null;
            // The branch folder is named by the selected branch ID, with an Oltas subfolder when
            // hdnIsUBI is "1" and ZonalFiles otherwise.
            if (hdnIsUBI.Value == "1")
            {
                WriteToLogFile("hdnIsUBI : " + hdnIsUBI);
                folder = folder + "\\" + selectedBranchID + "\\" + "Oltas";
                BranchFolder = folder;
                CreateFolder(folder);
            }
            else
            {
                WriteToLogFile("hdnIsUBI : " + 0);
                folder = folder + "\\" + selectedBranchID + "\\" + "ZonalFiles";
                BranchFolder = folder;
                WriteToLogFile("BranchFolder : " + folder);
                CreateFolder(folder);
            }
            string finalBankFile = string.Empty;
            WriteToLogFile("Step 1");
            if (hdnIsUBI.Value == "1")
            {
                // finalBankFile is set only here; on other paths it stays an empty string, for
                // which File.Exists returns false.
                finalBankFile = folder + "\\" + "C7220080290179" + DateTime.Now.ToString("ddMMyy") + "32.txt";
            }
            // A date-stamped file name, for example 15 March 2024 gives "15032430.029"; the TTUM
            // step later replaces this value with the TTUM file name.
            string finalFile = DateTime.Now.ToString("ddMMyy") + "30.029";
            WriteToLogFile("Step 2 === " + finalFile);
            // For example "VendorSummary_150324.txt" inside the branch folder; a second run on the
            // same day overwrites it.
            string finalSummaryFile = folder + "\\" + "VendorSummary_" + DateTime.Now.ToString("ddMMyy") + ".txt";
            WriteToLogFile("Step 3 === " + finalSummaryFile);
            string bankfinalFile = "";
            string bankfinalZipFile = "";
            if (hdnIsUBI.Value == "1")
            {
                WriteToLogFile("Step 4");
                // The text file and its zip share the same day stamp; the text file is only an
                // intermediate and is deleted once zipped.
                bankfinalFile = folder + "\\" + "DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
                bankfinalZipFile = folder + "\\" + "DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
                using (StreamWriter sw = new StreamWriter(bankfinalFile))
                {
                    foreach (string s in new List<string>())
                    {
                        sw.WriteLine(s);
                    }
                    sw.Close();
                }
            }
            // The summary is written only when the flag is exactly "0"; any other value, including
            // empty, falls into the zip branch below.
            if (hdnIsUBI.Value == "0")
            {
                WriteToLogFile("Step 5");
                using (StreamWriter sw = new StreamWriter(finalSummaryFile))
                {
                    // Each string returned by the facade becomes one line of the summary, so an
                    // empty list leaves an empty file.
                    var lstData = new TextImportFacade().GetText26QVSummary(hdnIsIB.Value == "1");
                    foreach (string s in lstData)
                    {
                        sw.WriteLine(s);
                    }
                    sw.Close();
                }
            }
            else
            {
                WriteToLogFile("Step 6");
                zip = new Ionic.Zip.ZipFile();
                // The empty directory argument puts the text file at the root of the archive
                // rather than under its disk path.
                zip.AddFile(bankfinalFile, "");
                zip.Save(bankfinalZipFile);
                zip.Dispose();
                // From here on folder holds the path of the RT01&RT04 file, not a directory; later
                // writes, existence checks and links use it as a file path.
                folder = folder + "\\" + finalFile;
                // Any copy left from an earlier run today is removed before the writers below
                // create the file again.
                if (File.Exists(folder))
                {
                    File.Delete(folder);
                }
                if (File.Exists(finalBankFile))
                {
                    File.Delete(finalBankFile);
                }
                if (File.Exists(bankfinalFile))
                {
                    File.Delete(bankfinalFile);
                }
            }
            WriteToLogFile("Step 7");
            if (hdnIsUBI.Value == "1")
            {
                WriteToLogFile("Step 8");
                // Neither writer is in a using block; each is closed explicitly on both outcomes
                // below, which also flushes it before the file is linked or copied.
                StreamWriter sw = new StreamWriter(folder);
                StreamWriter swToGenerate = new StreamWriter(finalBankFile);
                List<RT01> lstRT01Data = null;
                string strCIN = "";
                // The fourth argument is 1 when hdnIsUBI is "1" and 2 otherwise; the remaining
                // values come from page members.
                lstRT01Data = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, true, hdnIsUBI.Value == "1" ? 1 : 2, string.Empty, string.Empty, ABConcept, VendorBranchcode);
                WriteToLogFile("Step 9");
                // rt04 totals major head 0020 and rt04ref totals 0021; the chained assignments
                // give both records the same shared fields.
                RT04 rt04 = new RT04();
                RT04 rt04ref = new RT04();
                rt04ref.RecordType = rt04.RecordType = "04";
                rt04ref.BankCode = rt04.BankCode = (hdnIsUBI.Value == "1" ? "029" : "026");
                rt04ref.BranchCode = rt04.BranchCode = "0660";
                rt04.MajorHeadCode = "0020";
                rt04ref.MajorHeadCode = "0021";
                rt04ref.ErrorRefundCount = rt04.ErrorRefundCount = "0";
                rt04ref.ErrorChallanCount = rt04.ErrorChallanCount = "0";
                rt04ref.TotalRefundAmount = rt04.TotalRefundAmount = 0;
                rt04ref.BranchCount = rt04.BranchCount = "0001";
                rt04ref.Trans_Date = rt04.Trans_Date = DateTime.Now.ToString("ddMMyy");
                rt04ref.Refund_Date = rt04.Refund_Date = "";
                WriteToLogFile("Step 10");
                int i = 0;
                int j = 0;
                double totalAmountpaid = 0;
                double totalAmountpaidref = 0;
                foreach (RT01 item in lstRT01Data)
                {
                    // Drops the first character of the file number; the value is overwritten on
                    // every row, so only the last row's value reaches BranchScroll below, and a
                    // null or empty file number throws here.
                    strCIN = item.RT1FileNumber.Substring(1, item.RT1FileNumber.Length - 1);
                    item.ZAOCode = ZAOCode;
                    // Rows with major head "0020" go to rt04 and every other head goes to rt04ref;
                    // for example amounts 100 and 250 under 0020 and 40 under 0021 give i = 2,
                    // total 350, j = 1, ref total 40.
                    if (item.MajorHeadCode == "0020")
                    {
                        i++; totalAmountpaid += item.TotalAmountpaid;
                    }
                    else { j++; totalAmountpaidref += item.TotalAmountpaid; }
                    // Each RT01 line goes into both the RT01&RT04 file and the RT01&RT02 file.
                    sw.WriteLine(item.ToString());
                    swToGenerate.WriteLine(item.ToString());
                }
                WriteToLogFile("Step 11");
                // Trailers, links and status updates happen only when at least one row was
                // fetched.
                if (lstRT01Data.Count > 0)
                {
                    WriteToLogFile("Step 12");
                    rt04.ChallanCount = i.ToString(); rt04.TotalChallanAmount = totalAmountpaid;
                    rt04ref.ChallanCount = j.ToString(); rt04ref.TotalChallanAmount = totalAmountpaidref;
                    // The two RT04 trailers follow all RT01 rows, and closing sw here completes
                    // that file.
                    sw.WriteLine(rt04.ToString());
                    sw.WriteLine(rt04ref.ToString());
                    sw.Close();
                    WriteToLogFile("Step 13");
                    // The same two objects are reused as RT02 records, so counts and totals carry
                    // over while branch code and record type change.
                    rt04ref.BranchCode = rt04.BranchCode = (hdnIsUBI.Value == "1" ? "0179" : "1632");
                    rt04ref.RecordType = rt04.RecordType = "02";
                    // BranchScroll is "C" or "I" followed by the CIN taken from the last row read.
                    rt04.ChallanCount = i.ToString(); rt04.TotalChallanAmount = totalAmountpaid; rt04.ZAOCode = ZAOCode; rt04.BranchScroll = "C" + strCIN;
                    rt04ref.ChallanCount = j.ToString(); rt04ref.TotalChallanAmount = totalAmountpaidref; rt04ref.ZAOCode = ZAOCode; rt04ref.BranchScroll = "I" + strCIN;
                    WriteToLogFile("Step 14");
                    // Picks the RT02 line format: ToRT02String when hdnIsUBI is "1",
                    // ToRT02StringIB otherwise.
                    if (hdnIsUBI.Value == "1")
                    {
                        WriteToLogFile("Step 15");
                        swToGenerate.WriteLine(rt04.ToRT02String());
                        swToGenerate.WriteLine(rt04ref.ToRT02String());
                    }
                    else
                    {
                        WriteToLogFile("Step 16");
                        swToGenerate.WriteLine(rt04.ToRT02StringIB());
                        swToGenerate.WriteLine(rt04ref.ToRT02StringIB());
                    }
                    WriteToLogFile("Step 17");
                    swToGenerate.Close();
                    WriteToLogFile("Step 18");
                    //Creating TTUM Files
                    if (hdnIsUBI.Value == "1")
                    {
                        WriteToLogFile("Step 19");
                        finalFile = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
                        BranchFolder = BranchFolder + "\\" + finalFile;
                        // The nested conditional maps the first flag set to "1" to a bank number:
                        // UBI 1, UCO 3, SBP 4, CB 5, KB 6, CBI 7, AB 8, UB 10, Synd 11, OBC 12,
                        // Corp 14, JK 15, TMB 16, BOM 17, and 2 when none is set.
                        List<TTUM> lstInterestRemm = new ChallanFacade().GetTTUMData(
                            Common.ConvertToInt(ddlMonth.SelectedValue), true, Common.ConvertToInt(SessionHelper.Current.FinYear), hdnIsUBI.Value == "1" ? 1 : (hdnIsUCO.Value == "1" ? 3 : (hdnIsSBP.Value == "1" ? 4 : (hdnIsCB.Value == "1" ? 5 : (hdnIsKB.Value == "1" ? 6 : (hdnIsCBI.Value == "1" ? 7 : (hdnIsAB.Value == "1" ? 8 : (hdnIsUB.Value == "1" ? 10 : (hdnIsSynd.Value == "1" ? 11 : (hdnIsOBC.Value == "1" ? 12 : (hdnIsCorp.Value == "1" ? 14 : (hdnIsJK.Value == "1" ? 15 : (hdnIsTMB.Value == "1" ? 16 : (hdnIsBOM.Value == "1" ? 17 : 2))))))))))))), ABConcept, VendorBranchcode);
                        WriteToLogFile("Step 20 GetTTUMData()");
                        double dblAmount = 0;
                        // Each fetched entry becomes a debit line dated ddMMyyyy, with Particular1
                        // prefixed "BrCode" and padded to 30 characters and Particular2 padded to
                        // 20.
                        foreach (TTUM tdata in lstInterestRemm)
                        {
                            tdata.TranType = "D"; tdata.Date = DateTime.Now.ToString("ddMMyyyy");
                            tdata.Particular1 = ("BrCode" + tdata.Particular1).PadRight(30); tdata.Particular2 = tdata.Particular2.PadRight(20);
                            // The amount is added to the total before it is reformatted, since
                            // after the next line it no longer parses as a decimal value.
                            dblAmount += Common.ConvertToDouble(tdata.Amount);
                            // Removing the point and left-padding gives a fixed 18-digit field,
                            // for example "1234.50" becomes "000000000000123450".
                            tdata.Amount = tdata.Amount.Replace(".", "").PadLeft(18, '0');
                        }
                        WriteToLogFile("Step 21");
                        TTUM ttem = new TTUM();
                        // A single credit line against the entered account balances the debits
                        // with their summed amount.
                        ttem.AccountNo = txtAccountNo.Text.Trim(); ttem.TranType = "C"; ttem.Date = DateTime.Now.ToString("ddMMyyyy"); ttem.Particular1 = "Main Road"; ttem.Particular2 = "";
                        ttem.Particular1 = ttem.Particular1.PadRight(30); ttem.Particular2 = ttem.Particular2.PadRight(20);
                        // Turns the total into a string without a decimal point: 1234.5 gives
                        // "1234" and "5", padded to "123450"; 1234.56 gives "123456".
                        string[] strTempAmt = dblAmount.ToString().Split('.');
                        string strAmount = "";
                        WriteToLogFile("Step 22");
                        if (strTempAmt.Length > 1)
                        {
                            WriteToLogFile("Step 23");
                            if (strTempAmt[1].Length < 2)
                            {
                                strAmount = strTempAmt[0] + strTempAmt[1] + "0";
                            }
                            else
                            {
                                strAmount = strTempAmt[0] + strTempAmt[1];
                            }
                        }
                        else
                        {
                            // A whole total has no fraction part, so 1234 becomes "123400".
                            strAmount = strTempAmt[0] + "00";
                        }
                        WriteToLogFile("Step 24 strAmount : " + strAmount);
                        ttem.Amount = strAmount.PadLeft(18, '0');
                        WriteToLogFile("Step 25 tdata.Amount : " + ttem.Amount);
                    }
                    // finalFile holds the TTUM name when the TTUM step ran and the date-stamped
                    // .029 name otherwise.
                    string details = finalmsg + "OLTAS File " + finalFile + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now;
                    WriteToLogFile("Step 26 details : " + details);
                    WriteToLogFile("Before SaveOltasDetails()");
                    // Stores the run description and then the RT file number through the facades,
                    // before links are set up.
                    new ChallanFacade().SaveOltasDetails(details);
                    WriteToLogFile("After SaveOltasDetails()");
                    WriteToLogFile("Before SaveRTFileNo()");
                    new TextImportFacade().SaveRTFileNo();
                    WriteToLogFile("After SaveRTFileNo()");
                    if (hdnIsUBI.Value == "1")
                    {
                        WriteToLogFile("Step 27");
                        // History copies use a ddMMyyHHmmss stamp. The TTUM copy has only the day,
                        // so a second run on the same day overwrites it.
                        files.Add(finalBankFile, history + "\\" + "C7220080290179" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
                        files.Add(bankfinalZipFile, history + "\\" + "DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
                        files.Add(BranchFolder, history + "\\" + "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL");
                        WriteToLogFile("Step 28");
                    }
                    else
                    {
                        WriteToLogFile("Step 29");
                        files.Add(finalBankFile, history + "\\" + "0261632" + DateTime.Now.ToString("ddMMyyHHmmss") + ".OLT");
                        files.Add(finalSummaryFile, history + "\\" + "VendorSummary_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".txt");
                        WriteToLogFile("Step 30");
                    }
                    WriteToLogFile("Step 31");
                    // Links are shown only for files that exist on disk; the path goes into the
                    // query string through Encrypt_Query_String_Others with the page Key.
                    if (File.Exists(finalBankFile))
                    {
                        WriteToLogFile("Step 32 : " + finalBankFile);
                        hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(finalBankFile, Key, false);
                        hlnkDownloadRT02.Text = "Download RT01&RT02 File";
                        hlnkDownloadRT02.Visible = true;
                    }
                    if (hdnIsUBI.Value == "1")
                    {
                        if (File.Exists(bankfinalZipFile))
                        {
                            WriteToLogFile("Step 33 : " + bankfinalZipFile);
                            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(bankfinalZipFile, Key, false);
                            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
                            hlinkDownloadText.Visible = true;
                        }
                        // folder is the RT01&RT04 file path set before the writers were opened.
                        if (File.Exists(folder))
                        {
                            WriteToLogFile("Step 34 : " + folder);
                            hlnDownloadRT.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(folder, Key, false);
                            hlnDownloadRT.Text = "Download RT01&RT04 File";
                            hlnDownloadRT.Visible = true;
                        }
                    }
                    else if (File.Exists(finalSummaryFile))
                    {
                        WriteToLogFile("Step 35 : " + finalSummaryFile);
                        hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(finalSummaryFile, Key, false);
                        hlinkDownloadText.Text = "Download VendorSummary file";
                        hlinkDownloadText.Visible = true;
                    }
                    new TextImportFacade().UpdateRTFileNo(true);
                    // The last three flags passed to SetOltasStatus differ between the two cases:
                    // true, true, false here and false, false, true in the other.
                    if (hdnIsUBI.Value == "1")
                    {
                        WriteToLogFile("Before SetOltasStatus() 1");
                        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
                        WriteToLogFile("After SetOltasStatus() 1");
                    }
                    else
                    {
                        WriteToLogFile("Before SetOltasStatus() 2");
                        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, false, false, true);
                        WriteToLogFile("After SetOltasStatus() 2");
                    }
                    // After a successful run the button is disabled and the transaction section
                    // hidden on this response.
                    btnGenerateOltas.Enabled = false;
                    transactionSection.Visible = false;
                }
                else
                {
                    // With no rows both files are left with no records; no History pairs were
                    // added, so the copy loop below does nothing.
                    sw.Close();
                    swToGenerate.Close();
                    WriteToLogFile("No Records to Generate OLTAS Files");
                    BasePage.ShowAlertMessage("No Records to Generate OLTAS Files");
                }
            }
            else
            {
                WriteToLogFile("Step 36");
                List<RT01> lstData = null;
                // Split path: records are fetched by account and written as two zipped text files
                // instead of RT01/RT04 files.
                if (hdnIsUBI.Value == "0")
                {
                    WriteToLogFile("Step 37");
                    string IBfolder = "";
                    string NONIBfolder = "";
                    string strIBData = "";
                    string strNonIBData = "";
                    WriteToLogFile("Step 38");
                    // The AllFiles folder is created if needed and emptied of earlier .txt files.
                    string strAllData = BranchFolder + "\\" + "AllFiles";
                    CreateFolder(strAllData);
                    if (Directory.Exists(strAllData))
                    {
                        WriteToLogFile("Step 39 : " + strAllData);
                        foreach (var FilesDelete in Directory.GetFiles(strAllData, "*.txt"))
                        {
                            File.Delete(FilesDelete);
                        }
                    }
                    WriteToLogFile("Step 40");
                    // Here folder is still the ZonalFiles directory, because it was reassigned to
                    // a file path only on the zip branch.
                    IBfolder = folder + "\\Interest";
                    CreateFolder(IBfolder);
                    NONIBfolder = folder + "\\NonInteres";
                    CreateFolder(NONIBfolder);
                    // Both folders are zipped whole below, so files left from earlier days are
                    // removed first.
                    foreach (var FilesDelete in Directory.GetFiles(IBfolder, "*.txt").Concat(Directory.GetFiles(NONIBfolder, "*.txt")))
                    {
                        File.Delete(FilesDelete);
                    }
                    WriteToLogFile("Step 41");
                    strNonIBData = folder + "\\NonInterestRemittedFile" + DateTime.Now.ToString("ddMMyy") + ".zip";
                    strIBData = folder + "\\InterestRemittedFile" + DateTime.Now.ToString("ddMMyy") + ".zip";
                    WriteToLogFile("Before GetIBOltasfile()");
                    // The second argument is true when the KB, Corp, TMB or BOM flag is "1".
                    lstData = new ChallanFacade().GetIBOltasfile(txtAccountNo.Text, hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1");
                    WriteToLogFile("After GetIBOltasfile()");
                    // Records with nature of payment "94A" or "195" form one list and all others
                    // the other, each ordered by challan serial number.
                    var lst194A = lstData.Where(item => item.NatureofPayment == "94A" || item.NatureofPayment == "195").OrderBy(item => item.ChallanSerialNo);
                    // Except also drops repeated items that compare equal, so such duplicates
                    // appear once in OtherList.
                    var OtherList = lstData.Except(lst194A).OrderBy(item => item.ChallanSerialNo);
                    WriteToLogFile("Step 42");
                    if (lstData.Count > 0)
                    {
                        WriteToLogFile("Step 43");
                        // The text file in the Interest folder holds OtherList and is zipped to
                        // the NonInterestRemittedFile zip; the text file in NonInteres holds the
                        // 94A/195 list and is zipped to the InterestRemittedFile zip.
                        string IBFile = IBfolder + "\\NonInterestRemittedFile_" + DateTime.Now.ToString("ddMMyy") + ".txt";
                        string NONIBFile = NONIBfolder + "\\InterestRemittedFile_" + DateTime.Now.ToString("ddMMyy") + ".txt";
                        StreamWriter sw = null;
                        sw = new StreamWriter(IBFile);
                        WriteToLogFile("Step 44");
                        // Each record gets the entered account number before it is formatted; an
                        // empty list still leaves an empty file that gets zipped.
                        foreach (RT01 item in OtherList)
                        {
                            item.AccNo = txtAccountNo.Text;
                            sw.WriteLine(item.ToStringIB());
                        }
                        sw.Close();
                        zip = new Ionic.Zip.ZipFile();
                        // AddDirectory adds every file in the folder, which holds only the file
                        // just written.
                        zip.AddDirectory(IBfolder);
                        zip.Save(strNonIBData);
                        zip.Dispose();
                        WriteToLogFile("Step 45");
                        sw = new StreamWriter(NONIBFile);
                        foreach (RT01 item in lst194A)
                        {
                            item.AccNo = txtAccountNo.Text;
                            sw.WriteLine(item.ToStringIB());
                        }
                        sw.Close();
                        WriteToLogFile("Step 46");
                        zip = new Ionic.Zip.ZipFile();
                        zip.AddDirectory(NONIBfolder);
                        zip.Save(strIBData);
                        zip.Dispose();
                        WriteToLogFile("Step 47");
                        // The non-interest zip goes to the RT02 link, the summary to the text link
                        // and the interest zip to the TTUM link, each only if the file exists.
                        if (File.Exists(strNonIBData))
                        {
                            WriteToLogFile("Step 48 : " + strNonIBData);
                            hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(strNonIBData, Key, false);
                            hlnkDownloadRT02.Text = "Download TDS NonInterest File";
                            hlnkDownloadRT02.Visible = true;
                        }
                        if (File.Exists(finalSummaryFile))
                        {
                            WriteToLogFile("Step 49 : " + finalSummaryFile);
                            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(finalSummaryFile, Key, false);
                            hlinkDownloadText.Text = "Download VendorSummary file";
                            hlinkDownloadText.Visible = true;
                        }
                        if (File.Exists(strIBData))
                        {
                            WriteToLogFile("Step 50 : " + strIBData);
                            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(strIBData, Key, false);
                            hlinkDownloadTTUM.Text = "Download TDS Interest File";
                            hlinkDownloadTTUM.Visible = true;
                        }
                        WriteToLogFile("Step 51 Before SetOltasStatus()");
                        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, false, false, true);
                        WriteToLogFile("Step 52 After SetOltasStatus()");
                        // Besides disabling generation, a successful run hides the create, clear,
                        // cancel and generate buttons.
                        btnGenerateOltas.Enabled = false;
                        transactionSection.Visible = false;
                        btnGenerateOltas.Visible = false;
                        btnCreate.Visible = false;
                        btnClearOltas.Visible = false;
                        btnCancelProcess.Visible = false;
                    }
                    else
                    {
                        // No files are produced and no History pairs are added on this outcome.
                        BasePage.ShowAlertMessage("No Records found to generate");
                    }
                }
            }
            WriteToLogFile("Step 53");
            // Copies run only after every writer and zip is closed, and overwrite any History file
            // with the same name.
            foreach (KeyValuePair<string, string> de in files)
            {
                File.Copy(de.Key, de.Value, true);
            }
            // The account number box is cleared after every fallback run, whether or not files
            // were produced.
            txtAccountNo.Text = string.Empty;
            WriteToLogFile("Step 54");
        }
        WriteToLogFile("Step 55");
        // These lines run after every path, including the bank-specific generators, so both
        // buttons end up disabled.
        btnGenerateOltas.Enabled = false;
        btnCancelProcess.Enabled = false;
        // The clear button is disabled only for the KB, Corp, TMB or BOM flags.
        if (hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1")
        {
            WriteToLogFile("Step 56");
            btnClearOltas.Enabled = false;
        }
        WriteToLogFile("==== btnGenerateOltas_Click == END===");
    }
}
