/*
 * Code-behind for the challan payment page. On first load it reads the license access flags for
 * the session's financial year into hidden fields as "1" or "0". From those flags it decides which
 * checkbox, code values, branch codes and account-number fields apply, and it hides every action
 * button. Hidden fields come back with each post, so the postback branch of Page_Load and
 * btnShow_Click read these flags again instead of asking the license. btnShow_Click binds the
 * first ten rows for the chosen month and then shows the TTUM, Oltas, create, clear, file and
 * cancel buttons. Which ones it shows depends on which flag is set, whether null challan numbers
 * exist and whether any rows were bound.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using System.IO;
using System.Configuration;
using Jalsano;
using Jalsano.Security;
using Jalsano.WebLicense;

public partial class Challan_ChallansPaymentIntegration : BasePage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Control fields for the page's markup. The hdnIs* hidden fields below hold license flags as
    /// "1" or "0" and are the only source of those flags on postbacks.
    /// </summary>
    protected global::AjaxControlToolkit.ModalPopupExtender popUpCancel;
    protected global::System.Web.UI.WebControls.Label lblImport_Heading;
    protected global::System.Web.UI.WebControls.TextBox txtChalGenDate;
    protected global::System.Web.UI.WebControls.TextBox txtCancelReason;
    protected global::System.Web.UI.WebControls.Button btnCancelPopUp;
    protected global::System.Web.UI.WebControls.Button btnCloseCancelPopUp;
    protected global::System.Web.UI.WebControls.Label lblPopUpDummy;
    protected global::System.Web.UI.WebControls.Panel pnlCancel;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsSearchParameterChanged;
    protected global::System.Web.UI.WebControls.HiddenField selectedPageSize;
    protected global::System.Web.UI.WebControls.HiddenField selectedPageIndex;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsSearchActive;
    /// <summary>
    /// Set by btnShow_Click: "1" when the month has rows with no challan number and a listed flag
    /// is on, "0" when it has none.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hdnIsChalanNull;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsChecked;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsIB;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsUBI;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsUCO;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsSBP;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsCB;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsKB;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsCBI;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsAB;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsKGSGB;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsUB;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsSynd;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsOBC;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsCorp;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsJK;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsTMB;
    protected global::System.Web.UI.WebControls.HiddenField hdnIsBOM;
    protected global::System.Web.UI.WebControls.Button btnDisableMakePayment;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
    protected global::System.Web.UI.WebControls.Label lblAccountType;
    protected global::System.Web.UI.WebControls.CheckBox chkType1;
    protected global::System.Web.UI.WebControls.CheckBox chkType2;
    protected global::System.Web.UI.WebControls.CheckBox chkType3;
    protected global::System.Web.UI.WebControls.Label lblAcc;
    protected global::System.Web.UI.WebControls.TextBox txtAccountNo;
    protected global::System.Web.UI.WebControls.Label lblIndividuals;
    protected global::System.Web.UI.WebControls.TextBox txtIndividuals;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trindividuals;
    protected global::System.Web.UI.WebControls.Button bulkMakePayment;
    protected global::System.Web.UI.WebControls.Button btnShow;
    protected global::System.Web.UI.WebControls.Button btnErrorReport;
    protected global::System.Web.UI.WebControls.Button btnShowExcluded;
    protected global::System.Web.UI.WebControls.Button btnShowMismatch;
    protected global::System.Web.UI.WebControls.Button btnRequiredAmount;
    protected global::System.Web.UI.WebControls.Button btnBalanceParkedAmount;
    protected global::System.Web.UI.WebControls.HyperLink hlnkOpenException;
    protected global::System.Web.UI.WebControls.HyperLink hlnkOpenErrors;
    protected global::System.Web.UI.WebControls.Repeater rptBulkChallan;
    protected global::System.Web.UI.WebControls.Panel navPanel;
    protected global::System.Web.UI.WebControls.Label ASPxLabel4;
    protected global::System.Web.UI.WebControls.DropDownList ddlGoTo;
    protected global::System.Web.UI.WebControls.Label lblGridStatus;
    protected global::System.Web.UI.WebControls.Button btnFirst;
    protected global::System.Web.UI.WebControls.Button btnPrevious;
    protected global::System.Web.UI.WebControls.TextBox txtGoToPage;
    protected global::System.Web.UI.WebControls.Button btnNext;
    protected global::System.Web.UI.WebControls.Button btnLast;
    protected global::System.Web.UI.WebControls.Button btnBranchList;
    protected global::System.Web.UI.WebControls.Button btnGenerateTTUM;
    protected global::System.Web.UI.WebControls.Button btnClearOltas;
    protected global::System.Web.UI.WebControls.Button btnCancelProcess;
    protected global::System.Web.UI.WebControls.Button btnCreate;
    protected global::System.Web.UI.WebControls.Button btnGenerateOltas;
    protected global::System.Web.UI.WebControls.Button btnGenerateFiles;
    protected global::System.Web.UI.WebControls.HyperLink hlnDownloadRT;
    protected global::System.Web.UI.WebControls.HyperLink hlnkDownloadRT02;
    protected global::System.Web.UI.WebControls.HyperLink hlinkDownloadTTUM;
    protected global::System.Web.UI.WebControls.HyperLink hlinkDownloadText;
    protected global::System.Web.UI.WebControls.HyperLink hlnk26QV;
    protected global::System.Web.UI.WebControls.TextBox txtTransactionNo;
    protected global::System.Web.UI.WebControls.TextBox txtTransactionDate;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow transactionSection;
    protected global::System.Web.UI.WebControls.View vwShowDetail;
    protected global::System.Web.UI.WebControls.Repeater rptTempChallan;
    protected global::System.Web.UI.WebControls.Panel Panel1;
    protected global::System.Web.UI.WebControls.LinkButton lnkbtnCheckAll;
    protected global::System.Web.UI.WebControls.LinkButton lnkbtnUnCheckAll;
    protected global::System.Web.UI.WebControls.Label ASPxLabe15;
    protected global::System.Web.UI.WebControls.DropDownList cmbGoTo;
    protected global::System.Web.UI.WebControls.Label lblGridStatus1;
    protected global::System.Web.UI.WebControls.Button btnFirst1;
    protected global::System.Web.UI.WebControls.Button btnPrevious1;
    protected global::System.Web.UI.WebControls.TextBox txtGoToPage1;
    protected global::System.Web.UI.WebControls.Button btnNext1;
    protected global::System.Web.UI.WebControls.Button btnLast1;
    protected global::System.Web.UI.WebControls.Button btnTempOK;
    protected global::System.Web.UI.WebControls.Button btnDelete;
    protected global::System.Web.UI.WebControls.Button btnCreateAll;
    protected global::System.Web.UI.WebControls.Button btnTempClose;
    protected global::System.Web.UI.WebControls.Button btnReport;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell rptrTD;
    protected global::System.Web.UI.WebControls.View vwFromTempChallan;
    protected global::System.Web.UI.WebControls.MultiView mvChallan;
    protected global::System.Web.UI.UpdatePanel updatepanelChallan;

    /// <summary>
    /// Public NPOI HSSF workbook field, the workbook type used for the binary .xls format. No
    /// method in this file reads or writes it.
    /// </summary>
    public NPOI.HSSF.UserModel.HSSFWorkbook hssfworkbook;

    /// <summary>
    /// Typed view of Context.Profile. The cast throws if the profile is not a DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile => (System.Web.Profile.DefaultProfile)Context.Profile;

    protected ASP.global_asax ApplicationInstance => (ASP.global_asax)Context.ApplicationInstance;

    /// <summary>
    /// Hides the base Master property with a cast to SaralTDS, so PanelHeader can be set below. The
    /// cast fails if the page runs under a master of another type.
    /// </summary>
    public new SaralTDS Master => (SaralTDS)base.Master;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, because controls added to the header are not
        // kept between requests. Session["SelectTheme"] must be set, since ToString is called on
        // it directly, and its value is used as a file path under ~/App_Themes/Standard/.
        Literal myLink1 = new Literal();
        myLink1.Text = "<link href=\"" + Page.ResolveUrl("~/App_Themes/Standard/" + this.Session["SelectTheme"].ToString()) + "\"  \r\n            type=\"text/css\" rel=\"stylesheet\" />";
        this.Page.Header.Controls.Add(myLink1);

        ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
        // Makes btnBalanceParkedAmount cause a full postback even when it sits inside the
        // UpdatePanel, instead of a partial async one.
        scriptManager.RegisterPostBackControl(btnBalanceParkedAmount);

        if (!IsPostBack)
        {
            // A new Key is taken only on the first load. Postbacks keep whatever Key already
            // holds.
            Key = r.GetRandomKey();

            // Both click counters in session start again at 0 each time the page is opened fresh.
            Session["btnMismatchClick"] = 0;
            Session["btnExceptionClick"] = 0;


            Master.PanelHeader = "Administration-> Challan Payment";

            // Each flag is read from the license features for SessionHelper.Current.FinancialYear.
            // Changing the financial year therefore changes which of the blocks below apply on the
            // next fresh load.
            hdnIsUBI.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.UBIapiintegration] ? "1" : "0";
            hdnIsIB.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.IBenefit] ? "1" : "0";
            hdnIsUCO.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.UCOapiintegration] ? "1" : "0";
            hdnIsSBP.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.SBIPartnership] ? "1" : "0";
            hdnIsCB.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.CanbankApiIntegration] ? "1" : "0";
            hdnIsKB.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.KotakBank] ? "1" : "0";
            hdnIsCBI.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.CanBankApiICICiIntegration] ? "1" : "0";
            hdnIsAB.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.AxisBank] ? "1" : "0";
            // The && is evaluated before ?:, so this is "1" only when UBIapiintegration is
            // licensed and the EnableTan setting exists and equals "1". A missing setting gives
            // "0".
            hdnIsKGSGB.Value = (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.UBIapiintegration]
                    && System.Configuration.ConfigurationManager.AppSettings["EnableTan"] != null ? System.Configuration.ConfigurationManager.AppSettings["EnableTan"] == "1" : false) ? "1" : "0";
            hdnIsUB.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.UnionBank] ? "1" : "0";
            hdnIsSynd.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.Syndicate] ? "1" : "0";
            hdnIsOBC.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.OBC] ? "1" : "0";
            hdnIsCorp.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.Corporationbank] ? "1" : "0";
            hdnIsJK.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.JKbank] ? "1" : "0";
            hdnIsTMB.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.TamilnaduMercantileBank] ? "1" : "0";
            hdnIsBOM.Value = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.BankofMaharastra] ? "1" : "0";

            // The third account type checkbox is offered when any of thirteen flags is "1".
            // hdnIsIB, hdnIsSBP and hdnIsKGSGB are not among them.
            chkType3.Visible = hdnIsUBI.Value == "1" || hdnIsCB.Value == "1" || hdnIsUCO.Value == "1" || hdnIsKB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsAB.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1";

            // The first matching flag wins, in the order UBI or BOM, CB, UB, Corp, JK. For
            // example, if both hdnIsCB and hdnIsJK are "1", ZAOCode becomes "722005". If none
            // match, it is an empty string.
            this.ZAOCode = hdnIsUBI.Value == "1" || hdnIsBOM.Value == "1" ? "722008" : hdnIsCB.Value == "1" ? "722005" : hdnIsUB.Value == "1" ? "722009" : hdnIsCorp.Value == "1" ? "722018" : hdnIsJK.Value == "1" ? "722044" : "";
            // Allowed26QC is only ever set to true here. For other flag sets this method leaves
            // its existing value unchanged.
            if (hdnIsUCO.Value == "1" || hdnIsCB.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsJK.Value == "1" || hdnIsTMB.Value == "1" || hdnIsCorp.Value == "1")
            {
                Allowed26QC = true;
            }

            // With ABConcept on, each of the three branch codes is taken from appSettings only if
            // that key exists. Otherwise the code keeps its current value. With ABConcept off, all
            // three are cleared.
            ABConcept = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.ABConceptFlag];

            if (ABConcept)
            {
                if (System.Configuration.ConfigurationManager.AppSettings["StaffBranchCode"] != null)
                {
                    StaffBranchCode = ConfigurationManager.AppSettings["StaffBranchCode"];
                }

                if (System.Configuration.ConfigurationManager.AppSettings["OPBranchCode"] != null)
                {
                    OPBranchCode = ConfigurationManager.AppSettings["OPBranchCode"];
                }

                if (System.Configuration.ConfigurationManager.AppSettings["VendorBranchcode"] != null)
                {
                    VendorBranchcode = ConfigurationManager.AppSettings["VendorBranchcode"];
                }
            }
            else
            {
                StaffBranchCode = string.Empty;
                OPBranchCode = string.Empty;
                VendorBranchcode = string.Empty;
            }
            // Every action button starts hidden. btnShow_Click later decides which ones to reveal
            // based on the data for the selected month.
            btnGenerateTTUM.Visible = false;
            btnClearOltas.Visible = false;
            transactionSection.Visible = false;
            btnCreate.Visible = false;
            btnClearOltas.Visible = false;
            btnGenerateFiles.Visible = false;
            btnCancelProcess.Visible = false;
            // Only the caption depends on hdnIsIB here. btnShow_Click may later set the same
            // "Create TDS Remittance File" text in its no-null-challan path.
            btnGenerateOltas.Text = (hdnIsIB.Value == "1") ? "Create TDS Remittance File" : "Generate Oltas";
            btnGenerateOltas.Visible = false;
            // For the SBP, CB, UB and JK flags, the account field is relabelled "Companies Index
            // No" and shown, together with the individuals row, when Generate Oltas is visible and
            // enabled. Otherwise it reverts to "Account No:" and is hidden.
            if (hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsUB.Value == "1" || hdnIsJK.Value == "1")
            {
                if (btnGenerateOltas.Visible && btnGenerateOltas.Enabled)
                {
                    lblAcc.Text = "Companies Index No";
                    lblAcc.Visible = true;
                    this.txtAccountNo.Visible = true;
                    trindividuals.Visible = true;
                }
                else
                {
                    lblAcc.Text = "Account No:";
                    lblAcc.Visible = false;
                    this.txtAccountNo.Visible = false;
                    trindividuals.Visible = false;
                }
            }

            // Synd renames the TTUM and clear buttons and hides the account field, whatever the
            // block above decided.
            if (hdnIsSynd.Value == "1")
            {
                btnGenerateTTUM.Text = "Generate GEFU";
                btnClearOltas.Text = "Clear GEFU";
                lblAcc.Visible = false;
                this.txtAccountNo.Visible = false;
            }

            // The fixed account number is prefilled only while the label reads "Account No:". A
            // label switched to "Companies Index No" keeps whatever the user typed.
            if (hdnIsOBC.Value == "1")
            {
                if (lblAcc.Text == "Account No:")
                {
                    this.txtAccountNo.Text = "99960025380008";
                }
            }

            if (hdnIsJK.Value == "1")
            {
                if (lblAcc.Text == "Account No:")
                {
                    this.txtAccountNo.Text = "1111010100000044";
                }
            }

            // The pager starts at page 1 with 10 rows per page. UpdateStatus(1, 0, 10) shows that
            // state with zero records until Show is clicked.
            selectedPageSize.Value = "10";
            selectedPageIndex.Value = "1";

            UpdateStatus(1, 0, 10);
            RefreshButton();
            this.btnBranchList.Visible = false;

            // Only super admins keep btnDisableMakePayment visible.
            if (!(SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin))
            {
                this.btnDisableMakePayment.Visible = false;
            }

            // BOM is the one flag that shows Cancel Process on first load. btnShow_Click hides it
            // again at its end.
            if (hdnIsBOM.Value == "1")
            {
                btnCancelProcess.Visible = true;
            }
        }
        else
        {
            // On a postback, Page_Load runs before the click handler. So btnGenerateOltas.Visible
            // and Enabled here reflect the state restored from the previous response, for example
            // what btnShow_Click set last time. The label and field layout follows that state.
            if (hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsUB.Value == "1" || hdnIsJK.Value == "1")
            {
                if (btnGenerateOltas.Visible && btnGenerateOltas.Enabled)
                {
                    lblAcc.Text = "Companies Index No";
                    lblAcc.Visible = true;
                    this.txtAccountNo.Visible = true;
                    trindividuals.Visible = true;
                }
                else
                {
                    lblAcc.Text = "Account No:";
                    lblAcc.Visible = false;
                    this.txtAccountNo.Visible = false;
                    trindividuals.Visible = false;
                }
            }

            if (hdnIsSynd.Value == "1")
            {
                btnGenerateTTUM.Text = "Generate GEFU";
                btnClearOltas.Text = "Clear GEFU";
                lblAcc.Visible = false;
                this.txtAccountNo.Visible = false;
            }

            if (hdnIsOBC.Value == "1")
            {
                if (lblAcc.Text == "Account No:")
                {
                    this.txtAccountNo.Text = "99960025380008";
                }
            }

            if (hdnIsJK.Value == "1")
            {
                if (lblAcc.Text == "Account No:")
                {
                    this.txtAccountNo.Text = "1111010100000044";
                }
            }
        }

        // These two blocks run on every request. For AB, the parked-amount button is kept visible.
        // For JK, all three account types are forced on and locked so the user cannot clear them.
        if (hdnIsAB.Value == "1")
        {
            btnBalanceParkedAmount.Visible = true;
        }
        // Runs after all visibility changes above, on first load and on every postback.
        EnableBulkMakePayment();

        if (hdnIsJK.Value == "1")
        {
            chkType1.Checked = true;
            chkType2.Checked = true;
            chkType3.Checked = true;
            chkType1.Enabled = false;
            chkType2.Enabled = false;
            chkType3.Enabled = false;
        }
    }
    protected void bulkMakePayment_Click(object sender, EventArgs e)
    {
        // The log lines bracket showTempChallan, so a start entry without a matching end entry in
        // the log shows the call did not finish.
        WriteToLogFile("=== bulkMakePayment_Click Start ===");
        showTempChallan();
        WriteToLogFile("=== bulkMakePayment_Click  End===");
    }


    protected void btnShow_Click(object sender, EventArgs e)
    {
        // If records with a generated TTUM already exist, the user is told to clear them first.
        // Only Clear is enabled and Generate Oltas is disabled, and the method returns before any
        // rows are loaded.
        if (new ChallanFacade().GetTTUMChallanCount())
        {
            ShowAlertMessage("Please Clear the TTUM Generated.TTUM generated records found");

            btnClearOltas.Visible = true;
            btnClearOltas.Enabled = true;
            btnGenerateOltas.Enabled = false;
            return;
        }

        // Loads page 1 at 10 rows. The total for the month is counted separately so the pager can
        // show the full record count, not just the rows on screen.
        LoadLockedDedDetails(1, 10);

        // Convert.ToInt16 needs ddlMonth's selected value to be numeric text within the Int16
        // range, or it throws.
        int totalCount = new ChallanFacade().GetBulkDedDetailsMonthwiseCount(Convert.ToInt16(ddlMonth.SelectedValue));

        UpdateStatus(1, totalCount, 10);

        btnBranchList.Visible = false;

        // If any row for the month has no challan number and one of the fourteen listed flags is
        // set, the TTUM step is offered first. Create, Generate Oltas and Clear are shown but left
        // disabled, and all download links are hidden. hdnIsIB is not in this list.
        if (new ChallanFacade().NullChallanNoExist(Common.ConvertToInt(ddlMonth.SelectedValue)))
        {
            if (hdnIsUBI.Value == "1" || hdnIsUCO.Value == "1" || hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsKB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsAB.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1" || hdnIsTMB.Value == "1" || hdnIsBOM.Value == "1")
            {
                hdnIsChalanNull.Value = "1";
                this.btnGenerateTTUM.Visible = true;
                this.btnGenerateTTUM.Enabled = true;
                btnGenerateFiles.Visible = false;
                hlinkDownloadTTUM.Visible = false;
                hlnDownloadRT.Visible = false;
                hlnkDownloadRT02.Visible = false;
                hlinkDownloadText.Visible = false;

                this.btnGenerateOltas.Visible = true;
                btnGenerateOltas.Enabled = false;
                this.btnGenerateTTUM.Visible = true;
                btnCreate.Visible = true;
                btnCreate.Enabled = false;
                btnClearOltas.Visible = true;
                btnClearOltas.Enabled = false;

            }

        }
        else
        {
            // No null challan numbers. For the eleven listed flags, Generate Files appears only
            // when the repeater received rows. For any other flag set, Generate Oltas is offered
            // as "Create TDS Remittance File" along with Cancel Process.
            hdnIsChalanNull.Value = "0";
            this.btnCreate.Visible = false;
            this.btnGenerateOltas.Visible = false;
            btnGenerateTTUM.Visible = false;
            this.btnClearOltas.Visible = false;
            hlinkDownloadTTUM.Visible = false;
            hlnDownloadRT.Visible = false;
            hlnkDownloadRT02.Visible = false;
            hlinkDownloadText.Visible = false;
            if (hdnIsUBI.Value == "1" || hdnIsUCO.Value == "1" || hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsAB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1")
            {
                if (rptBulkChallan.Items.Count > 0)
                {
                    this.btnGenerateFiles.Visible = true;
                }
                else
                {
                    this.btnGenerateFiles.Visible = false;
                }
            }
            else
            {
                this.btnGenerateOltas.Visible = true;
                this.btnGenerateOltas.Enabled = true;
                this.btnCreate.Enabled = false;
                this.btnClearOltas.Visible = false;
                this.btnCancelProcess.Visible = true;
                btnGenerateOltas.Text = "Create TDS Remittance File";

            }


        }

        // These flag-group overrides run after the null-challan branch, so they replace its
        // choices. IB, UCO and OBC always get TTUM, Clear, an enabled Generate Oltas, the account
        // field and Cancel Process. SBP gets only an enabled Create, with the account and
        // individuals inputs emptied and hidden. UB and JK get the "Account No:" field.
        if (hdnIsIB.Value == "1" || hdnIsUCO.Value == "1" || hdnIsOBC.Value == "1")
        {
            this.btnGenerateTTUM.Visible = true;
            this.btnClearOltas.Visible = true;
            this.transactionSection.Visible = false;
            this.btnCreate.Enabled = false;
            this.btnCreate.Visible = false;
            this.btnGenerateOltas.Enabled = true;
            this.lblAcc.Visible = true;
            this.txtAccountNo.Visible = true;
            this.btnGenerateOltas.Visible = true;

            this.btnCancelProcess.Visible = true;

        }
        else if (hdnIsSBP.Value == "1")
        {
            this.btnGenerateTTUM.Visible = false;
            this.btnGenerateFiles.Visible = false;
            hlinkDownloadTTUM.Visible = false;
            hlnDownloadRT.Visible = false;
            hlnkDownloadRT02.Visible = false;
            hlinkDownloadText.Visible = false;
            this.btnGenerateOltas.Visible = true;
            this.btnGenerateOltas.Enabled = false;
            this.btnCreate.Visible = true;
            this.btnCreate.Enabled = true;
            this.btnClearOltas.Visible = false;
            this.btnClearOltas.Enabled = false;
            this.lblAcc.Visible = false;
            this.txtAccountNo.Text = "";
            this.txtIndividuals.Text = "";
            this.txtAccountNo.Visible = false;
            trindividuals.Visible = false;
        }
        else if (hdnIsUB.Value == "1" || hdnIsJK.Value == "1")
        {
            this.lblAcc.Text = "Account No:";
            this.lblAcc.Visible = true;
            this.txtAccountNo.Visible = true;
        }

        // With no rows bound for the month, Create, Generate Oltas, TTUM and Clear are hidden
        // whatever the earlier branches set. Generate Files and Cancel Process are not touched by
        // this step.
        if (rptBulkChallan.Items.Count == 0)
        {
            this.btnCreate.Visible = false;
            this.btnGenerateOltas.Visible = false;
            this.btnGenerateTTUM.Visible = false;
            this.btnClearOltas.Visible = false;
        }

        // For BOM, Cancel Process is hidden after Show, although Page_Load showed it on the first
        // load.
        if (hdnIsBOM.Value == "1")
        {
            btnCancelProcess.Visible = false;
        }
    }

}
