/*
 * Pages temporary challans on screen and builds bank-specific OLTAS output files for a challan
 * payment page. LoadTempChallansPaged binds one page of records to a repeater, and
 * UpdateTempChallanStatus sets the status label and navigation controls from the same page index
 * and page size. Each of the three GenerateFilesFor methods builds a folder tree under the site
 * root from the session's financial year and branch, fetches records through the facades, writes
 * text files with StreamWriter and zips them with Ionic.Zip. Each one then records an OLTAS
 * details entry, sets the status for the month chosen in ddlMonth, and shows download links only
 * for files found on disk. GenerateFilesForUBI and GenerateFilesForUCO also copy their outputs
 * into a History folder under timestamped names.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Collections.Generic;
using System.IO;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Ionic.Zip;
using Jalsano.Framework;

public partial class Challan_ChallansPaymentIntegration : BasePage
{
    #region Temporary Challans

    /// <summary>
    /// Fetches one page of temporary challans through ChallanFacade and binds them to
    /// rptTempChallan. The paging itself is done by GetTempChallanDetails. This method only
    /// reshapes each record for the repeater.
    /// </summary>
    private void LoadTempChallansPaged(int pageIndex, int pageSize)
    {
        // Get data model object.
        List<Challan> challans = new ChallanFacade().GetTempChallanDetails(pageIndex, pageSize);
        // The query is deferred: it runs when DataBind enumerates it below. The anonymous type
        // exposes only the fields the repeater binds. IsCompany becomes the text "Company" or
        // "NonCompany".
        rptTempChallan.DataSource = from challan in challans
                                    select new
                                    {
                                        BranchName = challan.BranchName,
                                        BranchID = challan.BranchID,
                                        Quarter = challan.Quarter,
                                        SectionID = challan.SectionID,
                                        CompNonComp = (challan.IsCompany ? "Company" : "NonCompany"),
                                        ChallanID = challan.ChallanID,
                                        SectionName = challan.SectionName,
                                        TotalDedAmount = challan.TotalDedAmount,
                                    };

        rptTempChallan.DataBind();

    }

    /// <summary>
    /// Fills the grid status label and turns the First, Previous, Next and Last buttons and the
    /// go-to controls on or off for the given page. currentPageIndex is 1-based. For example, page
    /// 3 of size 10 with 25 rows gives first 21, last min(30, 25) = 25, mod 5 and total pages 2 + 1
    /// = 3, so the label reads "Showing 21-25 of 25 [Page 3 of 3]".
    /// </summary>
    private void UpdateTempChallanStatus(int currentPageIndex, int totalRowCount, int pageSize)
    {
        WriteToLogFile("=== Inside UpdateTempChallanStatus ===");
        // Index of the first row on the page, counted from 1.
        int newFirstRecordNum = ((currentPageIndex - 1) * pageSize) + 1;
        // The last row is clamped to totalRowCount so that a short final page does not show a
        // number past the end.
        int newLastRecordNum = (newFirstRecordNum + pageSize - 1) > totalRowCount ? totalRowCount : (newFirstRecordNum + pageSize - 1);
        // This is a ceiling division. A remainder adds one partial page. A pageSize of 0 throws
        // DivideByZeroException here, before the empty case is checked.
        int mod = totalRowCount % pageSize;
        int totalPages = ((totalRowCount - mod) / pageSize) + (mod > 0 ? 1 : 0);

        WriteToLogFile("Step 1");
        if (totalRowCount > 0)
        {
            WriteToLogFile("total Challan Row Count " + totalRowCount);
            cmbGoTo.Enabled = true;
            txtGoToPage1.Enabled = true;
            lblGridStatus1.Text = string.Format("Showing {0}-{1} of {2} [Page {3} of {4}]",
                       newFirstRecordNum,
                       newLastRecordNum,
                       totalRowCount,
                       currentPageIndex,
                       totalPages);
        }
        else
        {
            WriteToLogFile("totalRowCount  = 0. No challans present.");
            // With no rows, every navigation control is disabled and the method returns early.
            // This skips the button logic and the page-size and page-number text updates below.
            lblGridStatus1.Text = "Showing 0-0 of 0 [Page 0 of 0]";
            btnFirst1.Enabled = false;
            btnPrevious1.Enabled = false;
            btnNext1.Enabled = false;
            btnLast1.Enabled = false;
            cmbGoTo.Enabled = false;
            txtGoToPage1.Enabled = false;
            txtGoToPage1.Text = "0";
            WriteToLogFile("Ready to return");
            return;
        }
        // First and Previous are disabled only on page 1, and Next and Last only on the last page.
        // When there is a single page, all four end up disabled.
        if (currentPageIndex == 1)
        {
            WriteToLogFile("currentPageIndex == 1");
            btnFirst1.Enabled = false;
            btnPrevious1.Enabled = false;
            if (currentPageIndex == totalPages)
            {
                btnNext1.Enabled = false;
                btnLast1.Enabled = false;
            }
            else
            {
                btnNext1.Enabled = true;
                btnLast1.Enabled = true;
            }
        }
        else
        {
            WriteToLogFile("currentPageIndex != 1");
            btnFirst1.Enabled = true;
            btnPrevious1.Enabled = true;
            if (currentPageIndex == totalPages)
            {
                btnNext1.Enabled = false;
                btnLast1.Enabled = false;
            }
            else
            {
                btnNext1.Enabled = true;
                btnLast1.Enabled = true;
            }
        }
        // The combo box shows the page size and the text box shows the current page number, so the
        // next go-to request starts from these values.
        cmbGoTo.Text = pageSize.ToString();
        txtGoToPage1.Text = currentPageIndex.ToString();
        WriteToLogFile("== UpdateTempChallanStatus Ends ==");
        return;
    }
    #endregion Temporary Challans

    #region Procedures

    /// <summary>
    /// Builds the OLTAS files for the UBI flow: a zipped deduction-link text file, an RT04 file and
    /// an RT02 file. Both the RT04 and RT02 files carry every RT01 line, followed by two summary
    /// lines. It then saves audit details and the RT file number, sets the month status, shows
    /// links for files that exist, and copies outputs to History.
    /// </summary>
    private void GenerateFilesForUBI()
    {
        WriteToLogFile("==== GenerateFilesForUBI :  START===");
        // True only when the EnableTan app setting is present and equal to "1". A missing setting
        // or any other value gives false. The flag selects the suffix of the RT02 and RT04 file
        // names.
        bool isTAN = System.Configuration.ConfigurationManager.AppSettings["EnableTan"] != null ? (System.Configuration.ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false) : false;
        Dictionary<string, string> historyFiles = new Dictionary<string, string>();


        #region Declaration

        StreamWriter outFile = null;

        #endregion Declaration
        WriteToLogFile("Step 1");
        string path = Server.MapPath("~");
        int intBranch_Id = SessionHelper.Current.SelectedBranchID;
        int intFinancialYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // The label is the year followed by the last two characters of the next year. Substring(2)
        // drops the first two characters, so a four-digit year yields two digits.
        string finYear = Common.ConvertToString(intFinancialYear) + "-" + Common.ConvertToString(intFinancialYear + 1).Substring(2);
        WriteToLogFile("Step 2 BranchID : " + intBranch_Id);
        // Folder layout: UserFiles\<finYear>\History for archive copies and
        // UserFiles\<finYear>\<branch>\Oltas for today's output. Each level is created before the
        // next is appended.
        path = path + "\\UserFiles";
        CreateFolder(path);
        path = path + "\\" + finYear;
        CreateFolder(path);

        string strHistoryFolder = path + "\\History";
        CreateFolder(strHistoryFolder);

        path = path + "\\" + intBranch_Id + "\\Oltas";
        CreateFolder(path);

        string strOutSideZipFilePath = "";
        string strOutSideTextFilePath = "";
        string prePath = path;

        // Both names carry only the day (ddMMyy), so a second run on the same day overwrites that
        // day's files.
        strOutSideTextFilePath = prePath + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        strOutSideZipFilePath = prePath + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<String> lstDedChaFileNames = new List<string>();

        // Whatever lines are in lstDedChaFileNames are written to this file. The loop writes
        // nothing when the list has no entries.
        outFile = new StreamWriter(@strOutSideTextFilePath);
        foreach (string line in lstDedChaFileNames)
        {
            outFile.WriteLine(line);
        }
        outFile.Close();
        outFile.Dispose();
        {
            // The text file is zipped at the archive root (empty directory path in AddFile). This
            // must happen before the text file is deleted a few lines down, because only the zip
            // survives.
            ZipFile zipFile = new ZipFile();
            zipFile.AddFile(strOutSideTextFilePath, "");
            zipFile.Save(strOutSideZipFilePath);
            zipFile.Dispose();
            string rt02FilePath;
            // From here on, path is a file-name prefix for the RT02 file. File.Exists(path) only
            // checks for a plain file with that name.
            path = path + "\\C7220080290179";
            rt02FilePath = path + DateTime.Now.ToString("ddMMyy") + (isTAN ? "42.txt" : "32.txt");
            
            string fileName = DateTime.Now.ToString("ddMMyy") + (isTAN ? "40.029" : "30.029");
            WriteToLogFile("Step 3 Rt02FilePath : " + rt02FilePath);

            WriteToLogFile("Step 4 fileName : " + fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            if (File.Exists(rt02FilePath))
            {
                File.Delete(rt02FilePath);
            }
            if (File.Exists(strOutSideTextFilePath))
            {
                File.Delete(strOutSideTextFilePath);
            }

            // The RT04 file sits directly in the Oltas folder (prePath), not under the RT02 prefix
            // now held in path.
            string rt04FilePath = prePath + "\\" + fileName;
            WriteToLogFile("Step 5 Rt04FilePath : " + rt04FilePath);

            StreamWriter outFileRT04 = new StreamWriter(@rt04FilePath);
            StreamWriter outFileRT02 = new StreamWriter(@rt02FilePath);
            // Fetch data
            WriteToLogFile("Before GetRT01Data(). ddlMonth.SelectedValue : =" + ddlMonth.SelectedValue);
            // The fourth argument is 1 here, while GenerateFilesForUCO passes 3. The branch code
            // properties are passed through unchanged.
            List<RT01> listofRT01 = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 1, StaffBranchCode, OPBranchCode, ABConcept, VendorBranchcode);
            WriteToLogFile("After GetRT01Data()");

            string strRT1FileNumber = null;
            int intNonCompanyCount = 0;
            int intCompanyCount = 0;
            double dblNonCompanyAmount = 0;
            double dblCompanyAmount = 0;

            //Write RT01 File
            WriteToLogFile("Step 6");
            foreach (RT01 item in listofRT01)
            {
                // Drops the first character of the file number. The value from the last record is
                // kept and used later in the RT02 scroll fields. An empty RT1FileNumber makes
                // Substring throw ArgumentOutOfRangeException.
                strRT1FileNumber = item.RT1FileNumber.Substring(1, item.RT1FileNumber.Length - 1);

                // Major head "0020" is counted as company and every other head as non-company. The
                // two totals feed the RT04 summary lines.
                if (item.MajorHeadCode == "0020")
                {
                    intCompanyCount += 1;
                    dblCompanyAmount += item.TotalAmountpaid;
                }
                else
                {
                    intNonCompanyCount += 1;
                    dblNonCompanyAmount += item.TotalAmountpaid;
                }

                // Every RT01 record goes to both files in the same order, ahead of that file's
                // summary lines.
                outFileRT04.WriteLine(item.ToString());
                outFileRT02.WriteLine(item.ToString());
            }
            WriteToLogFile("Step 7");
            // With no RT01 records the summary block is skipped and both files are closed empty.
            // The status is still set further down.
            if (listofRT01.Count > 0)
            {
                WriteToLogFile("Step 8");
                // The two RT04 summaries share every fixed field and differ only in major head and
                // totals. Chained assignments set both objects at once.
                RT04 RT04Company = new RT04();
                RT04 RT04NonCompany = new RT04();
                RT04NonCompany.RecordType = RT04Company.RecordType = "04";
                RT04NonCompany.BankCode = RT04Company.BankCode = "029";
                RT04NonCompany.BranchCode = RT04Company.BranchCode = "0660";
                RT04Company.MajorHeadCode = "0020";
                RT04NonCompany.MajorHeadCode = "0021";
                RT04NonCompany.ErrorRefundCount = RT04Company.ErrorRefundCount = "0";
                RT04NonCompany.ErrorChallanCount = RT04Company.ErrorChallanCount = "0";
                RT04NonCompany.TotalRefundAmount = RT04Company.TotalRefundAmount = 0;
                RT04NonCompany.BranchCount = RT04Company.BranchCount = "0001";
                RT04NonCompany.Trans_Date = RT04Company.Trans_Date = DateTime.Now.ToString("ddMMyy");
                RT04NonCompany.Refund_Date = RT04Company.Refund_Date = "";
                WriteToLogFile("Step 9");

                RT04Company.ChallanCount = intCompanyCount.ToString();
                RT04Company.TotalChallanAmount = dblCompanyAmount;
                RT04NonCompany.ChallanCount = intNonCompanyCount.ToString();
                RT04NonCompany.TotalChallanAmount = dblNonCompanyAmount;
                WriteToLogFile("Step 10");
                // Write to file RT04
                outFileRT04.WriteLine(RT04Company.ToString());
                outFileRT04.WriteLine(RT04NonCompany.ToString());
                // The RT04 file is complete once the company line and then the non-company line
                // are written, so it is closed before the objects are reused.
                outFileRT04.Close();
                outFileRT04.Dispose();
                WriteToLogFile("Step 11");
                // The same two objects are reused for the RT02 records. The branch code, record
                // type, ZAO code and scroll prefix ("C" for the company line, "I" for the non-company
                // line) are changed, and the counts are set again with the same values.
                RT04NonCompany.BranchCode = RT04Company.BranchCode = "0179";
                RT04NonCompany.RecordType = RT04Company.RecordType = "02";
                RT04Company.ChallanCount = intCompanyCount.ToString();
                RT04Company.TotalChallanAmount = dblCompanyAmount;
                RT04Company.ZAOCode = "722008";
                RT04Company.BranchScroll = "C" + strRT1FileNumber;
                WriteToLogFile("Step 12");
                RT04NonCompany.ChallanCount = intNonCompanyCount.ToString();
                RT04NonCompany.TotalChallanAmount = dblNonCompanyAmount;
                RT04NonCompany.ZAOCode = "722008";
                RT04NonCompany.BranchScroll = "I" + strRT1FileNumber;
                // Write to file RT02
                outFileRT02.WriteLine(RT04Company.ToRT02String());
                outFileRT02.WriteLine(RT04NonCompany.ToRT02String());
                // With records present, the RT02 file now holds all RT01 lines followed by the
                // company and non-company RT02 lines.
                outFileRT02.Close();
                outFileRT02.Dispose();
                WriteToLogFile("Step 13");
            }
            else
            {
                outFileRT04.Close();
                outFileRT02.Close();
            }

            WriteToLogFile("Step 14");
            string details = string.Empty;
            // The audit text names the RT04 file (fileName at this point) and the signed-in user,
            // and is saved through SaveOltasDetails.
            details += "OLTAS File " + fileName + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
            WriteToLogFile("Step 15 details : " + details);

            WriteToLogFile("Before SaveOltasDetails");
            new ChallanFacade().SaveOltasDetails(details);
            WriteToLogFile("After SaveOltasDetails");

            WriteToLogFile("Before SaveRTFileNo");
            new TextImportFacade().SaveRTFileNo();
            WriteToLogFile("After SaveRTFileNo");

            // fileName and path are reused for the TTUM file, which sits under the RT02 prefix
            // path. This method writes nothing there, so that link appears only when a file
            // already exists at that path.
            fileName = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
            WriteToLogFile("fileName " + fileName);
            path = path + "\\" + fileName;

            // The history names include HHmmss, so repeated runs keep separate copies. The RT02
            // history suffix follows the live file's.
            historyFiles.Add(rt02FilePath, strHistoryFolder + "\\C7220080290179" + DateTime.Now.ToString("ddMMyyHHmmss") + (isTAN ? "42.txt" : "32.txt"));
            historyFiles.Add(strOutSideZipFilePath, strHistoryFolder + "\\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
            WriteToLogFile("Step 16");
            if (File.Exists(path))
            {
                WriteToLogFile("Step 17");
                // Each download link carries the file path passed through
                // Encrypt_Query_String_Others with Key. A link is set visible only when its file
                // exists. Otherwise it keeps whatever state it had before.
                hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(path, Key, false);
                hlinkDownloadTTUM.Text = "Download TTUM";
                hlinkDownloadTTUM.Visible = true;
            }

            if (File.Exists(rt02FilePath))
            {
                WriteToLogFile("Step 18");
                hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rt02FilePath, Key, false);
                hlnkDownloadRT02.Text = "Download RT01&RT02 File";
                hlnkDownloadRT02.Visible = true;
            }

            if (File.Exists(rt04FilePath))
            {
                WriteToLogFile("Step 19");
                hlnDownloadRT.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rt04FilePath, Key, false);
                hlnDownloadRT.Text = "Download RT01&RT04 File";
                hlnDownloadRT.Visible = true;
            }
            if (File.Exists(strOutSideZipFilePath))
            {
                WriteToLogFile("Step 20");
                hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(strOutSideZipFilePath, Key, false);
                hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
                hlinkDownloadText.Visible = true;
            }
            WriteToLogFile("Before SetOltasStatus");
            // The month comes from ddlMonth. GenerateFilesForUCO passes the same flag values, and
            // GenerateFilesForIB passes a different set.
            new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
            WriteToLogFile("After SetOltasStatus");
            // Runs after every writer is closed. Each existing source is copied with overwrite
            // allowed, and sources not on disk are skipped.
            foreach (KeyValuePair<string, string> KVP in historyFiles)
            {
                if (File.Exists(KVP.Key))
                {
                    File.Copy(KVP.Key, KVP.Value, true);
                }
            }
            WriteToLogFile("=== GenerateFilesForUBI : END ===");
        }
    }


    /// <summary>
    /// Builds the IB files. It writes a vendor summary text file, then splits the IB OLTAS records
    /// into non-interest and interest groups. Each group is written to its own folder and zipped,
    /// and the status is set only when records exist. The audit entry is saved before any file is
    /// written, whether or not records come back.
    /// </summary>
    private void GenerateFilesForIB()
    {
        WriteToLogFile("=== GenerateFilesForIB : START ===");
        Dictionary<string, string> historyFiles = new Dictionary<string, string>();
        StreamWriter outFile = null;
        // write headers
        string path = Server.MapPath("~");
        int intBranch_Id = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 : BranchID " + intBranch_Id);
        int intFinancialYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        string finYear = Common.ConvertToString(intFinancialYear) + "-" + Common.ConvertToString(intFinancialYear + 1).Substring(2);

        path = path + "\\UserFiles";
        CreateFolder(path);
        path = path + "\\" + finYear;
        CreateFolder(path);

        string strHistoryFolder = path + "\\History";
        CreateFolder(strHistoryFolder);

        // Output goes to UserFiles\<finYear>\<branch>\ZonalFiles, with AllFiles, Interest and
        // NonInterest subfolders under it.
        path = path + "\\" + intBranch_Id + "\\ZonalFiles";
        CreateFolder(path);

        string strAllFilesFolder = path + "\\AllFiles";
        CreateFolder(strAllFilesFolder);

        string fileName = DateTime.Now.ToString("ddMMyy") + "30.029";
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        string details = string.Empty;
        details += "OLTAS File " + fileName + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
        WriteToLogFile("Step 2 : details " + details);
        WriteToLogFile("Step 3 : Before SaveOltasDetails");
        new ChallanFacade().SaveOltasDetails(details);
        WriteToLogFile("Step 4 : After SaveOltasDetails");

        // The vendor summary is written on every run. Its download link, however, is set only
        // inside the records branch below.
        string IB26QVFileName = path + "\\VendorSummary_" + DateTime.Now.ToString("ddMMyy") + ".txt";        
        outFile = new StreamWriter(IB26QVFileName);
        List<string> VendorSummaryLine = new TextImportFacade().GetText26QVSummary(true);
        WriteToLogFile("Step 5");
        foreach (string line in VendorSummaryLine)
        {
            outFile.WriteLine(line);
        }
        WriteToLogFile("Step 6");
        outFile.Close();
        outFile.Dispose();
        {
            List<RT01> listofRT01 = null;
            string strInterestfolderPath = "";
            string strNonInterestfolderPath = "";
            WriteToLogFile("Step 7");
            // Old .txt files are cleared from AllFiles, Interest and NonInterest on each run.
            // Because AddDirectory zips a whole folder, this keeps earlier days' text files out of
            // today's archives.
            if (Directory.Exists(strAllFilesFolder))
            {
                string[] strFilesList = Directory.GetFiles(strAllFilesFolder, "*.txt");

                foreach (string strFile in strFilesList)
                {
                    File.Delete(strFile);
                }
            }

            WriteToLogFile("Step 8");
            strInterestfolderPath = path + "\\Interest";
            CreateFolder(strInterestfolderPath);


            strNonInterestfolderPath = path + "\\NonInterest";
            CreateFolder(strNonInterestfolderPath);

            WriteToLogFile("Step 9");

            if (Directory.Exists(strInterestfolderPath))
            {
                string[] strFilesList = Directory.GetFiles(strInterestfolderPath, "*.txt");

                foreach (string strFile in strFilesList)
                {
                    File.Delete(strFile);
                }
            }

            if (Directory.Exists(strNonInterestfolderPath))
            {
                string[] strFilesList = Directory.GetFiles(strNonInterestfolderPath, "*.txt");

                foreach (string strFile in strFilesList)
                {
                    File.Delete(strFile);
                }
            }
            WriteToLogFile("Step 10");
            string strNonInterestZipFilePath = path + "\\NonInterestRemittedFile" + DateTime.Now.ToString("ddMMyy") + ".zip";

            string strInterestZipFilePath = path + "\\InterestRemittedFile" + DateTime.Now.ToString("ddMMyy") + ".zip";

            // Fetch data
            WriteToLogFile("Step 11 Before GetIBOltasfile()");
            // The second argument is true when any one of the four hidden fields holds "1".
            listofRT01 = new ChallanFacade().GetIBOltasfile(txtAccountNo.Text, (hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1"));
            WriteToLogFile("Step 11 After GetIBOltasfile()");
            //Write RT01 File
            var nonInterestCollection = listofRT01.Where(item => (item.NatureofPayment == "94A" || (item.NatureofPayment == "195" && item.EntryType == 4))).OrderBy(item => item.ChallanSerialNo);
            WriteToLogFile("Step 12");

            // Interest records are all the others. Except is deferred and set-based, so it also
            // drops duplicates by RT01's equality. It is evaluated only when the loop further down
            // enumerates it.
            var interestCollection = listofRT01.Except(nonInterestCollection).OrderBy(item => item.ChallanSerialNo);
            if (listofRT01.Count > 0)
            {

                WriteToLogFile("Step 13");

                string fileNameNonInterest = strNonInterestfolderPath + "\\NonInterestRemittedFile_" + DateTime.Now.ToString("ddMMyy") + ".txt";

                string fileNameInterest = strInterestfolderPath + "\\InterestRemittedFile_" + DateTime.Now.ToString("ddMMyy") + ".txt";
                outFile = new StreamWriter(@fileNameNonInterest);

                foreach (RT01 item in nonInterestCollection)
                {
                    // The account number typed on the page is stamped on each record before
                    // ToStringIB formats it.
                    item.AccNo = this.txtAccountNo.Text;

                    outFile.WriteLine(item.ToStringIB());
                }
                outFile.Close();
                outFile.Dispose();

                WriteToLogFile("Step 14");
                ZipFile zipFileNonInterest = new ZipFile();
                // The whole NonInterest folder is zipped, which after the clean-up above holds
                // today's text file.
                zipFileNonInterest.AddDirectory(strNonInterestfolderPath);
                zipFileNonInterest.Save(@strNonInterestZipFilePath);
                zipFileNonInterest.Dispose();


                outFile = new StreamWriter(@fileNameInterest);

                foreach (RT01 item in interestCollection)
                {
                    item.AccNo = this.txtAccountNo.Text;

                    outFile.WriteLine(item.ToStringIB());
                }

                outFile.Close();
                outFile.Dispose();

                ZipFile zipFileInterest = new ZipFile();
                zipFileInterest.AddDirectory(strInterestfolderPath);
                zipFileInterest.Save(@strInterestZipFilePath);
                zipFileInterest.Dispose();

                WriteToLogFile("Step 15");
                if (File.Exists(strNonInterestZipFilePath))
                {
                    WriteToLogFile("Step 16");
                    hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(strNonInterestZipFilePath, Key, false);
                    hlnkDownloadRT02.Text = "Download TDS NonInterest File";
                    hlnkDownloadRT02.Visible = true;
                }

                if (File.Exists(strInterestZipFilePath))
                {
                    WriteToLogFile("Step 17");
                    hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(strInterestZipFilePath, Key, false);
                    hlinkDownloadTTUM.Text = "Download TDS Interest File";
                    hlinkDownloadTTUM.Visible = true;
                }
                if (File.Exists(IB26QVFileName))
                {
                    WriteToLogFile("Step 18");
                    hlnk26QV.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(IB26QVFileName, Key, false);
                    hlnk26QV.Text = "Download Vendor Summary file";
                    hlnk26QV.Visible = true;
                }
                WriteToLogFile("Step 19 Before SetOltasStatus()");
                // Runs only when records were returned. With none, no status is set and no record
                // links are shown.
                new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, false, false, true);
                WriteToLogFile("Step 19 After SetOltasStatus()");
            }
            WriteToLogFile("Step 20");
            // historyFiles is never filled in this method, so no history copies are made here.
            foreach (KeyValuePair<string, string> KVP in historyFiles)
            {
                if (File.Exists(KVP.Key))
                {
                    File.Copy(KVP.Key, KVP.Value, true);
                }
            }
            WriteToLogFile("===== GenerateFilesForIB() -- END =====");
        }
    }
    #endregion Procedures


    /// <summary>
    /// Builds the UCO OLTAS files: a zipped deduction-link text file and a single RT02 file of RT01
    /// lines, with scroll tokens replaced by values typed on the page. It then saves audit details
    /// and the RT file number, sets the month status, shows links for files that exist, and copies
    /// outputs to History.
    /// </summary>
    private void GenerateFilesForUCO()
    {
        WriteToLogFile("===== GenerateFilesForUCO() -- START =====");
        #region Declaration
        Dictionary<string, string> historyFiles = new Dictionary<string, string>();
        StreamWriter outFile = null;
        #endregion Declaration
        #region Code
        // write headers
        string path = Server.MapPath("~");
        int intBranch_Id = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 : BranchID " + intBranch_Id);
        int intFinancialYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
        string finYear = Common.ConvertToString(intFinancialYear) + "-" + Common.ConvertToString(intFinancialYear + 1).Substring(2);
        path = path + "\\UserFiles";
        CreateFolder(path);
        path = path + "\\" + finYear;
        CreateFolder(path);
        string strHistoryFolder = path + "\\History";
        CreateFolder(strHistoryFolder);
        path = path + "\\" + intBranch_Id + "\\Oltas";
        CreateFolder(path);

        WriteToLogFile("Step 2");
        string strOutSideZipFilePath = "";
        string strOutSideTextFilePath = "";
        string prePath = path;
        strOutSideTextFilePath = prePath + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        strOutSideZipFilePath = prePath + "\\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";

        List<String> lstDedChaFileNames = new List<string>();

        outFile = new StreamWriter(@strOutSideTextFilePath);
        foreach (string line in lstDedChaFileNames)
        {
            outFile.WriteLine(line);
        }
        outFile.Close();
        outFile.Dispose();
        {
            ZipFile zipFile = new ZipFile();

            zipFile.AddFile(strOutSideTextFilePath, "");
            zipFile.Save(strOutSideZipFilePath);
            zipFile.Dispose();
            WriteToLogFile("Step 3");
            string rt02FilePath;
            // From here path is a file-name prefix, and File.Exists(path) checks only a plain file
            // with that exact name.
            path = path + "\\C7220090320053";
            rt02FilePath = path + DateTime.Now.ToString("ddMMyy") + "32.txt";

            string fileName = DateTime.Now.ToString("ddMMyy") + "30.029";
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            if (File.Exists(rt02FilePath))
            {
                File.Delete(rt02FilePath);
            }
            if (File.Exists(strOutSideTextFilePath))
            {
                File.Delete(strOutSideTextFilePath);
            }
            WriteToLogFile("Step 4");
            string rt04FilePath = path + "\\" + fileName;
            StreamWriter outFileRT02 = new StreamWriter(@rt02FilePath);
            WriteToLogFile("Step 5 Before GetRT01Data()");
            // The fourth argument is 3 here, against 1 in GenerateFilesForUBI.
            List<RT01> listofRT01 = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 3, StaffBranchCode, OPBranchCode, ABConcept, VendorBranchcode);
            WriteToLogFile("Step 5 After GetRT01Data()");
            string strRT1FileNumber = null;

            foreach (RT01 item in listofRT01)
            {
                // IsUCO is set on each record before ToString formats it.
                item.IsUCO = true;
                strRT1FileNumber = item.RT1FileNumber.Substring(1, item.RT1FileNumber.Length - 1);
                // Each record is written once, with two tokens rewritten. For example, an
                // RT1FileNumber of "X123" gives "123", so "^I123^" becomes "^I" plus
                // txtIndividuals text plus "^", and "^C123^" becomes "^C" plus the account number.
                // Lines without those exact caret-delimited tokens are written unchanged.
                outFileRT02.WriteLine(item.ToString().Replace("^I" + strRT1FileNumber + "^", "^I" + this.txtIndividuals.Text + "^").Replace("^C" + strRT1FileNumber + "^", "^C" + this.txtAccountNo.Text + "^"));
            }
            // The writer is closed even when the list is empty.
            outFileRT02.Close();
            WriteToLogFile("Step 6");
            string details = string.Empty;
            details += "OLTAS File " + fileName + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + DateTime.Now.ToString();
            WriteToLogFile("Step 7 details : " + details);
            WriteToLogFile("Step 8 Before SaveOltasDetails()");
            new ChallanFacade().SaveOltasDetails(details);
            WriteToLogFile("Step 8 After SaveOltasDetails()");
            WriteToLogFile("Step 9 Before SaveRTFileNo()");
            new TextImportFacade().SaveRTFileNo();
            WriteToLogFile("Step 8 After SaveRTFileNo()");
            // The TTUM path is built under the RT02 prefix path. Its link appears only if a file
            // is already there, since nothing here writes it.
            fileName = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
            path = path + "\\" + fileName;
            WriteToLogFile("Step 9");
            // The history names add HHmmss to the date, so repeated runs on one day keep separate
            // copies. The RT02 copy always uses the "32.txt" suffix, matching the live file.
            historyFiles.Add(rt02FilePath, strHistoryFolder + "\\C7220090320053" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
            historyFiles.Add(strOutSideZipFilePath, strHistoryFolder + "\\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");

            if (File.Exists(path))
            {
                WriteToLogFile("Step 10");
                hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(path, Key, false);
                hlinkDownloadTTUM.Text = "Download TTUM";
                hlinkDownloadTTUM.Visible = true;
            }

            if (File.Exists(rt02FilePath))
            {
                WriteToLogFile("Step 11");
                hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(rt02FilePath, Key, false);
                hlnkDownloadRT02.Text = "Download RT01 File";
                hlnkDownloadRT02.Visible = true;
            }

            if (File.Exists(strOutSideZipFilePath))
            {
                WriteToLogFile("Step 12");
                hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + Encrypt_Query_String_Others(strOutSideZipFilePath, Key, false);
                hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
                hlinkDownloadText.Visible = true;
            }
            WriteToLogFile("Step 13 Before SetOltasStatus()");
            new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
            WriteToLogFile("Step 13 After SetOltasStatus()");

            // Copies run after the status is set and after every writer is closed. Sources missing
            // from disk are skipped, and existing targets are overwritten.
            foreach (KeyValuePair<string, string> KVP in historyFiles)
            {
                if (File.Exists(KVP.Key))
                {
                    File.Copy(KVP.Key, KVP.Value, true);
                }
            }
            WriteToLogFile("=== GenerateFilesForUCO() -- END ===");
        }
        #endregion Code
    }
}
