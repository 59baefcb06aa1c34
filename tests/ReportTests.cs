/*
 * Tests the page's report buttons against the running site. Each test resets the database through
 * TestDb and seeds deductions, challans and parked amounts for a month. It then opens the page
 * through SitePage as a given bank and posts a report button. The assertions read the alert, link
 * or downloaded file that the postback produced, so each expected figure can be traced back to the
 * seeded rows. Pipe-delimited text reports are split into trimmed cells by Cells, while HTML
 * reports are matched as raw table markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ChallanPayment.Tests
{
    /// <summary>
    /// The page's reports: exception report, mismatch report, required amount, balance parked
    /// amount and the challan deduction report.
    /// </summary>
    public class ReportTests
    {
        [Fact]
        public void ExceptionReportListsBranchesWhoseParkedAmountDiffers()
        {
            TestDb.Reset();
            // Head Office's 24Q deduction of 1000 plus 40 makes 1040, the same as its parked
            // amount below, so Head Office must not appear in the report.
            TestDb.Deduction(1, 1, 4, false, 1000, 0, 40);
            TestDb.Deduction(2, 2, 4, true, 500);
            Parked(1, "24Q", 4, 1040);
            // Anna Nagar parked 450 against a 500 deduction, giving -50.00; Mylapore has no
            // deduction, so its 200 parked is shown against 0.00.
            Parked(2, "26QI", 4, 450);
            Parked(3, "27Q", 4, 200);

            SitePage page = SitePage.Open();
            page.Post("btnErrorReport");
            // Alerts returns the script text still escaped, so the line break is matched as a
            // backslash followed by n.
            Assert.Contains("Exception Report Generated.\\nClick on View Exception Report to see the Report.", page.Alerts());
            Assert.Equal("View Exception Report", page.Text("hlnkOpenException"));
            string link = page.Link("hlnkOpenException");
            // The link may come back with backslashes, so they become slashes before the path is
            // compared.
            Assert.EndsWith("UserFiles/2024-25/History/ExceptionReport.xls", link.Replace('\\', '/'));
            string report = Encoding.UTF8.GetString(page.Download(link));
            Assert.Contains("<td>0102</td><td>Anna Nagar</td><td>450.00</td><td>500.00</td><td>-50.00</td>", report);
            Assert.Contains("<td>0203</td><td>Mylapore</td><td>200.00</td><td>0.00</td><td>200.00</td>", report);
            Assert.DoesNotContain("Head Office", report);

            // Month 5 has no parked or deducted rows; it is selected through the dropdown's
            // autopostback, and afterwards the report link is not rendered at all.
            page.Post("ddlMonth", new Dictionary<string, string> { { "ddlMonth", "5" } }, eventTarget: true);
            page.Post("btnErrorReport");
            Assert.Contains("No Errors found for the Selected month", page.Alerts());
            Assert.False(page.Shows("hlnkOpenException"));
        }

        [Fact]
        public void MismatchReportShowsTheFormTypesThatDiffer()
        {
            TestDb.Reset();
            TestDb.Deduction(1, 1, 4, false, 1000, 0, 40);
            TestDb.Deduction(1, 2, 4, true, 500);
            // Head Office's 24Q parked 1040 equals the 1000 + 40 deducted, while its 26QI parked
            // 400 is 100 short of the 500 deducted, so only the 26QI row appears, with -100.00.
            Parked(1, "24Q", 4, 1040);
            Parked(1, "26QI", 4, 400);

            SitePage page = SitePage.Open();
            page.Post("btnShowMismatch");
            Assert.Equal("View Error(s)", page.Text("hlnkOpenErrors"));
            string html = Encoding.UTF8.GetString(page.Download(page.Link("hlnkOpenErrors")));
            Assert.Contains("<td>0001</td><td>Head Office</td><td>26QI</td><td align=\"right\">400.00</td><td align=\"right\">500.00</td><td align=\"right\">-100.00</td>", html);
            Assert.DoesNotContain("<td>24Q</td>", html);

            page.Post("ddlMonth", new Dictionary<string, string> { { "ddlMonth", "5" } }, eventTarget: true);
            page.Post("btnShowMismatch");
            Assert.Contains("No records found.", page.Alerts());
            Assert.False(page.Shows("hlnkOpenErrors"));
        }

        [Fact]
        public void MismatchReportFollowsTheBank()
        {
            TestDb.Reset();
            // Anna Nagar has 300 deducted against 250 parked for 26QV, which gives the mismatch
            // report a row.
            TestDb.Deduction(2, 3, 4, false, 300);
            Parked(2, "26QV", 4, 250);

            // CBI: its own stylesheet, which adds the branch's parking account.
            SitePage cbi = SitePage.Open("hdnIsCBI");
            cbi.Post("btnShowMismatch");
            string html = Encoding.UTF8.GetString(cbi.Download(cbi.Link("hlnkOpenErrors")));
            Assert.Contains("<th>Account No</th>", html);
            // The expected row carries the account number between the form type and the parked
            // amount.
            Assert.Contains("<td>0102</td><td>Anna Nagar</td><td>26QV</td><td>9010203</td><td align=\"right\">250.00</td>", html);

            // JK: Bulk Make Payment is enabled once both reports were made.
            SitePage jk = SitePage.Open("hdnIsJK");
            // The state is checked at each step, so neither report alone may enable the button.
            Assert.False(jk.Enabled("bulkMakePayment"));
            jk.Post("btnShowMismatch");
            Assert.False(jk.Enabled("bulkMakePayment"));
            jk.Post("btnErrorReport");
            Assert.True(jk.Enabled("bulkMakePayment"));
        }

        [Fact]
        public void RequiredAmountDownloadsTheMonthsDeductionsPerBranch()
        {
            TestDb.Reset();
            TestDb.Deduction(1, 1, 4, false, 1000, 0, 40);
            TestDb.Deduction(1, 2, 4, true, 500);
            // Anna Nagar's 26QV total of 315.00 is 300 + 10 + 5; the month 5 deduction and the
            // excluded row must not be counted, which the final count of six lines also proves.
            TestDb.Deduction(2, 3, 4, false, 300, 10, 5);
            TestDb.Deduction(2, 4, 5, true, 900);
            int excluded = TestDb.Deduction(3, 4, 4, true, 700);
            // Excluding this row must leave it out even though it belongs to month 4.
            TestDb.Execute("UPDATE deduction SET is_excluded = true WHERE id = @id", "id", excluded);

            SitePage page = SitePage.Open();
            page.Post("btnRequiredAmount");
            // The file name carries the selected month's name.
            Assert.Equal("RequiredAmountApril.txt", page.Response.Content.Headers.ContentDisposition.FileName);
            string[] lines = SitePage.Lines(page.Body);
            Assert.Equal(new[] { "SLNO", "BRANCHCODE", "BRANCHNAME", "24Q", "26QI", "26QV", "27Q" }, Cells(lines[1]));
            // 1040.00 is Head Office's 1000 + 40 24Q deduction, and the 26QI 500 comes from its
            // other deduction.
            Assert.Equal(new[] { "1", "0001", "Head Office", "1040.00", "500.00", "0.00", "0.00" }, Cells(lines[3]));
            Assert.Equal(new[] { "2", "0102", "Anna Nagar", "0.00", "0.00", "315.00", "0.00" }, Cells(lines[4]));
            // A line of 140 dashes closes the report.
            Assert.Equal(new string('-', 140), lines[5]);
            Assert.Equal(6, lines.Length);
        }

        [Fact]
        public void RequiredAmountTakesTheLayoutOfTheBank()
        {
            TestDb.Reset();
            TestDb.Deduction(1, 1, 4, false, 1000);
            TestDb.Deduction(1, 2, 4, true, 500);
            // Two 26QI deductions, one flagged true and one false, add up to 500 + 200 = 700 in
            // the layouts that do not split them.
            TestDb.Deduction(1, 2, 4, false, 200);

            // AB (as BOM, CB, UCO): the zone branch before the branch, four amounts.
            string[] ab = SitePage.Lines(Required("hdnIsAB"));
            Assert.Equal(new[] { "SLNO", "ZONEBRANCHCODE", "ZONEBRANCHNAME", "BRANCHCODE", "BRANCHNAME", "24Q", "26QI", "26QV", "27Q" }, Cells(ab[1]));
            // The zone branch name is expected to be empty.
            Assert.Equal(new[] { "1", "9001", "", "0001", "Head Office", "1000.00", "700.00", "0.00", "0.00" }, Cells(ab[3]));

            // CBI: one row per branch and form type.
            string[] cbi = SitePage.Lines(Required("hdnIsCBI"));
            // This layout has no serial number column, and each branch and form type pair is its
            // own row.
            Assert.Equal(new[] { "BRANCHCODE", "BRANCHNAME", "FORMTYPE", "AMOUNT" }, Cells(cbi[1]));
            Assert.Equal(new[] { "0001", "Head Office", "24Q", "1000.00" }, Cells(cbi[3]));
            Assert.Equal(new[] { "0001", "Head Office", "26QI", "700.00" }, Cells(cbi[4]));

            // TMB: company and non-company amounts of each form type.
            string[] tmb = SitePage.Lines(Required("hdnIsTMB"));
            // Eleven cells: serial number, branch code and name, then two columns for each of the
            // four form types.
            Assert.Equal(11, Cells(tmb[1]).Length);
            Assert.Equal("26QICOMPANY", Cells(tmb[1])[5]);
            // The true-flagged 500 lands under 26QICOMPANY with the false-flagged 200 next to it,
            // while 24Q's 1000 sits in the second of its two columns.
            Assert.Equal(new[] { "1", "0001", "Head Office", "0.00", "1000.00", "500.00", "200.00", "0.00", "0.00", "0.00", "0.00" }, Cells(tmb[3]));
        }

        [Fact]
        public void BalanceParkedAmountDownloadsTheAbLayout()
        {
            TestDb.Reset();
            int linked = TestDb.Deduction(1, 1, 4, false, 1000, 0, 40);
            TestDb.Deduction(1, 2, 4, true, 500);
            // The challan repeats the first deduction's amounts, and linking that deduction to it
            // marks 1040 of Head Office's 24Q as covered.
            int challan = TestDb.Challan(1, 1, 4, false, 1000, 0, 40);
            TestDb.Execute("UPDATE deduction SET challan_id = @c WHERE id = @id", "c", challan, "id", linked);
            Parked(1, "24Q", 4, 1500);
            Parked(1, "26QI", 4, 500);
            // Branch 3 has only a parked 27Q amount of 70 and nothing deducted.
            Parked(3, "27Q", 4, 70);

            SitePage page = SitePage.Open("hdnIsAB");
            // The button is rendered for this bank.
            Assert.True(page.Shows("btnBalanceParkedAmount"));
            page.Post("btnBalanceParkedAmount");
            Assert.Equal("BalanceParkedAmountApril.txt", page.Response.Content.Headers.ContentDisposition.FileName);
            string[] lines = SitePage.Lines(page.Body);
            Assert.Equal(new string('-', 410), lines[0]);
            // Each form type takes four cells: an account, the parked amount, the linked amount
            // and their difference. So 24Q gives 1500 - 1040 = 460, and 26QI gives 500 - 0 = 500
            // because its deduction has no challan.
            Assert.Equal(new[] { "1", "0424", "9001", "0001", "9000101", "1500.00", "1040.00", "460.00", "9000102", "500.00", "0.00", "500.00",
                "9000103", "0.00", "0.00", "0.00", "9000104", "0.00", "0.00", "0.00" }, Cells(lines[5]));
            // The second row is branch 3, whose only balance is its 27Q 70.
            Assert.Equal(new[] { "2", "0424", "9002", "0203", "9020301", "0.00", "0.00", "0.00", "9020302", "0.00", "0.00", "0.00",
                "9020303", "0.00", "0.00", "0.00", "9020304", "70.00", "0.00", "70.00" }, Cells(lines[6]));
            Assert.Equal(8, lines.Length);
        }

        [Fact]
        public void ChallanDeductionReportOpensTheReportViewer()
        {
            TestDb.Reset();
            TestDb.Deduction(1, 1, 4, false, 1000);

            SitePage page = SitePage.Open();
            // Making the payment for the checked type is what renders the report button.
            page.Post("bulkMakePayment", new Dictionary<string, string> { { "chkType1", "on" } });
            Assert.True(page.Shows("btnReport"));
            page.Post("btnReport");
            // The report opens through script, so its URL is taken from the window.open call in
            // the returned markup.
            Match open = Regex.Match(page.Html, "window\\.open\\('([^']*)','Reports'\\)");
            Assert.True(open.Success);
            Assert.StartsWith("../ReportViewer/ReportViewer.aspx?rpt=", open.Groups[1].Value);
            string viewer = Encoding.UTF8.GetString(page.Download(open.Groups[1].Value));
            // The viewer page is expected to echo the rpt parameter back in a table cell.
            Assert.Contains("<th>rpt</th><td id=\"rpt\">ChallanDeductionDetails</td>", viewer);
        }

        private static void Parked(int branch, string formType, int month, decimal amount)
        {
            // Parked amounts are stored against a fixed year, with one value for each column in
            // order.
            TestDb.Execute("INSERT INTO parked_amount VALUES (@b, @f, 2024, @m, @a)", "b", branch, "f", formType, "m", month, "a", amount);
        }

        private static byte[] Required(string bankField)
        {
            // Required amount replies with a file, so Body holds the report text rather than a
            // page.
            SitePage page = SitePage.Open(bankField);
            page.Post("btnRequiredAmount");
            return page.Body;
        }

        /// <summary>The trimmed cells of a "|a|b|" report line.</summary>
        private static string[] Cells(string line)
        {
            // For "| 1 | 0001 |" the split leaves an empty piece at each end, which Skip and Take
            // drop before trimming, leaving 1 and 0001.
            string[] parts = line.Split('|');
            return parts.Skip(1).Take(parts.Length - 2).Select(p => p.Trim()).ToArray();
        }
    }
}
