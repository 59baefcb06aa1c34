/*
 * Integration tests for the bank transfer step, driven through SitePage and checked in the
 * database through TestDb. Challans resets the data and writes April's unnumbered challans, plus
 * decoys from May or already numbered. ShowDetail opens April under a bank flag and posts Show
 * Detail. Generate asserts that Generate TTUM is enabled, posts it with a credit account and
 * checks the download link's text. Each test then reads the downloaded file as lines or as a
 * workbook, or queries the challan table to see which challans were flagged or numbered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace ChallanPayment.Tests
{
    /// <summary>
    /// The bank transfer step: TTUM / GEFU files, clearing them, and numbering the challans.
    /// </summary>
    public class TtumTests
    {
        /// <summary>
        /// Taken once, when the class is first used. Several layouts write today's date in this
        /// ddMMyyyy form.
        /// </summary>
        private static readonly string Today = DateTime.Now.ToString("ddMMyyyy");

        /// <summary>
        /// April's unnumbered challans: Anna Nagar 24Q (1040.00 + 570.50) and Mylapore 26QI
        /// (300.00); besides them challan 500 of May and, when asked, a numbered April challan and
        /// an unnumbered May one, which no April TTUM may carry.
        /// </summary>
        private static void Challans(bool others = true)
        {
            // Resetting first restarts ids, so the three April challans are ids 1 to 3.
            TestDb.Reset();
            // This challan totals 1000 + 0 + 40 = 1040.00, and the next one 500 + 50 + 20.50 =
            // 570.50. Together they make the 1610.50 that Anna Nagar's 24Q line debits.
            TestDb.Challan(2, 1, 4, false, 1000, 0, 40);
            TestDb.Challan(2, 1, 4, true, 500, 50, 20.50m);
            TestDb.Challan(3, 2, 4, false, 300);
            TestDb.Challan(1, 1, 5, false, 900, number: "500", date: "10/05/2024");
            if (others)
            {
                TestDb.Challan(1, 4, 5, false, 700);
                TestDb.Challan(1, 4, 4, false, 800, number: "400", date: "10/04/2024");
            }
        }

        /// <summary>Opens April in the bank flow of the given hidden fields and clicks Show Detail.</summary>
        private static SitePage ShowDetail(params string[] bankFields)
        {
            SitePage page = SitePage.Open(bankFields[0]);
            // The first field picks the flow the page opens in. Every further field is posted as
            // "1" with Show Detail, so ("hdnIsUBI", "hdnIsKGSGB") opens under hdnIsUBI and posts
            // hdnIsKGSGB=1.
            page.Post("btnShow", bankFields.Skip(1).ToDictionary(f => f, f => "1"));
            return page;
        }

        private static SitePage Generate(SitePage page, string linkText)
        {
            Assert.True(page.Enabled("btnGenerateTTUM"), "Generate TTUM is offered");
            // The typed account reappears as the credit line of the generated file.
            page.Post("btnGenerateTTUM", new Dictionary<string, string> { { "txtAccountNo", "123456789012" } });
            Assert.Empty(page.Alerts());
            Assert.Equal(linkText, page.Text("hlinkDownloadTTUM"));
            return page;
        }

        [Fact]
        public void GeneratesTheTransferFileOfEachLayout()
        {
            // Default layout (UB): account 16, D/C, date, branch code + MMYY (30), form type (20),
            // amount in paise (18); then one credit of the total to the typed account.
            Challans();
            SitePage page = Generate(ShowDetail("hdnIsUB"), "Download TTUM File");
            string[] lines = SitePage.Lines(page.Download(page.Link("hlinkDownloadTTUM")));
            // Amounts are in paise: 1610.50 becomes 161050 and 300.00 becomes 30000. The credit
            // line carries their sum, 1910.50, as 191050.
            Assert.Equal(new[]
            {
                "9010201         D" + Today + "01020424".PadRight(30) + "24Q".PadRight(20) + "000000000000161050",
                "9020302         D" + Today + "02030424".PadRight(30) + "26QI".PadRight(20) + "000000000000030000",
                "123456789012    C" + Today + "TDS Pooling".PadRight(30) + "".PadRight(20) + "000000000000191050"
            }, lines);
            // Only the April unnumbered challans are flagged. Challan 500, the unnumbered May
            // challan and numbered 400 stay unflagged.
            Assert.Equal("1,2,3", TestDb.Scalar("SELECT string_agg(id::text, ',' ORDER BY id) FROM challan WHERE ttum_generated"));

            // CB: FUNDTRANSFER_ddMMyy.xls from the template, one row a branch and form type.
            Challans();
            // Each layout starts again from Challans, which clears the flags the previous
            // generation set.
            page = Generate(ShowDetail("hdnIsCB"), "Download TTUM File");
            using (var stream = new MemoryStream(page.Download(page.Link("hlinkDownloadTTUM"))))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheet("TTUM");
                // Joins a row's cell texts with | so a whole row can be compared in one assertion.
                Func<int, string> row = r => string.Join("|", sheet.GetRow(r).Cells.Select(c => c.StringCellValue));
                Assert.Equal("FromDP|FromGL|Amount|TODP|TOGL|TxnDescription", row(0));
                Assert.Equal("102|9010201|1610.50|7101|280100|TDS Pooling", row(1));
                Assert.Equal("203|9020302|300.00|7101|280100|TDS Pooling", row(2));
                // No credit row follows the two debit rows in this layout.
                Assert.Null(sheet.GetRow(3));
            }

            // KB (.DAT): account 16, INR, sol id 8, D/C, amount 17, particulars 30.
            Challans();
            page = Generate(ShowDetail("hdnIsKB"), "Download TTUM File");
            lines = SitePage.Lines(page.Download(page.Link("hlinkDownloadTTUM")));
            Assert.Equal(3, lines.Length);
            Assert.Equal("9010201         INR0102    D          1610.50eTDS".PadRight(75), lines[0]);
            Assert.Equal("9020302         INR0203    D           300.00eTDS".PadRight(75), lines[1]);
            // The credit line starts with the typed account, so only the part after the
            // 16-character account field is compared.
            Assert.EndsWith("INR001     C          1910.50eTDS".PadRight(59), lines[2]);

            // CBI: account 17 zero-padded, code 54/01, amount in paise 16, date, branch, particulars.
            Challans();
            page = Generate(ShowDetail("hdnIsCBI"), "Download TTUM File");
            lines = SitePage.Lines(page.Download(page.Link("hlinkDownloadTTUM")));
            // The account is zero-padded to 17 digits, followed by 54 and then 161050 paise padded
            // to 16 digits.
            Assert.Equal("00000000009010201540000000000161050" + Today + "0102    " + "eTDS Dr".PadRight(30), lines[0]);
            Assert.Equal("00000123456789012010000000000191050" + Today + "        " + "eTDS Cr".PadRight(30), lines[2]);

            // TMB (.DAT): whole rupees, narration "Tds remittance for APR -24".
            Challans();
            page = Generate(ShowDetail("hdnIsTMB"), "Download TTUM File");
            lines = SitePage.Lines(page.Download(page.Link("hlinkDownloadTTUM")));
            // Whole rupees: 300.00 is written as 300, zero-padded to 15 digits.
            Assert.Equal("9020302         D000000000000300" + Today + "Tds remittance for APR -24".PadRight(30) + "0203", lines[1]);
            Assert.StartsWith("123456789012    C", lines[2]);

            // KGSGB (UBI with EnableTan): the credit's narration is its Date text.
            Challans();
            page = Generate(ShowDetail("hdnIsUBI", "hdnIsKGSGB"), "Download TTUM File");
            lines = SitePage.Lines(page.Download(page.Link("hlinkDownloadTTUM")));
            // Here amounts are rupees with two decimals, right-aligned in 17 characters.
            Assert.Equal("9010201         D" + "1610.50".PadLeft(17) + "01020424 24Q".PadRight(30) + "APR24", lines[0]);
            Assert.Equal("123456789012    C" + "1910.50".PadLeft(17) + "TDS PARKING ACCOUNT HO".PadRight(30) + "APR24", lines[2]);
        }

        [Fact]
        public void ClearsTheGefuAndRefusesASecondGenerationTheSameDay()
        {
            Challans();
            // This flow labels the link Download GEFU File but serves the file through the same
            // link control.
            SitePage page = Generate(ShowDetail("hdnIsSynd"), "Download GEFU File");
            string[] lines = SitePage.Lines(page.Download(page.Link("hlinkDownloadTTUM")));
            // The header line is 1 followed by today's date as yyyyMMdd.
            Assert.Equal("1" + DateTime.Now.ToString("yyyyMMdd"), lines[0]);
            Assert.StartsWith("2039010201         00102", lines[1]);
            // The closing line carries 191050, the 1910.50 total in paise, in two fields.
            Assert.Equal("3000000002000000000191050000000002000000000191050", lines[5]);

            // While flagged challans exist, Show Detail is refused until they are cleared.
            page = ShowDetail("hdnIsSynd");
            Assert.Contains("Please Clear the TTUM Generated.TTUM generated records found", page.Alerts());
            Assert.True(page.Enabled("btnClearOltas"));
            page.Post("btnClearOltas");
            Assert.Contains("GEFU Data cleared Successfully", page.Alerts());
            // Clearing removes every ttum_generated flag.
            Assert.Equal(0L, TestDb.Scalar("SELECT count(*) FROM challan WHERE ttum_generated"));

            page.Post("btnShow");
            Assert.Empty(page.Alerts());
            // Even after clearing, a second generation on the same day is refused and flags
            // nothing.
            page.Post("btnGenerateTTUM");
            Assert.Contains(page.Alerts(), a => a.StartsWith("TTUM has been Generated already for the day."));
            Assert.Equal(0L, TestDb.Scalar("SELECT count(*) FROM challan WHERE ttum_generated"));
        }

        [Fact]
        public void NumbersTheChallansFromTheNextFreeNumberInGridOrder()
        {
            // Without the decoys only challan 500 carries a number, so the next free number is
            // 501.
            Challans(false);
            SitePage page = Generate(ShowDetail("hdnIsUB"), "Download TTUM File");
            Assert.True(page.Enabled("btnCreate"));
            // An empty transaction number is rejected and no challan gets a number. Challan 500 is
            // left out of the count because it was numbered beforehand.
            page.Post("btnCreate", new Dictionary<string, string> { { "txtTransactionNo", "" }, { "txtTransactionDate", "15/04/2024" } });
            Assert.Contains("Please specify the Transaction No and Transaction Date", page.Alerts());
            Assert.Equal(0L, TestDb.Scalar("SELECT count(*) FROM challan WHERE challan_no IS NOT NULL AND challan_no <> '500'"));

            page.Post("btnCreate", new Dictionary<string, string> { { "txtTransactionNo", "TXN77" }, { "txtTransactionDate", "15/04/2024" } });
            Assert.Contains("Updated Successfully.", page.Alerts());
            // Numbers follow grid order: Anna Nagar non-company 501, Anna Nagar company 502,
            // Mylapore 503.
            Assert.Equal(new[] { "501", "502", "503" }, Labels(page, "lblChallanNo"));

            // Showing again reads the numbers and the 15/04/2024 date back from the database.
            page.Post("btnShow");
            Assert.Equal(new[] { "501", "502", "503" }, Labels(page, "lblChallanNo"));
            Assert.Equal(new[] { "15/04/2024", "15/04/2024", "15/04/2024" }, Labels(page, "lblChallanDate"));
            Assert.Equal("2:1:false:501|2:1:true:502|3:2:false:503", TestDb.Scalar(
                @"SELECT string_agg(branch_id || ':' || section_id || ':' || is_company || ':' || challan_no, '|' ORDER BY challan_no)
                  FROM challan WHERE transaction_no = 'TXN77' AND challan_date = '2024-04-15'"));

            // SBP needs no TTUM, but the transaction number and date all the same.
            Challans(false);
            // SBP goes straight to Create, with no Generate TTUM first.
            page = ShowDetail("hdnIsSBP");
            page.Post("btnCreate", new Dictionary<string, string> { { "txtTransactionNo", "" }, { "txtTransactionDate", "" } });
            Assert.Contains("Please specify the Transaction No and Transaction Date", page.Alerts());
            Assert.Equal(0L, TestDb.Scalar("SELECT count(*) FROM challan WHERE challan_no IS NOT NULL AND challan_no <> '500'"));
        }

        private static List<string> Labels(SitePage page, string id)
        {
            // Grid labels render as spans whose id ends in _ plus the given id, optionally
            // followed by _ and a row index. Group 2 is each span's text, in page order.
            return Regex.Matches(page.Html, "<span id=\"[^\"]*_" + id + "(_[0-9]+)?\"[^>]*>([^<]*)</span>").Cast<Match>().Select(m => m.Groups[2].Value).ToList();
        }
    }
}
