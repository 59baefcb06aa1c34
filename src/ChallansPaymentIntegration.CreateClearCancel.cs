/*
 * Runs the later steps of a challan payment page: recording a bank transaction reference against
 * newly created challans, clearing a month's generated transfer data, and cancelling the process.
 * Which bank is active is read from hidden fields that hold "1" when set. Each handler calls
 * ChallanFacade and then enables, disables, shows or hides buttons and inputs so that only the
 * next step is available. For one bank (hdnIsBOM), cancelling opens a popup, and
 * btnCancelPopUp_Click then deletes challans by generation date and writes an audit entry.
 */
using System;
using System.Data;
using System.Web;
using System.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Ionic.Zip;
using System.Security.Principal;

public partial class Challan_ChallansPaymentIntegration : BasePage
{
    #region Page Event

    protected void btnCreate_Click(object sender, EventArgs e)
    {
        // A missing EnableTan key counts as off, and only the exact value "1" turns it on.
        bool blnENABLETAN = ConfigurationManager.AppSettings["EnableTan"] != null ? ConfigurationManager.AppSettings["EnableTan"] == "1" : false;
        int iResult = 0;

        // Only these banks must supply a transaction number and date. For any other bank,
        // including hdnIsIB, the update below runs with empty text.
        if (hdnIsUBI.Value == "1" || hdnIsUCO.Value == "1" || hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsAB.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1")
        {
            if (txtTransactionNo.Text == "" || txtTransactionDate.Text == "")
            {
                ShowAlertMessage("Please specify the Transaction No and Transaction Date");
                return;
            }
        }
        // CreateChallan runs before the update and its outcome is not checked here. The third
        // argument passed to UpdateNullChallan is true exactly when one of the banks requiring
        // transaction details is set. For example, with both UCO and CB flags set, the code passed
        // is 3.
        CreateChallan();
        // The bank code passed is the first matching flag in this order, so when several flags are
        // set the earlier one wins. UBI yields 9 only when EnableTan is on, and otherwise falls
        // through the later checks to the default 2.
        iResult = new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().UpdateNullChallan(txtTransactionNo.Text, Common.ConvertToDateTime(txtTransactionDate.Text),
                                                                                                                           (hdnIsUBI.Value == "1" || hdnIsUCO.Value == "1" || hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsCBI.Value == "1" ||
                                                                                                                            hdnIsAB.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1"),
                                                                                                                            hdnIsIB.Value == "1" ? 1 :
                                                                                                                            hdnIsUCO.Value == "1" ? 3 :
                                                                                                                            hdnIsSBP.Value == "1" ? 4 :
                                                                                                                            hdnIsCB.Value == "1" ? 5 :
                                                                                                                            hdnIsCBI.Value == "1" ? 7 :
                                                                                                                            hdnIsAB.Value == "1" ? 8 :
                                                                                                                            hdnIsUBI.Value == "1" && blnENABLETAN != false ? 9 :
                                                                                                                            hdnIsUB.Value == "1" ? 10 :
                                                                                                                            hdnIsSynd.Value == "1" ? 11 :
                                                                                                                            hdnIsOBC.Value == "1" ? 12 :
                                                                                                                            hdnIsCorp.Value == "1" ? 14 :
                                                                                                                            hdnIsJK.Value == "1" ? 15 : 2);

        // A result of zero or less shows no message, but the reset below still runs.
        if (iResult > 0)
        {
            ShowAlertMessage("Updated Successfully.");
            btnCreate.Enabled = false;
        }
        // The buttons move to the OLTAS generation step whether or not the update succeeded.
        btnGenerateOltas.Enabled = true;
        btnGenerateTTUM.Enabled = false;
        btnClearOltas.Enabled = false;

        txtTransactionDate.Text = "";
        txtTransactionNo.Text = "";
        transactionSection.Visible = false;
        // btnCreate ends up disabled on both paths, so it cannot be clicked twice for the same
        // transaction.
        btnCreate.Enabled = false;


        // For these banks, the account box becomes a company index number limited to 12
        // characters. SBP and CB keep any text already entered, and the others are cleared in the
        // inner check.
        if (hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsAB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsUCO.Value == "1" || hdnIsUB.Value == "1" || hdnIsOBC.Value == "1" || hdnIsJK.Value == "1")
        {
            lblAcc.Text = "Companies Index No";
            lblAcc.Visible = true;
            txtAccountNo.Visible = true;
            trindividuals.Visible = true;
            txtAccountNo.Width = new Unit(70);
            txtAccountNo.MaxLength = 12;
            if (hdnIsUCO.Value == "1" || hdnIsAB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsUB.Value == "1" || hdnIsOBC.Value == "1" || hdnIsJK.Value == "1")
            {
                txtAccountNo.Text = string.Empty;
            }
        }
    }
    protected void btnClearOltas_Click(object sender, EventArgs e)
    {
        // The selected month is converted to an int before ClearTTUM is called. A positive count
        // is treated as success.
        int iResult = new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().ClearTTUM(Common.ConvertToInt(ddlMonth.SelectedValue));
        if (iResult > 0)
        {
            // Syndicate data is labelled GEFU in the message, and every other bank uses TTUM.
            string strMsg = hdnIsSynd.Value == "1" ? "GEFU" : "TTUM";
            ShowAlertMessage(strMsg + " Data cleared Successfully");
            hlinkDownloadTTUM.Visible = false;
        }
        btnClearOltas.Enabled = false;
        btnCreate.Enabled = false;
        // The transaction section stays hidden for KB, Corp, TMB and BOM, and is shown again for
        // every other bank.
        transactionSection.Visible = hdnIsKB.Value == "1" || hdnIsCorp.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1" ? false : true;
        btnGenerateTTUM.Enabled = true;
        txtTransactionDate.Text = "";
        txtTransactionNo.Text = "";
        lblAcc.Visible = true;
        txtAccountNo.Visible = true;
    }

    protected void btnCancelProcess_Click(object sender, EventArgs e)
    {
        // BOM skips the bulk delete of null challans and instead asks for a challan generation
        // date through the popup.
        if (hdnIsBOM.Value != "1")
        {
            if (new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().DeleteNullChallan())
            {
                ShowAlertMessage("Process Cancelled Sucessfully");
                // After the delete, the grid and status are refreshed. The status uses the
                // month-wise count for the selected month, converted to Int16.
                LoadLockedDedDetails(1, 10);
                int iCount = new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));
                UpdateStatus(1, iCount, 10);

                // All step buttons, download links and type checkboxes are reset, so the workflow
                // starts over from the beginning.
                btnGenerateOltas.Visible = false;
                btnGenerateTTUM.Visible = false;
                btnGenerateFiles.Visible = false;
                btnCreate.Visible = false;
                btnClearOltas.Visible = false;
                transactionSection.Visible = false;
                btnCancelProcess.Visible = false;

                hlinkDownloadTTUM.Visible = false;
                hlnkDownloadRT02.Visible = false;

                txtAccountNo.Text = string.Empty;
                lblAcc.Visible = false;
                txtAccountNo.Visible = false;
                chkType1.Checked = false;
                chkType2.Checked = false;
                chkType3.Checked = false;
            }
        }
        else
        {
            // Clearing lblPopUpDummy removes any text left over from a previous popup.
            popUpCancel.Show();
            txtChalGenDate.Focus();
            lblPopUpDummy.Text = "";
        }
    }

    protected void btnCancelPopUp_Click(object sender, EventArgs e)
    {
        // The date is passed as raw text, and the result is the number of challans deleted.
        int iResult = new Jalsano.TDS.BusinessLayer.Facade.ChallanFacade().DeleteChallansBasedOnDate(txtChalGenDate.Text);

        if (iResult > 0)
        {
            // The audit entry records the action code, the current user and branch, the date with
            // commas removed, the deleted count and the reason.
            new Jalsano.TDS.BusinessLayer.Facade.DeductorFacade().SaveDataAudit("CHAPAYCANUPD", SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID, "Challans deleted for Date " + txtChalGenDate.Text.Trim().Replace(",", "") + ". Deleted Record Count : " + iResult.ToString() + ". Reason specified : " + txtCancelReason.Text.Trim(), SessionHelper.Current.SelectedBranchID);
            // The "\\n" literal is a backslash followed by n in the string, not a newline
            // character.
            ShowAlertMessage("Cancellation process completed successfully." + "\\n" + iResult.ToString() + " challan(s) deleted.");
        }
        else
        {
            ShowAlertMessage("No record(s) found for the given date.");
        }

        // Both inputs are cleared whether or not any records were deleted.
        txtChalGenDate.Text = "";
        txtCancelReason.Text = "";
    }

    #endregion
}
