extern alias app;
using System;
using System.IO;
using System.Windows.Forms;
using app::SHARP.Advance.Win.SiteCreated;
using Xunit;

namespace SHARP.Advance.Win.Tests
{
    public class BreakdownTests
    {
        private const int SiteId = 7;

        /// <summary>Starts a breakdown as the main window does and returns the first result message.</summary>
        internal static string RunBreakdown(string folder)
        {
            using (Form form = new Form())
            {
                IntPtr handle = form.Handle;
                string message = null;
                B0201 resolution = new B0201(TestEnvironment.SysPath, SiteId, "create", folder);
                resolution.control = form;
                resolution.progressValue = delegate(int value) { };
                resolution.resultMessag = delegate(string text) { if (message == null) message = text; };
                resolution.ReadTaskList();
                resolution.Start();
                TestEnvironment.WaitFor(() => message != null, 120);
                return message;
            }
        }

        [Fact]
        public void WholeBreakdownFillsTheDatabaseAndCopiesImgAndDoc()
        {
            TestEnvironment.FreshDatabase();
            string site = TestEnvironment.CopySite("shop");
            TestEnvironment.Execute("INSERT INTO DT_SITE (SITE_ID, TITLE) VALUES (7, 'old'); INSERT INTO DT_ITEM_BACKUP (SITE_ID) VALUES (7);"
                + "INSERT INTO DT_SERVER (SITE_ID, SSL_USE) VALUES (7, 0)");

            Assert.Equal(B0201.RESOLUTION_RESULT_MESSAG_SUCCESS, RunBreakdown("shop"));

            // Old rows are gone; masters and importers wrote theirs.
            Assert.Equal(0L, TestEnvironment.Count("DT_ITEM_BACKUP", SiteId));
            Assert.Equal("Shop", TestEnvironment.Scalar("SELECT TITLE FROM DT_SITE WHERE SITE_ID = 7"));
            foreach (string table in new[] { "DT_PARTS", "DT_ITEM_CATEGORY", "DT_ITEM_GROUP", "DT_ITEM_REVIEW", "DT_CARRIAGE_TYPE",
                "DT_CART_ORDER", "DT_USER", "DT_PARTS_INQUIRY", "DT_CART_SETTLE_PROCEDURE", "DT_MODULE", "DT_PAGE" })
            {
                Assert.True(2L == TestEnvironment.Count(table, SiteId), table);
            }
            foreach (string table in new[] { "DT_MODULE_FREE", "DT_CART_SETTLE_AGENT", "DT_LAYOUT", "DT_STYLE_SHEET" })
            {
                Assert.True(1L == TestEnvironment.Count(table, SiteId), table);
            }
            Assert.Equal("<p>header</p>", ((string)TestEnvironment.Scalar("SELECT PART_DOC FROM DT_PARTS WHERE SITE_ID = 7 AND PARTS_ID = 1")).Trim());
            Assert.Equal("shop@example.com", TestEnvironment.Scalar("SELECT MAIL_ADDRESS FROM DT_SERVER WHERE SITE_ID = 7"));
            Assert.True(File.Exists(Path.Combine(site, "local", "emulateIE7")));

            Assert.True(File.Exists(Path.Combine(site, "local", "img", "logo.gif")));
            Assert.True(File.Exists(Path.Combine(site, "local", "doc", "guide.txt")));
        }
    }
}
