/*
 * Builds the OLTAS challan upload files for three bank variants and offers them as download links.
 * Each generator lays out the same folder tree under the site root (UserFiles, then a
 * financial-year folder with a History subfolder, then branch and Oltas), writes and zips a DedCha
 * text file, and then writes RT01 rows in its own layout. SBP gets one text file with RT02 trailer
 * lines, while CB and KB get 500-row part files gathered into one dated zip. Each then stores an
 * audit line through SaveOltasDetails and calls SaveRTFileNo. It points the three hyperlinks at
 * encrypted Download.aspx URLs for files that exist, marks the month through SetOltasStatus, and
 * copies the produced files into History under time-stamped names.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Ionic.Zip;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using System.Linq;


public partial class Challan_ChallansPaymentIntegration : BasePage
{    
    /// <summary>
    /// Writes the SBP form: one RT01 file holding every row, followed by two RT02 trailer lines,
    /// one for head 0020 and one for every other head. It reads the month, account and individuals
    /// controls and the session branch and year.
    /// </summary>
    private void GenerateFilesForSBP()
    {
        // Each numbered log line marks a stage, so the last one in the log shows how far a run
        // got.
        WriteToLogFile("=== GenerateFilesForSBP() -- START ===");
        Dictionary<string, string> BkUPFiles = new Dictionary<string, string>();
        StreamWriter fileOutput = null;
        // Server.MapPath("~") resolves the application root, so all output lives under UserFiles
        // inside the site folder.
        string strCurDir = Server.MapPath("~");
        int branchID = SessionHelper.Current.SelectedBranchID;

        WriteToLogFile("Step 1 BranchID : " + branchID);

        int FiYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // The folder name joins the session year with the last two digits of the next year; a year
        // value of 4321 gives "4321-22".
        string szFinYear = Common.ConvertToString(FiYear) + "-" + Common.ConvertToString(FiYear + 1).Substring(2);

        string strFolderName = strCurDir + "\\UserFiles";
        // Each level is created before the next, one path segment per CreateFolder call.
        CreateFolder(strFolderName);

        strFolderName = strFolderName + "\\" + szFinYear;
        CreateFolder(strFolderName);

        // History sits at the year level rather than under the branch, so backups from every
        // branch of that year share one folder.
        String HistDat = strFolderName + "\\History";
        CreateFolder(HistDat);


        strFolderName = strFolderName + "\\" + branchID + "\\Oltas";
        CreateFolder(strFolderName);

        WriteToLogFile("Step 2");

        // Both DedCha names carry only the day (ddMMyy), so a second run on the same day
        // overwrites the earlier text and zip.
        string filenameText = strFolderName + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string zipfileNameTxt;
        zipfileNameTxt = strFolderName + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";

        List<string> lstTextOltas = new List<string>();

        // StreamWriter creates or truncates the file, and it is closed before zipping so the
        // archive reads the complete content.
        fileOutput = new StreamWriter(filenameText);
        foreach (string row in lstTextOltas)
        {
            fileOutput.WriteLine(row);
        }
        fileOutput.Close();
        fileOutput.Dispose();
        WriteToLogFile("Step 3");
        ZipFile zipOltas;
        zipOltas = new ZipFile();

        // The empty directory argument puts the text file at the root of the archive instead of
        // under its disk path.
        zipOltas.AddFile(filenameText, "");
        zipOltas.Save(zipfileNameTxt);
        zipOltas.Dispose();
        WriteToLogFile("Step 4");
        // Only the date part of this name varies; the fixed text around it is reused in the
        // History copy name below.
        string filenameOltas = strFolderName + @"\C7220080290179" + DateTime.Now.ToString("ddMMyy") + "32.txt";

        // This numeric TTUM name is used only in the audit line; before the link check it is
        // replaced by the TTUM_ name.
        string TTUMFileName = DateTime.Now.ToString("ddMMyy") + "30.029";

        if (System.IO.File.Exists(strFolderName))
            System.IO.File.Delete(strFolderName);

        if (System.IO.File.Exists(filenameOltas))
            System.IO.File.Delete(filenameOltas);

        // The loose DedCha text is removed once it is inside the zip, so only the zip stays in the
        // Oltas folder.
        if (System.IO.File.Exists(filenameText))
            System.IO.File.Delete(filenameText);

        WriteToLogFile("Step 5");
        // This writer stays open through the loop and is closed after the RT02 trailers, or with no
        // rows, closed empty.
        fileOutput = new StreamWriter(filenameOltas);
        //Fetches the data for RT01

        WriteToLogFile("Step 6 Before GetRT01Data()");

        // Pulls the RT01 records for the chosen month with mode 4 and empty staff and operating
        // branch codes; CB passes mode 5 with those codes.
        List<RT01> lstOltas = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue),
                                                            false, false, 4,
                                                            string.Empty, string.Empty,
                                                            ABConcept, VendorBranchcode);

        WriteToLogFile("Step 6 After GetRT01Data()");

        string strCount1 = null;

        int iCountCompany = 0;
        int iCountIndividual = 0;

        double dAmountPaidCompany = 0.0;
        double dAmountPaidIndividual = 0.0;

        WriteToLogFile("Step 7");

        foreach (RT01 item in lstOltas)
        {
            // strCount1 is RT1FileNumber without its first character, e.g. "X123" gives "123"; an
            // empty RT1FileNumber makes Substring(1, -1) throw ArgumentOutOfRangeException.
            strCount1 = item.RT1FileNumber.Substring(1, (item.RT1FileNumber.Length - 1));
            // The flag is set on each record before it is turned into text below.
            item.IsSBP = true;
            // Head 0020 adds to the "Company" counters and every other head to "Individual".
            if (item.MajorHeadCode == "0020")
            {
                iCountCompany = iCountCompany + 1;
                dAmountPaidCompany = dAmountPaidCompany + item.TotalAmountpaid;
            }
            else
            {
                iCountIndividual = iCountIndividual + 1;
                dAmountPaidIndividual = dAmountPaidIndividual + item.TotalAmountpaid;
            }
            // The file number inside the row text is swapped for the user's entries: "^I123^"
            // becomes "^I" plus txtIndividuals.Text plus "^", and "^C123^" takes txtAccountNo.Text
            // the same way. Rows without those exact markers are written unchanged.
            fileOutput.WriteLine(item.ToString().Replace("^I" + strCount1 + "^", "^I" + txtIndividuals.Text + "^").Replace("^C" + strCount1 + "^", "^C" + txtAccountNo.Text + "^"));
        }
        WriteToLogFile("Step 8");

        // Trailers are written only when at least one RT01 row exists; with none, the file is
        // closed empty but still gets a download link and a backup.
        if (lstOltas.Count > 0)
        {
            WriteToLogFile("Step 9");

            RT04 objRT04Corp;
            RT04 objRT04Ind;

            objRT04Corp = new RT04();
            objRT04Ind = new RT04();
            objRT04Ind.BankCode = objRT04Corp.BankCode = "013";
            objRT04Corp.MajorHeadCode = "0020";
            objRT04Ind.MajorHeadCode = "0021";
            objRT04Ind.BranchCode = objRT04Corp.BranchCode = "0191";
            // RecordType is "02" plus the head plus "02", so the corporate trailer gets "02002002"
            // and the individual one "02002102".
            objRT04Corp.RecordType = "02" + objRT04Corp.MajorHeadCode + "02";
            objRT04Ind.RecordType = "02" + objRT04Ind.MajorHeadCode + "02";
            // Counts are left-padded to five digits, so 7 becomes "00007"; a count above 99999
            // keeps all its digits and runs longer than five.
            objRT04Corp.ChallanCount = iCountCompany.ToString().PadLeft(5, '0');
            objRT04Corp.RefundCount = objRT04Ind.RefundCount = "00000";
            objRT04Ind.ErrorRefundCount = objRT04Corp.ErrorRefundCount = "00000";
            objRT04Ind.ErrorChallanCount = objRT04Corp.ErrorChallanCount = "00000";
            // Refund and error fields are fixed at zero; only the challan counts and amounts come
            // from the loop.
            objRT04Ind.TotalRefundAmount = objRT04Corp.TotalRefundAmount = 0.0;
            objRT04Ind.Trans_Date = objRT04Corp.Trans_Date = DateTime.Now.ToString("ddMMyy");
            objRT04Corp.TotalChallanAmount = dAmountPaidCompany;
            objRT04Corp.ZAOCode = "";
            // BranchScroll uses the same prefixes as the row markers, "C" with the account number
            // and "I" with the individuals entry, so trailers and rows carry matching values.
            objRT04Corp.BranchScroll = "C" + txtAccountNo.Text;
            objRT04Ind.ChallanCount = iCountIndividual.ToString().PadLeft(5, '0');
            objRT04Ind.TotalChallanAmount = dAmountPaidIndividual;
            objRT04Ind.ZAOCode = "";
            objRT04Ind.BranchScroll = "I" + txtIndividuals.Text;
            objRT04Ind.IsSBP = objRT04Corp.IsSBP = true;
            // The corporate trailer is written first, then the individual one, both after all RT01
            // rows.
            fileOutput.WriteLine(objRT04Corp.ToRT02String());
            fileOutput.WriteLine(objRT04Ind.ToRT02String());
            // Closing flushes the buffered rows, so the backup copy at the end reads the whole
            // file.
            fileOutput.Close();
            fileOutput.Dispose();

            WriteToLogFile("Step 10");
        }
        else
        {
            fileOutput.Close();
            fileOutput.Dispose();
        }

        WriteToLogFile("Step 11");
        string strOltasDetails = string.Empty;
        // The audit text names the numeric TTUM name, the signed-in user, and the current time in
        // the server's culture format.
        strOltasDetails +=
           "OLTAS File " +
           TTUMFileName +
           " is Created by " +
           SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName +
           " on " +
           DateTime.Now.ToString();
        WriteToLogFile("Step 12 details " + strOltasDetails);

        WriteToLogFile("Step 13 Before SaveOltasDetails()");
        // The audit line and SaveRTFileNo are stored before any link is set, so they persist even
        // if a later step throws.
        new ChallanFacade().SaveOltasDetails(strOltasDetails);
        WriteToLogFile("Step 13 After SaveOltasDetails()");

        WriteToLogFile("Step 14 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 14 After SaveRTFileNo()");

        TTUMFileName = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";

        // From here strFolderName holds the TTUM file path rather than the folder.
        strFolderName = strFolderName + "\\" + TTUMFileName;
        // Backup names add HHmmss, so runs on the same day keep separate History copies.
        BkUPFiles.Add(filenameOltas, HistDat + "\\C7220080290179" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
        // The DedCha zip is backed up next to the RT01 file; Dictionary.Add throws on a repeated
        // key, and the two source paths differ.
        BkUPFiles.Add(zipfileNameTxt, HistDat + "\\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");

        WriteToLogFile("Step 15");
        // The TTUM link appears only if a file with that name already exists in the Oltas folder;
        // this method does not write it.
        if (File.Exists(strFolderName))
        {
            WriteToLogFile("Step 16");
            // The full disk path is encrypted with Key and passed to Download.aspx as the URL
            // query value.
            hlinkDownloadTTUM.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(strFolderName, Key);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }
        if (System.IO.File.Exists(filenameOltas))
        {
            WriteToLogFile("Step 17");
            hlnkDownloadRT02.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(filenameOltas, Key);
            hlnkDownloadRT02.Text = "Download RT01&RT02 File";
            hlnkDownloadRT02.Visible = true;
        }
        if (File.Exists(zipfileNameTxt))
        {
            WriteToLogFile("Step 18");
            hlinkDownloadText.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(zipfileNameTxt, Key);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }

        WriteToLogFile("Step 19 Before SetOltasStatus()");
        // The month is marked after the files and links are ready; this call differs from the CB
        // and KB ones only in the fifth flag, false here and true there.
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, false, false);
        WriteToLogFile("Step 19 After SetOltasStatus()");

        // Only files that exist are copied, and a History file with the same name is overwritten.
        foreach (KeyValuePair<string, string> entry in BkUPFiles)
        {
            if (File.Exists(entry.Key))
                File.Copy(entry.Key, entry.Value, true);
        }
        WriteToLogFile("=== GenerateFilesForSBP() -- END ===");

    }

    /// <summary>
    /// Writes the CB form: RT01 rows split into part files of 500 rows, named by date and a letter,
    /// gathered into one dated zip, with no RT02 trailer lines.
    /// </summary>
    private void GenerateFilesForCB()
    {
        WriteToLogFile("=== GenerateFilesForCB() -- START ===");
        Dictionary<string, string> BkUPFiles = new Dictionary<string, string>();
        StreamWriter fileOutput = null;
        string strCurDir = Server.MapPath("~");
        int branchID = SessionHelper.Current.SelectedBranchID;

        WriteToLogFile("Step 1 BranchID " + branchID);

        int FiYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        string szFinYear = Common.ConvertToString(FiYear) + "-" + Common.ConvertToString(FiYear + 1).Substring(2);
        string strFolderName = strCurDir + "\\UserFiles";
        CreateFolder(strFolderName);
        strFolderName = strFolderName + "\\" + szFinYear;
        CreateFolder(strFolderName);

        String HistDat = strFolderName + "\\History";
        CreateFolder(HistDat);

        strFolderName = strFolderName + "\\" + branchID + "\\Oltas";
        CreateFolder(strFolderName);

        WriteToLogFile("Step 2");

        string filenameText = strFolderName + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string zipfileNameTxt;
        zipfileNameTxt = strFolderName + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
       
        WriteToLogFile("Step 3 Before GetTextData()");

        List<string> lstTextOltas = new List<string>();
        WriteToLogFile("Step 3 After GetTextData()");

        fileOutput = new StreamWriter(filenameText);
        foreach (string row in lstTextOltas)
        {
            fileOutput.WriteLine(row);
        }
        fileOutput.Close();
        fileOutput.Dispose();
        //Creating zip file
        WriteToLogFile("Step 4");
        ZipFile zipOltas;
        zipOltas = new ZipFile();
        zipOltas.AddFile(filenameText, "");
        zipOltas.Save(zipfileNameTxt);
        zipOltas.Dispose();

        string TTUMFileName = DateTime.Now.ToString("ddMMyy") + "30.029";

        WriteToLogFile("Step 5");
        // It starts empty so that, when no RT01 rows come back, File.Exists("") is false and the
        // Oltas link stays hidden.
        string filenameOltas = string.Empty;

        if (System.IO.File.Exists(strFolderName))
            System.IO.File.Delete(strFolderName);

        if (System.IO.File.Exists(filenameText))
            System.IO.File.Delete(filenameText);

        WriteToLogFile("Step 6 Before GetRT01Data()");

        // Mode 5 with the staff and operating branch codes selects the CB record set.
        List<RT01> lstRT01 = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue),
                                                            false, false, 5,
                                                            StaffBranchCode, OPBranchCode,
                                                            ABConcept, VendorBranchcode);
        WriteToLogFile("Step 6 After GetRT01Data()");

        // One archive collects every part file and is saved once, after the loop.
        ZipFile rt01zipfile = new ZipFile();

        // The zip name uses the four-digit-year date (ddMMyyyy) with no prefix, so it never
        // matches the DedCha names.
        string outputFileName = strFolderName + @"\" + DateTime.Now.ToString("ddMMyyyy") + ".zip";

        string strCount1 = null;

        int iCountCompany = 0;
        int iCountIndividual = 0;

        double dAmountPaidCompany = 0.0;
        double dAmountPaidIndividual = 0.0;

        // chr names the parts in order: 1200 rows give _A with rows 0-499, _B with 500-999 and _C
        // with 1000-1199.
        char chr = 'A';
        int i = 0;
        int Batch = 500;
        WriteToLogFile("Step 7");

        // The loop runs once per started block of 500; with an empty list no part is created and
        // the zip is saved with no entries.
        while (i < lstRT01.Count())
        {
            filenameOltas = strFolderName + @"\" + DateTime.Now.ToString("ddMMyyyy") + "_" + chr + ".024";

            // A part of the same name from an earlier run that day is deleted before rewriting.
            if (File.Exists(filenameOltas))
                File.Delete(filenameOltas);
            fileOutput = new StreamWriter(filenameOltas);

            // Skip(i).Take(Batch) walks the list in order, so each row lands in exactly one part.
            foreach (RT01 item in lstRT01.Skip(i).Take(Batch))
            {
                strCount1 = item.RT1FileNumber.Substring(1, (item.RT1FileNumber.Length - 1));

                // The counters run across all parts; this method writes no trailer from them.
                if (item.MajorHeadCode == "0020")
                {
                    iCountCompany = iCountCompany + 1;
                    dAmountPaidCompany = dAmountPaidCompany + item.TotalAmountpaid;
                }
                else
                {
                    iCountIndividual = iCountIndividual + 1;
                    dAmountPaidIndividual = dAmountPaidIndividual + item.TotalAmountpaid;
                }
                // Besides the marker swap used for SBP, every ^" is reduced to ^, so a quote that
                // opens a field after a separator is dropped.
                fileOutput.WriteLine(item.ToString().Replace("^I" + strCount1 + "^", "^I" + txtIndividuals.Text + "^").Replace("^C" + strCount1 + "^", "^C" + txtAccountNo.Text + "^").Replace("^\"","^"));

            }

            fileOutput.Close();
            fileOutput.Dispose();
            // The part is closed before AddFile, so its full content is on disk when the archive
            // is saved.
            rt01zipfile.AddFile(filenameOltas, "");
            i = i + Batch;
            // Incrementing the char moves to the next character code, giving the next part letter.
            chr++;
        }
        WriteToLogFile("Step 8");
        rt01zipfile.Save(outputFileName);
        rt01zipfile.Dispose();
        WriteToLogFile("Step 9");

        string strOltasDetails = string.Empty;

        strOltasDetails +=
           "OLTAS File " +
           TTUMFileName +
           " is Created by " +
           SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName +
           " on " +
           DateTime.Now.ToString();
        WriteToLogFile("Step 10 details : " + strOltasDetails);
        WriteToLogFile("Step 11 Before SaveOltasDetails()");
        new ChallanFacade().SaveOltasDetails(strOltasDetails);
        WriteToLogFile("Step 11 After SaveOltasDetails()");

        WriteToLogFile("Step 12 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 12 After SaveRTFileNo()");

        TTUMFileName = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";

        strFolderName = strFolderName + "\\" + TTUMFileName;

        // The zip holding every part file is backed up.
        BkUPFiles.Add(outputFileName, HistDat + "\\" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.zip");
        BkUPFiles.Add(zipfileNameTxt, HistDat + "\\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
        WriteToLogFile("Step 13");

        if (File.Exists(strFolderName))
        {
            WriteToLogFile("Step 14");
            hlinkDownloadTTUM.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(strFolderName, Key);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }
        // The check uses the last part written, but the link targets the zip; with no rows
        // filenameOltas is still empty and the link stays hidden.
        if (System.IO.File.Exists(filenameOltas))
        {
            WriteToLogFile("Step 15");
            hlnkDownloadRT02.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(outputFileName, Key);
            hlnkDownloadRT02.Text = "Download Oltas File";
            hlnkDownloadRT02.Visible = true;
        }
        if (File.Exists(zipfileNameTxt))
        {
            WriteToLogFile("Step 16");
            hlinkDownloadText.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(zipfileNameTxt, Key);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }

       
        WriteToLogFile("Step 17 Before SetOltasStatus()");
        // Same status call as KB, with the fifth flag true.
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step 17 After SetOltasStatus()");

        foreach (KeyValuePair<string, string> entry in BkUPFiles)
        {
            if (File.Exists(entry.Key))
                File.Copy(entry.Key, entry.Value, true);
        }
        WriteToLogFile("=== GenerateFilesForCB -- END ====");
    }

    /// <summary>
    /// Writes the KB, Corp or TMB form: records from GetIBOltasfile split into 500-row Dtax text
    /// parts numbered from 01 and zipped into one dated archive, with the layout chosen by the
    /// hidden fields.
    /// </summary>
    private void GenerateFilesForKB(bool isCorp)
    {
        WriteToLogFile("==== GenerateFilesForKB :  START===");
        Dictionary<string, string> BkUPFiles = new Dictionary<string, string>();
        StreamWriter fileOutput = null;
        string strCurDir = Server.MapPath("~");
        int branchID = SessionHelper.Current.SelectedBranchID;

        WriteToLogFile("Step 1 BranchID : " + branchID);

        int FiYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        string szFinYear = Common.ConvertToString(FiYear) + "-" + Common.ConvertToString(FiYear + 1).Substring(2);

        string strFolderName = strCurDir + "\\UserFiles";
        CreateFolder(strFolderName);

        strFolderName = strFolderName + "\\" + szFinYear;
        CreateFolder(strFolderName);

        String HistDat = strFolderName + "\\History";
        CreateFolder(HistDat);

        strFolderName = strFolderName + "\\" + branchID + "\\Oltas";
        CreateFolder(strFolderName);

        string filenameText = strFolderName + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string zipfileNameTxt;
        zipfileNameTxt = strFolderName + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";

        List<string> lstTextOltas = new List<string>();

        fileOutput = new StreamWriter(filenameText);
        foreach (string row in lstTextOltas)
        {
            fileOutput.WriteLine(row);
        }
        fileOutput.Close();
        fileOutput.Dispose();


        ZipFile zipOltas;
        zipOltas = new ZipFile();
        zipOltas.AddFile(filenameText, "");
        zipOltas.Save(zipfileNameTxt);
        zipOltas.Dispose();

        WriteToLogFile("Step 2");
        string TTUMFileName = DateTime.Now.ToString("ddMMyy") + "30.029";

        // As in CB, an empty value keeps the Oltas link hidden when no records come back.
        string filenameOltas = string.Empty;

        if (System.IO.File.Exists(strFolderName))
            System.IO.File.Delete(strFolderName);

        if (System.IO.File.Exists(filenameText))
            System.IO.File.Delete(filenameText);

        WriteToLogFile("Step 3 Before GetIBOltasfile()");
        // Records are fetched by the account number in txtAccountNo, not by month; the second
        // argument is true when any of hdnIsKB, hdnIsCorp or hdnIsTMB holds "1".
        List<RT01> lstKBData = new ChallanFacade().GetIBOltasfile(txtAccountNo.Text,
                                                    hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1");

        WriteToLogFile("Step 3 After GetIBOltasfile()");

        ZipFile rt01zipfile = new ZipFile();

        string outputFileName = strFolderName + @"\" + DateTime.Now.ToString("ddMMyyyy") + ".zip";

        // i numbers the parts and count is the start index; 1200 rows give parts 01 (rows 0-499),
        // 02 (500-999) and 03 (1000-1199).
        int i = 1;
        var count = 0;
        int Batch = 500;

        WriteToLogFile("Step 4 Before RT01 While Loop");
        while (count < lstKBData.Count())
        {
            // The "00" format pads part numbers to two digits, so parts 1-9 become 01-09.
            filenameOltas = strFolderName + @"\Dtax_" + DateTime.Now.ToString("ddMMyy") + i.ToString("00") + ".txt";

            if (File.Exists(filenameOltas))
                File.Delete(filenameOltas);

            fileOutput = new StreamWriter(filenameOltas);
           
            // The TMB flag selects ToStringTMB, and any other value ToStringKB, for every row of
            // the part; unlike CB, no marker swap is applied.
            if (hdnIsTMB.Value == "1")
            {
                foreach (RT01 item in lstKBData.Skip(count).Take(Batch))
                {
                    fileOutput.WriteLine(item.ToStringTMB());
                }
            }
            else
            {
                foreach (RT01 item in lstKBData.Skip(count).Take(Batch))
                {
                    fileOutput.WriteLine(item.ToStringKB());
                }
            }

            fileOutput.Close();
            fileOutput.Dispose();
            rt01zipfile.AddFile(filenameOltas, "");

            count = count + Batch;
            i++;
        }
        WriteToLogFile("Step 5 After RT01 While Loop()");
        rt01zipfile.Save(outputFileName);
        rt01zipfile.Dispose();

        string strOltasDetails = string.Empty;

        strOltasDetails +=
           "OLTAS File " +
           TTUMFileName +
           " is Created by " +
           SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName +
           " on " +
           DateTime.Now.ToString();
        WriteToLogFile("Step 6 details : " + strOltasDetails);

        WriteToLogFile("Step 7 Before SaveOltasDetails()");

        new ChallanFacade().SaveOltasDetails(strOltasDetails);

        WriteToLogFile("Step 8 After SaveOltasDetails()" + "Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();

        WriteToLogFile("Step 9 After SaveRTFileNo()");

        // The TTUM name ends in .DAT when the KB or Corp flag is "1" and in .VAL otherwise, which
        // includes the TMB case.
        TTUMFileName = "TTUM_" + DateTime.Now.ToString("ddMMyy") +
                                        ((hdnIsKB.Value == "1" || hdnIsCorp.Value == "1") ? ".DAT" : ".VAL");

        strFolderName = strFolderName + "\\" + TTUMFileName;

        // As in the CB path, the zip holding every Dtax part is backed up.
        BkUPFiles.Add(outputFileName, HistDat + "\\" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.zip");
        BkUPFiles.Add(zipfileNameTxt, HistDat + "\\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");

        WriteToLogFile("Step 10 . Setting downloading path.");

        if (File.Exists(strFolderName))
        {
            hlinkDownloadTTUM.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(strFolderName, Key);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }
        // As in CB, the last part written is checked but the zip is linked.
        if (System.IO.File.Exists(filenameOltas))
        {
            hlnkDownloadRT02.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(outputFileName, Key);
            hlnkDownloadRT02.Text = "Download Direct Tax";
            hlnkDownloadRT02.Visible = true;
        }
        if (File.Exists(zipfileNameTxt))
        {
            hlinkDownloadText.NavigateUrl = @"..\Download\Download.aspx?URL=" + Encrypt_Query_String_Others(zipfileNameTxt, Key);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }

        WriteToLogFile("Step 11 . Before SetOltasStatus(). ddlMonth.SelectedValue : " + ddlMonth.SelectedValue);
        // The status call uses the ddlMonth value, even though the records were fetched by account
        // number.
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);

        WriteToLogFile("Step 11 . After SetOltasStatus()");

        foreach (KeyValuePair<string, string> entry in BkUPFiles)
        {
            if (File.Exists(entry.Key))
                File.Copy(entry.Key, entry.Value, true);
        }

        WriteToLogFile("Step 12 . End GenerateFilesforKB()");
    }
}
