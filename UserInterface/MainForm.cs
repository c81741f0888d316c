/*
 * Main window for the site and page held in AdvanceProperties. Its menu opens the page settings
 * dialog, shows the layout data as text, and starts or cancels a site resolution. Each start first
 * checks the site's config file version, then creates a B0201 and gives it this form plus two
 * delegates that write the progress bar and the result label. The form keeps only the most recent
 * B0201, so Cancel can flag it and kill its Perl processes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated;

namespace SHARP.Advance.Win.UserInterface
{
    /// <summary>
    /// メインウィンドウです。現在のサイト・ページに対する画面と分解を起動し、分解の進捗と結果を表示します。
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>分解のサイト作成モード</summary>
        private const string SITE_CREATE_MODE = "create";

        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Label resultLabel = new Label();
        /// <summary>
        /// The type is taken by reflection, so log lines name MainForm as their source.
        /// </summary>
        private readonly Logging log = new Logging(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>実行中の分解</summary>
        private B0201 resolution;

        /// <summary>メニューと、分解の進捗と結果を表示するステータスパネルを作ります。</summary>
        public MainForm()
        {
            // SiteFolderName is read at construction, so Program must set it first.
            Text = "SHARP Advance Win - " + AdvanceProperties.SiteFolderName;
            ClientSize = new System.Drawing.Size(640, 400);

            MenuStrip menu = new MenuStrip();
            // using disposes of the modal dialog once it closes.
            menu.Items.Add("ページ設定", null, delegate { using (S0602 form = new S0602()) { form.ShowDialog(this); } });
            menu.Items.Add("Web表示レイアウト", null, delegate { ShowLayout(); });
            menu.Items.Add("サイト分解", null, delegate { StartResolution(); });
            menu.Items.Add("キャンセル", null, delegate { CancelResolution(); });

            Panel status = new Panel();
            status.Dock = DockStyle.Bottom;
            status.Height = 28;
            progressBar.SetBounds(4, 4, 200, 20);
            resultLabel.SetBounds(212, 8, 400, 20);
            resultLabel.AutoSize = true;
            status.Controls.Add(progressBar);
            status.Controls.Add(resultLabel);

            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        /// <summary>
        /// 現在のサイトのWeb表示レイアウトを読み取り専用で表示します。
        /// </summary>
        private void ShowLayout()
        {
            try
            {
                // The public properties of the returned object are listed by reflection as "name :
                // value" lines; a null value prints as empty.
                object data = S0604Logic.LoadLayoutInfo();
                StringBuilder text = new StringBuilder();
                foreach (PropertyInfo property in data.GetType().GetProperties())
                {
                    text.AppendLine(property.Name + " : " + property.GetValue(data, null));
                }
                using (Form form = new Form())
                {
                    form.Text = "Web表示レイアウト";
                    form.ClientSize = new System.Drawing.Size(420, 400);
                    TextBox box = new TextBox();
                    box.Multiline = true;
                    box.ReadOnly = true;
                    box.ScrollBars = ScrollBars.Vertical;
                    box.Dock = DockStyle.Fill;
                    box.Text = text.ToString();
                    form.Controls.Add(box);
                    // Without this, the TextBox would select all its text when it first takes
                    // focus.
                    form.Shown += delegate { box.Select(0, 0); };
                    form.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from LoadLayoutInfo, is logged and shown only as the
                // generic error.
                log.Error(ex);
                new AdvanceMessageBox().ShowUnKnownError();
            }
        }

        /// <summary>
        /// サイトのバージョンを確かめてから、サイトを分解します。
        /// </summary>
        private void StartResolution()
        {
            // Trimming and then adding a backslash ends the path with exactly one separator,
            // whether or not BaseDirectory had one.
            string executablePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + "\\";
            string configDataCgi = executablePath + B0201.SITE_PASS + AdvanceProperties.SiteFolderName + @"\tmp\www\cgi-bin\config_data.cgi";
            // The reset comes before the check, so a value left from an earlier run is cleared
            // even if this run stops there.
            progressBar.Value = 0;
            if (!B0201.SiteVersionCheck(configDataCgi))
            {
                resultLabel.Text = "このサイトのバージョンは分解できません。";
                MessageBox.Show(this, resultLabel.Text, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            resultLabel.Text = "分解中";
            try
            {
                // A new B0201 replaces any earlier one; CancelResolution acts only on this latest
                // instance.
                resolution = new B0201(executablePath, AdvanceProperties.SiteId, SITE_CREATE_MODE, AdvanceProperties.SiteFolderName);
                resolution.control = this;
                resolution.progressValue = delegate(int value) { progressBar.Value = value; };
                resolution.resultMessag = delegate(string message) { resultLabel.Text = message; };
                resolution.ReadTaskList();
                resolution.Start();
            }
            catch (Exception ex)
            {
                log.Error(ex);
                // Failures in ReadTaskList or Start are logged and reported in the label with
                // B0201's failure message, not in a dialog.
                resultLabel.Text = B0201.RESOLUTION_RESULT_MESSAG_FAILURE;
            }
        }

        /// <summary>
        /// 実行中の分解を止めます。
        /// </summary>
        private void CancelResolution()
        {
            if (resolution != null)
            {
                // CancelFlag is set before the kill so RunPerl stops starting new tasks, including
                // tasks still waiting on an EndWaitingId.
                resolution.CancelFlag = true;
                resolution.AllTaskKill();
                // The label changes at once; the processes are killed without waiting for them to
                // exit.
                resultLabel.Text = "キャンセルしました。";
            }
        }
    }
}
