/*
 * Builds the challan payment page's working data and outputs. It loads temporary challan rows from
 * the facade into a repeater and sets control visibility from a group of hidden "hdnIs…" flag
 * fields. It numbers bulk challan rows, keeps the IDs of selected rows in ViewState across
 * postbacks, fills sheets of an existing .xls template through NPOI, and streams a fixed-width
 * required-amount text report for download. The same flags set the screen layout and the integer
 * code passed to facade calls; in each code chain the first flag that matches decides.
 * showTempChallan and showDeletedTempChallan fill temporary storage and then call
 * LoadTempChallanDetails, which seeds ViewState["IDToDelete"]; UpdateSession and
 * UpdateSelectUnselect later read that list. WriteExcel loads the workbook into the shared
 * hssfworkbook field before WriteToFile saves it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Configuration;
using System.Data;
using System.IO;
using Jalsano.Framework;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Jalsano.TDS.BusinessLayer.Utilities;
using System.Reflection;
public partial class Challan_ChallansPaymentIntegration : BasePage
{
    /// <summary>
    /// Binds the first page of temporary challans to rptTempChallan, or resets the screen to the
    /// selection view when there are none.
    /// </summary>
    private void LoadTempChallanDetails()
    {
        WriteToLogFile("==== LoadTempChallanDetails() - START ====");
        WriteToLogFile("Before ChallanFacade().GetTempChallanDetails(1, 10)");
        // Requests page 1 with 10 rows per page. The same page index and size are stored in the
        // hidden fields below, so later paging starts from this state.
        List<Challan> challans = new ChallanFacade().GetTempChallanDetails(1, 10);
        WriteToLogFile("After ChallanFacade().GetTempChallanDetails(1, 10)");
        if (challans.Count > 0)
        {
            WriteToLogFile("challans.Count : " + challans.Count);
            // The projection turns IsCompany into the text "Company" or "NonCompany". OrderBy only
            // sorts the 10 rows already fetched, so rows are ordered by branch name within this
            // page, not across all records.
            rptTempChallan.DataSource = challans.Select(challan => new
            {
                challan.BranchName,
                challan.BranchID,
                challan.Quarter,
                challan.SectionID,
                CompNonComp = challan.IsCompany ? "Company" : "NonCompany",
                challan.ChallanID,
                challan.SectionName,
                challan.TotalDedAmount,
            }).OrderBy(x => x.BranchName);
            WriteToLogFile("After rptTempChallan.DataSource");
            rptTempChallan.DataBind();
            selectedPageIndex.Value = "1";
            selectedPageSize.Value = "10";
            WriteToLogFile("Before UpdateTempChallanStatus");
            // The total count comes from a separate facade call. The status line gets the current
            // page 1, that total and the page size 10.
            UpdateTempChallanStatus(1, new ChallanFacade().GetTempChallanDetailCount(), 10);
            WriteToLogFile("After UpdateTempChallanStatus");
        }
        else
        {
            WriteToLogFile("No Records found for selected month.");
            ShowAlertMessage("No Records found for selected month.");
            // With no rows the screen returns to the first view and the selection controls come
            // back. The account box is then hidden again for hdnIsSynd.
            mvChallan.ActiveViewIndex = 0;
            btnShow.Visible = true;
            btnErrorReport.Visible = true;
            btnShowExcluded.Visible = true;
            txtAccountNo.Visible = true;
            lblAcc.Visible = true;
            if(hdnIsSynd.Value == "1")
            {
                WriteToLogFile("hdnIsSynd.Value = 1");
                lblAcc.Visible = false;
                txtAccountNo.Visible = false;
            }
            // This test runs after the hdnIsSynd one, so when both apply, the SBP/CB result
            // decides the account box. It is relabelled and shown only while btnGenerateOltas is
            // both visible and enabled.
            if(hdnIsSBP.Value == "1" || hdnIsCB.Value == "1")
            {
                WriteToLogFile("hdnIsSBP " + hdnIsSBP.Value + " hdnIsCB : " + hdnIsCB.Value);
                if (btnGenerateOltas.Visible && btnGenerateOltas.Enabled)
                {
                    lblAcc.Text = "Companies Index No";
                    lblAcc.Visible = true;
                    txtAccountNo.Visible = true;
                }
                else
                {
                    lblAcc.Text = "Companies Index No";
                    lblAcc.Visible = false;
                    txtAccountNo.Visible = false;
                }
            }
        }

        // The repeater's own item count is tested, not the fetched list. In the empty branch the
        // repeater is not rebound, so this count is whatever it last held.
        if (rptTempChallan.Items.Count > 0)
        {
            WriteToLogFile("(rptTempChallan.Items.Count " + rptTempChallan.Items.Count);
            // The list is created only when ViewState has none. An existing list from earlier
            // postbacks is kept, so selections survive reloading the grid.
            if (ViewState["IDToDelete"] == null)
            {
                List<Int32> idToDel = new List<int>();
                ViewState["IDToDelete"] = idToDel;
            }
        }
        WriteToLogFile("==== LoadTempChallanDetails() - END ====");
    }
    /// <summary>
    /// Gives every row of rptBulkChallan a challan number and today's date. The facade is called
    /// once per row, and its number is offset by the row index. For example, if the call returns
    /// "500" for row 2, the label shows 502. The first argument is true when any of the ten listed
    /// flags is "1". The code chain has no branch for hdnIsKB, hdnIsTMB or hdnIsBOM. hdnIsUBI maps
    /// to 9 only when EnableTan is on; otherwise it falls through to later flags or the default 2.
    /// </summary>
    private void CreateChallan()
    {
        // EnableTan is true only when the app setting exists and equals exactly "1". A missing
        // setting or any other value gives false.
        Boolean isEnableTan = ConfigurationManager.AppSettings["EnableTan"] != null ? ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false : false;
        for (int count = 0; count < rptBulkChallan.Items.Count; count++)
        {
            string MinChallanNo = new ChallanFacade().CreateChallanForNull((hdnIsUBI.Value == "1" || hdnIsUCO.Value == "1" || hdnIsCB.Value == "1" ||
                hdnIsSBP.Value == "1" || hdnIsAB.Value == "1" || hdnIsCBI.Value == "1" || hdnIsSynd.Value == "1" || hdnIsOBC.Value == "1"
                || hdnIsCorp.Value == "1" || hdnIsJK.Value == "1"), hdnIsIB.Value == "1" ? 1 : hdnIsUCO.Value == "1" ? 3 : hdnIsSBP.Value == "1" ? 4 :
                hdnIsCB.Value == "1" ? 5 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : hdnIsUBI.Value == "1" && isEnableTan != false ? 9 :
                hdnIsUB.Value == "1" ? 10 : hdnIsSynd.Value == "1" ? 11 : hdnIsOBC.Value == "1" ? 12 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15  : 2);

            Label lblChallanNo = (Label)rptBulkChallan.Items[count].FindControl("lblChallanNo");
            MinChallanNo = (Common.ConvertToInt(MinChallanNo)+count).ToString();
            lblChallanNo.Text = MinChallanNo;

            Label lblChallanDate = ((Label)rptBulkChallan.Items[count].FindControl("lblChallanDate"));
            // The date comes from the server clock in day/month/year form.
            lblChallanDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
        }
    }
    /// <summary>
    /// Fills temporary challan storage for the selected month and switches to the grid of temporary
    /// challans.
    /// </summary>
    private void showTempChallan()
    {
        WriteToLogFile("===  showTempChallan() START ===");
        Boolean isEnableTan = ConfigurationManager.AppSettings["EnableTan"] != null ? ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false : false;
        int result = 0;
        WriteToLogFile("Step 1 Before GetAutoChallanCount()");
        if (new ChallanFacade().GetAutoChallanCount(Convert.ToInt32(ddlMonth.SelectedValue)))
        {
            WriteToLogFile("Step 2 GetAutoChallanCount() > 0");
            ShowAlertMessage("Data already available for the selected month. Please click Show Detail");
            return;
        }
        WriteToLogFile("Step 2 GetAutoChallanCount() = 0");
        // Each checked type sends its own fixed code (101, 102 or 103); an unchecked type sends 0.
        int type1 = chkType1.Checked ? 101 : 0;
        int type2 = chkType2.Checked ? 102 : 0;
        int type3 = chkType3.Checked ? 103 : 0;
        WriteToLogFile("Step 3 Before SaveChallaninTemp()");
        // The first true test picks the code. hdnIsUBI gives 1 when EnableTan is off; with
        // EnableTan "1" the first test fails and the chain reaches the later UBI test, giving 9.
        // hdnIsIB gives 2 here, as does having no flag set, whereas CreateChallan maps hdnIsIB to
        // 1. No branch yields 13.
        result = new TextImportFacade().SaveChallaninTemp(Convert.ToInt32(ddlMonth.SelectedValue), Common.ConvertToInt(SessionHelper.Current.FinYear), type1, type2, type3, hdnIsUBI.Value == "1" && !isEnableTan ? 1 : hdnIsIB.Value == "1" ? 2 : hdnIsUCO.Value == "1" ? 3 : hdnIsSBP.Value == "1" ? 4 : hdnIsCB.Value == "1" ? 5 : hdnIsKB.Value == "1" ? 6 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : hdnIsUBI.Value == "1" && isEnableTan != false ? 9 : hdnIsUB.Value == "1" ? 10 : hdnIsSynd.Value == "1" ? 11 : hdnIsOBC.Value == "1" ? 12 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15 : hdnIsTMB.Value == "1" ? 16 :  hdnIsBOM.Value == "1" ? 17: 2, ABConcept, VendorBranchcode);
        WriteToLogFile("Step 3 After SaveChallaninTemp().. result : " + result);
        // A positive result means rows were saved. The page then shows the grid with the Delete,
        // Create All and Report actions before loading the rows.
        if (result > 0)
        {
                        
            btnShow.Visible = false;
            btnErrorReport.Visible = false;
            
            mvChallan.ActiveViewIndex = 1;
            btnShowExcluded.Visible = true;

            btnTempOK.Visible = true;
            btnCreateAll.Visible = true;
            btnReport.Visible = true;
            btnDelete.Text = "Delete";
            btnDelete.Width = new Unit(100);
            LoadTempChallanDetails();
        }
        else
        {
            // Unbinding empties the grid so earlier rows do not remain. The early return skips the
            // account-field adjustments below.
            rptTempChallan.DataSource = null;
            rptTempChallan.DataBind();
            ShowAlertMessage("No Records to Show");
            return;
        }
        WriteToLogFile("Step 4");
        // This runs after LoadTempChallanDetails, so for these flags it overrides the label and
        // visibility set there. It resets the account box and hides the individuals row.
        if (hdnIsUCO.Value == "1" || hdnIsAB.Value == "1" || hdnIsUB.Value == "1" || hdnIsSynd.Value == "1" ||  hdnIsOBC.Value == "1" || hdnIsCorp.Value == "1"|| hdnIsJK.Value == "1")
        {
            WriteToLogFile("Step 5");
            lblAcc.Text = "Account No:";
            txtAccountNo.Width = new Unit(90);
            txtAccountNo.Text = string.Empty;
            if (hdnIsOBC.Value == "1")
            {
                // For hdnIsOBC the account box is pre-filled with a fixed value instead of left
                // empty.
                txtAccountNo.Text = "99960025380008";
            }
            trindividuals.Visible = false;
        }
        WriteToLogFile("===  showTempChallan() END ===");
    }
    /// <summary>
    /// Loads the excluded challans for the month into temporary storage and shows them in the same
    /// grid. The delete button is relabelled "Include for Payment" and widened to 200, and the
    /// creation and report buttons are hidden. The account box and its label are hidden first. They
    /// are shown again below only for the listed flags, and only when btnGenerateOltas is visible
    /// and enabled.
    /// </summary>
    private void showDeletedTempChallan()
    {
        int result = new TextImportFacade().SaveDeletedChallaninTemp(Convert.ToInt32(ddlMonth.SelectedValue));
        txtAccountNo.Visible = false;
        lblAcc.Visible = false;
        if (result > 0)
        {
            btnShow.Visible = false;
            btnShowExcluded.Visible = false;
            btnTempOK.Visible = false;
            btnCreateAll.Visible = false;
            btnReport.Visible = false;
            btnDelete.Text = "Include for Payment";
            btnDelete.Width = new Unit(200);
            btnErrorReport.Visible = false;
            mvChallan.ActiveViewIndex = 1;
            // LoadTempChallanDetails can change the account controls itself. The flag check that
            // follows runs afterwards and sets their final state for those flags.
            LoadTempChallanDetails();
            
                        
            if (hdnIsSBP.Value == "1" || hdnIsCB.Value == "1" || hdnIsAB.Value == "1" || hdnIsUB.Value == "1" || hdnIsJK.Value == "1")
            {
                if (btnGenerateOltas.Visible && btnGenerateOltas.Enabled)
                {

                    lblAcc.Visible = true;
                    txtAccountNo.Visible = true;
                    trindividuals.Visible = true;
                }
                else
                {
                    // When generation is unavailable, the account and individuals inputs are also
                    // cleared, so values typed earlier are not carried into the next action.
                    lblAcc.Visible = false;
                    txtIndividuals.Text="";
                    txtAccountNo.Text = "";
                    txtAccountNo.Visible = false;
                    trindividuals.Visible = false;
                }
            }
        }
        else
        {
            ShowAlertMessage("No Records to Show");
        }
    }
    /// <summary>
    /// Creates the folder only when it does not already exist. Callers use it to build a path one
    /// level at a time.
    /// </summary>
    private void CreateFolder(string folderPath)
    {
        if (!(System.IO.Directory.Exists(folderPath)))
        {
            System.IO.Directory.CreateDirectory(folderPath);
        }
    }
    /// <summary>
    /// Maps a calendar month to a quarter of a year that starts in April: 4–6 gives 1, 7–9 gives 2,
    /// 10–12 gives 3 and 1–3 gives 4. For example, month 2 returns 4. Zero and any value outside
    /// 1–12, such as 13, fall through and return 1.
    /// </summary>
    public int FindQuarter(int month)
    {
        if (month != 0)
        {
            if (month >= 4 && month <= 6)
            {
                return 1;
            }
            else if (month >= 7 && month <= 9)
            {
                return 2;
            }
            else if (month >= 10 && month <= 12)
            {
                return 3;
            }
            else if (month >= 1 && month <= 3)
            {
                return 4;
            }
        }
        return 1;
    }
    /// <summary>
    /// Sets the button caption from the facade's payment status. A true status offers "Enable Make
    /// Payment"; a false status offers "Disable Make Payment".
    /// </summary>
    private void RefreshButton()
    {
        if (new ChallanFacade().GetPaymentStatus())
        {
            btnDisableMakePayment.Text = "Enable Make Payment";
        }
        else
        {
            btnDisableMakePayment.Text = "Disable Make Payment";
        }
    }
    /// <summary>
    /// Returns the ViewState list, or a new empty list when none is stored. The new list is not
    /// written back to ViewState, so anything added to it is lost unless the caller stores it.
    /// </summary>
    private List<Int32> UpdateDeleteList()
    {
        List<Int32> idToDel = (List<Int32>)ViewState["IDToDelete"];
        if (idToDel == null)
        {
            idToDel = new List<Int32>();
        }
        return idToDel;
    }
    /// <summary>
    /// Collects the ID of every repeater row that has an lblID label, whatever the state of its
    /// checkbox. Convert.ToInt32 throws FormatException on label text that is not numeric.
    /// </summary>
    private List<Int32> GetUnchecked()
    {
        List<Int32> idToDel = new List<int>();
        if (rptTempChallan.Items.Count > 0)
        {
            for (int i = 0; i < rptTempChallan.Items.Count; i++)
            {
                if (((Label)rptTempChallan.Items[i].FindControl("lblID")) != null)
                {
                    idToDel.Add(Convert.ToInt32(((Label)rptTempChallan.Items[i].FindControl("lblID")).Text));
                }
            }
        }
        return idToDel;
    }
    /// <summary>
    /// Brings the ViewState ID list in line with the checkboxes, at most once per cycle of
    /// hdnIsChecked. Checked IDs are added without duplicates, unchecked IDs are removed, and the
    /// field is then set to "True" so later calls skip the work until something resets it.
    /// Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException on an
    /// empty string.
    /// </summary>
    private void UpdateSession()
    {
        if (!Convert.ToBoolean(hdnIsChecked.Value))
        {
            // The list is changed in place. It is the object ViewState holds, so the changes
            // persist without assigning it back. The method relies on the list seeded by
            // LoadTempChallanDetails.
            List<Int32> idToDel = (List<Int32>)ViewState["IDToDelete"];
            if (rptTempChallan.Items.Count > 0)
            {
                for (int i = 0; i < rptTempChallan.Items.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)rptTempChallan.Items[i].FindControl("chkSelect");
                    Label lblID = (Label)rptTempChallan.Items[i].FindControl("lblID");
                    if (chkSelect.Checked)
                    {
                        if (!(idToDel.Contains(Convert.ToInt32(lblID.Text))))
                        {
                            idToDel.Add(Convert.ToInt32(lblID.Text));
                        }

                    }
                    else
                    {
                        // Removing an ID that is not in the list leaves the list unchanged.
                        idToDel.Remove(Convert.ToInt32(lblID.Text));
                    }
                }
            }
            hdnIsChecked.Value = "True";
        }
    }
    /// <summary>
    /// Re-ticks the rows whose IDs are stored in ViewState after the grid is rebound. It only sets
    /// checkboxes to true and never clears them, so other rows keep whatever state they already
    /// have. It expects the list to have been seeded.
    /// </summary>
    private void UpdateSelectUnselect()
    {
        List<Int32> idToDel = (List<Int32>)ViewState["IDToDelete"];
        if (idToDel.Count > 0)
        {
            if (rptTempChallan.Items.Count > 0)
            {
                for (int i = 0; i < rptTempChallan.Items.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)rptTempChallan.Items[i].FindControl("chkSelect");
                    Label lblID = (Label)rptTempChallan.Items[i].FindControl("lblID");
                    if (idToDel.Contains(Convert.ToInt32(lblID.Text)))
                    {

                        chkSelect.Checked = true;
                    }
                }
            }
        }
    }
    
    
    /// <summary>
    /// Acts only when hdnIsJK is "1": bulk payment is enabled only once both session flags are
    /// true. Convert.ToBoolean on a missing (null) session entry gives false, so an unset flag
    /// counts as not clicked. For other flags the button's Enabled state is left as it is.
    /// </summary>
    private void EnableBulkMakePayment()
    {
        if (hdnIsJK.Value == "1")
        {
            if (Convert.ToBoolean(Session["btnMismatchClick"]) == true && Convert.ToBoolean(Session["btnExceptionClick"]) == true)
            {
                bulkMakePayment.Enabled = true;
            }
            else
            {
                bulkMakePayment.Enabled = false;
            }
            
        }
    }
    
    
    /// <summary>
    /// Fills sheets of an existing .xls template. The table at position i is written to the sheet
    /// described by entry i of allSheetInfo, whose entries have the form "name,startRow,startCol"
    /// separated by ";". The start row is 1-based and the start column 0-based. For example,
    /// "Summary,3,0" writes the first data row to zero-based row 2 from column 0. The file is saved
    /// after each table, so every save holds all sheets written so far.
    /// </summary>
    public void WriteExcel(DataSet ds, string outputFilePath, string allSheetInfo)
    {
        //DataSet should contain Table(s) as per the number of sheet  
        //that need to write in file, with settings as-
        //Table name should same to sheet name, and
        //Table should contain Rows that need to write to the file
        InitializeWorkbook(outputFilePath);//Initialize workbook
        //For each table generate one sheet in file
        //divide 'allSheetInfo' as per number of sheets
        for (int tableCount = 0; tableCount < ds.Tables.Count; tableCount++)
        {
            // The split is repeated on every pass and gives the same result each time. Only entry
            // tableCount is read, so allSheetInfo needs at least as many entries as the DataSet
            // has tables.
            string[] sheetIndexInfo = allSheetInfo.Split(';');
            //Divide sheet info 
            //1st value denotes sheet name
            //2nd value denotes row start index to fill from
            string[] indexes = sheetIndexInfo[tableCount].Split(',');
            string sheetName = indexes[0];
            int rowStartIndex = Convert.ToInt32(indexes[1]) - 1;
            int colStartIndex = Convert.ToInt32(indexes[2]);
            //get table from DataSet
            DataTable dtToWrite = ds.Tables[tableCount];

            //get sheet from workbook
            ISheet sheet = hssfworkbook.GetSheet(sheetName);
            //write row by row to sheet
            foreach (DataRow dr in dtToWrite.Rows)
            {

                object[] items = dr.ItemArray;
                // Each DataRow goes to its own sheet row, one below the last, starting at
                // rowStartIndex.
                IRow row = sheet.CreateRow(rowStartIndex);
                //write each cell value to sheet
                for (int colIndex = 0; colIndex < items.Length; colIndex++)
                {
                    // Every value is written as a string, so numbers arrive as text cells. DBNull
                    // becomes an empty string through Convert.ToString.
                    row.CreateCell(colStartIndex + colIndex).SetCellValue(Convert.ToString(items[colIndex]));

                }
                rowStartIndex = rowStartIndex + 1;
            }
            // Flags the sheet so the spreadsheet program recalculates the template's formulas on
            // opening, since the newly written cells may feed them.
            sheet.ForceFormulaRecalculation = true;
            WriteToFile(outputFilePath);
        }
    }
    /// <summary>
    /// Loads the template into the shared hssfworkbook field. FileMode.Open requires the file to
    /// exist already. HSSFWorkbook reads the binary .xls format while it is being constructed, so
    /// the stream can be closed straight after.
    /// </summary>
    private void InitializeWorkbook(string outputFilePath)
    {
        FileStream file = new FileStream(outputFilePath, FileMode.Open, FileAccess.Read);
        hssfworkbook = new HSSFWorkbook(file);//Initialize workboo
        file.Close();
    }
    /// <summary>
    /// Saves the in-memory workbook over the same path.
    /// </summary>
    private void WriteToFile(string outputFilePath)
    {
        //Write to file
        // get the input file
        FileInfo iFile = new FileInfo(outputFilePath);
        //if readonly, change it to writable
        if (iFile.IsReadOnly)
            iFile.IsReadOnly = false;
        // FileMode.Create truncates the existing file. The read-only flag is cleared first because
        // opening a read-only file for writing throws UnauthorizedAccessException.
        FileStream file = new FileStream(outputFilePath, FileMode.Create);//create the excel file
        hssfworkbook.Write(file);
        file.Close();
        file.Dispose();
    }
    /// <summary>
    /// Drops the workbook reference. A later WriteExcel must call InitializeWorkbook again before
    /// writing.
    /// </summary>
    public void DisposeObjects()
    {
        hssfworkbook = null;
    }
    /// <summary>
    /// Turns a sequence of objects into a DataTable with one column per public instance property,
    /// named after that property. Nullable&lt;T&gt; properties are unwrapped to T because
    /// DataColumn does not accept nullable types, so an int? Age property becomes an int column
    /// named Age.
    /// </summary>
    private static DataTable ToNullDataTable<T>(IEnumerable<T> items)
    {
        var tb = new DataTable(typeof(T).Name);
        PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (var prop in props)
        {
            var t = prop.PropertyType;
            if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>))) t = new NullableConverter(t).UnderlyingType;
            tb.Columns.Add(prop.Name, t);
        }
        foreach (var item in items)
        {
            var values = new object[props.Length];
            for (var i = 0; i < props.Length; i++)
            {

                // Values are filled in the same order as props, which is also the order the
                // columns were added, so each value lands in its own column.
                values[i] = props[i].GetValue(item, null);
            }

            tb.Rows.Add(values);
        }
        return tb;
    }

    /// <summary>
    /// Writes the required-amount report for the selected month to a text file and sends it to the
    /// browser as a download. The folder name for the financial year is FinYear, a hyphen, and the
    /// last two digits of FinYear + 1. FinYear must therefore parse as an integer, and the next
    /// year must have at least three digits for Substring(2).
    /// </summary>
    protected void btnRequiredAmount_Click(object sender, EventArgs e)
    {
        Boolean isEnableTan = ConfigurationManager.AppSettings["EnableTan"] != null ? ConfigurationManager.AppSettings["EnableTan"] == "1" ? true : false : false;
        string strPath=Server.MapPath("~");
        string finYearDir = SessionHelper.Current.FinYear;
        string finyear = finYearDir+"-"+ Convert.ToString(Convert.ToInt32(finYearDir) + 1).Substring(2);       
        // Uses the same code chain as showTempChallan except that hdnIsIB is not tested, so
        // hdnIsIB on its own falls to the default 2.
        DataTable dt = new ChallanFacade().GetRequiredAmount(Common.ConvertToInt(ddlMonth.SelectedValue), hdnIsUBI.Value == "1" && !isEnableTan ? 1 : hdnIsUCO.Value == "1" ? 3 : hdnIsSBP.Value == "1" ? 4 : hdnIsCB.Value == "1" ? 5 : hdnIsKB.Value == "1" ? 6 : hdnIsCBI.Value == "1" ? 7 : hdnIsAB.Value == "1" ? 8 : hdnIsUBI.Value == "1" && isEnableTan != false ? 9 : hdnIsUB.Value == "1" ? 10 : hdnIsSynd.Value == "1" ? 11 : hdnIsOBC.Value == "1" ? 12 : hdnIsCorp.Value == "1" ? 14 : hdnIsJK.Value == "1" ? 15 :hdnIsTMB.Value=="1" ? 16 : hdnIsBOM.Value == "1" ? 17 : 2, ABConcept);
        // Builds the path UserFiles\<financial year>\1 under the application root, creating each
        // level that does not exist.
        string finpath = strPath + "\\UserFiles";
        CreateFolder(finpath);
        finpath = finpath + "\\" + finyear;
        CreateFolder(finpath);
        finpath = finpath + "\\" + "1";
        CreateFolder(finpath);
        // The file name carries the month's display text, and StreamWriter replaces any existing
        // file. hdnIsTMB takes precedence over Allowed26QC when choosing the layout. The using
        // block closes the file before it is sent.
        using (StreamWriter x = new StreamWriter(finpath + "\\" + "RequiredAmount" + ddlMonth.SelectedItem.Text + ".txt"))
        {
            if (hdnIsTMB.Value == "1")
            {
                WriteDataTableWithout26QCforTMB(dt, x, true, false);
            }
            else if (Allowed26QC)
            {
                WriteDataTable(dt, x, true, false);
            }
            else
            {
                WriteDataTableWithout26QC(dt, x, true, false);
            }

        }
        var file = new System.IO.FileInfo(finpath + "\\" + "RequiredAmount" + ddlMonth.SelectedItem.Text + ".txt");
        var fileName = "RequiredAmount" + ddlMonth.SelectedItem.Text + ".txt";
        // Response.End stops the rest of the request in ASP.NET Web Forms by raising
        // ThreadAbortException, so only the file content reaches the client.
        if (file.Exists)
        {

            Response.ClearContent();
            Response.ContentType = "application/octet-stream";
            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            Response.TransmitFile(finpath + "\\" + fileName);
            Response.End();

        }
    }
    /// <summary>
    /// Writes sourceTable as a fixed-width text grid. The flags choose one layout, tested in the
    /// same order in the header, row and rule blocks, so all three always agree. Each layout reads
    /// a fixed number of columns: 9 for the four-flag group, 20 in its balance form, 10 for UBI
    /// with ABConcept, 4 for CBI and 7 otherwise. Padding only widens values, so a longer value
    /// pushes the later columns out of line.
    /// </summary>
    public void WriteDataTableWithout26QC(DataTable sourceTable, TextWriter writer, bool includeHeaders, bool balanceparkedAmount)
    {


        if (includeHeaders)
        {
            if (hdnIsAB.Value == "1" || hdnIsBOM.Value == "1" || hdnIsCB.Value=="1" || hdnIsUCO.Value=="1")
            {
                if (balanceparkedAmount)
                {
                    // The balance form lines up 57 characters of key columns with four
                    // 88-character groups and a closing bar, 410 in all. The groups are 24Q, 26QI,
                    // 26QV and 27Q, and each splits into account number, parked amount, linked
                    // deduction and balance, 22 characters apiece.
                    writer.WriteLine("-".PadRight(410, '-'));
                    writer.WriteLine("|".PadRight(11, ' ') + "|".PadRight(12, ' ') + "|".PadRight(17, ' ') + "|".PadRight(17, ' ') + "|".PadRight(42, ' ') + ("24Q").PadRight(46, ' ') + "|".PadRight(42, ' ') + ("26QI").PadRight(46, ' ') + "|".PadRight(42, ' ') + ("26QV").PadRight(46, ' ') + "|".PadRight(42, ' ') + ("27Q").PadRight(46, ' ') + "|");
                    writer.WriteLine("|SLNO".PadRight(11, ' ') + "|MONTHYEAR".PadRight(12, ' ') + "|ZONEBRANCHCODE".PadRight(17, ' ') + "|BRANCHCODE".PadRight(17, ' ') + "|".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "-".PadRight(22, '-') + "|");
                    writer.WriteLine("|".PadRight(11, ' ') + "|".PadRight(12, ' ') + "|".PadRight(17, ' ') + "|".PadRight(17, ' ') + "|ACCOUNTNO".PadRight(22, ' ') + "|PARKEDAMOUNT".PadRight(22, ' ') + "|DEDUCTIONLINKED".PadRight(22, ' ') + "|BALANCEPARKEDAMOUNT".PadRight(22, ' ') + "|ACCOUNTNO".PadRight(22, ' ') + "|PARKEDAMOUNT".PadRight(22, ' ') + "|DEDUCTIONLINKED".PadRight(22, ' ') + "|BALANCEPARKEDAMOUNT".PadRight(22, ' ') + "|ACCOUNTNO".PadRight(22, ' ') + "|PARKEDAMOUNT".PadRight(22, ' ') + "|DEDUCTIONLINKED".PadRight(22, ' ') + "|BALANCEPARKEDAMOUNT".PadRight(22, ' ') + "|ACCOUNTNO".PadRight(22, ' ') + "|PARKEDAMOUNT".PadRight(22, ' ') + "|DEDUCTIONLINKED".PadRight(22, ' ') + "|BALANCEPARKEDAMOUNT".PadRight(22, ' ') + "|");
                    writer.WriteLine("-".PadRight(410, '-'));
                }
                else
                {
                    // The rule length equals the header width. Here that is 11 + 17 + 51 + 13 + 51
                    // + four 16-character fields + the closing bar = 208.
                    writer.WriteLine("-".PadRight(208, '-'));
                    writer.WriteLine("|" + (sourceTable.Columns[0].ToString()).PadRight(10, ' ') + ("|" + sourceTable.Columns[1].ToString()).PadRight(17, ' ') + ("|" + sourceTable.Columns[2].ToString()).PadRight(51, ' ') + ("|" + sourceTable.Columns[3].ToString()).PadRight(13, ' ') + ("|" + sourceTable.Columns[4].ToString()).PadRight(51, ' ') + ("|" + sourceTable.Columns[5].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[6].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[7].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[8].ToString()).PadRight(16, ' ') + "|");
                    writer.WriteLine("-".PadRight(208, '-'));
                }
            }
            else if (hdnIsUBI.Value == "1" && ABConcept)
            {
                writer.WriteLine("-".PadRight(224, '-'));
                writer.WriteLine("|" + (sourceTable.Columns[0].ToString()).PadRight(10, ' ') + ("|" + sourceTable.Columns[1].ToString()).PadRight(17, ' ') + ("|" + sourceTable.Columns[2].ToString()).PadRight(51, ' ') + ("|" + sourceTable.Columns[3].ToString()).PadRight(13, ' ') + ("|" + sourceTable.Columns[4].ToString()).PadRight(51, ' ') + ("|" + sourceTable.Columns[5].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[6].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[7].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[8].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[9].ToString()).PadRight(16, ' ') + "|");
                writer.WriteLine("-".PadRight(224, '-'));
            }
            else if (hdnIsCBI.Value == "1")
            {
                writer.WriteLine("-".PadRight(99, '-'));
                writer.WriteLine("|" + (sourceTable.Columns[0].ToString()).PadRight(15, ' ') + ("|" + sourceTable.Columns[1].ToString()).PadRight(51, ' ') + ("|" + sourceTable.Columns[2].ToString()).PadRight(15, ' ') + ("|" + sourceTable.Columns[3].ToString()).PadRight(16, ' ') + "|");
                writer.WriteLine("-".PadRight(99, '-'));
            }
            else
            {
                // Default width: 11 + 13 + 51 + four 16-character fields + 1 = 140, the same as a
                // data row, where each amount is a bar plus 15 right-aligned characters.
                writer.WriteLine("-".PadRight(140, '-'));
                writer.WriteLine("|" + (sourceTable.Columns[0].ToString()).PadRight(10, ' ') + ("|" + sourceTable.Columns[1].ToString()).PadRight(13, ' ') + ("|" + sourceTable.Columns[2].ToString()).PadRight(51, ' ') + ("|" + sourceTable.Columns[3].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[4].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[5].ToString()).PadRight(16, ' ') + ("|" + sourceTable.Columns[6].ToString()).PadRight(16, ' ') + "|");
                writer.WriteLine("-".PadRight(140, '-'));
            }
        }
        else
        {
            // Without headers a blank line and a 140-dash rule are written whatever the layout.
            writer.WriteLine("");
            writer.WriteLine("-".PadRight(140, '-'));
        }


        string[] items = null;
        foreach (DataRow row in sourceTable.Rows)
        {
            // DBNull converts to an empty string here, so null cells come out as blank padding.
            items = row.ItemArray.Select(o => o.ToString()).ToArray();
            if (hdnIsAB.Value == "1" || hdnIsBOM.Value == "1" || hdnIsCB.Value == "1" || hdnIsUCO.Value == "1")
            {
                if (balanceparkedAmount)
                {
                    // In each balance group the account number (items 4, 8, 12 and 16) is
                    // left-aligned, and the three amounts beside it are right-aligned in 21
                    // characters.
                    writer.WriteLine("|" + (items[0]).PadRight(10, ' ') + ("|" + items[1]).PadRight(12, ' ') + ("|" + items[2]).PadRight(17, ' ') + ("|" + items[3]).PadRight(17, ' ') + ("|" + items[4]).PadRight(22, ' ') + "|" + items[5].PadLeft(21, ' ') + "|" + items[6].PadLeft(21, ' ') + "|" + items[7].PadLeft(21, ' ') + "|" + items[8].PadRight(21, ' ') + "|" + items[9].PadLeft(21, ' ') + "|" + items[10].PadLeft(21, ' ') + "|" + items[11].PadLeft(21, ' ') + "|" + items[12].PadRight(21, ' ') + "|" + items[13].PadLeft(21, ' ') + "|" + items[14].PadLeft(21, ' ') + "|" + items[15].PadLeft(21, ' ') + "|" + items[16].PadRight(21, ' ') + "|" + items[17].PadLeft(21, ' ') + "|" + items[18].PadLeft(21, ' ') + "|" + items[19].PadLeft(21, ' ') + "|");
                }
                else
                {
                    writer.WriteLine("|" + (items[0]).PadRight(10, ' ') + ("|" + items[1]).PadRight(17, ' ') + ("|" + items[2]).PadRight(51, ' ') + ("|" + items[3]).PadRight(13, ' ') + ("|" + items[4]).PadRight(51, ' ') + "|" + items[5].PadLeft(15, ' ') + "|" + items[6].PadLeft(15, ' ') + "|" + items[7].PadLeft(15, ' ') + "|" + items[8].PadLeft(15, ' ') + "|");
                }
            }
            else if (hdnIsUBI.Value == "1" && ABConcept)
            {
                writer.WriteLine("|" + (items[0]).PadRight(10, ' ') + ("|" + items[1]).PadRight(17, ' ') + ("|" + items[2]).PadRight(51, ' ') + ("|" + items[3]).PadRight(13, ' ') + ("|" + items[4]).PadRight(51, ' ') + "|" + items[5].PadLeft(15, ' ') + "|" + items[6].PadLeft(15, ' ') + "|" + items[7].PadLeft(15, ' ') + "|" + items[8].PadLeft(15, ' ') + "|" + items[9].PadLeft(15, ' ') + "|");
            }
            else if (hdnIsCBI.Value == "1")
            {
                writer.WriteLine("|" + (items[0]).PadRight(15, ' ') + ("|" + items[1]).PadRight(51, ' ') + ("|" + items[2]).PadRight(15, ' ') + "|" + items[3].PadLeft(15, ' ') + "|");
            }
            else
            {
                writer.WriteLine("|" + (items[0]).PadRight(10, ' ') + ("|" + items[1]).PadRight(13, ' ') + ("|" + items[2]).PadRight(51, ' ') + "|" + items[3].PadLeft(15, ' ') + "|" + items[4].PadLeft(15, ' ') + "|" + items[5].PadLeft(15, ' ') + "|" + items[6].PadLeft(15, ' ') + "|");
            }
        }
        if (hdnIsAB.Value == "1" || hdnIsBOM.Value == "1" || hdnIsCB.Value == "1" || hdnIsUCO.Value == "1")
        {
            if (balanceparkedAmount)
            {
                writer.WriteLine("-".PadRight(410, '-'));
            }
            else
            {
                writer.WriteLine("-".PadRight(208, '-'));
            }
        }
        else if (hdnIsUBI.Value == "1" && ABConcept)
        {
            writer.WriteLine("-".PadRight(224, '-'));
        }
        else if (hdnIsCBI.Value == "1")
        {
            writer.WriteLine("-".PadRight(99, '-'));
        }
        else
        {
            writer.WriteLine("-".PadRight(140, '-'));
        }
        // The writer is flushed but not closed; the caller owns its lifetime.
        writer.Flush();
    }
}
