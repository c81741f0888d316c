/*
 * Lets the user edit one page's meta data (an inherit-from-site flag, a title, an outline and ten
 * keywords) and save it through S0602Logic. On load, the fields are filled from
 * S0602Logic.GetPageData and the shared AdvanceProperties.IsEditedSubForm flag is reset. Every
 * later text or checkbox change sets that flag again. SaveData validates with IsValidData, writes
 * one row inside a transaction begun on an AdvanceDataAcccessUtil, schedules a job on the same
 * utility, clears the flag and reports success. The save button and FormClosing both go through
 * SaveData, and closing with the flag set asks whether to save first.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.UserInterface
{
    /// <summary>
    /// ページ設定
    /// </summary>
    public partial class S0602 :  BaseSubForm
    {
        /// <summary>
        /// Column names of the row that SaveData builds; each must exist in the table returned by
        /// S0602Logic.GetPageDataTable, or the DataRow indexer throws. Load reads columns by
        /// position instead, so these names are not used there.
        /// </summary>
        public const string COLUMN_SITE_INFO_INHERIT_FLG = "SITE_INFO_INHERIT_FLG";
        public const string COLUMN_TITLE = "TITLE";
        public const string COLUMN_OUTLINE_OF_PAGE = "OUTLINE_OF_PAGE";
        public const string COLUMN_KEYWORD1 = "KEYWORD1";
        public const string COLUMN_KEYWORD2 = "KEYWORD2";
        public const string COLUMN_KEYWORD3 = "KEYWORD3";
        public const string COLUMN_KEYWORD4 = "KEYWORD4";
        public const string COLUMN_KEYWORD5 = "KEYWORD5";
        public const string COLUMN_KEYWORD6 = "KEYWORD6";
        public const string COLUMN_KEYWORD7 = "KEYWORD7";
        public const string COLUMN_KEYWORD8 = "KEYWORD8";
        public const string COLUMN_KEYWORD9 = "KEYWORD9";
        public const string COLUMN_KEYWORD10 = "KEYWORD10";

        /// <summary>
        /// メッセージID　保存成功
        /// </summary>
        private const String MESSAGE_ID_I001 = "I001";
        /// <summary>
        /// メッセージID　保存しますか？
        /// </summary>
        private const String MESSAGE_ID_Q005 = "Q005";

        /// <summary>
        /// メッセージID　入力値が不正です。
        /// </summary>
        private const String MESSAGE_ID_W003 = "W003";

        /// <summary>
        /// ログ
        /// </summary>
        private Logging log;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public S0602()
        {
            InitializeComponent();
            // Logger named after the declaring type (S0602); every event handler below uses it to
            // record an exception before showing the generic error dialog.
            log = new Logging(MethodBase.GetCurrentMethod().DeclaringType);
        }

        #region イベント時の処理
        
        /// <summary>
        /// フォームのロード時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void S0602_Load(object sender, EventArgs e)
        {
            try
            {
                // Columns are read by position below: 0 is the flag, 1 the title, 2 the outline
                // and 3 to 12 the ten keywords, so the column order of the returned table must
                // match.
                DataTable siteDt = S0602Logic.GetPageData();

                // Each row overwrites every control, so with several rows the last one wins; with
                // no rows the controls keep their designer defaults (unchecked, empty, enabled).
                for (int i = 0; i < siteDt.Rows.Count; i++)
                {
                    //ページ
                    ckbAutoSetting.Checked = Convert.ToBoolean(siteDt.Rows[i].ItemArray[0]);
                    // Convert.ToString turns a DBNull column into an empty string, so a null value
                    // shows as an empty box.
                    txbTitle.Text = Convert.ToString(siteDt.Rows[i].ItemArray[1]);       //TITLE
                    txbPageOutLine.Text = Convert.ToString(siteDt.Rows[i].ItemArray[2]); //ページの概要
                    txbKeyword1.Text = Convert.ToString(siteDt.Rows[i].ItemArray[3]);    //キーワード１
                    txbKeyword2.Text = Convert.ToString(siteDt.Rows[i].ItemArray[4]);    //キーワード２
                    txbKeyword3.Text = Convert.ToString(siteDt.Rows[i].ItemArray[5]);    //キーワード３
                    txbKeyword4.Text = Convert.ToString(siteDt.Rows[i].ItemArray[6]);    //キーワード４
                    txbKeyword5.Text = Convert.ToString(siteDt.Rows[i].ItemArray[7]);    //キーワード５
                    txbKeyword6.Text = Convert.ToString(siteDt.Rows[i].ItemArray[8]);    //キーワード６
                    txbKeyword7.Text = Convert.ToString(siteDt.Rows[i].ItemArray[9]);    //キーワード７
                    txbKeyword8.Text = Convert.ToString(siteDt.Rows[i].ItemArray[10]);    //キーワード８
                    txbKeyword9.Text = Convert.ToString(siteDt.Rows[i].ItemArray[11]);    //キーワード９
                    txbKeyword10.Text = Convert.ToString(siteDt.Rows[i].ItemArray[12]);    //キーワード１０
                }
                // Setting Checked to true runs ckbAutoSetting_CheckedChanged, and each Text
                // assignment runs SettingValueChanged; both set the flag. Resetting it here keeps
                // a freshly loaded form from counting as edited. Example: a row whose flag is true
                // disables the twelve boxes and marks the form edited, and this line clears that
                // mark.
                AdvanceProperties.IsEditedSubForm = false;
            }
            catch (Exception ex)
            {
                // A failure while loading is logged and shown as an unknown error; the form stays
                // open with whatever fields were filled before the exception.
                log.Error(ex);
                AdvanceMessageBox msgbox = new AdvanceMessageBox();
                msgbox.ShowUnKnownError();
            }
        }

        /// <summary>
        /// 値を変えたらサブフォームが編集中ということにする。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingValueChanged(object sender, EventArgs e)
        {
            // Wired to TextChanged of the title, the outline and all ten keyword boxes, so any
            // change, including a programmatic Text assignment, marks the form as edited.
            AdvanceProperties.IsEditedSubForm = true;
        }

        /// <summary>
        /// フォームを閉じるときに編集済みか確認して保存する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void S0602_FormClosing(object sender, FormClosingEventArgs e)
        {
            AdvanceMessageBox msgBox;
            try
            {
                // Without pending edits the form closes without any prompt.
                if (AdvanceProperties.IsEditedSubForm)
                {
                    msgBox = new AdvanceMessageBox();
                    switch (msgBox.Show(MESSAGE_ID_Q005))
                    {
                        case DialogResult.Yes:
                            // SaveData returns false when IsValidData rejected a field, and the
                            // error dialog has then already been shown. Closing is cancelled so
                            // the focused field can be corrected.
                            if (!SaveData())
                            {
                                e.Cancel = true;
                            }
                            break;
                        // Discards the edits: the flag is cleared so the shared state no longer
                        // reports unsaved changes, and closing proceeds. A dialog result other
                        // than these three cases leaves e.Cancel false, so the form closes.
                        case DialogResult.No:
                            AdvanceProperties.IsEditedSubForm = false;
                            break;
                        case DialogResult.Cancel:
                            e.Cancel = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A save that throws keeps the form open, so the edits are not lost.
                e.Cancel = true;
                log.Error(ex);
                msgBox = new AdvanceMessageBox();
                msgBox.ShowUnKnownError();
            }
        }

        /// <summary>
        /// 保存確認画面を表示し、OKなら保存する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSettingSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Saves directly, without a prompt. The boolean result is not needed here because
                // SaveData itself shows either the validation error or the success message.
                SaveData();
            }
            catch (Exception ex)
            {
                log.Error(ex);
                AdvanceMessageBox msgBox = new AdvanceMessageBox();
                msgBox.ShowUnKnownError();
            }
        }

        /// <summary>
        /// 自動設定するのチェックを切り替える。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckbAutoSetting_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // When checked, the page takes the site's information, so all twelve input boxes
                // are disabled; unchecking enables them again. Their text is kept, and SaveData
                // still writes it.
                txbTitle.Enabled = !ckbAutoSetting.Checked;
                txbPageOutLine.Enabled = !ckbAutoSetting.Checked;
                txbKeyword1.Enabled = !ckbAutoSetting.Checked;
                txbKeyword2.Enabled = !ckbAutoSetting.Checked;
                txbKeyword3.Enabled = !ckbAutoSetting.Checked;
                txbKeyword4.Enabled = !ckbAutoSetting.Checked;
                txbKeyword5.Enabled = !ckbAutoSetting.Checked;
                txbKeyword6.Enabled = !ckbAutoSetting.Checked;
                txbKeyword7.Enabled = !ckbAutoSetting.Checked;
                txbKeyword8.Enabled = !ckbAutoSetting.Checked;
                txbKeyword9.Enabled = !ckbAutoSetting.Checked;
                txbKeyword10.Enabled = !ckbAutoSetting.Checked;

                // Toggling counts as an edit, which is why Load must reset the flag after it sets
                // Checked.
                AdvanceProperties.IsEditedSubForm = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                AdvanceMessageBox msgBox = new AdvanceMessageBox();
                msgBox.ShowUnKnownError();
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// 入力チェック　DBの情報を更新する。
        /// </summary>
        public override bool SaveData()
        {
            // Validation stops at the first bad field and has already shown its message, so a
            // false result means nothing was written.
            if (IsValidData())
            {
                // テーブル作成
                DataTable dt = S0602Logic.GetPageDataTable();

                // テーブルにDB接続することで確保したデータセットの情報を入力
                DataRow OneRecord = dt.NewRow();
                // A fresh row from GetPageDataTable carries only the current screen values. The
                // flag is stored as the checkbox's bool, and the text fields are written even when
                // their boxes are disabled.
                OneRecord[COLUMN_SITE_INFO_INHERIT_FLG] = ckbAutoSetting.Checked;//ページ
                OneRecord[COLUMN_TITLE] = txbTitle.Text; //TITLE
                OneRecord[COLUMN_OUTLINE_OF_PAGE] = txbPageOutLine.Text; //ページの概要
                OneRecord[COLUMN_KEYWORD1] = txbKeyword1.Text;    //キーワード１
                OneRecord[COLUMN_KEYWORD2] = txbKeyword2.Text;    //キーワード２
                OneRecord[COLUMN_KEYWORD3] = txbKeyword3.Text;    //キーワード３
                OneRecord[COLUMN_KEYWORD4] = txbKeyword4.Text;    //キーワード４
                OneRecord[COLUMN_KEYWORD5] = txbKeyword5.Text;    //キーワード５
                OneRecord[COLUMN_KEYWORD6] = txbKeyword6.Text;    //キーワード６
                OneRecord[COLUMN_KEYWORD7] = txbKeyword7.Text;    //キーワード７
                OneRecord[COLUMN_KEYWORD8] = txbKeyword8.Text;    //キーワード８
                OneRecord[COLUMN_KEYWORD9] = txbKeyword9.Text;    //キーワード９
                OneRecord[COLUMN_KEYWORD10] = txbKeyword10.Text;    //キーワード１０

                dt.Rows.Add(OneRecord);

                AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();
                // BeginTrans is called on util before SavePageData and the job scheduling, and
                // both receive the same util, so they run on the transaction it started. An
                // exception from either call propagates to the caller, whose catch logs it and
                // shows the unknown-error dialog, and the edited flag stays set.
                util.BeginTrans();
                S0602Logic.SavePageData(dt, util);
                
                JobSchedule jb = new JobSchedule();
                // The string "S0602" passed as the job key is the same as this form's class name.
                jb.Schedule("S0602",util);

                //保存に成功したら編集中のフラグを降らす。
                AdvanceProperties.IsEditedSubForm = false;
                // The flag is cleared before the I001 message is shown, and only after both
                // SavePageData and Schedule returned without throwing.
                AdvanceMessageBox msgBox = new AdvanceMessageBox();
                msgBox.Show(MESSAGE_ID_I001);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        private bool IsValidData() //入力値をチェックする。
        {
            // The first pass applies IsValidMasterData to all twelve fields in screen order; the
            // outline is the only one passed false as the second argument. A failure is reported
            // by ErrorSetTypeB. Example: if the third keyword fails, its label "キーワード３" and the
            // control-character note are shown, that box is focused with its text selected, and
            // the remaining fields are not checked.
            if (AdvanceUtil.IsValidMasterData(txbTitle.Text,true) == false)
            {
                ErrorSetTypeB(txbTitle, lblTitle);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbPageOutLine.Text,false) == false)
            {
                ErrorSetTypeB(txbPageOutLine, lblPageOutLine);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword1.Text,true) == false)
            {
                ErrorSetTypeB(txbKeyword1, lblKeyword1);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword2.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword2, lblKeyword2);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword3.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword3, lblKeyword3);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword4.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword4, lblKeyword4);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword5.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword5, lblKeyword5);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword6.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword6, lblKeyword6);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword7.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword7, lblKeyword7);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword8.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword8, lblKeyword8);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword9.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword9, lblKeyword9);
                return false;
            }
            if (AdvanceUtil.IsValidMasterData(txbKeyword10.Text, true) == false)
            {
                ErrorSetTypeB(txbKeyword10, lblKeyword10);
                return false;
            }
            // The second pass uses IsValidDocumentaryForm and ErrorSetTypeA. It covers only the
            // ten keywords and runs only when automatic setting is off; with it on, the first pass
            // alone decides the result.
            if (ckbAutoSetting.Checked == false) //自動設定にチェックがない場合
            {
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword1.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword1, lblKeyword1);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword2.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword2, lblKeyword2);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword3.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword3, lblKeyword3);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword4.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword4, lblKeyword4);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword5.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword5, lblKeyword5);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword6.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword6, lblKeyword6);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword7.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword7, lblKeyword7);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword8.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword8, lblKeyword8);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword9.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword9, lblKeyword9);
                    return false;
                }
                if (AdvanceUtil.IsValidDocumentaryForm(txbKeyword10.Text) == false)
                {
                    ErrorSetTypeA(txbKeyword10, lblKeyword10);
                    return false;
                }
                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 入力チェック　文章のみ　A　TypeB(④)
        /// </summary>
        /// <param name="textbox"></param>
        /// <param name="label"></param>
        private void ErrorSetTypeA(TextBox textbox, Label label)
        {
            AdvanceMessageBox msgBox = new AdvanceMessageBox();
            //%1 %2 入力値が不正です。
            //%1(ラベル) %2(エラー内容１) 入力値が不正です %3(エラー内容２)

            string[] errorMsg;
            // The label text fills the first placeholder of W003, and the note that half-width
            // commas cannot be used fills the second; the leading newline puts the note on its own
            // line.
            errorMsg = new string[]{label.Text,
                                    "\n・半角カンマは使えません。"};
            msgBox.Show(MESSAGE_ID_W003, errorMsg);

            // Focus and SelectAll leave the offending text selected, so after closing the message
            // the user can retype it directly.
            textbox.Focus();
            textbox.SelectAll();
        }

        /// <summary>
        /// 入力チェック　文章のみ　B　TypeA(⑤)
        /// </summary>
        /// <param name="textbox"></param>
        /// <param name="label"></param>
        private void ErrorSetTypeB(TextBox textbox, Label label)
        {
            AdvanceMessageBox msgBox = new AdvanceMessageBox();
            //%1 %2 入力値が不正です。
            //%1(ラベル) %2(エラー内容１) 入力値が不正です %3(エラー内容２)

            string[] errorMsg;
            // Same message layout as ErrorSetTypeA, but with the note that control characters
            // cannot be used; this helper reports failures from the first validation pass.
            errorMsg = new string[]{label.Text,
                                    "\n・制御文字は使えません。"};
            msgBox.Show(MESSAGE_ID_W003, errorMsg);

            textbox.Focus();
            textbox.SelectAll();
        }
        #endregion
    }
}
