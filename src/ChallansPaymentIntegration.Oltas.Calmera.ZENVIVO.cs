/*
 * Generates the month's OLTAS upload files for one of two banks, picked by which routine runs, and
 * the two routines follow the same steps. Each builds a folder tree under the site root for the
 * financial year, writes a deduction link text file from an empty list and zips it. It then asks
 * ChallanFacade for RT01 rows and writes each row to two text files, keeping counts and amounts
 * separately for major head 0020 and for every other head. From those totals it adds two RT04
 * records to one file and two RT02 records to the other. Last, it logs who made the file, saves
 * the file number, sets the month's OLTAS status, shows links for files that exist and copies
 * outputs into a History folder.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Exceptions;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Enums;
using Jalsano.TDS.BusinessLayer.Facade;
using System.IO;
using Ionic.Zip;
using System.Collections.Generic;
using System.Linq;

public partial class Challan_ChallansPaymentIntegration : BasePage
{
    /// <summary>
    /// Builds the Calmera upload files for the chosen month: an empty zipped deduction link file, an
    /// RT01/RT04 file and an RT01/RT02 file, then logs the user, saves the file number, sets the
    /// status and archives copies.
    /// </summary>
    private void GenerateFilesForCalmera()
    {
        WriteToLogFile("=== GenerateFilesForCalmera() -- START ===");
        Dictionary<string, string> dict = new Dictionary<string, string>();
        StreamWriter Fw = null;

        string path = Server.MapPath("~");
        int BranchID = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 BranchID : " + BranchID);
        int iFinYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // Formats the financial year as a span; for example, FinYear "2023" gives "2023" and
        // "2024", Substring(2) keeps "24", and the result is "2023-24". The later year needs at
        // least three characters or Substring throws.
        string FinYear = Common.ConvertToString(iFinYear) + "-" + Common.ConvertToString(iFinYear + 1).Substring(2);
        string saveFolder = path + "\\UserFiles";
        // Folders are created one level at a time, from UserFiles down to the branch's Oltas
        // folder, so each parent exists before its child. History sits at the financial-year
        // level, outside any branch folder.
        CreateFolder(saveFolder);
        saveFolder = saveFolder + "\\" + FinYear;
        CreateFolder(saveFolder);
        string historyPath = saveFolder + "\\History";
        CreateFolder(historyPath);

        saveFolder = saveFolder + "\\" + BranchID + "\\Oltas";
        CreateFolder(saveFolder);

        string fpath = saveFolder;
        // Both names carry today's date as ddMMyy, so 050624 gives DedCha_050624.txt and
        // DedCha_050624.zip, and a rerun on the same day reuses the same names.
        string fileNameRT = fpath + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string fileName = saveFolder + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<string> list = new List<string>();

        // The list is never filled, so the loop writes nothing and the text file is created empty.
        // The writer is closed before zipping so the file is flushed and released.
        Fw = new StreamWriter(fileNameRT);
        foreach (var item in list)
        {
            Fw.WriteLine(item);
        }
        Fw.Close();
        Fw.Dispose();
        var zip = new ZipFile();
        // The empty directory argument puts the entry at the root of the archive rather than under
        // its disk path.
        zip.AddFile(fileNameRT, "");
        zip.Save(fileName);
        zip.Dispose();
        WriteToLogFile("Step 2");
        // The RT01/RT02 name wraps today's ddMMyy between a fixed prefix and suffix; for example,
        // 050624 gives C722008033190605062432.txt.
        string fileName1 = saveFolder + "\\C7220080331906" + DateTime.Now.ToString("ddMMyy") + "32.txt";

        // The RT01/RT04 file name is today's ddMMyy followed by a fixed suffix, such as
        // 05062430.033. It is written into the Oltas folder.
        string textpath = DateTime.Now.ToString("ddMMyy") + "30.033";
        if (File.Exists(fpath))
        {
            File.Delete(fpath);
        }
        // These deletes run after zipping, so the zip keeps its entry while the loose DedCha text
        // file is removed from the folder.
        if (File.Exists(fileName1))
        {
            File.Delete(fileName1);
        }
        if (File.Exists(fileNameRT))
        {
            File.Delete(fileNameRT);
        }

        string filepath = fpath + "\\" + textpath;
        // Both writers stay open through the RT01 loop and are closed in either branch of the
        // count check, so each output file exists on disk even when no rows come back.
        StreamWriter sw = new StreamWriter(filepath);
        StreamWriter sw1 = new StreamWriter(fileName1);

        WriteToLogFile("Step 3 Before GetRT01Data()");
        // The 11 here and the 12 in the other routine pick the challan data for each bank; Calmera
        // and ZENVIVO differ in codes, dates and number fields.
        List<RT01> RT01List = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 11, String.Empty, String.Empty, ABConcept, VendorBranchcode);
        WriteToLogFile("Step 3 After GetRT01Data()");

        string CRNo = null;
        int C_Count = 0;
        int G_Count = 0;
        double C_Amount = 0;
        double G_Amount = 0;

        WriteToLogFile("Step 4 Before RT01 foreach loop");
        foreach (RT01 rt01 in RT01List)
        {
            // CRNo drops the first character of the file number, so "X12345" gives "12345". It is
            // used to find the ^I<CRNo>^ and ^C<CRNo>^ fields in the row text. An empty
            // RT1FileNumber makes Substring throw.
            CRNo = rt01.RT1FileNumber.Substring(1, rt01.RT1FileNumber.Length - 1);
            // Rows with major head 0020 go to the C totals and all other heads to the G totals.
            // For example, rows of 100 (0020), 50 (0021) and 25 (0021) give C_Count 1, C_Amount
            // 100, G_Count 2 and G_Amount 75.
            if (rt01.MajorHeadCode == "0020")
            {
                C_Count = C_Count + 1;
                C_Amount = C_Amount + rt01.TotalAmountpaid;
            }
            else
            {
                G_Count = G_Count + 1;
                G_Amount = G_Amount + rt01.TotalAmountpaid;
            }
            sw.WriteLine(rt01.ToString().Replace("^I" + CRNo + "^", "^^").Replace("^C" + CRNo + "^", "^^"));
            sw1.WriteLine(rt01.ToString().Replace("^I" + CRNo + "^", "^^").Replace("^C" + CRNo + "^", "^^"));
        }
        WriteToLogFile("Step 4 After RT01 foreach loop.. RT01List.Count : " + RT01List.Count);
        // Summary records are written only when rows exist; with none, both files are closed with
        // no records in them.
        if (RT01List.Count > 0)
        {
            // The same two objects are reused throughout: rt04 carries the 0020 totals and rt041
            // the 0021 totals. They are first written as type 04 records through ToString, then
            // changed to 02 and written through ToRT02String.
            RT04 rt04 = new RT04();
            RT04 rt041 = new RT04();
            // Each chained assignment sets one value on both objects, since an assignment yields
            // the value assigned.
            rt041.RecordType = rt04.RecordType = "04";
            rt041.BankCode = rt04.BankCode = "033";
            rt041.BranchCode = rt04.BranchCode = "1906";
            rt04.MajorHeadCode = "0020";
            rt041.MajorHeadCode = "0021";
            rt04.Trans_Date = rt041.Trans_Date = DateTime.Now.ToString("ddMMyy");
            rt041.Refund_Date = rt04.Refund_Date = "";
            rt041.ErrorRefundCount = rt04.ErrorRefundCount = "";
            rt041.ErrorChallanCount = rt04.ErrorChallanCount = "";
            rt04.ChallanCount = C_Count.ToString();
            rt04.TotalChallanAmount = C_Amount;
            rt041.RefundCount = rt04.RefundCount = "";
            rt041.TotalRefundAmount = rt04.TotalRefundAmount = 0;
            rt041.ChallanCount = G_Count.ToString();
            rt041.TotalChallanAmount = G_Amount;
            rt041.BranchCount = rt04.BranchCount = "0001";
            sw.WriteLine(rt04.ToString());
            sw.WriteLine(rt041.ToString());
            // The RT01/RT04 file is closed once its two summary lines are written, before the
            // objects are changed for the RT02 records.
            sw.Close();
            sw.Dispose();

            // Fields not set again here, such as the major head codes and the transaction date,
            // keep the values given for the 04 records.
            rt041.RecordType = rt04.RecordType = "02";
            rt041.BankCode = rt04.BankCode = "033";
            rt041.BranchCode = rt04.BranchCode = "1906";

            rt04.ChallanCount = C_Count.ToString();
            rt04.TotalChallanAmount = C_Amount;
            rt04.ZAOCode = "722008";
            rt04.BranchScroll = "";
            rt04.BranchScrollHeaderDate = rt041.BranchScrollHeaderDate = DateTime.Now.ToString("ddMMyy");
            rt04.PaymentBranchScroll = rt041.PaymentBranchScroll = "";
            rt04.NodalbranchCollectionScroll = rt041.NodalbranchCollectionScroll = "";
            rt04.NodalbranchCollectionScrollDate = rt041.NodalbranchCollectionScrollDate = "";
            rt041.ChallanCount = G_Count.ToString();
            rt041.TotalChallanAmount = G_Amount;
            rt041.ZAOCode = "722008";
            rt041.BranchScroll = "";
            // The flag is set only on the RT02 pass, so it is in place for ToRT02String and was
            // not set when the 04 lines were written.
            rt041.IsCalmera = rt04.IsCalmera = true;
            sw1.WriteLine(rt04.ToRT02String());
            sw1.WriteLine(rt041.ToRT02String());
            sw1.Close();
            sw1.Dispose();
        }
        else
        {
            sw.Close();
            sw1.Close();
        }
        WriteToLogFile("Step 5");
        string Details = string.Empty;
        // The log text names the RT01/RT04 file, the authenticated user's name and the current
        // local time.
        Details += "OLTAS File " + textpath + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
        WriteToLogFile("Step 6 details : " + Details);
        WriteToLogFile("Step 7 Before SaveOltasDetails()");
        // These saves run only after both writers are closed. An exception in the file steps above
        // stops the method before anything is recorded.
        new ChallanFacade().SaveOltasDetails(Details);
        WriteToLogFile("Step 7 Before SaveOltasDetails()");
        WriteToLogFile("Step 8 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 8 After SaveRTFileNo()");
        // textpath is reused for the GEFU name, so from here it no longer names the RT01/RT04
        // file. This routine does not write a GEFU file, so its link shows only if such a file is
        // already in the Oltas folder.
        textpath = "GEFU_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
        fpath = fpath + "\\" + textpath;
        // The archive copies use a time-stamped name with a 24-hour clock; Copy is called with
        // overwrite set.
        dict.Add(fileName1, historyPath + "\\C7220080331906" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
        dict.Add(fileName, historyPath + "\\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
        WriteToLogFile("Step 9");
        if (File.Exists(fpath))
        {
            // The file path is encrypted with Key into the download page's query string rather
            // than passed as plain text.
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(fpath, Key, false);
            hlinkDownloadTTUM.Text = "Download GEFU";
            hlinkDownloadTTUM.Visible = true;
        }
        if (File.Exists(fileName1))
        {
            hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(fileName1, Key, false);
            hlnkDownloadRT02.Text = "Download RT01&RT02 File";
            hlnkDownloadRT02.Visible = true;
        }
        if (File.Exists(fileName))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(fileName, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }
        WriteToLogFile("Step 10 Before SetOltasStatus()");
        // Marks the OLTAS status for the same ddlMonth selection used to fetch the rows, with
        // fixed -1 and flag arguments.
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step 10 After SetOltasStatus()");
        foreach (var item in dict)
        {
            if (File.Exists(item.Key))
            {
                // With names stamped down to the second, two archive copies collide only when runs
                // finish within the same second.
                File.Copy(item.Key, item.Value, true);
            }
        }
        WriteToLogFile("==== GenerateFilesForCalmera -- END ====");
    }
    /// <summary>
    /// Builds the ZENVIVO upload files; it mirrors the Calmera routine but fills in the user's
    /// account numbers, dates the RT01/RT04 file a day ahead and offers a link to it.
    /// </summary>
    private void GenerateFilesForZENVIVO()
    {
        WriteToLogFile("==== GenerateFilesForZENVIVO :  START===");
        Dictionary<string, string> dict = new Dictionary<string, string>();
        StreamWriter Fw = null;
        string path = Server.MapPath("~");
        int BranchID = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 : BranchID" + BranchID);
        int iFinYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // The folder layout matches the Calmera routine. Both banks' files for a branch land in
        // the same Oltas folder and share the DedCha_ddMMyy names.
        string FinYear = Common.ConvertToString(iFinYear) + "-" + Common.ConvertToString(iFinYear + 1).Substring(2);
        string saveFolder = path + "\\UserFiles";
        CreateFolder(saveFolder);
        saveFolder = saveFolder + "\\" + FinYear;
        CreateFolder(saveFolder);
        string historyPath = saveFolder + "\\History";
        CreateFolder(historyPath);
        saveFolder = saveFolder + "\\" + BranchID + "\\Oltas";
        CreateFolder(saveFolder);
        string fpath = saveFolder;
        string fileNameRT = fpath + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string fileName = saveFolder + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<string> list = new List<string>();

        Fw = new StreamWriter(fileNameRT);
        foreach (var item in list)
        {
            Fw.WriteLine(item);
        }
        Fw.Close();
        Fw.Dispose();
        var zip = new ZipFile();
        zip.AddFile(fileNameRT, "");
        zip.Save(fileName);
        zip.Dispose();
        WriteToLogFile("Step 2");
        // This bank's RT01/RT02 name has its own prefix and suffix; for example, 050624 gives
        // C722006036074305062435.txt.
        string fileName1 = saveFolder + "\\C7220060360743" + DateTime.Now.ToString("ddMMyy") + "35.txt";

        // The RT01/RT04 file is dated tomorrow, so on 050624 it is named 06062440.036. The
        // RT01/RT02 file and the archive names use today's date.
        string textpath = DateTime.Now.AddDays(1).ToString("ddMMyy") + "40.036";
        // The previous RT01/RT02 file is not deleted here. The StreamWriter opened on that path
        // below truncates it anyway.
        if (File.Exists(fpath))
        {
            File.Delete(fpath);
        }
        if (File.Exists(fileNameRT))
        {
            File.Delete(fileNameRT);
        }

        string filepath = fpath + "\\" + textpath;
        StreamWriter sw = new StreamWriter(filepath);
        StreamWriter sw1 = new StreamWriter(fileName1);
        WriteToLogFile("Step 3 : Before GetRT01Data()");
        List<RT01> RT01List = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 12, String.Empty, String.Empty, ABConcept, VendorBranchcode);
        WriteToLogFile("Step 3 : After GetRT01Data()");
        string CRNo = null;
        int C_Count = 0;
        int G_Count = 0;
        double C_Amount = 0;
        double G_Amount = 0;

        WriteToLogFile("Step 4 : Before RT01 Foreach loop");
        foreach (RT01 rt01 in RT01List)
        {
            CRNo = rt01.RT1FileNumber.Substring(1, rt01.RT1FileNumber.Length - 1);
            if (rt01.MajorHeadCode == "0020")
            {
                C_Count = C_Count + 1;
                C_Amount = C_Amount + rt01.TotalAmountpaid;
            }
            else
            {
                G_Count = G_Count + 1;
                G_Amount = G_Amount + rt01.TotalAmountpaid;
            }
            sw1.WriteLine(rt01.ToString().Replace("^I" + CRNo + "^", "^I" + txtIndividuals.Text + "^").Replace("^C" + CRNo + "^", "^C" + txtAccountNo.Text + "^"));
            sw.WriteLine(rt01.ToString().Replace("^I" + CRNo + "^", "^I" + txtIndividuals.Text + "^").Replace("^C" + CRNo + "^", "^C" + txtAccountNo.Text + "^"));
        }
        WriteToLogFile("Step 5 : After RT01 Foreach loop.   RT01List.Count :  " + RT01List.Count);
        if (RT01List.Count > 0)
        {
            // As for Calmera, rt04 holds the 0020 totals and rt041 the 0021 totals. Here the error
            // counts are "0" rather than empty, and the branch code differs between the 04 and 02
            // records.
            RT04 rt04 = new RT04();
            RT04 rt041 = new RT04();
            rt041.RecordType = rt04.RecordType = "04";
            rt041.BankCode = rt04.BankCode = "036";
            rt041.BranchCode = rt04.BranchCode = "0138";
            rt04.MajorHeadCode = "0020";
            rt041.MajorHeadCode = "0021";
            rt041.ErrorRefundCount = rt04.ErrorRefundCount = "0";
            rt041.ErrorChallanCount = rt04.ErrorChallanCount = "0";
            rt041.TotalRefundAmount = rt04.TotalRefundAmount = 0;
            rt041.BranchCount = rt04.BranchCount = "0001";
            // RecordType was set to 04 just above, so this always assigns tomorrow's date,
            // matching the RT01/RT04 file name.
            if (rt04.RecordType == "04")
            {
                rt041.Trans_Date = rt04.Trans_Date = DateTime.Now.AddDays(1).ToString("ddMMyy");
            }
            rt041.Refund_Date = rt04.Refund_Date = "";
            rt04.ChallanCount = C_Count.ToString();
            rt04.TotalChallanAmount = C_Amount;

            rt041.ChallanCount = G_Count.ToString();
            rt041.TotalChallanAmount = G_Amount;

            sw.WriteLine(rt04.ToString());
            sw.WriteLine(rt041.ToString());
            sw.Close();
            sw.Dispose();

            // The branch code and record type change for the RT02 pass, and the transaction date
            // below goes back to today for the 02 records.
            rt041.BranchCode = rt04.BranchCode = "0743";
            rt041.RecordType = rt04.RecordType = "02";
            if (rt04.RecordType == "02")
            {
                rt041.Trans_Date = rt04.Trans_Date = DateTime.Now.ToString("ddMMyy");
            }
            // Counts are zero-padded to five digits for the 02 records only, so 7 becomes 00007.
            // The 04 records above use the bare count.
            rt04.ChallanCount = C_Count.ToString().PadLeft(5, '0');
            rt04.TotalChallanAmount = C_Amount;
            rt04.ZAOCode = "722006";
            rt04.BranchScroll = "C" + txtAccountNo.Text;

            rt041.ChallanCount = G_Count.ToString().PadLeft(5, '0');
            rt041.TotalChallanAmount = G_Amount;
            rt041.ZAOCode = "722006";
            rt041.BranchScroll = "I" + txtIndividuals.Text;
            rt041.IsZENVIVO = rt04.IsZENVIVO = true;
            sw1.WriteLine(rt04.ToRT02String());
            sw1.WriteLine(rt041.ToRT02String());
            sw1.Close();
            sw1.Dispose();
        }
        else
        {
            sw.Close();
            sw1.Close();
        }
        WriteToLogFile("Step 6");
        string Details = string.Empty;
        Details += "OLTAS File " + textpath + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
        WriteToLogFile("Step 7 Before SaveOltasDetails(). details : " + Details);
        new ChallanFacade().SaveOltasDetails(Details);
        WriteToLogFile("Step 8 After SaveOltasDetails(). Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 9 After  SaveRTFileNo()");
        // This routine looks for a TTUM file rather than GEFU. It also offers a link to the
        // RT01/RT04 file through filepath, which still names that file.
        textpath = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
        fpath = fpath + "\\" + textpath;
        // Only the RT01/RT02 file and the zip are archived; the RT01/RT04 file stays in the Oltas
        // folder only.
        dict.Add(fileName1, historyPath + "\\C7220060360743" + DateTime.Now.ToString("ddMMyyHHmmss") + "35.txt");
        dict.Add(fileName, historyPath + "\\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
        WriteToLogFile("Step 10 . Setting downloading path.");
        if (File.Exists(fpath))
        {
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(fpath, Key, false);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }
        if (File.Exists(fileName1))
        {
            hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(fileName1, Key, false);
            hlnkDownloadRT02.Text = "Download RT01&RT02 File";
            hlnkDownloadRT02.Visible = true;
        }
        if (File.Exists(filepath))
        {
            hlnDownloadRT.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(filepath, Key, false);
            hlnDownloadRT.Text = "Download RT01&RT04 File";
            hlnDownloadRT.Visible = true;
        }
        if (File.Exists(fileName))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(fileName, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }
        WriteToLogFile("Step 10 . Before SetOltasStatus(). ddlMonth.SelectedValue : " + ddlMonth.SelectedValue);
        // Status is set with the same arguments as for Calmera, after the links are prepared and
        // before the archive copies.
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step 11 . After SetOltasStatus()");
        foreach (var item in dict)
        {
            if (File.Exists(item.Key))
            {
                File.Copy(item.Key, item.Value, true);
            }
        }
        WriteToLogFile("== GenerateFilesForZENVIVO -- END == ");

    }
}
