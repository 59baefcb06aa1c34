/*
 * Builds bank upload files for the tax challans of the month picked in ddlMonth, in three bank
 * layouts, and renders a dataset of errors as an HTML page. Each Generate method builds the same
 * folder tree under the site root: UserFiles, then the financial year, a History folder at that
 * level, then the branch's Oltas folder. It zips a deduction link text file, reads RT01 records
 * through ChallanFacade.GetRT01Data with its own numeric argument and writes them out. It then
 * saves a details line, calls SaveRTFileNo and SetOltasStatus, shows a download link for each
 * output that exists and copies the listed outputs into History under time-stamped names.
 * GenerateErrorFile writes errors as XML, turns them into HTML with an XSL stylesheet and passes
 * the result to UpdateErrorLink, which shows or hides the page's error and exception links.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using AjaxControlToolkit;
using Jalsano.Security.BusinessObjects;
using Jalsano.Security.Facade;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense.BusinessLayer;
using Jalsano.TDS.Components;
using Jalsano.TDS.Facade;
using Ionic.Zip;
using Jalsano.Framework;
using Jalsano.Security;
using System.IO;

public partial class Challan_ChallansPaymentIntegration : BasePage
{
    /// <summary>
    /// This is to generate the Bank File for CORP users.
    /// </summary>
    private void GenerateFilesForCorp()
    {
        WriteToLogFile("==== GenerateFilesForCorp -- START ====");
        // Maps each source path to its History target. It is filled near the end and read only by
        // the final copy loop, after SetOltasStatus. Dictionary.Add throws on a duplicate key, so
        // each source path can be added only once.
        Dictionary<string, string> movefileslist = new Dictionary<string, string>();
        StreamWriter linkTextWriter = null;

        // Server.MapPath("~") is the physical root of the web application. Every output path below
        // is built from it with backslash separators.
        String strPath = Server.MapPath("~");

        int branchid = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 BranchID : " + branchid);

        int Year = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // The short form of Year+1 is its text from index 2 on, so Year 1234 gives fy "1234-35".
        // Year+1 must print as at least two characters, or Substring(2) throws.
        String fy = Common.ConvertToString(Year) + "-" + Common.ConvertToString(Year + 1).Substring(2);

        string upload = strPath + "\\UserFiles";
        // CreateFolder runs at each level. History sits at the year level, so all branches share
        // it, while the Oltas folder belongs to one branch.
        CreateFolder(upload);

        upload = upload + "\\" + fy;
        CreateFolder(upload);

        string history = upload + "\\History";
        CreateFolder(history);

        upload = upload + "\\" + branchid + "\\Oltas";
        CreateFolder(upload);

        // Both names carry only the day (ddMMyy), so a second run on the same day writes over the
        // earlier text and zip files.
        string fileName = upload + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string zipfileName = upload + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<string> headerrows = new List<string>();
        // The link text file is written from headerrows, closed and then zipped. Further down the
        // text file itself is deleted, so only the zip stays in the Oltas folder. AddFile with ""
        // as the folder puts the file at the root of the zip.
        linkTextWriter = new StreamWriter(fileName);

        foreach (string strheaderrow in headerrows)
        {
            linkTextWriter.WriteLine(strheaderrow);
        }
        linkTextWriter.Close();
        linkTextWriter.Dispose();
        Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile();

        zip.AddFile(fileName, "");
        zip.Save(zipfileName);
        zip.Dispose();
        WriteToLogFile("Step 2");



        // Any existing file with this name is deleted below. Nothing in this method writes it
        // again.
        string challanfilename = upload + @"\C7220180350218" + DateTime.Now.ToString("ddMMyy") + "32.txt";


        // The RT01/RT04 output is named by the day plus a fixed suffix. StreamWriter(string)
        // creates or truncates the file, so a rerun on the same day replaces it.
        string filename = DateTime.Now.ToString("ddMMyy") + "30.035";

        if (File.Exists(upload))
        {
            File.Delete(upload);
        }
        if (File.Exists(challanfilename))
        {
            File.Delete(challanfilename);
        }
        // Removes the unzipped link text file now that its zip copy exists.
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }


        string path = upload + "\\" + filename;

        StreamWriter sw = new StreamWriter(path);

        WriteToLogFile("Step 3 Before GetRT01Data()");
        // Passes the selected month, converted with Common.ConvertToInt, and 14. The JK method
        // passes 15 and the BOM method 17 in this place. The writer for path is already open, so
        // the output file exists even if no records come back.
        List<RT01> RT01List = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 14, string.Empty, string.Empty, ABConcept, VendorBranchcode);

        WriteToLogFile("Step 3 After GetRT01Data()");
        string reportnumber = null;
        // Running counts and totals for the two RT04 summary lines. Each record lands in exactly
        // one of the two pairs.
        int corporatecount = 0;
        int individualcount = 0;
        double corporateTotal = 0;
        double individualTotal = 0;

        WriteToLogFile("Step 4 Before RT01 foreach loop");
        foreach (RT01 objRT01 in RT01List)
        {
            // Drops the first character of RT1FileNumber, so "C123" gives "123". A null or empty
            // RT1FileNumber makes this throw.
            reportnumber = objRT01.RT1FileNumber.Substring(1, objRT01.RT1FileNumber.Length - 1);
            objRT01.IsSBP = false;
            // Only an exact "0020" counts as corporate. Every other code, null included, adds to
            // the individual count and total.
            if (objRT01.MajorHeadCode == "0020")
            {
                corporatecount += 1;
                corporateTotal += objRT01.TotalAmountpaid;
            }
            else
            {
                individualcount += 1;
                individualTotal += objRT01.TotalAmountpaid;
            }

            // The "^I<number>^" and "^C<number>^" fields in each record's text are replaced by the
            // values typed into txtIndividuals and txtAccountNo. For reportnumber "123" and
            // txtAccountNo "45", "^C123^" becomes "^C45^". Replace changes every match in the
            // line, and a field whose number differs from reportnumber is left as it is.
            sw.WriteLine(objRT01.ToString().Replace("^I" + reportnumber + "^", "^I" + txtIndividuals.Text + "^").Replace("^C" + reportnumber + "^", "^C" + txtAccountNo.Text + "^"));
        }
        WriteToLogFile("Step 4 After RT01 foreach loop... RT01List.Count = " + RT01List.Count);
        // The summary lines are appended only when at least one record was read. With none, the
        // output is closed holding no lines, but it still exists and gets its link and History
        // copy.
        if (RT01List.Count > 0)
        {


            //RT 04 Type start
            RT04 objRT04Corp = new RT04();
            RT04 objRT04Individual = new RT04();

            // Fields shared by both summaries. Only MajorHeadCode, ChallanCount and
            // TotalChallanAmount differ between them.
            objRT04Corp.RecordType = objRT04Individual.RecordType = "04";
            objRT04Corp.BankCode = objRT04Individual.BankCode = "035";
            objRT04Corp.BranchCode = objRT04Individual.BranchCode = "0218";

            //For Trans Header count
            objRT04Corp.MajorHeadCode = "0020";
            objRT04Individual.MajorHeadCode = "0021";

            objRT04Individual.ErrorRefundCount = objRT04Corp.ErrorRefundCount = "0";
            objRT04Individual.ErrorChallanCount = objRT04Corp.ErrorChallanCount = "0";

            objRT04Individual.TotalRefundAmount = objRT04Corp.TotalRefundAmount = 0;
            objRT04Individual.BranchCount = objRT04Corp.BranchCount = "0001";
            objRT04Individual.Trans_Date = objRT04Corp.Trans_Date = DateTime.Now.ToString("ddMMyy");
            objRT04Individual.Refund_Date = objRT04Corp.Refund_Date = "";

            // Taken from the loop above. Two "0020" records of 100 and 250 give ChallanCount "2"
            // and TotalChallanAmount 350.
            objRT04Corp.ChallanCount = corporatecount.ToString();
            objRT04Corp.TotalChallanAmount = corporateTotal;

            objRT04Individual.ChallanCount = individualcount.ToString();
            objRT04Individual.TotalChallanAmount = individualTotal;

            // The corporate summary is always written before the individual one, and both follow
            // every RT01 line.
            sw.WriteLine(objRT04Corp.ToString());
            sw.WriteLine(objRT04Individual.ToString());
            //RT 04 Type  end

            sw.Close();
            sw.Dispose();

            objRT04Individual.BranchCode = objRT04Corp.BranchCode = "0218";
            objRT04Individual.RecordType = objRT04Corp.RecordType = "02";

            objRT04Corp.ChallanCount = corporatecount.ToString();
            objRT04Corp.TotalChallanAmount = corporateTotal;
            objRT04Corp.ZAOCode = "722018";
            objRT04Corp.BranchScroll = "C" + txtAccountNo.Text;

            objRT04Individual.ChallanCount = individualcount.ToString();
            objRT04Individual.TotalChallanAmount = individualTotal;
            objRT04Individual.ZAOCode = "722018";
            objRT04Individual.BranchScroll = "I" + txtIndividuals.Text;
        }
        else
        {
            sw.Close();
            sw.Dispose();
        }

        string details = string.Empty;
        // The details text names the output only by filename, with the signed-in user's name and
        // the current time. SaveOltasDetails stores it before SaveRTFileNo runs.
        details = details + "OLTAS File " + filename + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + System.DateTime.Now.ToString();
        WriteToLogFile("Step 5 details = " + details);

        WriteToLogFile("Step 6 Before SaveOltasDetails()");
        new ChallanFacade().SaveOltasDetails(details);
        WriteToLogFile("Step 6 After SaveOltasDetails()");


        WriteToLogFile("Step 7 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 7 After SaveRTFileNo()");

        // filename and upload are reused. From here on, upload is the full path of the TTUM file,
        // which this method does not write, so its link appears only if that file is already in
        // the Oltas folder.
        filename = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
        upload = upload + @"\" + filename;
        // History copies carry HHmmss in their names, so reruns on the same day keep separate
        // copies. The RT01/RT04 file written above is the one archived.
        movefileslist.Add(path, history + @"\C7220180350218" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
        movefileslist.Add(zipfileName, history + @"\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");

        WriteToLogFile("Step 8");

        // Each link is set only when its file exists. There is no else branch, so a link whose
        // file is missing keeps whatever state the page already gave it. The target path is
        // encrypted with Key through Encrypt_Query_String_Others and passed to Download.aspx.
        if (File.Exists(upload))
        {
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(upload, Key, false);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }

        if (File.Exists(path))
        {
            hlnDownloadRT.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(path, Key, false);
            hlnDownloadRT.Text = "Download RT01&RT04 File";
            hlnDownloadRT.Visible = true;
        }
        if (File.Exists(zipfileName))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(zipfileName, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }

        WriteToLogFile("Step 9 Before SetOltasStatus()");
        // Gets the same month that GetRT01Data used. It runs before the History copies, so if it
        // throws, this run's copies are never made.
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step 9 After SetOltasStatus()");

        // Copies rather than moves, so the originals stay in the Oltas folder for the download
        // links. Overwrite true replaces a History file that has the same name.
        foreach (KeyValuePair<string, string> KeyValue in movefileslist)
        {
            if (File.Exists(KeyValue.Key))
            {
                File.Copy(KeyValue.Key, KeyValue.Value, true);
            }
        }
        WriteToLogFile("=== GenerateFilesForCorp() -- END ===");
    }

    /// <summary>
    /// This is to generate Text file for JK Bank
    /// </summary>
    private void GenerateFilesForJK()
    {
        // Follows the same folder, zip and summary steps as GenerateFilesForCorp. It uses its own
        // bank, branch and suffix values, passes 15 to GetRT01Data and writes a second, per-record
        // file.
        WriteToLogFile("=== GenerateFilesForJK() -- START ===");
        Dictionary<string, string> movefileslist = new Dictionary<string, string>();
        StreamWriter linkTextWriter = null;

        string strPath = Server.MapPath("~");

        int branchid = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 BranchID : " + branchid);

        int Year = Common.ConvertToInt(SessionHelper.Current.FinYear);
        string fy = Common.ConvertToString(Year) + "-" + Common.ConvertToString(Year + 1).Substring(2);

        string upload = strPath + "\\UserFiles";
        CreateFolder(upload);

        upload = upload + "\\" + fy;
        CreateFolder(upload);

        string history = upload + "\\History";
        CreateFolder(history);

        upload = upload + "\\" + branchid + "\\Oltas";
        CreateFolder(upload);

        string fileName = upload + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string zipfileName = upload + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<string> headerrows = new List<string>();
        linkTextWriter = new StreamWriter(fileName);

        foreach (string strheaderrow in headerrows)
        {
            linkTextWriter.WriteLine(strheaderrow);
        }
        linkTextWriter.Close();
        linkTextWriter.Dispose();
        Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile();

        zip.AddFile(fileName, "");
        zip.Save(zipfileName);
        zip.Dispose();
        WriteToLogFile("Step 2");



        // Named by the day plus this layout's fixed suffix, so a rerun on the same day overwrites
        // it.
        string filename = DateTime.Now.ToString("ddMMyy") + "30.632";

        // Named to the minute (ddMMyyHHmm), so runs in different minutes leave separate files in
        // the Oltas folder, while two runs in the same minute share one file.
        string txtfilename = upload + @"\" + DateTime.Now.ToString("ddMMyyHHmm") + ".txt";

        if (File.Exists(upload))
        {
            File.Delete(upload);
        }

        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }


        string path = upload + "\\" + filename;

        StreamWriter sw = new StreamWriter(path);
        // Both writers stay open through the loop. sw gets the ToString form of each record and
        // sw1 the ToStringJK form, with the same ^I/^C substitution applied to both.
        StreamWriter sw1 = new StreamWriter(txtfilename);

        WriteToLogFile("Step 3 Before GetRT01Data()");

        List<RT01> RT01List = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 15, string.Empty, string.Empty, ABConcept, VendorBranchcode);

        WriteToLogFile("Step 3 After GetRT01Data()");
        string reportnumber = null;
        int corporatecount = 0;
        int individualcount = 0;
        double corporateTotal = 0;
        double individualTotal = 0;

        WriteToLogFile("Step 4 Before RT01 foreach loop");
        foreach (RT01 objRT01 in RT01List)
        {
            reportnumber = objRT01.RT1FileNumber.Substring(1, objRT01.RT1FileNumber.Length - 1);
            // IsJK is set on each record before either text form is produced.
            objRT01.IsJK = true;
            if (objRT01.MajorHeadCode == "0020")
            {
                corporatecount += 1;
                corporateTotal += objRT01.TotalAmountpaid;
            }
            else
            {
                individualcount += 1;
                individualTotal += objRT01.TotalAmountpaid;
            }

            sw.WriteLine(objRT01.ToString().Replace("^I" + reportnumber + "^", "^I" + txtIndividuals.Text + "^").Replace("^C" + reportnumber + "^", "^C" + txtAccountNo.Text + "^"));
            sw1.WriteLine(objRT01.ToStringJK().Replace("^I" + reportnumber + "^", "^I" + txtIndividuals.Text + "^").Replace("^C" + reportnumber + "^", "^C" + txtAccountNo.Text + "^"));
        }
        WriteToLogFile("Step 4 After RT01 foreach loop... RT01List.Count = " + RT01List.Count);

        // sw1 is closed before the summary block, so the RT04 lines go only to the path file and
        // never to txtfilename.
        sw1.Close();
        sw1.Dispose();

        if (RT01List.Count > 0)
        {
            //RT 04 Type start
            RT04 objRT04Corp = new RT04();
            RT04 objRT04Individual = new RT04();

            objRT04Corp.RecordType = objRT04Individual.RecordType = "04";
            // Same summary layout as the CORP method, with this method's BankCode and BranchCode.
            objRT04Corp.BankCode = objRT04Individual.BankCode = "632";
            objRT04Corp.BranchCode = objRT04Individual.BranchCode = "0298";

            //For Trans Header count
            objRT04Corp.MajorHeadCode = "0020";
            objRT04Individual.MajorHeadCode = "0021";

            objRT04Individual.ErrorRefundCount = objRT04Corp.ErrorRefundCount = "0";
            objRT04Individual.ErrorChallanCount = objRT04Corp.ErrorChallanCount = "0";

            objRT04Individual.TotalRefundAmount = objRT04Corp.TotalRefundAmount = 0;
            objRT04Individual.BranchCount = objRT04Corp.BranchCount = "0001";
            objRT04Individual.Trans_Date = objRT04Corp.Trans_Date = DateTime.Now.ToString("ddMMyy");
            objRT04Individual.Refund_Date = objRT04Corp.Refund_Date = "";

            objRT04Corp.ChallanCount = corporatecount.ToString();
            objRT04Corp.TotalChallanAmount = corporateTotal;

            objRT04Individual.ChallanCount = individualcount.ToString();
            objRT04Individual.TotalChallanAmount = individualTotal;

            sw.WriteLine(objRT04Corp.ToString());
            sw.WriteLine(objRT04Individual.ToString());
            //RT 04 Type  end

            sw.Close();
            sw.Dispose();

            objRT04Individual.BranchCode = objRT04Corp.BranchCode = "0396";
            objRT04Individual.RecordType = objRT04Corp.RecordType = "02";

            objRT04Corp.ChallanCount = corporatecount.ToString();
            objRT04Corp.TotalChallanAmount = corporateTotal;
            objRT04Corp.ZAOCode = "722044";
            objRT04Corp.BranchScroll = "C" + txtAccountNo.Text;

            objRT04Individual.ChallanCount = individualcount.ToString();
            objRT04Individual.TotalChallanAmount = individualTotal;
            objRT04Individual.ZAOCode = "722044";
            objRT04Individual.BranchScroll = "I" + txtIndividuals.Text;
        }
        else
        {
            sw.Close();
            sw.Dispose();
        }
        string details = string.Empty;
        details = details + "OLTAS File " + filename + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + System.DateTime.Now.ToString();
        WriteToLogFile("Step 5 details = " + details);

        WriteToLogFile("Step 6 Before SaveOltasDetails()");
        new ChallanFacade().SaveOltasDetails(details);
        WriteToLogFile("Step 6 After SaveOltasDetails()");

        WriteToLogFile("Step 7 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 7 After SaveRTFileNo()");

        // The TTUM name here ends in .txt, where the CORP and BOM methods look for .VAL.
        filename = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        upload = upload + @"\" + filename;
        // Only the zip is archived for this layout. Neither path nor txtfilename is copied into
        // History.
        movefileslist.Add(zipfileName, history + @"\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");

        WriteToLogFile("Step 8");

        if (File.Exists(upload))
        {
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(upload, Key, false);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }

        if (File.Exists(txtfilename))
        {
            // hlnkDownloadRT02 points at the ToStringJK file, while hlnDownloadRT below points at
            // the file that includes the summaries.
            hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(txtfilename, Key, false);
            hlnkDownloadRT02.Text = "Download RT01 File";
            hlnkDownloadRT02.Visible = true;
        }

        if (File.Exists(path))
        {
            hlnDownloadRT.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(path, Key, false);
            hlnDownloadRT.Text = "Download RT01&RT04 File";
            hlnDownloadRT.Visible = true;
        }
        if (File.Exists(zipfileName))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(zipfileName, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }

        WriteToLogFile("Step 9 Before SetOltasStatus()");
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step 9 After SetOltasStatus()");

        //Copy files to the history folder if file is present
        foreach (KeyValuePair<string, string> KeyValue in movefileslist)
        {
            if (File.Exists(KeyValue.Key))
            {
                File.Copy(KeyValue.Key, KeyValue.Value, true);
            }
        }

        WriteToLogFile("==== GenerateFilesForJK() -- END ====");
    }

    /// <summary>
    /// This is to generate the Direct Tax file for the users of the BOM bank.
    /// For these users, we will have records only for the BOM Bank.
    /// </summary>
    private void GenerateFilesForBOM()
    {
        // Writes one ToStringBOM line per record into a Dtax file, with no RT04 summary and no
        // counts. GetRT01Data receives 17 and StaffBranchCode and OPBranchCode, where the other
        // methods pass empty strings.
        WriteToLogFile("==== GenerateFilesForBOM() -- START ====");
        Dictionary<string, string> movefileslist = new Dictionary<string, string>();
        StreamWriter linkTextWriter = null;

        string strPath = Server.MapPath("~");

        int branchid = SessionHelper.Current.SelectedBranchID;
        WriteToLogFile("Step 1 BranchID : " + branchid);

        int Year = Common.ConvertToInt(SessionHelper.Current.FinYear);
        String fy = Common.ConvertToString(Year) + "-" + Common.ConvertToString(Year + 1).Substring(2);

        string upload = strPath + "\\UserFiles";
        CreateFolder(upload);

        upload = upload + "\\" + fy;
        CreateFolder(upload);

        string history = upload + "\\History";
        CreateFolder(history);

        upload = upload + "\\" + branchid + "\\Oltas";
        CreateFolder(upload);

        string fileName = upload + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        string zipfileName = upload + @"\DedCha_" + DateTime.Now.ToString("ddMMyy") + ".zip";
        List<string> headerrows = new List<string>();
        linkTextWriter = new StreamWriter(fileName);

        foreach (string strheaderrow in headerrows)
        {
            linkTextWriter.WriteLine(strheaderrow);
        }
        linkTextWriter.Close();
        linkTextWriter.Dispose();
        Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile();

        zip.AddFile(fileName, "");
        zip.Save(zipfileName);
        zip.Dispose();
        WriteToLogFile("Step 2");



        // This name appears only in the details text. The records themselves go to
        // challanfilename.
        string filename = DateTime.Now.ToString("ddMMyy") + "30.029";
        string challanfilename = upload + @"\Dtax_" + DateTime.Now.ToString("ddMMyy") + ".txt";
        if (File.Exists(upload))
        {
            File.Delete(upload);
        }
        if (File.Exists(challanfilename))
        {
            File.Delete(challanfilename);
        }
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        // The old Dtax file was deleted above, and the writer creates it again.
        StreamWriter sw = new StreamWriter(challanfilename);

        WriteToLogFile("Step 3 Before GetRT01Data()");
        List<RT01> RT01List = new ChallanFacade().GetRT01Data(Common.ConvertToInt(ddlMonth.SelectedValue), false, false, 17, StaffBranchCode, OPBranchCode, ABConcept, VendorBranchcode);
        WriteToLogFile("Step 3 After GetRT01Data()");
        WriteToLogFile("Step 4 Before RT01 foreach loop");
        foreach (RT01 objRT01 in RT01List)
        {
            // Each record gets the signed-in user's ID, the session FinYear and IsSBP before
            // ToStringBOM formats it.
            objRT01.UserID = SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID.ToString();
            objRT01.FinancialYear = SessionHelper.Current.FinYear;
            objRT01.IsSBP = true;
            sw.WriteLine(objRT01.ToStringBOM());
        }
        WriteToLogFile("Step 4 After RT01 foreach loop");

        // Closed whether or not any record was read. An empty month gives an empty Dtax file,
        // which still gets its link and History copy.
        sw.Close();
        sw.Dispose();

        string details = string.Empty;
        details = details + "OLTAS File " + filename + " is Created by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + System.DateTime.Now.ToString();
        WriteToLogFile("Step 5 details = " + details);

        WriteToLogFile("Step 6 Before SaveOltasDetails()");
        new ChallanFacade().SaveOltasDetails(details);
        WriteToLogFile("Step 6 After SaveOltasDetails()");



        WriteToLogFile("Step 7 Before SaveRTFileNo()");
        new TextImportFacade().SaveRTFileNo();
        WriteToLogFile("Step 7 After SaveRTFileNo()");

        filename = "TTUM_" + DateTime.Now.ToString("ddMMyy") + ".VAL";
        upload = upload + @"\" + filename;
        // The History copy of the Dtax file is named ddMMyyHHmmss followed by "32.txt", so runs in
        // different seconds keep separate copies.
        movefileslist.Add(challanfilename, history + @"\" + DateTime.Now.ToString("ddMMyyHHmmss") + "32.txt");
        movefileslist.Add(zipfileName, history + @"\DedCha_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".zip");
        WriteToLogFile("Step 8");
        if (File.Exists(upload))
        {
            hlinkDownloadTTUM.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(upload, Key, false);
            hlinkDownloadTTUM.Text = "Download TTUM";
            hlinkDownloadTTUM.Visible = true;
        }

        if (File.Exists(challanfilename))
        {
            // Reuses hlnkDownloadRT02, the same control the JK method uses for its RT01 file, with
            // a different caption.
            hlnkDownloadRT02.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(challanfilename, Key, false);
            hlnkDownloadRT02.Text = "Download Direct Tax";
            hlnkDownloadRT02.Visible = true;
        }

        if (File.Exists(zipfileName))
        {
            hlinkDownloadText.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Others(zipfileName, Key, false);
            hlinkDownloadText.Text = "Download Challan Deduction Link Text file";
            hlinkDownloadText.Visible = true;
        }

        WriteToLogFile("Step 9 Before SetOltasStatus()");
        new TextImportFacade().SetOltasStatus(Common.ConvertToInt(ddlMonth.SelectedValue), -1, -1, true, true, true, false);
        WriteToLogFile("Step 9 After SetOltasStatus()");
        foreach (KeyValuePair<string, string> KeyValue in movefileslist)
        {
            if (File.Exists(KeyValue.Key))
            {
                File.Copy(KeyValue.Key, KeyValue.Value, true);
            }
        }
        WriteToLogFile("==== GenerateFilesForBOM() -- END ====");
    }

    /// <summary>
    /// Writes errorset to Errors.xml in filepath, transforms it into Errors.html and passes that
    /// path to UpdateErrorLink. WriteXml throws if filepath is not an existing folder.
    /// </summary>
    private void GenerateErrorFile(DataSet errorset, string filepath)
    {
        // WriteXml names the root element after DataSetName, so the XML root is DocumentElement
        // whatever name errorset had.
        errorset.DataSetName = "DocumentElement";
        errorset.WriteXml(filepath + "\\Errors.xml");
        //Decide on the stylesheet based on CBI
        string stylesheet = Server.MapPath("~") + "\\Challan\\MismatchAmount" + (hdnIsCBI.Value == "1" ? "CBI" : "") + ".xsl";
        // The stylesheet is MismatchAmountCBI.xsl only when hdnIsCBI holds exactly "1". If either
        // file is missing, no new HTML is written, and an Errors.html left from an earlier run, if
        // any, is what UpdateErrorLink finds.
        if (File.Exists(stylesheet) && File.Exists(filepath + "\\Errors.xml"))
        {
            // XmlWriter.Create creates or truncates Errors.html straight away, so the File.Exists
            // test inside already passes when it is reached.
            using (XmlWriter writer = XmlWriter.Create(filepath + "\\Errors.html"))
            {
                if (File.Exists(filepath + "\\Errors.html"))
                {
                    XslCompiledTransform transform = new XslCompiledTransform();

                    XsltSettings settings = new XsltSettings();
                    // EnableScript lets the stylesheet run embedded script blocks during the
                    // transform.
                    settings.EnableScript = true;

                    transform.Load(stylesheet, settings, null);

                    XPathDocument document = new XPathDocument(filepath + "\\Errors.xml");
                    transform.Transform(document, writer);
                }
            }
        }
        // Called whether or not the transform ran, and with an empty exception path, so only the
        // error link can change.
        UpdateErrorLink(filepath + "\\Errors.html", string.Empty);
    }

    /// <summary>
    /// An empty argument leaves its link untouched. A null argument is not equal to string.Empty,
    /// and File.Exists(null) is false, so null hides the link.
    /// </summary>
    private void UpdateErrorLink(string errorfilePath, string exceptionFilePath)
    {
        string Year = SessionHelper.Current.FinYear;
        // Convert.ToInt32 throws on a non-numeric FinYear. For "1234" this gives "1234-35",
        // matching the Generate methods.
        string fy = Year + "-" + Convert.ToString(Convert.ToInt32(Year) + 1).Substring(2);
        if (errorfilePath != string.Empty)
        {
            if (File.Exists(errorfilePath))
            {
                hlnkOpenErrors.Visible = true;
                hlnkOpenErrors.Text = "View Error(s)";
                // The URL is always the Errors.html in the year's History folder, whatever folder
                // errorfilePath names. The argument only decides whether the link is shown.
                hlnkOpenErrors.NavigateUrl = "~\\UserFiles\\" + fy + "\\History\\Errors.html";
            }
            else
            {
                hlnkOpenErrors.Visible = false;
                hlnkOpenErrors.Text = string.Empty;
                hlnkOpenErrors.NavigateUrl = string.Empty;
            }
        }
        if (exceptionFilePath != string.Empty)
        {
            if (File.Exists(exceptionFilePath))
            {
                hlnkOpenException.Visible = true;
                hlnkOpenException.Text = "View Exception Report";
                // This URL is likewise fixed to ExceptionReport.xls in History, and
                // exceptionFilePath only controls visibility.
                hlnkOpenException.NavigateUrl = "~\\UserFiles\\" + fy + "\\History\\ExceptionReport.xls";
            }
            else
            {
                hlnkOpenException.Visible = false;
                hlnkOpenException.Text = string.Empty;
                hlnkOpenException.NavigateUrl = string.Empty;
            }
        }
    }
}
