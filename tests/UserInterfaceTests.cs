/*
 * Drives the program's forms against a fresh database that holds two pages for site 7: the page
 * settings form S0602, S0604Logic's layout loading, and the main window's breakdown and cancel
 * menu items. A timer started in the constructor closes each modal message box it finds and
 * records its caption in shown. It answers each box from answers, or with Cancel. Tests assert on
 * that sequence of captions, on the form's visibility and on the database. The current site,
 * folder and page are set in AdvanceProperties before any form is created.
 */
extern alias app;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using app::SHARP.Advance.Win.Common;
using app::SHARP.Advance.Win.SiteCreated;
using app::SHARP.Advance.Win.UserInterface;
using Xunit;

namespace SHARP.Advance.Win.Tests
{
    public class UserInterfaceTests : IDisposable
    {
        /// <summary>The ids (captions) of the message boxes shown, in order.</summary>
        private readonly List<string> shown = new List<string>();

        /// <summary>How a message box with this id is answered; others are closed.</summary>
        private readonly Dictionary<string, DialogResult> answers = new Dictionary<string, DialogResult>();

        /// <summary>
        /// A Windows Forms timer ticks on the UI thread through the message loop, so it also fires
        /// while a modal box runs its own loop.
        /// </summary>
        private readonly Timer dialogCloser = new Timer();

        public UserInterfaceTests()
        {
            TestEnvironment.FreshDatabase();
            // Page 1 has a title, outline and first keyword with SITE_INFO_INHERIT_FLG 0. Page 2
            // has only a title and flag 1, so tests can check that an edit to page 1 leaves page 2
            // alone.
            TestEnvironment.Execute("INSERT INTO DT_PAGE (SITE_ID, PAGE_ID, SITE_INFO_INHERIT_FLG, TITLE, OUTLINE_OF_PAGE, KEYWORD1) VALUES (7, 1, 0, 'Top', 'About', 'news');"
                + "INSERT INTO DT_PAGE (SITE_ID, PAGE_ID, SITE_INFO_INHERIT_FLG, TITLE) VALUES (7, 2, 1, 'Other')");
            AdvanceProperties.SiteId = 7;
            AdvanceProperties.SiteFolderName = "shop";
            AdvanceProperties.PageId = 1;
            // Answers the program's message boxes as a user would, by closing them.
            dialogCloser.Interval = 100;
            dialogCloser.Tick += delegate
            {
                // Message boxes are picked out as modal forms whose type name contains MessageBox.
                // ToList copies the list first, because closing a form changes
                // Application.OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    shown.Add(form.Text);
                    DialogResult answer;
                    form.DialogResult = answers.TryGetValue(form.Text, out answer) ? answer : DialogResult.Cancel;
                    form.Close();
                }
            };
            dialogCloser.Start();
        }

        public void Dispose()
        {
            dialogCloser.Dispose();
        }

        private static T Find<T>(Control form, string name) where T : Control
        {
            // Find searches nested controls too. Single fails the test if the name is missing or
            // appears more than once.
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void PageSettingsLoadsThePageAndSavesAnEditWithItsJob()
        {
            using (S0602 form = new S0602())
            {
                form.Show();
                Assert.Equal("Top", Find<TextBox>(form, "txbTitle").Text);
                Assert.Equal("news", Find<TextBox>(form, "txbKeyword1").Text);

                Find<TextBox>(form, "txbKeyword2").Text = "sale";
                Find<Button>(form, "btnSettingSave").PerformClick();

                // A save must show exactly one box, I001. It writes KEYWORD2 to page 1 only and
                // records a DT_JOB_SCHEDULE row with FORM_ID S0602.
                Assert.Equal(new[] { "I001" }, shown);
                Assert.Equal("sale", TestEnvironment.Scalar("SELECT KEYWORD2 FROM DT_PAGE WHERE SITE_ID = 7 AND PAGE_ID = 1"));
                Assert.Equal(DBNull.Value, TestEnvironment.Scalar("SELECT KEYWORD2 FROM DT_PAGE WHERE SITE_ID = 7 AND PAGE_ID = 2"));
                Assert.Equal("S0602", TestEnvironment.Scalar("SELECT FORM_ID FROM DT_JOB_SCHEDULE WHERE SITE_ID = 7"));
            }
        }

        [Theory]
        [InlineData("txbTitle", "Top\tpage")]
        [InlineData("txbKeyword3", "a,b")]
        public void ClosingAfterAnInvalidEditAsksToSaveRefusesWithW003AndStaysOpen(string field, string text)
        {
            // Answering Yes to Q005 makes the form try to save on close. A tab in the single-line
            // title, or a half-width comma in a keyword, makes that save refuse with W003. The
            // form stays visible and no job is recorded.
            answers["Q005"] = DialogResult.Yes;
            using (S0602 form = new S0602())
            {
                form.Show();
                Find<TextBox>(form, field).Text = text;
                form.Close();

                Assert.Equal(new[] { "Q005", "W003" }, shown);
                Assert.True(form.Visible);
                Assert.Equal(0L, TestEnvironment.Count("DT_JOB_SCHEDULE", 7));
            }
        }

        [Fact]
        public void SaveThatFailsKeepsTheEditAndTheFormOpenUntilASaveWorks()
        {
            answers["Q005"] = DialogResult.Yes;
            using (S0602 form = new S0602())
            {
                form.Show();
                Find<TextBox>(form, "txbKeyword2").Text = "sale";
                // The job can't be recorded, so the save fails and is rolled back.
                TestEnvironment.Execute("ALTER TABLE DT_JOB_SCHEDULE RENAME TO JOB_SCHEDULE_AWAY");
                Find<Button>(form, "btnSettingSave").PerformClick();
                form.Close();

                // The captions are E999 from the button's failed save, then Q005 on close answered
                // Yes, then E999 again when that save also fails.
                Assert.Equal(new[] { "E999", "Q005", "E999" }, shown);
                Assert.True(form.Visible);
                Assert.Equal(DBNull.Value, TestEnvironment.Scalar("SELECT KEYWORD2 FROM DT_PAGE WHERE SITE_ID = 7 AND PAGE_ID = 1"));

                // With the table restored, the next close saves the edit the form still holds, and
                // the form closes.
                TestEnvironment.Execute("ALTER TABLE JOB_SCHEDULE_AWAY RENAME TO DT_JOB_SCHEDULE");
                form.Close();

                Assert.False(form.Visible);
                Assert.Equal("sale", TestEnvironment.Scalar("SELECT KEYWORD2 FROM DT_PAGE WHERE SITE_ID = 7 AND PAGE_ID = 1"));
            }
        }

        [Fact]
        public void LoadLayoutInfoReadsTheSitesLayoutRow()
        {
            // Only some columns are set. PAGE_BLANK_TOP is left NULL and comes back as -1, while
            // the text and number columns that were set come back unchanged.
            TestEnvironment.Execute("INSERT INTO DT_LAYOUT (SITE_ID, WHOLE_DISP_POSI, PAGE_BLANK_LEFT, WHOLE_WIDTH_VALUE, LINK_CHAR_BKCOLOR) VALUES (7, 'C', 10, 760, '#FFFF00')");

            var data = S0604Logic.LoadLayoutInfo();

            Assert.Equal("C", data.WholeDispPosi);
            Assert.Equal(10, data.PageBlankLeft);
            Assert.Equal(-1, data.PageBlankTop);
            Assert.Equal(760, data.WholeWidthValue);
            Assert.Equal("#FFFF00", data.LinkCharBkColor);
        }

        private static void ClickMenu(Form form, string text)
        {
            // Clicks a top-level menu item by its exact text; Single fails if none match or
            // several do.
            form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
        }

        private static Label StatusOf(Form form)
        {
            // The status label is the only Label inside the main window's only direct Panel.
            return form.Controls.OfType<Panel>().Single().Controls.OfType<Label>().Single();
        }

        /// <summary>Waits until the status shows a breakdown's result or a message box was shown.</summary>
        private void WaitForResult(Label status)
        {
            // Returns once the status starts with 分解 and is no longer 分解中, or once any message box
            // has been shown, such as the one shown for a refused version. It gives up after 120
            // seconds.
            TestEnvironment.WaitFor(() => status.Text.StartsWith("分解") && status.Text != "分解中" || shown.Count > 0, 120);
        }

        /// <summary>Clicks the main window's サイト分解 and returns the status text once it settles.</summary>
        private string BreakDownFromMainWindow(string version)
        {
            string site = TestEnvironment.CopySite("shop");
            // Overwrites the site's config_data.cgi with a single version line, so the version
            // check sees the given version.
            File.WriteAllText(Path.Combine(site, "tmp", "www", "cgi-bin", "config_data.cgi"), "$_CONFIG_site_version = '" + version + "';\n");
            using (MainForm form = new MainForm())
            {
                form.Show();
                ClickMenu(form, "サイト分解");
                Label status = StatusOf(form);
                WaitForResult(status);
                return status.Text;
            }
        }

        [Fact]
        public void MainWindowBreaksDownAListedSiteVersion()
        {
            // As in the other successful breakdowns, a DT_SERVER row for site 7 is seeded first.
            TestEnvironment.Execute("INSERT INTO DT_SERVER (SITE_ID, SSL_USE) VALUES (7, 0)");

            Assert.Equal(B0201.RESOLUTION_RESULT_MESSAG_SUCCESS, BreakDownFromMainWindow("1.60.9"));
            Assert.Equal(2L, TestEnvironment.Count("DT_PAGE", 7));
        }

        [Fact]
        public void MainWindowRefusesAnUnlistedSiteVersion()
        {
            // An unlisted version shows one message box and stops before any step runs, so page 1
            // keeps the title seeded in the constructor.
            Assert.NotEqual(B0201.RESOLUTION_RESULT_MESSAG_SUCCESS, BreakDownFromMainWindow("1.70.0"));
            Assert.Single(shown);
            Assert.Equal("Top", TestEnvironment.Scalar("SELECT TITLE FROM DT_PAGE WHERE SITE_ID = 7 AND PAGE_ID = 1"));
        }

        [Fact]
        public void CancelDuringThePerlStepStopsTheRunAndALaterBreakdownSucceeds()
        {
            TestEnvironment.Execute("INSERT INTO DT_SERVER (SITE_ID, SSL_USE) VALUES (7, 0)");
            string site = TestEnvironment.CopySite("shop");
            // The test overwrites the breakdown's Perl script, so finally restores the original
            // text even when an assertion fails.
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "make", "resolution", "resolution.pl");
            string original = File.ReadAllText(script);
            string finished = Path.Combine(site, "finished");
            // A Perl step that lasts: it marks its start in the site folder, sleeps, then marks its end.
            File.WriteAllText(script, "sub mark { open(my $f, '>', \"../site/$ARGV[1]/$_[0]\"); close($f); }\nmark('started'); sleep 3; mark('finished');\n");
            try
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    Label status = StatusOf(form);
                    ClickMenu(form, "サイト分解");
                    // Cancel is clicked only once the Perl step is known to be running.
                    Assert.True(TestEnvironment.WaitFor(() => File.Exists(Path.Combine(site, "started")), 30));

                    ClickMenu(form, "キャンセル");
                    TestEnvironment.WaitFor(() => status.Text != "キャンセルしました。" || File.Exists(finished), 5);

                    // After the cancel, the status must show the cancel message and finished must
                    // not exist. None of DT_SITE, DT_PARTS or DT_PAGE may have rows for site 7.
                    Assert.Equal("キャンセルしました。", status.Text);
                    Assert.False(File.Exists(finished));
                    foreach (string table in new[] { "DT_SITE", "DT_PARTS", "DT_PAGE" })
                    {
                        Assert.True(0L == TestEnvironment.Count(table, 7), table);
                    }

                    // With the real script back, a second breakdown from the same window must
                    // succeed, so a cancelled run leaves the window able to run again.
                    File.WriteAllText(script, original);
                    ClickMenu(form, "サイト分解");
                    WaitForResult(status);
                    Assert.Equal(B0201.RESOLUTION_RESULT_MESSAG_SUCCESS, status.Text);
                }
            }
            finally
            {
                File.WriteAllText(script, original);
            }
        }
    }
}
