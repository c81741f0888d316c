/*
 * Tests the site breakdown, both as a whole run through B0201 and one step class at a time with a
 * B0213 converter. Most tests make a fresh database, copy the sample site into ../site/shop and
 * change one of its files where needed. They then check the rows written for site 7 and the files
 * copied under the site's local folder. All tests share the same site id and folder name, and the
 * assembly turns off parallel runs, so each test can delete and recopy the site without clashing.
 */
extern alias app;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using app::SHARP.Advance.Win.SiteCreated;
using app::SHARP.Advance.Win.Common;
using Xunit;

namespace SHARP.Advance.Win.Tests
{
    public class BreakdownTests
    {
        /// <summary>
        /// This matches the literal 7 in the raw SQL strings and seed rows below; changing it means
        /// changing those literals too.
        /// </summary>
        private const int SiteId = 7;

        /// <summary>Starts a breakdown as the main window does and returns the first result message.</summary>
        internal static string RunBreakdown(string folder)
        {
            using (Form form = new Form())
            {
                // Reading Handle forces the form's window handle to exist before the form is
                // handed to the breakdown as its control.
                IntPtr handle = form.Handle;
                // Only the first message passed to the result callback is kept and returned; later
                // ones are ignored.
                string message = null;
                B0201 resolution = new B0201(TestEnvironment.SysPath, SiteId, "create", folder);
                resolution.control = form;
                resolution.progressValue = delegate(int value) { };
                resolution.resultMessag = delegate(string text) { if (message == null) message = text; };
                resolution.ReadTaskList();
                resolution.Start();
                // WaitFor pumps this thread's messages while it polls, so work posted to the form
                // can run. If 120 seconds pass with no message, message is still null and null is
                // returned.
                TestEnvironment.WaitFor(() => message != null, 120);
                return message;
            }
        }

        [Fact]
        public void WholeBreakdownFillsTheDatabaseAndCopiesImgAndDoc()
        {
            TestEnvironment.FreshDatabase();
            string site = TestEnvironment.CopySite("shop");
            // Seeds site 7 with an old title, a backup row and a server row. The run must replace
            // the title, clear the backup and fill the server's mail address.
            TestEnvironment.Execute("INSERT INTO DT_SITE (SITE_ID, TITLE) VALUES (7, 'old'); INSERT INTO DT_ITEM_BACKUP (SITE_ID) VALUES (7);"
                + "INSERT INTO DT_SERVER (SITE_ID, SSL_USE) VALUES (7, 0)");

            Assert.Equal(B0201.RESOLUTION_RESULT_MESSAG_SUCCESS, RunBreakdown("shop"));

            // Old rows are gone; masters and importers wrote theirs.
            Assert.Equal(0L, TestEnvironment.Count("DT_ITEM_BACKUP", SiteId));
            Assert.Equal("Shop", TestEnvironment.Scalar("SELECT TITLE FROM DT_SITE WHERE SITE_ID = 7"));
            // With the sample files, each of these tables gets exactly two rows for the site, and
            // each table in the next list exactly one. The table name is the assertion message, so
            // a failure names its table.
            foreach (string table in new[] { "DT_PARTS", "DT_ITEM_CATEGORY", "DT_ITEM_GROUP", "DT_ITEM_REVIEW", "DT_CARRIAGE_TYPE",
                "DT_CART_ORDER", "DT_USER", "DT_PARTS_INQUIRY", "DT_CART_SETTLE_PROCEDURE", "DT_MODULE", "DT_PAGE" })
            {
                Assert.True(2L == TestEnvironment.Count(table, SiteId), table);
            }
            foreach (string table in new[] { "DT_MODULE_FREE", "DT_CART_SETTLE_AGENT", "DT_LAYOUT", "DT_STYLE_SHEET" })
            {
                Assert.True(1L == TestEnvironment.Count(table, SiteId), table);
            }
            // Trim allows for whitespace around the stored part text.
            Assert.Equal("<p>header</p>", ((string)TestEnvironment.Scalar("SELECT PART_DOC FROM DT_PARTS WHERE SITE_ID = 7 AND PARTS_ID = 1")).Trim());
            Assert.Equal("shop@example.com", TestEnvironment.Scalar("SELECT MAIL_ADDRESS FROM DT_SERVER WHERE SITE_ID = 7"));
            // Besides the database rows, the run must create local/emulateIE7 and copy the site's
            // img and doc files into local.
            Assert.True(File.Exists(Path.Combine(site, "local", "emulateIE7")));

            Assert.True(File.Exists(Path.Combine(site, "local", "img", "logo.gif")));
            Assert.True(File.Exists(Path.Combine(site, "local", "doc", "guide.txt")));
        }
    

        [Fact]
        public void FailedPerlTaskShowsFailureAndRunsNoLaterStep()
        {
            TestEnvironment.FreshDatabase();
            string site = TestEnvironment.CopySite("shop");
            // Removing tmp/www makes the Perl step fail, and the run must end with the failure
            // message.
            Directory.Delete(Path.Combine(site, "tmp", "www"), true);

            Assert.Equal(B0201.RESOLUTION_RESULT_MESSAG_FAILURE, RunBreakdown("shop"));

            // The pause gives any later step time to run if it were going to. The empty DT_SITE
            // and the missing local/img folder then show that none did.
            Thread.Sleep(1000);
            Assert.Equal(0L, TestEnvironment.Count("DT_SITE", SiteId));
            Assert.False(Directory.Exists(Path.Combine(site, "local", "img")));
        }

        [Theory]
        [InlineData("tmp/www/cgi-bin/search/item_category.cgi", "DT_ITEM_CATEGORY", "DT_PARTS")]
        [InlineData("tmp/dt_page.dat", "DT_PAGE", "DT_LAYOUT")]
        public void LineWithWrongFieldCountFailsTheRunAndWritesNothingFromItsFile(string file, string table, string earlierTable)
        {
            TestEnvironment.FreshDatabase();
            string site = TestEnvironment.CopySite("shop");
            // Appends a line of three tab-separated fields, a count the target file does not
            // accept. The run must fail and write no rows from that file. The earlier table,
            // filled by an earlier step, having rows shows the run reached this file before
            // failing.
            File.AppendAllText(Path.Combine(site, file), "9\tone field too many\textra\r\n");

            Assert.Equal(B0201.RESOLUTION_RESULT_MESSAG_FAILURE, RunBreakdown("shop"));
            Assert.Equal(0L, TestEnvironment.Count(table, SiteId));
            // A step before the broken file wrote its rows, so the run got as far as that file.
            Assert.NotEqual(0L, TestEnvironment.Count(earlierTable, SiteId));
        }

        private static B0213 TextConverter()
        {
            // The current directory is set to the SYS path before the converter is built and
            // before ReadTextCinvert is called.
            Directory.SetCurrentDirectory(TestEnvironment.SysPath);
            B0213 converter = new B0213(TestEnvironment.SysPath);
            converter.ReadTextCinvert();
            return converter;
        }

        [Fact]
        public void PaymentAndOrderFormMastersRejectInvalidValues()
        {
            TestEnvironment.FreshDatabase();
            string site = TestEnvironment.CopySite("shop");
            string search = Path.Combine(site, "tmp", "www", "cgi-bin", "search");
            // Each file gets one line holding a value its step refuses. Both steps must throw
            // AdvanceException and leave their tables empty for the site.
            File.WriteAllText(Path.Combine(search, "item_payment.cgi"), "3\tCard\t1\t3\t0\t\t1\t-1\t\t\t\t\t\t\t\t\t\t\t\t\t\r\n");
            File.WriteAllText(Path.Combine(search, "item_order_form.cgi"), "3\tMemo\t0\t1\t0\t0\t3\t1\tFree text\tT\t\r\n");
            B0213 converter = TextConverter();

            Assert.Throws<AdvanceException>(() => new B0211(TestEnvironment.SysPath, SiteId, "create", "shop", "/cgi-bin", converter).Run());
            Assert.Throws<AdvanceException>(() => new B0208(TestEnvironment.SysPath, SiteId, "create", "shop", "/cgi-bin", converter).Run());
            Assert.Equal(0L, TestEnvironment.Count("DT_CART_SETTLE_PROCEDURE", SiteId));
            Assert.Equal(0L, TestEnvironment.Count("DT_CART_ORDER", SiteId));
        }

        [Fact]
        public void PartsStockOfUtf8SiteIsReadAsUtf8()
        {
            TestEnvironment.FreshDatabase();
            string site = TestEnvironment.CopySite("shop");
            // An empty tmp/UTF-8.dat marks the site as UTF-8 here. The stock file is written as
            // UTF-8 without a BOM, so reading it with another encoding would garble the Japanese
            // text.
            File.WriteAllText(Path.Combine(site, "tmp", "UTF-8.dat"), "");
            File.WriteAllText(Path.Combine(site, "tmp", "www", "parts_stock", "parts_stock_1.stk"), "<p>お知らせ</p>", new UTF8Encoding(false));

            new B0203(TestEnvironment.SysPath, SiteId, "create", "shop", "/cgi-bin", TextConverter()).Run();

            Assert.Equal("<p>お知らせ</p>", ((string)TestEnvironment.Scalar("SELECT PART_DOC FROM DT_PARTS WHERE SITE_ID = 7 AND PARTS_ID = 1")).Trim());
        }

        [Fact]
        public void PartsInquiryWithABlankStockDisplayIsStoredAsNull()
        {
            TestEnvironment.FreshDatabase();
            string site = TestEnvironment.CopySite("shop");
            // The line has several blank fields. The row stored for MAIN_ARTICLE_DISP 1 must have
            // NULL in PARTS_STOCK_DISP, not an empty string.
            File.WriteAllText(Path.Combine(site, "tmp", "www", "cgi-bin", "ask", "ask_parts.cgi"), "1\t1\t\t1\tName\t\tT\t\t\t\t1\t1\r\n");

            new B0210(TestEnvironment.SysPath, SiteId, "create", "shop", "/cgi-bin", TextConverter()).Run();

            Assert.Equal(DBNull.Value, TestEnvironment.Scalar("SELECT PARTS_STOCK_DISP FROM DT_PARTS_INQUIRY WHERE SITE_ID = 7 AND MAIN_ARTICLE_DISP = 1"));
        }

        [Fact]
        public void ItemIdCheckFindsTheItemsOfTheSitesItemFile()
        {
            string site = TestEnvironment.CopySite("shop");
            // Builds one item line of 77 tab-separated fields: the id A001 first, "0" at positions
            // 38, 40, 42 and 73, and every other field empty.
            string[] fields = new string[77];
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = i == 0 ? "A001" : i == 38 || i == 40 || i == 42 || i == 73 ? "0" : "";
            }
            File.WriteAllText(Path.Combine(site, "tmp", "dt_item.dat"), string.Join("\t", fields) + "\r\n");
            B0213 converter = TextConverter();

            // Loads the item ids from the site's tmp/dt_item.dat. After this only A001 is found,
            // and B002 is not.
            converter.InitResolutionItemIdCheck(SiteId, "shop", "/cgi-bin", converter);

            Assert.True(converter.ResolutionItemIdCheck("A001"));
            Assert.False(converter.ResolutionItemIdCheck("B002"));
        }

        [Fact]
        public void FailedModuleInsertIsRolledBackSoARetryWritesTheModules()
        {
            TestEnvironment.FreshDatabase();
            TestEnvironment.CopySite("shop");
            // The database refuses the second module's row, after the first one was written in the same batch.
            TestEnvironment.Execute("CREATE TRIGGER refuse BEFORE INSERT ON DT_MODULE WHEN NEW.MODULE_ID = 2 BEGIN SELECT RAISE(ABORT, 'refused'); END");
            Assert.Throws<SystemException>(() => new B0212(TestEnvironment.SysPath, SiteId, "create", "shop", "/cgi-bin", TextConverter()).Run());

            TestEnvironment.Execute("DROP TRIGGER refuse");
            new B0212(TestEnvironment.SysPath, SiteId, "create", "shop", "/cgi-bin", TextConverter()).Run();

            Assert.Equal(2L, TestEnvironment.Count("DT_MODULE", SiteId));
        }

        [Theory]
        [InlineData("$_CONFIG_site_version = '1.60.9';", true)]
        [InlineData("$_CONFIG_site_version = '1.60.10';", false)]
        [InlineData("$_CONFIG_site_name = 'shop';", false)]
        public void SiteVersionCheckAcceptsListedVersionsUpToTheToolsOwn(string line, bool accepted)
        {
            TestEnvironment.FreshDatabase();
            // Each case writes a two-line Perl config to a temporary file and checks whether its
            // line is accepted. A file with no version line is refused.
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "#!/usr/bin/perl\n" + line + "\n");

            Assert.Equal(accepted, B0201.SiteVersionCheck(config));
        }

        [Fact]
        public void TextConvertTurnsEscapesIntoLineBreaksAndTabs()
        {
            // The verbatim string holds the two-character escapes \n and \t, which must become
            // Environment.NewLine and a real tab.
            Assert.Equal("a" + Environment.NewLine + "b\tc", TextConverter().TextConvert(@"a\nb\tc"));
        }

        [Fact]
        public void ConvBooleanIsFalseOnlyForZeroAndThrowsOnText()
        {
            B0213 converter = TextConverter();
            // Only "0" gives false and "1" gives true. Text that is not a number throws
            // FormatException rather than falling back to a default.
            Assert.False(converter.ConvBoolean("0"));
            Assert.True(converter.ConvBoolean("1"));
            Assert.Throws<FormatException>(() => converter.ConvBoolean("yes"));
        }
    }
}
