/*
 * Runs the last stage of the 0201 job and its helpers. RunMain starts RunPerl on its own thread,
 * and Callback runs as each asynchronous TaskRun ends. Callback checks the finished entries in
 * taskList, and on any failure it sets TaskErrorFlg, kills all tasks and sends a failure message
 * to the UI. RunCollection polls until the two worker threads have ended, copies img and doc from
 * the site's tmp\www folder into its local folder, and reports progress. These methods share
 * CancelFlag, TaskErrorFlg, CompleteNumber and the control with its progressValue and resultMessag
 * delegates, which are invoked from worker threads. The other helpers delete a site's rows from a
 * fixed set of tables, remove the tmp folder, and compare the version in a config CGI file with
 * the version table.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;
using System.Reflection;
using System.IO;
using System.Data;
using System.Data.OleDb;
using SHARP.Advance.Win.SiteCreated.DAO;

namespace SHARP.Advance.Win.SiteCreated
{
    /// <summary>
    /// 処理コード『0201』に関する処理を行うクラス。
    /// </summary>
    public partial class B0201 : B0101
    {

        #region メソッド群

        /// <summary>
        /// 最終集約
        /// </summary>
        protected void RunCollection()
        {
            // Taking the lock on this instance keeps log writes in order with other threads that
            // log under the same lock.
            lock (this)
            {
                log.Info("■最終集約処理開始");
            }

            log.Debug("RunCollection起動");

            // This loop only waits. If cancel or an error is flagged before both worker threads
            // end, the method leaves with no copy and no UI update.
            while (this.CancelFlag == false && this.TaskErrorFlg == false)
            {
                // Both threadRunDatFileInserter and threadRunResolutionresolution must have ended
                // before the copy starts; until then the else branch sleeps and checks again.
                if (threadRunDatFileInserter.IsAlive == false && threadRunResolutionresolution.IsAlive == false)
                {
                    #region 分解

                    try
                    {
                        // The UI is updated only from a non-UI thread and only when not cancelled.
                        // Exceptions from Invoke are swallowed, so a form that is gone does not
                        // stop the copy.
                        if (this.control.InvokeRequired && !this.CancelFlag)
                        {
                            try
                            {
                                // The bar is set to 100 before the copy; the line further down
                                // then replaces it with the CompleteNumber-based value.
                                control.Invoke(this.progressValue, 100);
                            }
                            catch (Exception)
                            {

                            }

                        }

                        lock (this)
                        {
                            this.log.Info("imgとdocのコピー開始");
                        }


                        // img　と doc をコピーする。
                        this.CopyImgDoc();

                        // CompleteNumber goes up twice after a successful copy. These two steps
                        // count toward ALL_TASK_NUMBER in the progress sum below.
                        this.CompleteNumber++;

                        lock (this)
                        {
                            this.log.Info("imgとdocのコピー正常終了");
                        }

                        this.CompleteNumber++;

                    }
                    catch (Exception)
                    {
                        // Any copy failure, whether an AdvanceException from CopyImgDoc or another
                        // exception, sets TaskErrorFlg so that EndCheck and other polling loops
                        // see it. Progress then goes back to 0, the failure text is shown, and the
                        // method returns.
                        this.TaskErrorFlg = true;
                        if (this.control.InvokeRequired && !this.CancelFlag)
                        {
                            try
                            {
                                control.Invoke(this.progressValue, 0);
                                control.Invoke(this.resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
                            }
                            catch (Exception)
                            {

                            }
                        }
                        return;
                    }

                    if (this.control.InvokeRequired && !this.CancelFlag)
                    {
                        try
                        {
                            // Integer division truncates: with CompleteNumber 9 and
                            // ALL_TASK_NUMBER 12, 900 / 12 gives 75.
                            log.Debug("tmp削除完了 CompleteNumber * 100 / ALL_TASK_NUMBER  :" + (this.CompleteNumber * 100 / ALL_TASK_NUMBER));
                            control.Invoke(this.progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER);
                        }
                        catch (Exception)
                        {
                        }

                        // CancelFlag is checked again, so a cancel raised while the progress call
                        // ran suppresses the success message.
                        if (this.control.InvokeRequired && !this.CancelFlag)
                        {
                            try
                            {


                                control.Invoke(this.resultMessag, RESOLUTION_RESULT_MESSAG_SUCCESS);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }

                    log.Debug("RunCollection完了");
                    // The method makes a single pass once the threads are done; the while loop is
                    // only for waiting.
                    return;
                    #endregion
                }
                else
                {
                    // Sleeps 300 ms between checks, so the wait adds at most about that much delay
                    // after the workers end.
                    Thread.Sleep(300);
                    continue;
                }
            }

        }

        
        /// <summary>
        /// 処理バッチ起動
        /// </summary>
        public void RunMain()
        {
            lock (this)
            {
                log.Debug("RunMain");
            }
            // The call returns at once; RunPerl runs on threadPerl and the caller does not wait
            // for it.
            threadPerl = new Thread(new ThreadStart(RunPerl));
            threadPerl.Start();

        }

        /// <summary>
        /// スレッド終了判定。
        /// </summary>
        /// <param name="mss"></param>
        /// <returns></returns>
        public bool EndCheck(String mss)
        {
            // Returns true when either flag is set. The failure message is shown and mss is logged
            // only when not cancelled, on a non-UI thread, and only if both Invoke calls succeed,
            // so a cancel returns true with no message.
            if (this.TaskErrorFlg == true || this.CancelFlag == true)
            {
                if (this.control.InvokeRequired && !this.CancelFlag)
                {
                    try
                    {
                        control.Invoke(this.progressValue, 0);
                        control.Invoke(this.resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
                        log.Debug("失敗:" + mss);
                    }
                    catch (Exception)
                    {

                    }
                }
                return true;
            }
            else
            {
                return false;
            }

        }

        #endregion

        #region オーバーライド
        /// <summary>
        /// 非同期プロセス起動時のコールバック メソッド
        /// </summary>
        /// <param name="ar">非同期状態情報</param>
        public override void Callback(IAsyncResult ar)
        {
            //以下、終了時の処理
            this.CompleteNumber++;
            // Each finished async task counts once toward progress and frees one slot in
            // threadNumber.
            this.threadNumber--;
            // Scans taskList in order and stops at the first entry still running (FlgRun), so
            // later entries are not inspected here. Finished entries before it are checked again
            // on each callback.
            for (int ii = 0; ii < taskList.Count; ii++)
            {
                if (taskList[ii].FlgEnd == true && CancelFlag == false)
                {
                    lock (this)
                    {
                        this.log.Debug("_taskList[" + ii + "].TaskId = " + taskList[ii].TaskId);
                        this.log.Debug("_taskList[" + ii + "].StderrString = " + taskList[ii].StderrString);
                        this.log.Debug("_taskList[" + ii + "].ExitCode  = " + taskList[ii].ExitCode.ToString());

                        // Failure order: any stdout text counts as an error first, then any stderr
                        // text, then an exit code other than 0 or 100. For example, ExitCode 1
                        // with empty stdout and stderr reaches the third branch, while ExitCode
                        // 100 with no output passes.
                        if (taskList[ii].StdoutString != "")
                        {
                            this.log.Error("_taskList[" + ii + "].TaskId = " + taskList[ii].TaskId);
                            this.log.Error("_taskList[" + ii + "].StdoutString = " + taskList[ii].StdoutString);
                            this.log.Error("_taskList[" + ii + "].StderrString = " + taskList[ii].StderrString);
                            this.log.Error("_taskList[" + ii + "].ExitCode  = " + taskList[ii].ExitCode.ToString());
                            this.TaskErrorFlg = true;
                            // AllTaskKill runs after TaskErrorFlg is set, so RunCollection's loop
                            // ends and EndCheck returns true.
                            this.AllTaskKill();
                            // CancelFlag is not checked again here because the outer condition
                            // already needs it to be false.
                            if (this.control.InvokeRequired)
                            {
                                try
                                {
                                    control.Invoke(this.progressValue, 0);
                                    control.Invoke(this.resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        else if (taskList[ii].StderrString != "")
                        {
                            // stderr output alone is treated as failure even when ExitCode is 0.
                            this.log.Error("_taskList[" + ii + "].TaskId = " + taskList[ii].TaskId);
                            this.log.Error("_taskList[" + ii + "].StderrString = " + taskList[ii].StderrString);
                            this.log.Error("_taskList[" + ii + "].ExitCode  = " + taskList[ii].ExitCode.ToString());
                            this.TaskErrorFlg = true;
                            this.AllTaskKill();
                            if (this.control.InvokeRequired)
                            {
                                try
                                {
                                    control.Invoke(this.progressValue, 0);
                                    control.Invoke(this.resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
                                }
                                catch (Exception)
                                {

                                }
                            }

                        }
                        else if (taskList[ii].ExitCode != 100 && taskList[ii].ExitCode != 0)
                        {
                            // Only exit codes 0 and 100 are accepted as success.
                            this.log.Error("_taskList[" + ii + "].TaskId = " + taskList[ii].TaskId);
                            this.log.Error("_taskList[" + ii + "].StderrString = " + taskList[ii].StderrString);
                            this.log.Error("_taskList[" + ii + "].ExitCode  = " + taskList[ii].ExitCode.ToString());
                            this.TaskErrorFlg = true;
                            this.AllTaskKill();
                            if (this.control.InvokeRequired)
                            {
                                try
                                {
                                    control.Invoke(this.progressValue, 0);
                                    control.Invoke(this.resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
                                }
                                catch (Exception)
                                {

                                }
                            }

                        }
                    }
                }

                if (taskList[ii].FlgRun == true)
                {
                    break;
                }
            }

            //スレッド解放
            TaskRun tr = (TaskRun)ar.AsyncState;
            // AsyncState must be the TaskRun delegate whose BeginInvoke produced ar. EndInvoke
            // completes that call and rethrows any exception the task raised.
            tr.EndInvoke(ar);

        }

        #endregion

        #region サービスメソッド群


        /// <summary>
        /// tmpフォルダ削除処理
        /// </summary>
        protected void DeleteTmpFolder()
        {
            // The site root is executablePath with a final "SYS\" or "sys\" removed; mixed case
            // such as "Sys\" is kept. Example: "C:\App\SYS\" with folder "A" gives
            // "C:\App\site\A\tmp".
            string tmpFolderPath = Regex.Replace(executablePath, @"SYS\\$|sys\\$", "") + "site\\" + this.siteFolderName + "\\tmp";
            if (Directory.Exists(tmpFolderPath))
            {
                // Deletes recursively, then logs. If the folder is absent, nothing happens and
                // nothing is logged.
                Directory.Delete(tmpFolderPath, true);

                log.Debug("tmpフォルダを削除します。");
                log.Debug("対象パス:" + tmpFolderPath);
            }            
        }

        /// <summary>
        /// tmpフォルダのimgとdocをlocalへコピーする。
        /// </summary>
        protected void CopyImgDoc()
        {
            // Uses the same root as DeleteTmpFolder; the source is tmp\www and the destination is
            // local under the same site folder.
            string tmpFolderPath = Regex.Replace(executablePath, @"SYS\\$|sys\\$", "") + "site\\" + this.siteFolderName + "\\tmp";
            string localFolderPath = Regex.Replace(executablePath, @"SYS\\$|sys\\$", "") + "site\\" + this.siteFolderName + "\\local";


            log.Debug("tmpフォルダのimgとdocをコピー");
            try
            {
                log.Debug(tmpFolderPath + "\\www\\img\\" + "    to    " + localFolderPath + "\\img");
                // Each catch below logs the error and rethrows it as an AdvanceException that
                // wraps the original; exception types not listed pass through unwrapped.
                // DirectoryNotFoundException has to come before IOException, its base class, or
                // the code would not compile.
                CopyDirectory(tmpFolderPath + "\\www\\img\\", localFolderPath + @"\img\");
            }
            catch (ArgumentException ae)
            {
                this.log.Error("imgコピー中にエラーが発生しました(パスが無効である)。");
                this.log.Debug("imgコピー中にエラーが発生しました(パスが無効である)。" + ae.ToString());

                throw new AdvanceException("imgコピー中にエラーが発生しました(パスが無効である)。", ae);
            }
            catch (DirectoryNotFoundException dnfe)
            {
                this.log.Error("imgコピー中にエラーが発生しました(コピー元のディレクトリが存在しない)。");
                this.log.Debug("imgコピー中にエラーが発生しました(コピー元のディレクトリが存在しない)。" + dnfe.ToString());

                throw new AdvanceException("imgコピー中にエラーが発生しました(コピー元のディレクトリが存在しない)。", dnfe);
            }
            catch (IOException ioe)
            {
                this.log.Error("imgコピー中にエラーが発生しました(コピー元のディレクトリがルート ディレクトリである)。");
                this.log.Debug("imgコピー中にエラーが発生しました(コピー元のディレクトリがルート ディレクトリである)。" + ioe.ToString());
                this.log.Debug("imgコピー中にエラーが発生しました(コピー元のディレクトリがルート ディレクトリである)。Data:"+ioe.Data.Values);

                throw new AdvanceException("imgコピー中にエラーが発生しました(コピー元のディレクトリがルート ディレクトリである)。", ioe);
            }
            catch (OperationCanceledException oce)
            {
                this.log.Error("imgコピー中にエラーが発生しました(ディレクトリ内のいくつかのファイルをコピーできなかった)。");
                this.log.Debug("imgコピー中にエラーが発生しました(ディレクトリ内のいくつかのファイルをコピーできなかった)。" + oce.ToString());

                throw new AdvanceException("imgコピー中にエラーが発生しました(ディレクトリ内のいくつかのファイルをコピーできなかった)。", oce);
            }
            catch (InvalidOperationException ioe)
            {
                this.log.Error("imgコピー中にエラーが発生しました(操作が巡回している)。");
                this.log.Debug("imgコピー中にエラーが発生しました(操作が巡回している)。" + ioe.ToString());

                throw new AdvanceException("imgコピー中にエラーが発生しました(操作が巡回している)。", ioe);
            }
            catch (NotSupportedException nse)
            {
                this.log.Error("imgコピー中にエラーが発生しました(パスにコロン (:) が含まれている)。");
                this.log.Debug("imgコピー中にエラーが発生しました(パスにコロン (:) が含まれている)。" + nse.ToString());

                throw new AdvanceException("imgコピー中にエラーが発生しました(パスにコロン (:) が含まれている)。", nse);
            }
            catch (System.Security.SecurityException se)
            {
                this.log.Error("imgコピー中にエラーが発生しました(ユーザーがパスを参照するのに必要なアクセス許可がない)。");
                this.log.Debug("imgコピー中にエラーが発生しました(ユーザーがパスを参照するのに必要なアクセス許可がない)。" + se.ToString());

                throw new AdvanceException("imgコピー中にエラーが発生しました(ユーザーがパスを参照するのに必要なアクセス許可がない)。", se);
            }
            catch (UnauthorizedAccessException uae)
            {
                this.log.Error("imgコピー中にエラーが発生しました(コピー先のファイルが存在するがアクセスできない)。");
                this.log.Debug("imgコピー中にエラーが発生しました(コピー先のファイルが存在するがアクセスできない)。" + uae.ToString());

                throw new AdvanceException("imgコピー中にエラーが発生しました(コピー先のファイルが存在するがアクセスできない)。", uae);
            }


            // The doc copy runs only after the img copy succeeded, because each catch above
            // rethrows.
            try
            {
                log.Debug(tmpFolderPath + "\\www\\doc" + "    to    " + localFolderPath + "\\doc");
                // Uses the same catch list and wrapping as the img copy, with "doc" in the
                // messages.
                CopyDirectory(tmpFolderPath + @"\www\doc\", localFolderPath + @"\doc\");
            }
            catch (ArgumentException ae)
            {
                this.log.Error("docコピー中にエラーが発生しました(パスが無効である)。");
                this.log.Debug("docコピー中にエラーが発生しました(パスが無効である)。" + ae.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(パスが無効である)。", ae);
            }
            catch (DirectoryNotFoundException dnfe)
            {
                this.log.Error("docコピー中にエラーが発生しました(コピー元のディレクトリが存在しない)。");
                this.log.Debug("docコピー中にエラーが発生しました(コピー元のディレクトリが存在しない)。" + dnfe.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(コピー元のディレクトリが存在しない)。", dnfe);
            }
            catch (IOException ioe)
            {
                this.log.Error("docコピー中にエラーが発生しました(コピー元のディレクトリがルート ディレクトリである)。");
                this.log.Debug("docコピー中にエラーが発生しました(コピー元のディレクトリがルート ディレクトリである)。" + ioe.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(コピー元のディレクトリがルート ディレクトリである)。", ioe);
            }
            catch (OperationCanceledException oce)
            {
                this.log.Error("docコピー中にエラーが発生しました(ディレクトリ内のいくつかのファイルをコピーできなかった)。");
                this.log.Debug("docコピー中にエラーが発生しました(ディレクトリ内のいくつかのファイルをコピーできなかった)。" + oce.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(ディレクトリ内のいくつかのファイルをコピーできなかった)。", oce);
            }
            catch (InvalidOperationException ioe)
            {
                this.log.Error("docコピー中にエラーが発生しました(操作が巡回している)。");
                this.log.Debug("docコピー中にエラーが発生しました(操作が巡回している)。" + ioe.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(操作が巡回している)。", ioe);
            }
            catch (NotSupportedException nse)
            {
                this.log.Error("docコピー中にエラーが発生しました(パスにコロン (:) が含まれている)。");
                this.log.Debug("docコピー中にエラーが発生しました(パスにコロン (:) が含まれている)。" + nse.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(パスにコロン (:) が含まれている)。", nse);
            }
            catch (System.Security.SecurityException se)
            {
                this.log.Error("docコピー中にエラーが発生しました(ユーザーがパスを参照するのに必要なアクセス許可がない)。");
                this.log.Debug("docコピー中にエラーが発生しました(ユーザーがパスを参照するのに必要なアクセス許可がない)。" + se.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(ユーザーがパスを参照するのに必要なアクセス許可がない)。", se);
            }
            catch (UnauthorizedAccessException uae)
            {
                this.log.Error("docコピー中にエラーが発生しました(コピー先のファイルが存在するがアクセスできない)。");
                this.log.Debug("docコピー中にエラーが発生しました(コピー先のファイルが存在するがアクセスできない)。" + uae.ToString());

                throw new AdvanceException("docコピー中にエラーが発生しました(コピー先のファイルが存在するがアクセスできない)。", uae);
            }

        }



        /// <summary>
        /// Deletes the rows of the current SiteId from each table in the list, one DELETE per table
        /// in list order. It stops at the first failure and throws AdvanceException, leaving the
        /// later tables untouched.
        /// </summary>
        public void DeleteResolutionTable()
        {
            AdvanceDataAcccessUtil accessUtil = new AdvanceDataAcccessUtil();
            String sql = string.Empty;

            //分解テーブル
            string[] tableNameList = new string[] {"DT_SITE",
                                                   "DT_CART",
                                                   "DT_STYLE_SHEET",
                                                   "DT_ORDER_MAIL",
                                                   "DT_TAX",
                                                   "DT_CARRIAGE",
                                                   "DT_LAYOUT",
                                                   "DT_LAYOUT_HEADER",
                                                   "DT_LAYOUT_MAIN",
                                                   "DT_LAYOUT_WMENU",
                                                   "DT_LAYOUT_HMENU1",
                                                   "DT_LAYOUT_HMENU2",
                                                   "DT_LAYOUT_PARTS",
                                                   "DT_LAYOUT_FOOTER",
                                                   "DT_PAGE",
                                                   "DT_PAGE_FREE",
                                                   "DT_PAGE_INQUIRY",
                                                   "DT_PAGE_ITEM_INQUIRY",
                                                   "DT_PAGE_ITEM_SALE",
                                                   "DT_PAGE_OUTSIDE_LINK",
                                                   "DT_PARTS",
                                                   "DT_PARTS_INQUIRY",
                                                   "DT_PARTS_ITEM",
                                                   "DT_PARTS_ITEM_INQUIRY",
                                                   "DT_PAGE_ITEM_SALE_VIEW",
                                                   "DT_PAGE_ITEM_INQUIRY_VIEW",
                                                   "DT_MODULE",
                                                   "DT_MODULE_FREE",
                                                   "DT_MODULE_ITEM_LIST",
                                                   "DT_MODULE_CATEGORY_LINK",
                                                   "DT_MODULE_PAGE_LINK",
                                                   "DT_MODULE_PICKUP_ITEM",
                                                   "DT_MODULE_PROFILE",
                                                   "DT_MODULE_SLIDESHOW",
                                                   "DT_MODULE_USER_AUTH",
                                                   "DT_MODULE_BLOG",
                                                   "DT_ITEM",
                                                   "DT_ITEM_GROUP",
                                                   "DT_ITEM_CATEGORY",
                                                   "DT_ITEM_FREE",
                                                   "DT_ITEM_BACKUP",
                                                   "DT_ITEM_VARIATION",
                                                   "DT_ITEM_REVIEW",
                                                   "DT_CARRIAGE_TYPE",
                                                   "DT_CART_ORDER",
                                                   "DT_CART_SETTLE_PROCEDURE",
                                                   "DT_CART_SETTLE_AGENT",
                                                   "DT_USER"};

            OleDbCommand dc = null;
            for (int ii = 0; ii < tableNameList.Length; ii++)
            {
                // The table name comes from the fixed array. SITE_ID is bound through the "?"
                // placeholder, which OleDb fills by position, so the parameter's name does not
                // affect binding.
                sql = "DELETE FROM " + tableNameList[ii] + " WHERE SITE_ID = ? ";
                dc = new OleDbCommand(sql);
                dc.Parameters.Add(new OleDbParameter(
                                      "SITE_ID",
                                      this.SiteId));
                try
                {

                    this.log.Debug("デリート " + ii);
                    this.log.Debug(sql);
                    this.log.Debug("SITE_ID:" + this.SiteId);
                    // Each command is run on its own through accessUtil.Update.
                    accessUtil.Update(dc);
                }
                catch (Exception ex)
                {
                    lock (this)
                    {
                        this.log.Error("分解対象テーブルのデータ削除処理でエラー");
                        this.log.Debug(ex.ToString());
                    }
                    throw new AdvanceException("分解対象テーブルのデータ削除処理でエラーが発生しました。", ex);
                }
            }
        }



        /// <summary>
        /// プログレスバーを更新します。
        /// </summary>
        /// <param name="control"></param>
        /// <param name="setValue"></param>
        /// <param name="progressValue"></param>
        /// <param name="resultMessageDelegate"></param>
        private void ControlUpdata(Control control, SetVal setValue, int progressValue, SetResultMessageDelegate resultMessageDelegate,String mess)
        {
            // Acts only when called from a non-UI thread: it sets the bar value, then the result
            // text. On the UI thread it does nothing, and exceptions are swallowed.
            try
            {
                // 別スレッドから進捗バーにアクセス
                if (control.InvokeRequired == true)
                {
                    // setVal 進捗バー
                    control.Invoke(setValue, new object[] { progressValue });

                    // setResultMessag 結果表示テキスト
                    control.Invoke(resultMessageDelegate, new object[] { mess });
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// サイトバージョンチェック
        /// </summary>
        /// <returns></returns>
        public static bool SiteVersionCheck(string configDataCgiFilePass)
        {
            // Being static, the method builds its own logger from the declaring type.
            Logging log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            FileStream reader = null;
            StreamReader fileReader = null;
            String str = String.Empty;
            bool canUpdate = false;
            int majar = -1;
            int minor = -1;
            int release = -1;
            StringBuilder contents;
            Regex regex;
            Match match;

            // A missing file returns false after an error log.
            if (File.Exists(configDataCgiFilePass))
            {
                try
                {
                    // FileShare.Read lets other readers open the file while this one reads it.
                    reader = new FileStream(configDataCgiFilePass, FileMode.Open, FileAccess.Read, FileShare.Read);
                    fileReader = new StreamReader(reader);

                    contents = new StringBuilder();
                    // Lines are joined with Environment.NewLine so the regex can search the whole
                    // text in one pass.
                    while ((str = fileReader.ReadLine()) != null)
                    {
                        contents.Append(str + System.Environment.NewLine);
                    }
                    fileReader.Close();
                    reader.Close();

                    // site_versionを格納した行を抜き出す
                    regex = new Regex(@"\$_CONFIG_site_version += '(?<MAJOR>\d+)\.(?<MINOR>\d+)\.(?<RELEASE>\d+)';", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    // Matches the site_version assignment without regard to case, with one or more
                    // spaces before "=", a single space after it, and any number of digits in each
                    // part. Example: "$_CONFIG_site_version = '2.10.3';" gives 2, 10 and 3.
                    match = regex.Match(contents.ToString());
                    if (!match.Success)
                    {
                        regex = new Regex(@"\$_CONFIG_site_version += '(?<MAJOR>\d)\.(?<MINOR>\d\d)\.(?<RELEASE>\d)';", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                        match = regex.Match(contents.ToString());
                    }
                    if (match.Success)
                    {
                        // A digit run too long for int makes int.Parse throw OverflowException,
                        // which the catch below logs, so the method returns false.
                        majar = int.Parse(match.Groups["MAJOR"].Value);     // 対象サイトバージョンのメジャー
                        minor = int.Parse(match.Groups["MINOR"].Value);     // 対象サイトバージョンのマイナー
                        release = int.Parse(match.Groups["RELEASE"].Value); // 対象サイトバージョンのリリース

                        //バージョンテーブルからnetTANTEIバージョン取得
                        DataSet ds = GetMakeVersion();

                        // If the version table returns no rows, canUpdate stays false; only the
                        // first row is read.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = ds.Tables[0].Rows[0];
                            int mMajorVerion = AdvanceUtil.ConvInt(row[B0201VersionDataAccess.COLUMN_MAJOR_VERSION]);
                            int mMinorVerion = AdvanceUtil.ConvInt(row[B0201VersionDataAccess.COLUMN_MINOR_VERSION]);
                            int mReleaseVerion = AdvanceUtil.ConvInt(row[B0201VersionDataAccess.COLUMN_RELEASE_VERSION]);

                            // VersionChecker gets the table version first and the site version
                            // second, and its result becomes the return value.
                            canUpdate = VersionChecker(mMajorVerion, mMinorVerion, mReleaseVerion, majar, minor, release);
                        }
                    }
                    else
                    {
                        log.Error("サイトバージョン情報がみつかりませんでした。");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while reading, parsing or querying is logged with the file
                    // path and gives false.
                    log.Error("サイトバージョンチェック処理でエラーが発生しました。");
                    log.Debug("読み込みファイル：" + configDataCgiFilePass);
                    log.Debug(ex.ToString());
                }
            }
            else
            {
                log.Error("設定CGIファイルが見つかりませんでした。");
            }

            // Returns true only when the file exists, the version pattern matched, a version row
            // was found and VersionChecker returned true.
            return canUpdate;
        }

        #endregion


    }
}
