/*
 * Drives the challan page end to end through SitePage against a database that TestDb resets and
 * seeds with deductions and challans, then checks the shown grids, alerts, control states and
 * table rows. Most tests begin with bulkMakePayment, which fills the temp view that the later
 * temp-grid posts act on, and each test resets the database first, directly or through
 * TwelveTempRows. Form builds the posted fields and Tick names a temp-grid checkbox, while
 * GridRows, Ticked and WithoutId turn the rendered HTML into comparable "cell|cell" strings.
 * Branch 1 shows as Head Office, 2 as Anna Nagar and 3 as Mylapore, and in these tests grid rows
 * list in branch-name order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ChallanPayment.Tests
{
    /// <summary>
    /// The challan jobs of the page: bulk make payment, the temp-challan view, making the challans,
    /// the month's detail grid, the make-payment switch, cancelling and the JK month change.
    /// </summary>
    public class ChallanFlowTests
    {
        [Fact]
        public void BulkMakePaymentFillsTheTempViewFromTheMonthsOpenDeductions()
        {
            TestDb.Reset();
            // Branch 2's month-6 deduction of section 1 sums to 1000 + 10 + 5 = 1015 in one temp
            // row, and branch 3's two of section 2 give 500 + 250 = 750.
            TestDb.Deduction(2, 1, 6, false, 1000, 10, 5);
            TestDb.Deduction(3, 2, 6, true, 500);
            TestDb.Deduction(3, 2, 6, true, 250);
            TestDb.Deduction(1, 3, 6, false, 300);
            // The excluded deduction and the month-7 one stay out of the month-6 rows, and the
            // section-3 one does not appear with only the first two type boxes ticked.
            Exclude(TestDb.Deduction(1, 1, 6, false, 400));
            TestDb.Deduction(1, 1, 7, false, 900);
            SitePage page = SitePage.Open(null, "6");

            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            Assert.Equal("Showing 1-2 of 2 [Page 1 of 1]", page.Text("lblGridStatus1"));
            // The second cell is the quarter: month 6 gives (6 - 1) / 3 = 1 in FillTempChallan.
            Assert.Equal(new[] { "Anna Nagar|1|192|NonCompany|1015", "Mylapore|1|194A|Company|750" }, GridRows(page).Select(WithoutId));

            // Any challan already in the month, even one with a zero amount, makes a second bulk
            // run alert instead of refilling the temp rows.
            TestDb.Challan(1, 1, 6, false, 0);
            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            Assert.Contains("Data already available for the selected month. Please click Show Detail", page.Alerts());

            // Posting ddlMonth as the event target switches to month 7; with neither type box
            // ticked, its deduction yields no rows and the page alerts.
            page.Post("ddlMonth", Form("ddlMonth", "7"), eventTarget: true);
            page.Post("bulkMakePayment", Form("chkType1", null, "chkType2", null));
            Assert.Contains("No Records to Show", page.Alerts());
        }

        [Fact]
        public void TempViewKeepsTicksAcrossPagesExcludesShowsAndIncludesThemAndCloses()
        {
            SitePage page = TwelveTempRows();
            // Tick(1) marks page 1's first row, Anna Nagar 192 non-company (10 × 2 + 1 = 21),
            // before moving on.
            page.Post("btnNext1", Form(Tick(1), "on", "hdnIsChecked", "False"));
            Assert.Equal("Showing 11-12 of 12 [Page 2 of 2]", page.Text("lblGridStatus1"));
            // Rows sort by branch name, section and company flag, so Mylapore's 194A pair (32 and
            // 302) fills page 2.
            Assert.Equal(new[] { "Mylapore|1|194A|NonCompany|32", "Mylapore|1|194A|Company|302" }, GridRows(page).Select(WithoutId));
            // This tick marks Mylapore's company row on page 2; back on page 1 its own tick is
            // still shown, so ticks survive paging.
            page.Post("btnPrevious1", Form(Tick(2), "on", "hdnIsChecked", "False"));
            Assert.Equal("Showing 1-10 of 12 [Page 1 of 2]", page.Text("lblGridStatus1"));
            Assert.Equal(new[] { "Anna Nagar|1|192|NonCompany|21" }, Ticked(page).Select(WithoutId));

            // Delete excludes every ticked row on both pages, which is why 12 rows drop to 10 and
            // two deductions become excluded.
            page.Post("btnDelete");
            Assert.Contains("Selected record deleted Successfully", page.Alerts());
            Assert.Equal("Showing 1-10 of 10 [Page 1 of 1]", page.Text("lblGridStatus1"));
            Assert.Equal(2L, TestDb.Scalar("SELECT COUNT(*) FROM deduction WHERE is_excluded"));

            // The excluded view reuses btnDelete as the include button and hides btnTempOK.
            page.Post("btnShowExcluded");
            Assert.Equal("Include for Payment", page.Text("btnDelete"));
            Assert.False(page.Shows("btnTempOK"));
            Assert.Equal(new[] { "Anna Nagar|1|192|NonCompany|21", "Mylapore|1|194A|Company|302" }, GridRows(page).Select(WithoutId));
            // Row 2 of the excluded view is Mylapore 302; including it leaves one excluded
            // deduction.
            page.Post("btnDelete", Form(Tick(2), "on", "hdnIsChecked", "False"));
            Assert.Contains("Selected record Included for Challan Payment", page.Alerts());
            Assert.Equal(new[] { "Anna Nagar|1|192|NonCompany|21" }, GridRows(page).Select(WithoutId));
            Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM deduction WHERE is_excluded"));

            // Closing the temp view hides its pager and brings back the main grid's status label
            // and btnShow.
            page.Post("btnTempClose");
            Assert.False(page.Shows("lblGridStatus1"));
            Assert.True(page.Shows("lblGridStatus") && page.Shows("btnShow"));
        }

        [Fact]
        public void TempOkAndCreateAllMakeTheChallansAndShowTheMonthsGrid()
        {
            TestDb.Reset();
            // One deduction per branch in month 8; Mylapore's is the company row of section 2.
            TestDb.Deduction(1, 1, 8, false, 100);
            TestDb.Deduction(2, 1, 8, false, 200);
            int mylapore = TestDb.Deduction(3, 2, 8, true, 300);
            SitePage page = SitePage.Open(null, "8");
            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            // With the third temp row (Mylapore) ticked, OK leaves that row's deduction without a
            // challan while the other two get unnumbered challans.
            page.Post("btnTempOK", Form(Tick(3), "on", "hdnIsChecked", "False"));
            Assert.Contains("Challans Created Successfully for matched Records", page.Alerts());
            Assert.Equal("Showing 1-2 of 2 [Page 1 of 1]", page.Text("lblGridStatus"));
            // Unnumbered challans show blank number and date cells; tax equals total here because
            // no surcharge or cess was seeded.
            Assert.Equal(new[] { "Anna Nagar|192|NonCompany|200|200|||0510102", "Head Office|192|NonCompany|100|100|||0510001" }, GridRows(page));
            Assert.Equal(DBNull.Value, TestDb.Scalar("SELECT challan_id FROM deduction WHERE id = @id", "id", mylapore));
            // With no bank flag the new challans get bank code 2; with hdnIsUB below they get 10.
            Assert.Equal("2,2", TestDb.Scalar("SELECT string_agg(bank_code::text, ',') FROM challan WHERE challan_no IS NULL"));

            TestDb.Deduction(1, 1, 9, false, 50);
            TestDb.Deduction(2, 2, 9, true, 60);
            page = SitePage.Open("hdnIsUB", "9");
            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            // Create All takes every temp row, so both month-9 deductions are linked and
            // temp_challan is left empty.
            page.Post("btnCreateAll");
            Assert.Contains("Challans Created Successfully for matched Records", page.Alerts());
            Assert.Equal(new[] { "Anna Nagar|194A|Company|60|60|||0510102", "Head Office|192|NonCompany|50|50|||0510001" }, GridRows(page));
            Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM deduction WHERE month = 9 AND challan_id IS NULL"));
            Assert.Equal("10,10", TestDb.Scalar("SELECT string_agg(bank_code::text, ',') FROM challan WHERE month = 9"));
            Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM temp_challan"));
        }

        [Fact]
        public void ShowDetailListsTheMonthsChallansWithTheFlowsColumnsButtonsAndPager()
        {
            TestDb.Reset();
            // Amounts show rounded to whole rupees: 250.6 gives 251 and the total 250.6 + 0 + 10 =
            // 260.6 gives 261, while 1000.4 + 100 + 40 gives 1140.
            TestDb.Challan(1, 1, 10, false, 250.6m, 0, 10, "502", "07/10/2024");
            TestDb.Challan(2, 2, 10, true, 1000.4m, 100, 40, "501", "07/10/2024");
            for (int i = 0; i < 10; i++)
            {
                // Ten Mylapore section-4 challans of 10 to 19, numbered 503 to 512, bring the
                // count to 12 and spill onto a second page.
                TestDb.Challan(3, 4, 10, false, 10 + i, number: (503 + i).ToString(), date: "08/10/2024");
            }
            SitePage page = SitePage.Open(null, "10");
            page.Post("btnShow");
            Assert.Equal("Showing 1-10 of 12 [Page 1 of 2]", page.Text("lblGridStatus"));
            List<string> rows = GridRows(page);
            Assert.Equal("Anna Nagar|194A|Company|1000|1140|501|07/10/2024|0510102", rows[0]);
            Assert.Equal("Head Office|192|NonCompany|251|261|502|07/10/2024|0510001", rows[1]);
            // The default flow hides the surcharge column and offers the remittance-file and
            // cancel buttons, but neither TTUM nor Create.
            Assert.False(page.Shows("thSurcharge"));
            Assert.Equal("Create TDS Remittance File", page.Text("btnGenerateOltas"));
            Assert.True(page.Enabled("btnGenerateOltas") && page.Shows("btnCancelProcess"));
            Assert.False(page.Shows("btnGenerateTTUM") || page.Shows("btnCreate"));
            page.Post("btnNext");
            Assert.Equal("Showing 11-12 of 12 [Page 2 of 2]", page.Text("lblGridStatus"));
            // Rows 3 to 12 are the Mylapore challans in order, so row 11 is i = 8: amount 18,
            // number 511.
            Assert.Equal("Mylapore|195|NonCompany|18|18|511|08/10/2024|0510203", GridRows(page)[0]);

            TestDb.Challan(2, 1, 11, false, 70, 5, 2);
            // The KB flow shows tax, surcharge, cess and total (70 + 5 + 2 = 77) with no BSR or
            // challan number columns, and of its three file buttons enables only TTUM.
            page = SitePage.Open("hdnIsKB", "11");
            page.Post("btnShow");
            Assert.Equal(new[] { "Anna Nagar|192|NonCompany|70|5|2|77" }, GridRows(page));
            Assert.False(page.Shows("thBSRCODE") || page.Shows("thChallanNo"));
            Assert.True(page.Enabled("btnGenerateTTUM"));
            Assert.True(page.Shows("btnGenerateOltas") && !page.Enabled("btnGenerateOltas"));
            Assert.True(page.Shows("btnCreate") && !page.Enabled("btnCreate") && page.Shows("btnClearOltas"));

            // Once the month's challans are marked as having a TTUM, showing them again alerts the
            // user to clear it first.
            TestDb.Execute("UPDATE challan SET ttum_generated = true WHERE month = 11");
            page.Post("btnShow");
            Assert.Contains("Please Clear the TTUM Generated.TTUM generated records found", page.Alerts());
        }

        [Fact]
        public void DisableMakePaymentFlipsCaptionAndMessageEachTime()
        {
            TestDb.Reset();
            SitePage page = SitePage.Open();
            // Each press flips the MakePaymentDisabled setting, and a freshly opened page reads
            // its caption back from that setting.
            page.Post("btnDisableMakePayment");
            Assert.Contains("Disabled Successfully", page.Alerts());
            Assert.Equal("Enable Make Payment", page.Text("btnDisableMakePayment"));
            Assert.Equal("Enable Make Payment", SitePage.Open().Text("btnDisableMakePayment"));
            page.Post("btnDisableMakePayment");
            Assert.Contains("Enabled Successfully", page.Alerts());
            Assert.Equal("Disable Make Payment", page.Text("btnDisableMakePayment"));
            Assert.Equal("false", TestDb.Scalar("SELECT value FROM setting WHERE name = 'MakePaymentDisabled'"));
        }

        [Fact]
        public void CancelProcessDeletesUnnumberedChallansOrForBomTheChallansOfADate()
        {
            TestDb.Reset();
            // A numbered April challan, and an unnumbered May one with a deduction linked to it.
            TestDb.Challan(1, 1, 4, false, 100, number: "700", date: "01/05/2024");
            int open = TestDb.Challan(2, 1, 5, false, 200);
            int deduction = TestDb.Deduction(2, 1, 5, false, 200);
            TestDb.Execute("UPDATE deduction SET challan_id = @c WHERE id = @d", "c", open, "d", deduction);
            SitePage page = SitePage.Open();
            page.Post("btnShow");
            Assert.True(page.Shows("btnCancelProcess"));
            // Default cancel deletes the unnumbered challan and frees its deduction, keeps the
            // numbered one and hides the cancel button afterwards.
            page.Post("btnCancelProcess");
            Assert.Contains("Process Cancelled Sucessfully", page.Alerts());
            Assert.Equal(new[] { "Head Office|192|NonCompany|100|100|700|01/05/2024|0510001" }, GridRows(page));
            Assert.False(page.Shows("btnCancelProcess"));
            Assert.Equal(DBNull.Value, TestDb.Scalar("SELECT challan_id FROM deduction WHERE id = @id", "id", deduction));
            Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM challan"));

            TestDb.Challan(3, 2, 4, true, 300, number: "701", date: "01/05/2024");
            // BOM cancels by date through a popup, whose panel is rendered with display:block once
            // shown.
            page = SitePage.Open("hdnIsBOM");
            page.Post("btnCancelProcess");
            Assert.Matches("id=\"ctl00_ContentPlaceHolder1_pnlCancel\"[^>]*display:block", page.Html);
            // Both numbered challans of 01/05/2024 go whatever their branch, and one data_audit
            // row records the code, user 1, the count, the reason and branch 1.
            page.Post("btnCancelPopUp", Form("txtChalGenDate", "01/05/2024", "txtCancelReason", "Wrong date"));
            Assert.Contains(@"Cancellation process completed successfully.\n2 challan(s) deleted.", page.Alerts());
            Assert.Equal("CHAPAYCANUPD|1|Challans deleted for Date 01/05/2024. Deleted Record Count : 2. Reason specified : Wrong date|1",
                TestDb.Scalar("SELECT code || '|' || user_id || '|' || message || '|' || branch_id FROM data_audit"));
            // Repeating the same date finds nothing left to delete.
            page.Post("btnCancelPopUp", Form("txtChalGenDate", "01/05/2024", "txtCancelReason", "Again"));
            Assert.Contains("No record(s) found for the given date.", page.Alerts());
        }

        [Fact]
        public void JkMonthChangeRemovesTheHistoryReportsAndHidesTheirLinks()
        {
            TestDb.Reset();
            TestDb.Deduction(1, 1, 5, false, 100);
            SitePage page = SitePage.Open("hdnIsJK", "5");
            // In the JK flow these two posts write the exception report and error files into the
            // financial year's History folder under SITE_ROOT.
            page.Post("btnErrorReport");
            page.Post("btnShowMismatch");
            string history = Path.Combine(Environment.GetEnvironmentVariable("SITE_ROOT"), "UserFiles", "2024-25", "History");
            Assert.True(File.Exists(Path.Combine(history, "ExceptionReport.xls")) && File.Exists(Path.Combine(history, "Errors.html")));
            Assert.NotNull(page.Link("hlnkOpenException"));
            Assert.NotNull(page.Link("hlnkOpenErrors"));

            // Changing the month deletes those files, Errors.xml as well, and removes both links.
            page.Post("ddlMonth", Form("ddlMonth", "6"), eventTarget: true);
            Assert.DoesNotContain(new[] { "ExceptionReport.xls", "Errors.html", "Errors.xml" }, file => File.Exists(Path.Combine(history, file)));
            Assert.Null(page.Link("hlnkOpenException"));
            Assert.Null(page.Link("hlnkOpenErrors"));
        }

        [Fact]
        public void ExcludedDeductionsStayOutUntilIncludedAndNeverJoinAChallan()
        {
            TestDb.Reset();
            int first = TestDb.Deduction(1, 1, 4, false, 100);
            // The two Head Office deductions share branch, section and flag, so they make one temp
            // row of 150; with 30 excluded, Anna Nagar shows 70.
            int second = TestDb.Deduction(1, 1, 4, false, 50);
            TestDb.Deduction(2, 2, 4, true, 70);
            int excluded = TestDb.Deduction(2, 2, 4, true, 30);
            Exclude(excluded);
            SitePage page = SitePage.Open();
            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            Assert.Equal(new[] { "Anna Nagar|1|194A|Company|70", "Head Office|1|192|NonCompany|150" }, GridRows(page).Select(WithoutId));
            // Row 2 is Head Office; excluding that single temp row marks both of its deductions.
            page.Post("btnDelete", Form(Tick(2), "on", "hdnIsChecked", "False"));
            Assert.Equal(2L, TestDb.Scalar("SELECT COUNT(*) FROM deduction WHERE is_excluded AND id IN (@a, @b)", "a", first, "b", second));
            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            Assert.Equal(new[] { "Anna Nagar|1|194A|Company|70" }, GridRows(page).Select(WithoutId));

            page.Post("btnShowExcluded");
            // The excluded view sums excluded deductions the same way: Anna Nagar's 30 and Head
            // Office's 150.
            Assert.Equal(new[] { "Anna Nagar|1|194A|Company|30", "Head Office|1|192|NonCompany|150" }, GridRows(page).Select(WithoutId));
            // Including the Head Office row clears the flag on both its deductions, while the 30
            // stays excluded.
            page.Post("btnDelete", Form(Tick(2), "on", "hdnIsChecked", "False"));
            Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM deduction WHERE is_excluded AND id IN (@a, @b)", "a", first, "b", second));

            page.Post("btnTempClose");
            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            page.Post("btnCreateAll");
            Assert.Equal(new[] { "Anna Nagar|194A|Company|70|70|||0510102", "Head Office|192|NonCompany|150|150|||0510001" }, GridRows(page));
            // Create All links both Head Office deductions to one challan and leaves the excluded
            // deduction unlinked.
            Assert.Equal(DBNull.Value, TestDb.Scalar("SELECT challan_id FROM deduction WHERE id = @id", "id", excluded));
            Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(DISTINCT challan_id) FROM deduction WHERE id IN (@a, @b)", "a", first, "b", second));
        }

        [Fact]
        public void PagersClampToTheirEdges()
        {
            SitePage page = TwelveTempRows();
            // A fresh temp view starts on page 1, so first and previous are disabled.
            Assert.False(page.Enabled("btnFirst1") || page.Enabled("btnPrevious1"));
            // A page size of 20 fits all 12 rows on one page.
            page.Post("cmbGoTo", Form("cmbGoTo", "20"), eventTarget: true);
            Assert.Equal("Showing 1-12 of 12 [Page 1 of 1]", page.Text("lblGridStatus1"));
            Assert.False(page.Enabled("btnNext1") || page.Enabled("btnLast1"));
            page.Post("cmbGoTo", Form("cmbGoTo", "10"), eventTarget: true);
            page.Post("btnLast1");
            Assert.Equal("Showing 11-12 of 12 [Page 2 of 2]", page.Text("lblGridStatus1"));
            // Next on the last page stays there.
            page.Post("btnNext1");
            Assert.Equal("Showing 11-12 of 12 [Page 2 of 2]", page.Text("lblGridStatus1"));
            page.Post("btnFirst1");
            // A page number past the end clamps to the last page: 9 gives 2.
            page.Post("txtGoToPage1", Form("txtGoToPage1", "9"), eventTarget: true);
            Assert.Equal("Showing 11-12 of 12 [Page 2 of 2]", page.Text("lblGridStatus1"));
            // Zero is not taken as a page; the box shows the current page, 2, again.
            page.Post("txtGoToPage1", Form("txtGoToPage1", "0"), eventTarget: true);
            Assert.Equal("2", page.Text("txtGoToPage1"));

            for (int i = 0; i < 21; i++)
            {
                // Twenty-one April challans cycling over branches 1 to 3, with amounts 100 to 120,
                // make three pages of 10.
                TestDb.Challan(1 + i % 3, 1, 4, false, 100 + i);
            }
            page.Post("btnTempClose");
            page.Post("btnShow");
            Assert.Equal("Showing 1-10 of 21 [Page 1 of 3]", page.Text("lblGridStatus"));
            page.Post("btnNext");
            Assert.Equal("Showing 11-20 of 21 [Page 2 of 3]", page.Text("lblGridStatus"));
            // Previous on the first page stays on page 1.
            page.Post("btnPrevious");
            page.Post("btnPrevious");
            Assert.Equal("Showing 1-10 of 21 [Page 1 of 3]", page.Text("lblGridStatus"));
            // Page 7 clamps to the last page, 3.
            page.Post("txtGoToPage", Form("txtGoToPage", "7"), eventTarget: true);
            Assert.Equal("Showing 21-21 of 21 [Page 3 of 3]", page.Text("lblGridStatus"));
            Assert.False(page.Enabled("btnNext") || page.Enabled("btnLast"));
            // Page size 20 gives two pages, and the current page 3 drops to the new last page, 2,
            // still showing row 21.
            page.Post("ddlGoTo", Form("ddlGoTo", "20"), eventTarget: true);
            Assert.Equal("Showing 21-21 of 21 [Page 2 of 2]", page.Text("lblGridStatus"));
            page.Post("btnFirst");
            Assert.Equal("Showing 1-20 of 21 [Page 1 of 2]", page.Text("lblGridStatus"));
            page.Post("btnLast");
            Assert.Equal("Showing 21-21 of 21 [Page 2 of 2]", page.Text("lblGridStatus"));

            // An empty month shows all zeros and disables the pager buttons and the page box.
            page.Post("ddlMonth", Form("ddlMonth", "5"), eventTarget: true);
            page.Post("btnShow");
            Assert.Equal("Showing 0-0 of 0 [Page 0 of 0]", page.Text("lblGridStatus"));
            Assert.False(page.Enabled("btnFirst") || page.Enabled("btnNext") || page.Enabled("txtGoToPage"));
        }

        /// <summary>Twelve temp rows for April (3 branches, 2 sections, both company flags), opened in the temp view.</summary>
        private static SitePage TwelveTempRows()
        {
            TestDb.Reset();
            for (int branch = 1; branch <= 3; branch++)
            {
                for (int section = 1; section <= 2; section++)
                {
                    // Company rows get 100 × branch + section and the others 10 × branch +
                    // section, so branch 3 section 2 gives 302 and 32; 3 × 2 × 2 = 12 rows.
                    TestDb.Deduction(branch, section, 4, true, 100 * branch + section);
                    TestDb.Deduction(branch, section, 4, false, 10 * branch + section);
                }
            }
            SitePage page = SitePage.Open();
            page.Post("bulkMakePayment", Form("chkType1", "on", "chkType2", "on"));
            Assert.Equal("Showing 1-10 of 12 [Page 1 of 2]", page.Text("lblGridStatus1"));
            return page;
        }

        /// <summary>
        /// Takes alternating names and values; an odd count throws when the missing value is read,
        /// and a repeated name keeps its last value.
        /// </summary>
        private static Dictionary<string, string> Form(params string[] pairs)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                form[pairs[i]] = pairs[i + 1];
            }
            return form;
        }

        /// <summary>The checkbox of the temp grid's n-th row (1-based).</summary>
        private static string Tick(int row)
        {
            // Builds the posted name form with '$', whereas Ticked matches the rendered id form
            // with '_'.
            return "rptTempChallan$ctl" + row.ToString("00") + "$chkSelect";
        }

        private static void Exclude(int deduction)
        {
            TestDb.Execute("UPDATE deduction SET is_excluded = true WHERE id = @id", "id", deduction);
        }

        /// <summary>The shown grid's rows, cells joined by "|" (a temp row starts with its id).</summary>
        private static List<string> GridRows(SitePage page)
        {
            // Starting at the header cell skips the header row's own <tr>, so only the rows after
            // it match; with no Branch header there is no grid and the list is empty.
            int start = page.Html.IndexOf("<th>Branch</th>");
            if (start < 0)
            {
                return new List<string>();
            }
            string grid = page.Html.Substring(start, page.Html.IndexOf("</table>", start) - start);
            // Only bare <tr> tags match; tags inside each cell are stripped and the text trimmed.
            return Regex.Matches(grid, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(row => string.Join("|", Regex.Matches(row.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(cell => Regex.Replace(cell.Groups[1].Value, "<[^>]+>", "").Trim()))).ToList();
        }

        private static List<string> Ticked(SitePage page)
        {
            List<string> rows = GridRows(page);
            // Pairs the n-th checkbox on the page with the n-th grid row, so it relies on one
            // checkbox per row in the same order.
            return Regex.Matches(page.Html, "<input[^>]*rptTempChallan_ctl\\d+_chkSelect[^>]*>").Cast<Match>()
                .Select((tick, i) => tick.Value.Contains("checked=\"checked\"") ? rows[i] : null).Where(row => row != null).ToList();
        }

        private static string WithoutId(string row)
        {
            // Drops the leading id cell; a row with no '|' gives IndexOf -1, so the whole row
            // comes back.
            return row.Substring(row.IndexOf('|') + 1);
        }
    }
}
