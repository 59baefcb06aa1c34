/*
 * Builds OLTAS output files for the month picked in ddlMonth, the session's branch and its
 * financial year, in three variants with one shared flow. Each method builds a folder tree under
 * the site root, writes and zips a deduction-link text file, fetches RT01 records through
 * ChallanFacade.GetRT01Data, and writes each record as a line in which two file-number tokens are
 * swapped for the values of txtIndividuals and txtAccountNo. Each then logs an audit note, calls
 * SaveRTFileNo and SetOltasStatus, shows download links for files that exist, and copies outputs
 * into a History folder shared by all branches of that year. The variants differ in the type code
 * sent to GetRT01Data, the record formatting and the file names, and UB also appends RT04 summary
 * lines.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Ionic.Zip;

#endregion

public partial class Challan_ChallansPaymentIntegration : BasePage
{
    #region Methods

    /// <summary>
    /// Runs the shared flow with type code 7 and the default RT01.ToString formatting. It also
    /// tallies challans and amounts by major head. File names carry a ddMMyy stamp, so a second run
    /// on the same day rewrites that day's files.
    /// </summary>
    private void GenerateFilesForCBI()
    {
        WriteToLogFile("=== GenerateFilesForCBI -- START ====");
        #region Variables

        // Maps each generated file to its archive path in History; the copies are made only at the
        // very end.
        Dictionary<string, string> historyFiles = new Dictionary<string, string>();
        StreamWriter challanWriter = null;
        string rootpath = Server.MapPath("~");
        int branchId = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step1 : BranchID " + branchId);
        int fyear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // For a four-digit year this gives the year, a dash and the last two digits of the next
        // year. If fyear + 1 has a single digit, Substring(2) throws.
        string fin = Common.ConvertToString(fyear) + "-" + Common.ConvertToString(fyear + 1).Substring(2);

        // Output goes to <site>\UserFiles\<fin>\<branchId>\Oltas. History sits one level up, under
        // <fin>, so all branches of a year share it. Each level is passed to CreateFolder before
        // the next level's path is built from it.
        rootpath += @"\UserFiles";
        CreateFolder(rootpath);
        rootpath += @"\" + fin;
        CreateFolder(rootpath);
        string historypath = rootpath + @"\History";
        CreateFolder(historypath);
        rootpath += @"\" + branchId + @"\Oltas";
        CreateFolder(rootpath);

        string challanfilepath = rootpath + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt",
               challanTextPath = rootpath + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        // The list starts empty and nothing adds to it here, so the loop writes no lines and the
        // text file, and the zip built from it, hold no records.
        List<string> cha20DataList = new List<string>();
        challanWriter = new StreamWriter(challanfilepath);
        foreach (string orphanChallan in cha20DataList)
        {
            challanWriter.WriteLine(orphanChallan);
        }
        // The writer must be closed before the zip step reads the file, so that its buffered
        // content is on disk.
        challanWriter.Close();
        challanWriter.Dispose();
        using (var zipTextData = new ZipFile())
        {
            // An empty directory path places the text file at the root of the archive rather than
            // under its full disk path.
            zipTextData.AddFile(challanfilepath, "");
            zipTextData.Save(challanTextPath);
        }

        WriteToLogFile("Step2");
        string rt01filepath = rootpath + @"\TDS_" + DateTime.Now.ToString("ddMMyy") + "00.028";
        string oltasfile = DateTime.Now.ToString("ddMMyy") + "30.029";
        if (File.Exists(rootpath))
        {
            File.Delete(rootpath);
        }
        if (File.Exists(rt01filepath))
        {
            File.Delete(rt01filepath);
        }
        // This runs after the zip is saved, so the plain .txt is gone and only the .zip stays in
        // the Oltas folder for download and archiving.
        if (File.Exists(challanfilepath))
        {
            File.Delete(challanfilepath);
        }
        StreamWriter rt01Writer = new StreamWriter(rt01filepath);

        #region RT01

        WriteToLogFile("Step3 Before GetRT01Data()");
        // The fourth argument, 7, picks this variant's records. The two flags and the branch-code
        // fields are passed as they stand.
        List<RT01> rt01DataList = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 7, StaffBranchCode, OPBranchCode, ABConcept, VendorBranchcode);
        WriteToLogFile("Step3 After GetRT01Data()");
        string fileNumber = null;
        int staffChallanCount = 0, opChallanCount = 0;
        double staffTotalAmount = 0d, opTotalAmount = 0d;

        WriteToLogFile("Step4 Before RT01 For Each Loop");
        foreach (RT01 item in rt01DataList)
        {
            // The flags are set before ToString is called below, so they can shape the line it
            // formats.
            item.IsUCO = false;
            item.IsCBI = true;

            // Drops the first character of RT1FileNumber, e.g. "X123" gives "123". An empty
            // RT1FileNumber makes Substring throw, and a null one throws a NullReferenceException.
            fileNumber = item.RT1FileNumber.Substring(1, item.RT1FileNumber.Length - 1);
            // Worked example: items paying 100 under "0020", 50 under another code and 25 under
            // "0020" leave staff at 2 challans and 125, and op at 1 challan and 50.
            if (item.MajorHeadCode == "0020")
            {
                staffChallanCount += 1;
                staffTotalAmount += item.TotalAmountpaid;
            }
            else
            {
                opChallanCount += 1;
                opTotalAmount += item.TotalAmountpaid;
            }

            // Only exact tokens bounded by carets are swapped, e.g. "^I123^" becomes "^I" +
            // txtIndividuals.Text + "^", and "^C123^" becomes "^C" + txtAccountNo.Text + "^".
            // Other text in the line is left alone.
            rt01Writer.WriteLine(item.ToString().Replace("^I" + fileNumber + "^", "^I" + txtIndividuals.Text + "^").
                 Replace("^C" + fileNumber + "^", "^C" + txtAccountNo.Text + "^"));
        }
        WriteToLogFile("Step4 After RT01 For Each Loop");
        rt01Writer.Close();
        rt01Writer.Dispose();
        #endregion RT01

        #region save deatails to logfile for audit

        string details = string.Empty;

        // The note names the file as ddMMyy30.029 even though the RT01 file written above is named
        // TDS_ddMMyy00.028.
        details += "OLTAS File " + oltasfile + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
        WriteToLogFile("Step5 details : " + details);
        WriteToLogFile("Step6 Before SaveOltasDetails()");
        new ChallanFacade().SaveOltasDetails(details);
        WriteToLogFile("Step6 After SaveOltasDetails()");

        #endregion

        WriteToLogFile("Step7 Before SaveRTFileNo()");
        // Both facade calls run only after the RT01 file is closed. An exception from either stops
        // the method before any download link is set or any history copy is made.
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step7 After SaveRTFileNo()");

        // From here rootpath is the full path of the TTUM file, not the folder.
        oltasfile = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
        rootpath = rootpath + @"\" + oltasfile;

        // "HHmmss" is a 24-hour clock. File.Copy below overwrites, so a run with the same stamp
        // replaces the earlier archived copy.
        historyFiles.Add(rt01filepath, historypath + @"\" + "C7220090320053" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
        historyFiles.Add(challanTextPath, historypath + @"\" + "DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
        WriteToLogFile("Step8");
        if (File.Exists(rootpath))
        {
            // Each link passes the file's full path, encrypted with Key, as the URL parameter of
            // the shared download page. A link is made visible only when its file exists on disk.
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rootpath, Key, false);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }
        if (File.Exists(rt01filepath))
        {
            hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rt01filepath, Key, false);
            hlnkDownloadRT02.Text = "Download RT01 File";
            hlnkDownloadRT02.Visible = true;
        }

        if (File.Exists(challanTextPath))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(challanTextPath, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }
        WriteToLogFile("Step9 Before SetOltasStatus()");
        // The call takes the same month as GetRT01Data. It runs before the history copy, so a
        // failure here leaves nothing archived for this run.
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step9 After SetOltasStatus()");

        // Copies only the sources that exist, overwriting any archive file of the same name. The
        // two keys are distinct paths, so the Add calls above cannot collide.
        foreach (KeyValuePair<string, string> pair in historyFiles)
        {
            if (File.Exists(pair.Key))
            {
                File.Copy(pair.Key, pair.Value, true);
            }
        }
        WriteToLogFile(" === GenerateFilesForCBI -- END ===");
        #endregion
    }
    /// <summary>
    /// Runs the same flow with type code 8 and formats each record with ToStringAB. It stamps every
    /// record with the session user and financial year and does not tally by major head.
    /// </summary>
    private void GenerateFilesForAB()
    {
        WriteToLogFile(" === GenerateFilesForAB -- START ===");
        #region Variables

        Dictionary<string, string> historyFiles = new Dictionary<string, string>();
        StreamWriter challanWriter = null;
        string rootpath = Server.MapPath("~");
        int branchId = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile(" Step 1 : BranchID " + branchId);
        int fyear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        string fin = Common.ConvertToString(fyear) + "-" + Common.ConvertToString(fyear + 1).Substring(2);

        rootpath += @"\UserFiles";
        CreateFolder(rootpath);
        rootpath += @"\" + fin;
        CreateFolder(rootpath);
        string historypath = rootpath + @"\History";
        CreateFolder(historypath);
        rootpath += @"\" + branchId + @"\Oltas";
        CreateFolder(rootpath);

        // The deduction-link text and zip names match the other variants, so running more than one
        // variant on the same day in the same branch folder overwrites them.
        string challanfilepath = rootpath + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt",
               challanTextPath = rootpath + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<string> cha20DataList = new List<string>();
        challanWriter = new StreamWriter(challanfilepath);
        foreach (string orphanChallan in cha20DataList)
        {
            challanWriter.WriteLine(orphanChallan);
        }
        challanWriter.Close();
        challanWriter.Dispose();
        using (var zipTextData = new ZipFile())
        {
            zipTextData.AddFile(challanfilepath, "");
            zipTextData.Save(challanTextPath);
        }
        WriteToLogFile("Step 2");

        // The RT01 file here uses a fixed prefix and the ddMMyy stamp with a .txt extension, and
        // this is the path the download link and history copy use.
        string rt01filepath = rootpath + @"\C7220110341101" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string oltasfile = DateTime.Now.ToString("ddMMyy") + "30.029";
        if (File.Exists(rootpath))
        {
            File.Delete(rootpath);
        }
        if (File.Exists(rt01filepath))
        {
            File.Delete(rt01filepath);
        }
        if (File.Exists(challanfilepath))
        {
            File.Delete(challanfilepath);
        }
        StreamWriter rt01Writer = new StreamWriter(rt01filepath);

        #region RT01

        WriteToLogFile("Step 3 Before GetRT01Data()");
        // Type code 8 selects this variant's records. The other arguments match the CBI call.
        List<RT01> rt01DataList = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 8, StaffBranchCode, OPBranchCode, ABConcept, VendorBranchcode);
        WriteToLogFile("Step 3 After GetRT01Data()");
        string fileNumber = null;
        WriteToLogFile("Step 4 Before RT01 For Each Loop");
        foreach (RT01 item in rt01DataList)
        {
            // Set on each item before ToStringAB is called, so the formatted line can include the
            // user and year.
            item.UserID = SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID.ToString();
            item.FinancialYear = SessionHelper.Current.FinYear;

            fileNumber = item.RT1FileNumber.Substring(1, item.RT1FileNumber.Length - 1);
            item.IsSBP = true;
            // Besides the same token swaps as CBI, every apostrophe is stripped from the finished
            // line.
            rt01Writer.WriteLine(item.ToStringAB().Replace("^I" + fileNumber + "^", "^I" + txtIndividuals.Text + "^").
                 Replace("^C" + fileNumber + "^", "^C" + txtAccountNo.Text + "^").Replace("'", ""));
        }
        WriteToLogFile("Step 4 After RT01 For Each Loop");
        rt01Writer.Close();
        rt01Writer.Dispose();
        #endregion RT01

        #region save deatails to logfile for audit

        string details = string.Empty;

        details += "OLTAS File " + oltasfile + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
        WriteToLogFile("Step 5 details : " + details);
        WriteToLogFile("Step 6 Before SaveOltasDetails()");
        new ChallanFacade().SaveOltasDetails(details);
        WriteToLogFile("Step 6 After SaveOltasDetails()");

        #endregion

        WriteToLogFile("Step 7 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 7 After SaveRTFileNo()");
        oltasfile = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
        rootpath = rootpath + @"\" + oltasfile;

        // The archive name uses a different fixed prefix from the RT01 file's own name, plus a
        // full date-time stamp, so each run at a distinct second keeps its own copy.
        historyFiles.Add(rt01filepath, historypath + @"\" + "C7220080290179" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
        historyFiles.Add(challanTextPath, historypath + @"\" + "DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
        WriteToLogFile("Step 8");
        if (File.Exists(rootpath))
        {
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rootpath, Key, false);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }
        if (File.Exists(rt01filepath))
        {
            hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rt01filepath, Key, false);
            // This variant's link text says RT01&RT02, matching a file written through ToStringAB.
            hlnkDownloadRT02.Text = "Download RT01&RT02 File";
            hlnkDownloadRT02.Visible = true;
        }

        if (File.Exists(challanTextPath))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(challanTextPath, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }
        WriteToLogFile("Step 9 Before SetOltasStatus()");
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);

        WriteToLogFile("Step 9 After SetOltasStatus()");

        foreach (KeyValuePair<string, string> pair in historyFiles)
        {
            if (File.Exists(pair.Key))
            {
                File.Copy(pair.Key, pair.Value, true);
            }
        }
        WriteToLogFile("==== GenerateFilesForAB() -- END ====");
        #endregion
    }
    /// <summary>
    /// Runs the flow with type code 10 and empty staff and OP branch codes. It writes RT01 lines
    /// into a file named ddMMyy30.031, then, when any records came back, appends one RT04 summary
    /// line for major head "0020" and one for "0021".
    /// </summary>
    private void GenerateFilesForUB()
    {
        WriteToLogFile("==== GenerateFilesForUB() -- START ====");
        #region Variables

        Dictionary<string, string> historyFiles = new Dictionary<string, string>();
        StreamWriter challanWriter = null;
        string rootpath = Server.MapPath("~");
        int branchId = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 : BranchID " + branchId);
        int fyear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        string fin = Common.ConvertToString(fyear) + "-" + Common.ConvertToString(fyear + 1).Substring(2);

        rootpath += @"\UserFiles";
        CreateFolder(rootpath);
        rootpath += @"\" + fin;
        CreateFolder(rootpath);
        string historypath = rootpath + @"\History";
        CreateFolder(historypath);
        rootpath += @"\" + branchId + @"\Oltas";
        CreateFolder(rootpath);

        string challanfilepath = rootpath + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt",
               challanTextPath = rootpath + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<string> cha20DataList = new List<string>();
        challanWriter = new StreamWriter(challanfilepath);
        foreach (string orphanChallan in cha20DataList)
        {
            challanWriter.WriteLine(orphanChallan);
        }
        challanWriter.Close();
        challanWriter.Dispose();
        using (var zipTextData = new ZipFile())
        {
            zipTextData.AddFile(challanfilepath, "");
            zipTextData.Save(challanTextPath);
        }
        WriteToLogFile("Step 2");

        // This path is deleted if present but never written, because records go to s1 below.
        string rt01filepath = rootpath + @"\C7220080290179" + DateTime.Now.ToString("ddMMyy") + "32.txt";
        string oltasfile = DateTime.Now.ToString("ddMMyy") + "30.031";
        if (File.Exists(rootpath))
        {
            File.Delete(rootpath);
        }
        if (File.Exists(rt01filepath))
        {
            File.Delete(rt01filepath);
        }
        if (File.Exists(challanfilepath))
        {
            File.Delete(challanfilepath);
        }
        string s1 = rootpath + @"\" + oltasfile;
        // s1 is the file that gets the RT01 and RT04 lines, the download link and the history
        // copy.
        StreamWriter rt01Writer = new StreamWriter(s1);

        #region RT01

        WriteToLogFile("Step 3 Before GetRT01Data()");
        // Empty strings take the place of StaffBranchCode and OPBranchCode, unlike the other two
        // variants.
        List<RT01> rt01DataList = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 10, string.Empty, string.Empty, ABConcept, VendorBranchcode);
        WriteToLogFile("Step 3 After GetRT01Data()");
        string fileNumber = null;
        int staffChallanCount = 0, opChallanCount = 0;
        double staffTotalAmount = 0d, opTotalAmount = 0d;
        WriteToLogFile("Step 4 Before RT01 foreach loop");

        foreach (RT01 item in rt01DataList)
        {
            fileNumber = item.RT1FileNumber.Substring(1, item.RT1FileNumber.Length - 1);
            // IsSBP is set to false here, the reverse of the AB variant, before ToString formats
            // the line.
            item.IsSBP = false;
            // These tallies feed the RT04 lines below, staff for "0020" and op for every other
            // code, e.g. 2 staff challans totalling 125 give ChallanCount "2" and
            // TotalChallanAmount 125.
            if (item.MajorHeadCode == "0020")
            {
                staffChallanCount += 1;
                staffTotalAmount += item.TotalAmountpaid;
            }
            else
            {
                opChallanCount += 1;
                opTotalAmount += item.TotalAmountpaid;
            }
            rt01Writer.WriteLine(item.ToString().Replace("^I" + fileNumber + "^", "^I" + txtIndividuals.Text + "^").
                        Replace("^C" + fileNumber + "^", "^C" + txtAccountNo.Text + "^"));
        }
        WriteToLogFile("Step 4 After RT01 foreach loop.. RT01List.Count = " + rt01DataList.Count);


        #region RT04 details

        // RT04 lines are written only when records exist. With none, the writer is closed in the
        // else branch and s1 is left as an empty file that still gets a link and an archive copy.
        if (rt01DataList.Count > 0)
        {
            RT04 rt04Staff = new RT04();
            RT04 rt04OP = new RT04();
            // Chained assignments give both summaries the same record type, bank code, branch
            // code, zero error and refund counts, branch count and today's ddMMyy date. Only major
            // head, count and amount differ.
            rt04OP.RecordType = rt04Staff.RecordType = "04";
            rt04OP.BankCode = rt04Staff.BankCode = "031";
            rt04OP.BranchCode = rt04Staff.BranchCode = "0589";

            rt04Staff.MajorHeadCode = "0020";
            rt04OP.MajorHeadCode = "0021";

            rt04OP.ErrorRefundCount = rt04Staff.ErrorRefundCount = "0";
            rt04OP.ErrorChallanCount = rt04Staff.ErrorChallanCount = "0";
            rt04OP.TotalRefundAmount = rt04Staff.TotalRefundAmount = 0d;
            rt04OP.BranchCount = rt04Staff.BranchCount = "0001";
            rt04OP.Trans_Date = rt04Staff.Trans_Date = DateTime.Now.ToString("ddMMyy");
            rt04OP.Refund_Date = rt04Staff.Refund_Date = "";
            rt04Staff.ChallanCount = staffChallanCount.ToString();
            rt04Staff.TotalChallanAmount = staffTotalAmount;
            rt04OP.ChallanCount = opChallanCount.ToString();
            rt04OP.TotalChallanAmount = opTotalAmount;
            // The staff line is written before the op line, and both come after every RT01 line.
            rt01Writer.WriteLine(rt04Staff.ToString());
            rt01Writer.WriteLine(rt04OP.ToString());

            // The writer is closed inside each branch, so s1 is complete before the audit and
            // status steps and before File.Exists checks it for the link.
            rt01Writer.Close();
            rt01Writer.Dispose();

            rt04OP.BranchCode = rt04Staff.BranchCode = "0589";
            rt04OP.RecordType = rt04Staff.RecordType = "02";
            rt04Staff.ChallanCount = staffChallanCount.ToString();
            rt04Staff.TotalChallanAmount = staffTotalAmount;
            rt04Staff.ZAOCode = "722009";
            rt04Staff.BranchScroll = "C" + txtAccountNo.Text;
            rt04OP.ChallanCount = opChallanCount.ToString();
            rt04OP.TotalChallanAmount = opTotalAmount;
            rt04OP.ZAOCode = "722009";
            rt04OP.BranchScroll = "I" + txtIndividuals.Text;
        }
        else
        {
            rt01Writer.Close();
            rt01Writer.Dispose();
        }
        #endregion

        #endregion RT01

        #region save deatails to logfile for audit

        string details = string.Empty;

        // oltasfile still holds the ddMMyy30.031 name here, which is the real name of s1 in this
        // variant.
        details += "OLTAS File " + oltasfile + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
        WriteToLogFile("Step 5 details : " + details);
        WriteToLogFile("Step 6 Before SaveOltasDetails()");
        new ChallanFacade().SaveOltasDetails(details);
        WriteToLogFile("Step 6 After SaveOltasDetails()");

        #endregion

        WriteToLogFile("Step 7 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 7 After SaveRTFileNo()");

        oltasfile = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
        rootpath = rootpath + @"\" + oltasfile;

        // The copy below only happens if a file exists at that path.
        historyFiles.Add(s1, historypath + @"\" + "C7220080290179" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
        historyFiles.Add(challanTextPath, historypath + @"\" + "DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
        WriteToLogFile("Step 8");
        if (File.Exists(rootpath))
        {
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rootpath, Key, false);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }
        if (File.Exists(s1))
        {
            // This variant uses hlnDownloadRT for its record file, not hlnkDownloadRT02 as the
            // other two do.
            hlnDownloadRT.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(s1, Key, false);
            hlnDownloadRT.Text = "Download RT01&RT04 File";
            hlnDownloadRT.Visible = true;
        }
        if (File.Exists(challanTextPath))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(challanTextPath, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }
        WriteToLogFile("Step 9 Before SetOltasStatus()");
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step 9 After SetOltasStatus()");

        // As in the other variants, archiving comes last and skips any source that does not exist.
        foreach (KeyValuePair<string, string> pair in historyFiles)
        {
            if (File.Exists(pair.Key))
            {
                File.Copy(pair.Key, pair.Value, true);
            }
        }
        WriteToLogFile("=== GenerateFilesForUB() -- END ===");
        #endregion
    }

    #endregion
}
