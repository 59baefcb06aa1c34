/*
 * Handles the temporary-challan and report buttons of the challan payment page. It builds
 * exception and mismatch reports, excludes or restores selected temp records, creates challans for
 * payment for the chosen month, and opens a report viewer. Every facade call that depends on the
 * bank turns the hidden bank flags and the EnableTan setting into one integer code through a
 * nested conditional, and passes that code with the month, financial year and ABConcept. After
 * challans are created, the handlers reload the locked deduction grid and set which buttons show,
 * based on whether null challan numbers remain and which bank flag is set.
 */
using AjaxControlToolkit;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Challan_ChallansPaymentIntegration : BasePage
{
    /// <summary>
    /// Writes the differed-amount rows for the selected month to an HTML table saved as
    /// ExceptionReport.xls, then points the exception link at it. With no rows, it hides and blanks
    /// that link instead.
    /// </summary>
    protected void btnErrorReport_Click(object sender, EventArgs e)
    {
        // The session flag is set before EnableBulkMakePayment runs, so it is already in place
        // during that call.
        Session["btnExceptionClick"] = 1;
        EnableBulkMakePayment();
        // Tan is true only when EnableTan exists and equals exactly "1". A missing key or any
        // other value such as "true" gives false.
        bool tan = ConfigurationManager.AppSettings["EnableTan"] != null ? (ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false) : false;
        // The bank code comes from the first flag in the chain that equals "1", so order matters.
        // UBI gives 1 when tan is false and 9 when tan is true. UCO gives 3, and the chain
        // continues in the same way. When no flag is set the code is 2. The two zero arguments are
        // passed unchanged.
        DataTable dt = new TextImportFacade().GetDifferedAmount(Common.ConvertToInt(ddlMonth.SelectedValue), 0, 0, Common.ConvertToInt(SessionHelper.Current.FinYear), (((hdnIsUBI.Value == "1") && (tan == false)) ? 1 : ((hdnIsUCO.Value == "1") ? 3 : ((hdnIsSBP.Value == "1") ? 4 : ((hdnIsCB.Value == "1") ? 5 : ((hdnIsKB.Value == "1") ? 6 : ((hdnIsCBI.Value == "1") ? 7 : ((hdnIsAB.Value == "1") ? 8 : (((hdnIsUBI.Value == "1") && (tan == true)) ? 9 : ((hdnIsUB.Value == "1") ? 10 : ((hdnIsSynd.Value == "1") ? 11 : ((hdnIsOBC.Value == "1") ? 12 : ((hdnIsCorp.Value == "1") ? 14 : ((hdnIsJK.Value == "1") ? 15 : ((hdnIsTMB.Value == "1") ? 16 : ((hdnIsBOM.Value == "1") ? 17 : 2))))))))))))))), ABConcept);
        
        string strPath = string.Empty;
        string strServerPath = Server.MapPath("~");
        string FinYear = SessionHelper.Current.FinYear;
        // A four-digit year Y becomes "Y-" plus the last two digits of Y+1. A non-numeric FinYear
        // throws here, before any file work.
        string NFinYear = FinYear + "-" + Convert.ToString(Convert.ToInt32(FinYear) + 1).Substring(2);

        if (dt.Rows.Count > 0)
        {
            // Builds the folder path one level at a time, calling CreateFolder for each level:
            // site root, UserFiles, the year span, then History.
            strPath = strServerPath + "\\UserFiles";
            CreateFolder(strPath);
            strPath = strPath + "\\" + NFinYear;
            CreateFolder(strPath);
            strPath = strPath + "\\History";
            CreateFolder(strPath);
            string fileName = "\\ExceptionReport.xls";
            // Any earlier report at the same path is removed, so only the latest run is kept.
            if (System.IO.File.Exists(strPath + fileName))
            {
                System.IO.File.Delete(strPath + fileName);
            }
            // The GridView is never added to the page. It is bound only to render the DataTable as
            // HTML table markup. The .xls file therefore holds HTML text, not a binary workbook.
            GridView dgrid = new GridView();
            dgrid.DataSource = dt;
            dgrid.DataBind();
            StringWriter sw = new StringWriter();
            HtmlTextWriter htw = new HtmlTextWriter(sw);
            dgrid.RenderControl(htw);
            string gridText = sw.ToString();
            System.IO.File.WriteAllText(strPath + fileName, gridText);
            // The first argument is empty and the second is the full path of the file just
            // written.
            UpdateErrorLink(string.Empty , strPath + "\\ExceptionReport.xls");
            // The "\\n" in the C# literal becomes a backslash-n pair in the string, which works as
            // a line break once it is placed inside a script alert.
            ShowAlertMessage("Exception Report Generated.\\nClick on View Exception Report to see the Report.");
        }
        else
        {
            ShowAlertMessage("No Errors found for the Selected month");
            hlnkOpenException.Visible = false;
            hlnkOpenException.Text = string.Empty;
            hlnkOpenException.NavigateUrl = string.Empty;
        }
    }

    /// <summary>
    /// Lists the temp challans that were excluded earlier. The page itself decides how the delete
    /// button then behaves.
    /// </summary>
    protected void btnShowExcluded_Click(object sender, EventArgs e)
    {
        showDeletedTempChallan();
    }

    /// <summary>
    /// Same flow as the exception report, but it asks for deduction mismatch details. File writing
    /// is handed to GenerateErrorFile with the whole DataSet and the History folder.
    /// </summary>
    protected void btnShowMismatch_Click(object sender, EventArgs e)
    {
        Session["btnMismatchClick"] = 1;
        EnableBulkMakePayment();
        bool tan = ConfigurationManager.AppSettings["EnableTan"] != null ? (ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false) : false;
        // The bank-code chain here matches the one in btnErrorReport_Click. The month is read from
        // SelectedItem.Value rather than SelectedValue, which gives the same value for a selected
        // item.
        DataSet ds = new TextImportFacade().GetDeductionMismatchDetail(Common.ConvertToInt(ddlMonth.SelectedItem.Value), Common.ConvertToInt(SessionHelper.Current.FinYear), (((hdnIsUBI.Value == "1") && (tan == false)) ? 1 : ((hdnIsUCO.Value == "1") ? 3 : ((hdnIsSBP.Value == "1") ? 4 : ((hdnIsCB.Value == "1") ? 5 : ((hdnIsKB.Value == "1") ? 6 : ((hdnIsCBI.Value == "1") ? 7 : ((hdnIsAB.Value == "1") ? 8 : (((hdnIsUBI.Value == "1") && (tan == true)) ? 9 : ((hdnIsUB.Value == "1") ? 10 : ((hdnIsSynd.Value == "1") ? 11 : ((hdnIsOBC.Value == "1") ? 12 : ((hdnIsCorp.Value == "1") ? 14 : ((hdnIsJK.Value == "1") ? 15 : ((hdnIsTMB.Value == "1") ? 16 : ((hdnIsBOM.Value == "1") ? 17 : 2))))))))))))))), ABConcept);

        string strPath = string.Empty;
        string strServerPath = Server.MapPath("~");
        string FinYear = SessionHelper.Current.FinYear;
        string NFinYear = FinYear + "-" + Convert.ToString(Convert.ToInt32(FinYear) + 1).Substring(2);

        // Only the first table decides whether there is anything to report, though every table in
        // the DataSet is passed on.
        if (ds.Tables[0].Rows.Count > 0)
        {
            strPath = strServerPath + "\\UserFiles";
            CreateFolder(strPath);
            strPath = strPath + "\\" + NFinYear;
            CreateFolder(strPath);
            strPath = strPath + "\\History";
            CreateFolder(strPath);
            GenerateErrorFile(ds, strPath);
        }
        else
        {
            ShowAlertMessage("No records found.");
            hlnkOpenErrors.Visible = false;
            hlnkOpenErrors.Text = string.Empty;
            hlnkOpenErrors.NavigateUrl = string.Empty;
        }

    }

    /// <summary>
    /// Deletes the selected rows from the temp challans, then saves the remaining matched records
    /// of the month as challans for payment and rearranges the controls.
    /// </summary>
    protected void btnTempOK_Click(object sender, EventArgs e)
    {
        bool tan = ConfigurationManager.AppSettings["EnableTan"] != null ? (ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false) : false;

        // UpdateSession runs before UpdateDeleteList, so the ID list reflects the checkboxes just
        // posted.
        UpdateSession();
        List<int> list = UpdateDeleteList();

        StringBuilder strBuilder = new StringBuilder();

        // IDs [4, 9] build "4,9,". The trailing comma is trimmed below to give "4,9".
        foreach (int i in list)
        {
            strBuilder.Append(i.ToString());
            strBuilder.Append(",");
        }
        // With no selected IDs, nothing is deleted or saved and the user is asked to select
        // records.
        if (list.Count() > 0)
        {
            string strOrders = strBuilder.ToString().EndsWith(",") ? strBuilder.ToString().Substring(0,
                                 strBuilder.Length - 1) : strBuilder.ToString();

            // Once the list has at least one ID the trimmed string cannot be empty. The delete
            // call rebuilds the same trimmed string rather than reusing strOrders.
            if (strOrders != "")
            {
                new ChallanFacade().DeleteChallanFromTemp(strBuilder.ToString().EndsWith(",") ? strBuilder.ToString().Substring(0, strBuilder.Length - 1) : strBuilder.ToString());
            }
            // The temp delete above has already happened whether this save succeeds or fails. On
            // failure no message is shown and only the BOM check below runs.
            if (new TextImportFacade().SaveChallanForPayment(Convert.ToInt32(ddlMonth.SelectedValue), Common.ConvertToInt(SessionHelper.Current.FinYear), (((hdnIsUBI.Value == "1") && (tan == false)) ? 1 : ((hdnIsUCO.Value == "1") ? 3 : ((hdnIsSBP.Value == "1") ? 4 : ((hdnIsCB.Value == "1") ? 5 : ((hdnIsKB.Value == "1") ? 6 : ((hdnIsCBI.Value == "1") ? 7 : ((hdnIsAB.Value == "1") ? 8 : (((hdnIsUBI.Value == "1") && (tan == true)) ? 9 : ((hdnIsUB.Value == "1") ? 10 : ((hdnIsSynd.Value == "1") ? 11 : ((hdnIsOBC.Value == "1") ? 12 : ((hdnIsCorp.Value == "1") ? 14 : ((hdnIsJK.Value == "1") ? 15 : ((hdnIsTMB.Value == "1") ? 16 : ((hdnIsBOM.Value == "1") ? 17 : 2))))))))))))))), ABConcept, VendorBranchcode))
            {
                ShowAlertMessage("Challans Created Successfully for matched Records");


                mvChallan.ActiveViewIndex = 0;
                btnShow.Visible = true;
                txtAccountNo.Visible = true;
                lblAcc.Visible = true;
                btnErrorReport.Visible = true;
                // Reloads page 1 with 10 rows per page. The total count for the month then drives
                // the paging status, and the cleared IDToDelete drops the old selection.
                LoadLockedDedDetails(1, 10);
                int totalCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));
                UpdateStatus(1, totalCount, 10);
                ViewState["IDToDelete"] = null;
                // When challans without numbers exist, TTUM generation is offered and the OLTAS,
                // create and clear steps are shown but disabled. The generated-file links are
                // hidden until new files are made.
                if (new ChallanFacade().NullChallanNoExist(Common.ConvertToInt(ddlMonth.SelectedValue)))
                {
                    hdnIsChalanNull.Value = "1";
                    btnGenerateTTUM.Visible = true;
                    btnGenerateTTUM.Enabled = true;
                    btnGenerateFiles.Visible = false;
                    hlinkDownloadTTUM.Visible = false;
                    hlnDownloadRT.Visible = false;
                    hlnkDownloadRT02.Visible = false;
                    hlinkDownloadText.Visible = false;
                    btnGenerateOltas.Visible = true;
                    btnGenerateOltas.Enabled = false;
                    btnGenerateTTUM.Visible = true;
                    btnCreate.Visible = true;
                    btnCreate.Enabled = false;
                    btnClearOltas.Visible = true;
                    btnClearOltas.Enabled = false;
                }
                else
                {
                    hdnIsChalanNull.Value = "0";
                    btnCreate.Visible = false;
                    btnGenerateOltas.Visible = false;
                    btnGenerateTTUM.Visible = false;
                    btnClearOltas.Visible = false;
                    hlinkDownloadTTUM.Visible = false;
                    hlnDownloadRT.Visible = false;
                    hlnkDownloadRT02.Visible = false;
                    hlinkDownloadText.Visible = false;

                    // File generation is offered only if the repeater has rows after
                    // LoadLockedDedDetails has run.
                    if (rptBulkChallan.Items.Count > 0)
                    {
                        btnGenerateFiles.Visible = true;
                    }
                    else
                    {
                        btnGenerateFiles.Visible = false;
                    }

                }

                // Only the first matching bank branch applies, and it overrides the visibility set
                // above. A Synd flag is handled by the CB/Synd branch, so it sets the Companies
                // Index No label and hides the account fields.
                if (hdnIsIB.Value == "1")
                {
                    btnGenerateTTUM.Visible = false;
                    btnCreate.Visible = false;
                    btnCreate.Enabled = false;
                    btnCancelProcess.Visible = true;
                    btnClearOltas.Visible = false;
                    btnGenerateOltas.Visible = true;
                    btnGenerateOltas.Enabled = true;
                }
                else if (hdnIsSBP.Value == "1")
                {
                    btnGenerateTTUM.Visible = false;
                    btnGenerateFiles.Visible = false;
                    hlinkDownloadTTUM.Visible = false;
                    hlnDownloadRT.Visible = false;
                    hlnkDownloadRT02.Visible = false;
                    hlinkDownloadText.Visible = false;
                    btnGenerateOltas.Visible = true;
                    btnGenerateOltas.Enabled = false;
                    btnCreate.Visible = true;
                    btnCreate.Enabled = true;
                    btnClearOltas.Visible = false;
                    btnClearOltas.Enabled = false;
                    // The label text changes even though the label is hidden on the next line.
                    lblAcc.Text = "Companies Index No";
                    lblAcc.Visible = false;
                    txtAccountNo.Visible = false;
                }
                else if (hdnIsCB.Value == "1" || hdnIsSynd.Value == "1")
                {
                    lblAcc.Text = "Companies Index No";
                    lblAcc.Visible = false;
                    txtAccountNo.Visible = false;
                }
                else if (hdnIsUCO.Value == "1" || hdnIsAB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1")
                {
                    trindividuals.Visible = false;
                }
            }

            // Evaluated whether or not the save succeeded, so a BOM page always hides cancel here.
            if (hdnIsBOM.Value == "1")
            {
                btnCancelProcess.Visible = false;
            }
        }
        else
        {
            ShowAlertMessage("Please select records.");
        }
    }


    /// <summary>
    /// Sends the selected IDs to SetExcludeINAC. The button caption picks the direction: "Delete"
    /// excludes the records, and any other caption brings them back into challan payment.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        UpdateSession();
        bool flag;
        List<int> list = UpdateDeleteList();

        StringBuilder strBuilder = new StringBuilder();

        foreach (int i in list)
        {
            strBuilder.Append(i.ToString());
            strBuilder.Append(",");
        }
        if (list.Count() > 0)
        {
            string strOrders = strBuilder.ToString().EndsWith(",") ? strBuilder.ToString().Substring(0,
                                 strBuilder.Length - 1) : strBuilder.ToString();

            if (strOrders != "")
            {
                // btnTempClose_Click resets the caption to "Delete", so after closing, this
                // handler excludes records.
                if (btnDelete.Text == "Delete")
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
                // A success message appears only when the facade returns true. The selection is
                // still reset and the temp grid reloaded either way.
                if (new ChallanFacade().SetExcludeINAC(strBuilder.ToString().EndsWith(",") ? strBuilder.ToString().Substring(0, strBuilder.Length - 1) :
                         strBuilder.ToString(), flag))
                {
                    if(flag)
                    {
                        ShowAlertMessage("Selected record deleted Successfully");
                    }
                    else
                    {
                        ShowAlertMessage("Selected record Included for Challan Payment");
                    }
                }
                // Reset to an empty list rather than null as in btnTempOK_Click, so code reading
                // IDToDelete sees an empty selection.
                ViewState["IDToDelete"] = new List<int>();
                LoadTempChallanDetails();
            }
        }
        else
        {
            ShowAlertMessage("Please select records.");
        }
    }

    /// <summary>
    /// Saves every matched record of the month as challans without a selection step, logging each
    /// stage so a stalled run shows how far it got.
    /// </summary>
    protected void btnCreateAll_Click(object sender, EventArgs e)
    {
        WriteToLogFile("===  btnCreateAll_Click START ===");
        bool tan = ConfigurationManager.AppSettings["EnableTan"] != null ? (ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false) : false;
        WriteToLogFile("Step 1 Before SaveChallanForPayment()");
        // Unlike the other handlers, code 6 needs KB "1" with TMB "0". With both KB and TMB set,
        // this chain yields 16 where the others yield 6.
        if (new TextImportFacade().SaveChallanForPayment(Convert.ToInt32(ddlMonth.SelectedValue), Common.ConvertToInt(SessionHelper.Current.FinYear), (((hdnIsUBI.Value == "1") && (tan == false)) ? 1 : ((hdnIsUCO.Value == "1") ? 3 :
            ((hdnIsSBP.Value == "1") ? 4 : ((hdnIsCB.Value == "1") ? 5 :((hdnIsTMB.Value == "0" && hdnIsKB.Value == "1") ? 6 : ((hdnIsCBI.Value == "1") ? 7 : ((hdnIsAB.Value == "1") ? 8 : (((hdnIsUBI.Value == "1") 
            && (tan == true)) ? 9 : ((hdnIsUB.Value == "1") ? 10 : ((hdnIsSynd.Value == "1") ? 11 : ((hdnIsOBC.Value == "1") ? 12 : ((hdnIsCorp.Value == "1") ? 14 : ((hdnIsJK.Value == "1") ? 15 : ((hdnIsTMB.Value == "1") ? 16 :
            ((hdnIsBOM.Value == "1") ? 17 : 2))))))))))))))), ABConcept, VendorBranchcode))
        {
            // Built only for the log entry, with the user name, current time and month text. It is
            // not shown to the user.
            string username = "Initiate Bulk Makepayment clicked by " + SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserName + " on " + System.DateTime.Now.ToString() + " for month " + ddlMonth.SelectedItem.Text;
            WriteToLogFile("Step 2 details " + username);
            ShowAlertMessage("Challans Created Successfully for matched Records");
            mvChallan.ActiveViewIndex = 0;
            btnShow.Visible = true;
            txtAccountNo.Visible = true;
            lblAcc.Visible = true;
            btnErrorReport.Visible = true;
            WriteToLogFile("Step 3 Before LoadLockedDedDetails()");
            // Same reload as in btnTempOK_Click: the first page of 10 rows, then paging status
            // from the monthly count.
            LoadLockedDedDetails(1, 10);
            WriteToLogFile("Step 3 After LoadLockedDedDetails()");
            WriteToLogFile("Step 4 Before GetBulkDedDetailsMonthwiseCount()");
            int totalCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));
            WriteToLogFile("Step 4 After GetBulkDedDetailsMonthwiseCount()");
            WriteToLogFile("Step 5 Before UpdateStatus()");
            UpdateStatus(1, totalCount, 10);
            WriteToLogFile("Step 5 After UpdateStatus()");
            WriteToLogFile("Step 6 Before NullChallanNoExist()");
            // This branch and the bank branches below set the same visibility as btnTempOK_Click.
            if (new ChallanFacade().NullChallanNoExist(Common.ConvertToInt(ddlMonth.SelectedValue)))
            {
                WriteToLogFile("Step 7 IF NullChallanNoExist()");
                hdnIsChalanNull.Value = "1";
                btnGenerateTTUM.Visible = true;
                btnGenerateTTUM.Enabled = true;
                btnGenerateFiles.Visible = false;
                hlinkDownloadTTUM.Visible = false;
                hlnDownloadRT.Visible = false;
                hlnkDownloadRT02.Visible = false;
                hlinkDownloadText.Visible = false;
                btnGenerateOltas.Visible = true;
                btnGenerateOltas.Enabled = false;
                btnGenerateTTUM.Visible = true;
                btnCreate.Visible = true;
                btnCreate.Enabled = false;
                btnClearOltas.Visible = true;
                btnClearOltas.Enabled = false;
            }
            else
            {
                WriteToLogFile("Step 7 IF NOT NullChallanNoExist()");
                hdnIsChalanNull.Value = "0";
                btnCreate.Visible = false;
                btnGenerateOltas.Visible = false;
                btnGenerateTTUM.Visible = false;
                btnClearOltas.Visible = false;
                hlinkDownloadTTUM.Visible = false;
                hlnDownloadRT.Visible = false;
                hlnkDownloadRT02.Visible = false;
                hlinkDownloadText.Visible = false;
                if (rptBulkChallan.Items.Count > 0)
                {
                    btnGenerateFiles.Visible = true;
                }
                else
                {
                    btnGenerateFiles.Visible = false;
                }
            }
            WriteToLogFile("Step 8");
            // The IB branch here also re-shows the account number field and label, unlike the IB
            // branch in btnTempOK_Click.
            if (hdnIsIB.Value == "1")
            {
                btnGenerateTTUM.Visible = false;
                btnCreate.Visible = false;
                btnCreate.Enabled = false;
                btnGenerateOltas.Visible = true;
                btnGenerateOltas.Enabled = true;
                btnClearOltas.Visible = false;
                btnCancelProcess.Visible = true;
                txtAccountNo.Visible = true;
                lblAcc.Visible = true;
            }
            else if (hdnIsSBP.Value == "1")
            {
                btnGenerateTTUM.Visible = false;
                btnGenerateFiles.Visible = false;
                hlinkDownloadTTUM.Visible = false;
                hlnDownloadRT.Visible = false;
                hlnkDownloadRT02.Visible = false;
                hlinkDownloadText.Visible = false;
                btnGenerateOltas.Visible = true;
                btnGenerateOltas.Enabled = false;
                btnCreate.Visible = true;
                btnCreate.Enabled = true;
                btnClearOltas.Visible = false;
                btnClearOltas.Enabled = false;
                lblAcc.Text = "Companies Index No";
                lblAcc.Visible = false;
                txtAccountNo.Visible = false;
            }
            else if (hdnIsCB.Value == "1" || hdnIsSynd.Value == "1")
            {
                lblAcc.Text = "Companies Index No";
                lblAcc.Visible = false;
                txtAccountNo.Visible = false;
            }
            else if (hdnIsUCO.Value == "1" || hdnIsAB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1")
            {
                trindividuals.Visible = false;
            }

            // Sits inside the success branch here, so on failure the cancel button keeps its
            // earlier state.
            if (hdnIsBOM.Value == "1")
            {
                btnCancelProcess.Visible = false;
            }
            WriteToLogFile("Step 9");
        }
        else
        {
            // Logged before the alert so the failure is recorded even if the alert is never seen.
            WriteToLogFile("Step 9.. Failed to create challans.");
            ShowAlertMessage("Failed to create challans.");
        }
        WriteToLogFile("===  btnCreateAll_Click END ===");
    }

    /// <summary>
    /// Returns to the first view and restores the temp-stage buttons, clearing all three type
    /// filters.
    /// </summary>
    protected void btnTempClose_Click(object sender, EventArgs e)
    {
        mvChallan.ActiveViewIndex = 0;
        btnShow.Visible = true;
        btnErrorReport.Visible = true;
        chkType1.Checked = false;
        chkType2.Checked = false;
        chkType3.Checked = false;

        // For JK all three type filters are turned back on instead of left cleared.
        if (hdnIsJK.Value == "1")
        {
            chkType1.Checked = true;
            chkType2.Checked = true;
            chkType3.Checked = true;
        }
        btnShowExcluded.Visible = true;
        btnTempOK.Visible = true;
        btnCreateAll.Visible = true;
        btnReport.Visible = true;
        // Resets the caption that btnDelete_Click reads, so the next delete excludes records
        // again.
        btnDelete.Text = "Delete";
    }
    /// <summary>
    /// Opens the challan deduction report in a window named Reports. The report name is encrypted
    /// with a new random key and sent as the rpt query value.
    /// </summary>
    protected void btnReport_Click(object sender, System.EventArgs e)
    {
        string key = new SecureRandom().GetRandomKey();
        // The cast fails with InvalidCastException if the current handler is not a BasePage. Here
        // the handler is this page, which derives from BasePage.
        BasePage page = (BasePage)this.Context.Handler;
        ScriptManager.RegisterStartupScript(page, page.GetType(), "OpenReport", "window.open('../ReportViewer/ReportViewer.aspx?rpt=" + Encrypt_Query_String_Others("ChallanDeductionDetails", key, false) + "','Reports');", true);
    }
}
