/*
 * Drives the challan page through SitePage against a database seeded by TestDb, then checks the
 * files the page links for download, the challan flags, the oltas_log rows, the RTFileNo setting
 * and the History copies. Each test starts from a reset database, opens the page for one bank flag
 * (or none), posts Show, then posts the generating button with the values from Boxes. Fetch and
 * HasLine read a linked download, joining the entries when it is a zip, and match its lines
 * against patterns. History checks only files written since the test instance was built. EnableTan
 * rewrites the site's Web.config, so the test that turns it on turns it off again in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Xunit;

namespace ChallanPayment.Tests
{
    /// <summary>
    /// The OLTAS upload step: each bank routine of Generate Oltas, and Generate Files.
    /// </summary>
    public class OltasTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this is set two seconds before the test
        /// starts. History compares file times against it, so copies left in the folder by earlier
        /// runs do not count.
        /// </summary>
        private readonly DateTime start = DateTime.Now.AddSeconds(-2);
        /// <summary>
        /// Boxes types these into txtAccountNo and txtIndividuals. They come back in the expected
        /// records as "5001", "C5001" and "I6001", and Acc also opens the TTUM line, padded to 16
        /// characters.
        /// </summary>
        private const string Acc = "5001", Ind = "6001";

        /// <summary>
        /// April's challans: Head Office 24Q (non-company, 1000 + 40 cess), Anna Nagar 26QI
        /// (company, 500 + 50 + 22), Mylapore 26QV (300) and Anna Nagar 27Q (200); numbered 11-14
        /// of 07/05/2024 when paid.
        /// </summary>
        private static void Challans(bool paid)
        {
            // The reset comes first, so every challan seen later was added by this test; the
            // arguments are branch, section, month, company flag, tax, surcharge and cess.
            TestDb.Reset();
            Challan(1, 1, 4, false, 1000, 0, 40, paid ? "11" : null);
            Challan(2, 2, 4, true, 500, 50, 22, paid ? "12" : null);
            Challan(3, 3, 4, false, 300, 0, 0, paid ? "13" : null);
            Challan(2, 4, 4, false, 200, 0, 0, paid ? "14" : null);
        }

        private static void Challan(int branch, int section, int month, bool company, decimal tax, decimal surcharge, decimal cess, string no, bool sent = false)
        {
            // The date is passed only when a challan number is given, so an unpaid challan has
            // neither. Every challan gets the transaction "TXN1", and sent is false unless the
            // caller sets it.
            TestDb.Challan(branch, section, month, company, tax, surcharge, cess, no, no == null ? null : "07/05/2024", "TXN1", sent);
        }

        private static Dictionary<string, string> Boxes()
        {
            return new Dictionary<string, string> { { "txtAccountNo", Acc }, { "txtIndividuals", Ind } };
        }

        /// <summary>The lines of the file a link downloads (of every entry when it is a zip).</summary>
        private static string[] Fetch(SitePage page, string link)
        {
            // A null link means the page does not show the link, and the assert names the missing
            // link.
            string href = page.Link(link);
            Assert.True(href != null, link + " is not shown");
            // Every link must point at the Download page; the file name follows "URL=".
            Assert.StartsWith("..\\Download\\Download.aspx?URL=", href);
            byte[] body = page.Download(href);
            // A body that starts with "PK" has the zip signature. Any other body is split into
            // lines as it is.
            if (body.Length > 1 && body[0] == 'P' && body[1] == 'K')
            {
                MemoryStream all = new MemoryStream();
                using (ZipFile zip = ZipFile.Read(new MemoryStream(body)))
                {
                    // Directories are skipped and entries are taken in name order, so a zip with
                    // several files always yields its lines in the same order.
                    foreach (ZipEntry entry in zip.Entries.Where(e => !e.IsDirectory).OrderBy(e => e.FileName))
                    {
                        // Every entry is written into the same stream, so the lines returned are
                        // all the entries joined end to end.
                        entry.Extract(all);
                    }
                }
                body = all.ToArray();
            }
            return SitePage.Lines(body);
        }

        /// <summary>
        /// Asserts that the link's file has a line matching the expected one, where "#" stands for
        /// a number and {d}, {t} for today's and tomorrow's ddMMyy.
        /// </summary>
        private static void HasLine(SitePage page, string link, string expected)
        {
            string[] lines = Fetch(page, link);
            // The {d} and {t} tokens are replaced before Regex.Escape, which would otherwise
            // escape "{". Escape turns "^" into "\^" and "#" into "\#", and "\#" then becomes
            // "\d+". So "0510001#^0021" matches "0510001" followed by one or more digits, then
            // "^0021". The "^" and "$" anchors make the pattern match a whole line only.
            string pattern = "^" + Regex.Escape(expected.Replace("{d}", DateTime.Now.ToString("ddMMyy")).Replace("{t}", DateTime.Now.AddDays(1).ToString("ddMMyy")))
                .Replace("\\#", "\\d+") + "$";
            // On failure the message lists every fetched line, so the nearest line can be compared
            // with the expected one.
            Assert.True(lines.Any(l => Regex.IsMatch(l, pattern)), link + " lacks " + expected + " in:\n" + string.Join("\n", lines));
        }

        private static string SiteFile(params string[] parts)
        {
            // Paths fall under UserFiles/2024-25 in the site root. If SITE_ROOT is unset, the
            // empty root makes the path relative to the test's working directory.
            return Path.Combine(new[] { Environment.GetEnvironmentVariable("SITE_ROOT") ?? "", "UserFiles", "2024-25" }.Concat(parts).ToArray());
        }

        /// <summary>Asserts that this test made a History copy whose name matches the pattern.</summary>
        private void History(string pattern)
        {
            string folder = SiteFile("History");
            // The pattern is a Directory.GetFiles wildcard, not a regex. A missing History folder
            // fails the check instead of throwing.
            Assert.True(Directory.Exists(folder) && Directory.GetFiles(folder, pattern).Any(f => File.GetLastWriteTime(f) >= start), "No History copy " + pattern);
        }

        /// <summary>Sets EnableTan in the test site's Web.config (the site restarts on it).</summary>
        private static void EnableTan(string value)
        {
            string config = Path.Combine(Environment.GetEnvironmentVariable("SITE_ROOT"), "Web.config");
            // Only a value of one digit is matched. If the key is written any other way, the
            // replace finds nothing and the file is written back unchanged.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"EnableTan\" value=\"\\d\"", "key=\"EnableTan\" value=\"" + value + "\""));
            // The three-second pause comes before the caller's next request to the site.
            System.Threading.Thread.Sleep(3000);
        }

        private static int Count(string sql)
        {
            // Every query here returns a single number in its first cell, such as a COUNT(*) or
            // the RTFileNo setting cast to integer.
            return Convert.ToInt32(TestDb.Scalar(sql));
        }

        /// <summary>
        /// Routines that Show Detail offers for paid challans. Each writes its record lines (and
        /// trailers), records the run and marks the challans sent.
        /// </summary>
        [Theory]
        [InlineData("hdnIsUCO", "hlnkDownloadRT02", "01^00001^0510001^07052024^11^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^TXN1^I6001^",
            "hlinkDownloadText", null, "C7220090320053*32.txt")]
        [InlineData("hdnIsOBC", "hlnkDownloadRT02", "01^00002^0510102^07052024^12^0020^200^0102^Anna Nagar^2025-26^94A^500.00^50.00^22.00^0.00^0.00^572.00^C99960025380008^",
            "hlnkDownloadRT02", "02^036^0743^0020^C99960025380008^{d}^00001^000000000057200^722006", "C7220060360743*35.txt")]
        [InlineData("hdnIsOBC", "hlnDownloadRT", "01^00001^0510001^07052024^11^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^I6001^",
            "hlnDownloadRT", "04^036^0138^0021^0001^3^1540.00^^0.00^0^0^{t}^^", "DedCha_*.zip")]
        [InlineData("hdnIsKB", "hlnkDownloadRT02", "9000101,0001,Head Office,0021,200,92B,2025-26,1000.00,0.00,40.00,0.00,0.00,1040.00,11,07/05/2024",
            "hlnkDownloadRT02", "9010202,0102,Anna Nagar,0020,200,94A,2025-26,500.00,50.00,22.00,0.00,0.00,572.00,12,07/05/2024", "*32.zip")]
        [InlineData("hdnIsTMB", "hlnkDownloadRT02", "9000101|0001|Head Office|0021|200|92B|2025-26|04-2024|1000.00|0.00|40.00|1040.00|104000|11|07052024",
            "hlinkDownloadText", null, "*32.zip")]
        [InlineData("hdnIsBOM", "hlnkDownloadRT02", "2024,0001,Head Office,0021,200,92B,2025-26,1000.00,0.00,40.00,1040.00,0510001,11,070524,1",
            "hlinkDownloadText", null, "*32.txt")]
        [InlineData("hdnIsIB", "hlnkDownloadRT02", "5001^0102^Anna Nagar^26QI^94A^04-2024^12^07/05/2024^0510102^500.00^50.00^22.00^572.00",
            "hlnk26QV", "9020303^0203^Mylapore^1^300.00^0.00^0.00^300.00", null)]
        [InlineData("hdnIsIB", "hlinkDownloadTTUM", "5001^0001^Head Office^24Q^92B^04-2024^11^07/05/2024^0510001^1000.00^0.00^40.00^1040.00",
            "hlinkDownloadTTUM", "5001^0203^Mylapore^26QV^94C^04-2024^13^07/05/2024^0510203^300.00^0.00^0.00^300.00", null)]
        [InlineData(null, "hlnkDownloadRT02", "5001^0001^Head Office^24Q^92B^04-2024^11^07/05/2024^0510001^1000.00^0.00^40.00^1040.00",
            "hlinkDownloadText", "0203^Mylapore^1^300.00^0.00^0.00^300.00", null)]
        [InlineData(null, "hlinkDownloadTTUM", "5001^0102^Anna Nagar^27Q^195^04-2024^14^07/05/2024^0510102^200.00^0.00^0.00^200.00",
            "hlinkDownloadTTUM", "5001^0102^Anna Nagar^26QI^94A^04-2024^12^07/05/2024^0510102^500.00^50.00^22.00^572.00", null)]
        public void GeneratesOltasForPaidChallans(string bank, string link, string record, string link2, string trailer, string history)
        {
            // All four April challans are paid, so each has a number and the date 07/05/2024.
            Challans(true);
            // A remittance file of an earlier day stays out of today's zips.
            foreach (string folder in new[] { "Interest", "NonInteres" })
            {
                // A file named for an earlier day is placed in both zonal folders of branch 1. The
                // assert after the first HasLine checks that "stale" never reaches the downloaded
                // file.
                Directory.CreateDirectory(SiteFile("1", "ZonalFiles", folder));
                File.WriteAllText(SiteFile("1", "ZonalFiles", folder, "InterestRemittedFile_010424.txt"), "stale\r\n");
            }
            SitePage page = SitePage.Open(bank);
            page.Post("btnShow");
            // Show must both display and enable Generate Oltas before it is posted.
            Assert.True(page.Shows("btnGenerateOltas") && page.Enabled("btnGenerateOltas"), "Generate Oltas is offered");
            page.Post("btnGenerateOltas", Boxes());
            // Any alert would mean the run was refused or failed.
            Assert.Empty(page.Alerts());
            HasLine(page, link, record);
            Assert.DoesNotContain("stale", Fetch(page, link));
            // With no trailer, the second link must still be shown, but its file is empty.
            if (trailer != null)
            {
                HasLine(page, link2, trailer);
            }
            else
            {
                Assert.Empty(Fetch(page, link2));
            }
            // Every challan of the test is marked, whichever records the bank's file holds.
            Assert.Equal(4, Count("SELECT COUNT(*) FROM challan WHERE oltas_generated"));
            // Every bank flag writes a log row, but hdnIsIB and the no-flag case leave RTFileNo at
            // 101. For example, a hdnIsUCO run expects one log row and the value 102.
            bool logged = bank != null, moved = bank != null && bank != "hdnIsIB";
            Assert.Equal(logged ? 1 : 0, Count("SELECT COUNT(*) FROM oltas_log WHERE details LIKE 'OLTAS File % is Created by admin on %'"));
            Assert.Equal(moved ? 102 : 101, Count("SELECT CAST(value AS integer) FROM setting WHERE name = 'RTFileNo'"));
            if (history != null)
            {
                History(history);
            }
            // After a run, the button stays shown but disabled.
            Assert.False(page.Enabled("btnGenerateOltas"));
        }

        /// <summary>
        /// Routines reached once Generate TTUM (T) and Create (C) have numbered the month's
        /// challans: SBP needs no TTUM; Corp takes the year's paid challans with no Create; E runs
        /// UBI with EnableTan on.
        /// </summary>
        [Theory]
        [InlineData("hdnIsUBI", "TC", "hlnkDownloadRT02", "01^00002^0510102^#^#^0020^200^0102^Anna Nagar^2025-26^94A^500.00^50.00^22.00^0.00^0.00^572.00^C101^",
            "02^029^0179^0021^I101^{d}^3^1540.00^722008", "C7220080290179*32.txt")]
        [InlineData("hdnIsUBI", "TCE", "hlnDownloadRT", "01^00001^0510001^#^#^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^I101^",
            "04^029^0660^0020^0001^1^572.00^^0.00^0^0^{d}^^", "C7220080290179*42.txt")]
        [InlineData("hdnIsSBP", "C", "hlnkDownloadRT02", "01^00002^0510102^#^#^0020^200^0102^Anna Nagar^2025-26^94A^500.00^50.00^22.00^0.00^0.00^572.00^C5001^",
            "02002002^013^0191^C5001^{d}^00001^572.00^00000^0.00^00000^00000", "C7220080290179*32.txt")]
        [InlineData("hdnIsCB", "TC", "hlnkDownloadRT02", "01^00001^0510001^#^#^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^I6001^",
            null, "*32.zip")]
        [InlineData("hdnIsCBI", "TC", "hlnkDownloadRT02", "01^00001^0510001#^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^I6001^",
            null, "C7220090320053*32.txt")]
        [InlineData("hdnIsAB", "TC", "hlnkDownloadRT02", "01^00002^0510102^#^#^0020^200^0102^Anna Nagar^2025-26^94A^500.00^50.00^22.00^0.00^0.00^572.00^C5001^2024^1",
            null, "C7220080290179*32.txt")]
        [InlineData("hdnIsUB", "TC", "hlnDownloadRT", "01^00001^0510001^#^#^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^I6001^",
            "04^031^0589^0021^0001^3^1540.00^^0.00^0^0^{d}^^", "C7220080290179*32.txt")]
        [InlineData("hdnIsSynd", "TC", "hlnkDownloadRT02", "01^00001^0510001^#^#^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^^",
            "02^033^1906^0020^^{d}^^^^1^572.00^722008", "C7220080331906*32.txt")]
        [InlineData("hdnIsJK", "TC", "hlnkDownloadRT02", "01^04-2024^0021^I6001^0510001^#-#-#^#^0001^92B^1000.00^0.00^40.00^1040.00", null, "DedCha_*.zip")]
        [InlineData("hdnIsJK", "TC", "hlnDownloadRT", "01^00001^0510001^#^#^0021^200^0001^Head Office^2025-26^92B^04-2024^1000.00^0.00^40.00^0.00^0.00^1040.00^I6001^",
            "04^632^0298^0020^0001^1^572.00^^0.00^0^0^{d}^^", "DedCha_*.zip")]
        [InlineData("hdnIsCorp", "T", "hlnkDownloadRT02", "9020303,0203,Mylapore,0021,200,94C,2025-26,900.00,0.00,0.00,0.00,0.00,900.00,21,07/05/2024", null, "*32.zip")]
        public void GeneratesOltasAfterTheChallansAreNumbered(string bank, string steps, string link, string record, string trailer, string history)
        {
            // The challans are left unpaid; here the TTUM and Create steps number them.
            Challans(false);
            if (bank == "hdnIsCorp")
            {
                // Corp also gets a paid May challan numbered 21. Its record is the expected one,
                // while the April count below stays at zero.
                Challan(3, 3, 5, false, 900, 0, 0, "21");
            }
            if (steps.Contains("E"))
            {
                // The setting is turned on before the page is opened, and the finally block turns
                // it off even when an assert fails.
                EnableTan("1");
            }
            try
            {
                SitePage page = SitePage.Open(bank);
                page.Post("btnShow");
                if (steps.Contains("T"))
                {
                    // Generate TTUM takes only a 12-digit account number.
                    page.Post("btnGenerateTTUM", new Dictionary<string, string> { { "txtAccountNo", "123456789012" } });
                }
                if (steps.Contains("C"))
                {
                    // Create uses its own transaction number and date, and the records carry "#"
                    // where the numbers it assigns appear.
                    page.Post("btnCreate", new Dictionary<string, string> { { "txtTransactionNo", "TXN9" }, { "txtTransactionDate", "07/05/2024" } });
                }
                Assert.True(page.Shows("btnGenerateOltas") && page.Enabled("btnGenerateOltas"), "Generate Oltas is offered");
                page.Post("btnGenerateOltas", Boxes());
                Assert.Empty(page.Alerts());
                HasLine(page, link, record);
                if (trailer != null)
                {
                    // The trailer is looked for in the same file as the record.
                    HasLine(page, link, trailer);
                }
                // None of these routines writes the text link's file.
                Assert.Empty(Fetch(page, "hlinkDownloadText"));
                Assert.Equal(bank == "hdnIsCorp" ? 0 : 4, Count("SELECT COUNT(*) FROM challan WHERE month = 4 AND oltas_generated"));
                Assert.Equal(1, Count("SELECT COUNT(*) FROM oltas_log WHERE details LIKE 'OLTAS File % is Created by admin on %'"));
                Assert.Equal(102, Count("SELECT CAST(value AS integer) FROM setting WHERE name = 'RTFileNo'"));
                History(history);
                if (steps.Contains("E"))
                {
                    // With EnableTan on, the RT04 file ends in 40.029 and the RT02 file in 42.txt,
                    // both named with today's ddMMyy in branch 1's Oltas folder.
                    Assert.True(File.Exists(SiteFile("1", "Oltas", DateTime.Now.ToString("ddMMyy") + "40.029")), "EnableTan names the RT04 file 40.029");
                    Assert.True(File.Exists(SiteFile("1", "Oltas", "C7220080290179" + DateTime.Now.ToString("ddMMyy") + "42.txt")), "and the RT02 file 42.txt");
                }
            }
            finally
            {
                if (steps.Contains("E"))
                {
                    EnableTan("0");
                }
            }
        }

        /// <summary>
        /// Generate Files (UBI, every challan of the month numbered): the RT01+RT02 and RT01+RT04
        /// files hold the month's unsent challans under this run's scroll (C101 / I101), then the
        /// TTUM credit line, the DedCha zip and the History copies; the scroll is recorded on the
        /// challans and moves on; a second run the same day is refused.
        /// </summary>
        [Fact]
        public void GeneratesFilesOncePerDay()
        {
            TestDb.Reset();
            Challan(1, 1, 4, false, 1000, 0, 40, "11");
            Challan(2, 2, 4, true, 500, 50, 22, "12");
            // This challan is already sent, so the run must leave it out.
            Challan(3, 3, 4, false, 300, 0, 0, "13", sent: true);
            // This challan belongs to May, so the April run leaves it out as well.
            Challan(2, 4, 5, false, 200, 0, 0, "14");
            SitePage page = SitePage.Open("hdnIsUBI");
            page.Post("btnShow");
            // For UBI with every challan numbered, Show offers Generate Files instead of Generate
            // Oltas.
            Assert.True(page.Shows("btnGenerateFiles") && !page.Shows("btnGenerateOltas"));
            page.Post("btnGenerateFiles", Boxes());
            Assert.Empty(page.Alerts());
            string d = DateTime.Now.ToString("ddMMyy");
            string c1 = "01^00001^0510001^07052024^11^0021^200^0001^Head Office^2025-26^92B^1000.00^0.00^40.00^0.00^0.00^1040.00^I101^";
            string c2 = "01^00002^0510102^07052024^12^0020^200^0102^Anna Nagar^2025-26^94A^500.00^50.00^22.00^0.00^0.00^572.00^C101^";
            // The records come first, then one trailer per group: 0020 for the company challan
            // (572.00) before 0021 for the other (1040.00), each with one challan.
            Assert.Equal(new[] { c1, c2, "02^029^0179^0020^C101^" + d + "^1^572.00^", "02^029^0179^0021^I101^" + d + "^1^1040.00^" }, Fetch(page, "hlnkDownloadRT02"));
            Assert.Equal(new[] { c1, c2, "04^029^0660^0020^0001^1^572.00^^0.00^0^0^" + d + "^^", "04^029^0660^0021^0001^1^1040.00^^0.00^0^0^" + d + "^^" },
                Fetch(page, "hlnDownloadRT"));
            // The credit carries the total of the challans sent: 1040.00 + 572.00.
            Assert.Equal(Acc.PadRight(16) + "C" + DateTime.Now.ToString("ddMMyyyy") + "Park Road".PadRight(50) + "000000000000161200", Fetch(page, "hlinkDownloadTTUM").Single());
            Assert.Empty(Fetch(page, "hlinkDownloadText"));
            History("C7220080290179*03.txt");
            History("DedCha_*.zip");
            History("TTUM_" + d + ".VAL");
            History(d + "30.029");
            // Only the two challans sent carry scroll 101, which matches the C101 and I101 in
            // their records.
            Assert.Equal(2, Count("SELECT COUNT(*) FROM challan WHERE rt_file_no = 101 AND oltas_generated"));
            Assert.Equal(102, Count("SELECT CAST(value AS integer) FROM setting WHERE name = 'RTFileNo'"));
            // The log row names both the TTUM file and the OLTAS file of the run.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM oltas_log WHERE ttum_file = 'TTUM_" + d + ".VAL' AND oltas_file = '" + d + "30.029'"));

            page.Post("btnGenerateFiles", Boxes());
            // The alert is matched by its opening text only.
            Assert.Contains(page.Alerts(), a => a.StartsWith("Files has been Generated already for the day."));
            // A refused run adds no log row.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM oltas_log"));
        }

        /// <summary>
        /// A paid challan goes into one OLTAS run only: a second run finds none, and a challan paid
        /// later is sent alone, as the first record of its file.
        /// </summary>
        [Fact]
        public void SendsEachPaidChallanOnce()
        {
            Challans(true);
            SitePage page = SitePage.Open("hdnIsUCO");
            page.Post("btnShow");
            page.Post("btnGenerateOltas", Boxes());
            // The first run sends all four paid challans, one record line each.
            Assert.Equal(4, Fetch(page, "hlnkDownloadRT02").Length);
            page.Post("btnShow");
            page.Post("btnGenerateOltas", Boxes());
            // With every challan marked, the second run's file has no lines.
            Assert.Empty(Fetch(page, "hlnkDownloadRT02"));
            // The new challan is a company challan for branch 1, numbered 15.
            Challan(1, 2, 4, true, 70, 0, 0, "15");
            page.Post("btnShow");
            page.Post("btnGenerateOltas", Boxes());
            // The file holds only this record, in first place, with the company tag C5001 instead
            // of I6001.
            Assert.Equal(new[] { "01^00001^0510001^07052024^15^0020^200^0001^Head Office^2025-26^94A^70.00^0.00^0.00^0.00^0.00^70.00^TXN1^C5001^" },
                Fetch(page, "hlnkDownloadRT02"));
        }

        /// <summary>A run that finds no challan to send leaves none of its files open.</summary>
        [Theory]
        [InlineData("hdnIsSBP", "btnGenerateOltas")]
        [InlineData("hdnIsJK", "btnGenerateOltas")]
        [InlineData("hdnIsUBI", "btnGenerateOltas")]
        [InlineData("hdnIsUBI", "btnGenerateFiles")]
        public void RunsWithNothingToSendReleaseTheirFiles(string bank, string button)
        {
            Challans(true);
            // Every challan is marked as already sent, so each run finds nothing.
            TestDb.Execute("UPDATE challan SET oltas_generated = true");
            SitePage page = SitePage.Open(bank);
            page.Post("btnShow");
            page.Post(button, Boxes());
            // An empty list means the run released every file it opened.
            Assert.Empty(SitePage.OpenFiles());
        }
    }
}
