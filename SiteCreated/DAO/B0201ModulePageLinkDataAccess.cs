/*
 * Reads module page link settings for one site from a tab-separated Shift-JIS data file into an
 * in-memory DataTable, then writes them to DT_MODULE_PAGE_LINK in batched transactions. The
 * constructor stores the site id, folder name, CGI password and text converter in inherited
 * fields, then defines the table's ten columns. Calling SetUpTabDataTable again would add
 * duplicate column names, which DataTable rejects. Run builds the file path from base-class
 * constants plus the site folder and turns each line into a row. Text fields pass through
 * textConverter.TextConvert. Insert runs only after the whole file has been read without error,
 * committing rows in groups of LIMIT_RECODE_NUMBER.
 */
using System;
using System.Text;
using System.Reflection;
using System.Data;
using SHARP.Advance.Win.Common;
using System.IO;
using System.Data.OleDb;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// モジュール設定ページリンク
    /// </summary>
    class B0201ModulePageLinkDataAccess : B0201BaseClass
    {
        /// <summary>
        /// カラム数
        /// </summary>
        protected static int COLUMNS_NUMBER = 9;

        /// <summary>
        /// ファイル名
        /// </summary>
        public static string FILE_NAME = "\\dt_module_page_link";

        /// <summary>
        /// These names serve both as DataTable column keys and as the order reference for the
        /// INSERT. SITE_ID is filled from the constructor's siteId, not from the file. That is why
        /// a file line carries nine fields (COLUMNS_NUMBER) while the table has ten columns.
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_MODULE_ID = "MODULE_ID";
        public static string COLUMN_DISP_SETTING = "DISP_SETTING";
        public static string COLUMN_FONT_KIND = "FONT_KIND";
        public static string COLUMN_SIZE_KIND = "SIZE_KIND";
        public static string COLUMN_CHAR_COLOR = "CHAR_COLOR";
        public static string COLUMN_BKCOLOR = "BKCOLOR";
        public static string COLUMN_CATEGORY_ICON = "CATEGORY_ICON";
        public static string COLUMN_FIRST_ICON_SET = "FIRST_ICON_SET";
        public static string COLUMN_SECOND_ICON_SET = "SECOND_ICON_SET";

        /// <summary>
        /// データテーブル
        /// </summary>
        private DataTable ModulePageLinkDataTable = new DataTable();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="siteFolderName"></param>
        /// <param name="cgiPass"></param>
        /// <param name="textConverter"></param>
        public B0201ModulePageLinkDataAccess(int siteId, String siteFolderName, String cgiPass, B0213 textConverter)
        {
            // サイトID
            SiteId = siteId;

            // サイトフォルダ名称
            SiteFolderName = siteFolderName;

            // CGIパスワード
            CgiPass = cgiPass;

            // TEXTコンバート
            this.textConverter = textConverter;

            // ログ初期化
            this.log = new Logging(MethodInfo.GetCurrentMethod().DeclaringType);

            // テーブル、カラム定義
            SetUpTabDataTable();
        }


        #region テーブル、カラム定義 SetUpTabDataTable()
        /// -------------------------------------------------
        /// <summary>
        /// テーブル、カラム定義
        /// </summary>
        /// -------------------------------------------------
        public void SetUpTabDataTable()
        {
            // サイトID列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));

            // モジュールID列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_MODULE_ID, typeof(Int32));

            // 表示設定列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_DISP_SETTING, typeof(String));

            // フォント種類列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_FONT_KIND, typeof(String));

            // サイズ種類列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_SIZE_KIND, typeof(String));

            // 文字色列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_CHAR_COLOR, typeof(String));

            // 背景色列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_BKCOLOR, typeof(String));

            // カテゴリアイコン列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_CATEGORY_ICON, typeof(String));

            // 1列目アイコン設定列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_FIRST_ICON_SET, typeof(String));

            // 2列目アイコン設定列を追加する。
            ModulePageLinkDataTable.Columns.Add(COLUMN_SECOND_ICON_SET, typeof(String));
        }
        #endregion


        #region ファイルデータ読み込み処理 Run()
        /* --------------------------------------------------
         * ファイルデータ読み込み処理
         * --------------------------------------------------
         */
        public void Run()
        {
            // readData is declared outside the try so the catch blocks can log the line being
            // processed when parsing failed.
            FileStream fs = null;
            String readData = String.Empty;
            String[] readLowData;
            StreamReader reader = null;
            DataRow newRow;
            // A missing file is not treated as an error: it is logged at debug level and Run
            // returns without calling Insert. If the file disappears between the existence check
            // and the open, the resulting FileNotFoundException is an IOException and is handled
            // by the I/O catch below.
            try
            {
                // 指定されたファイルが存在する場合
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    // 読み込みファイルオープン
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

                    // Shift-JISで読み込む
                    reader = new StreamReader(fs, Encoding.GetEncoding(932));

                    // 最後まで読む
                    while ((readData = reader.ReadLine()) != null)
                    {

                        // 読み込んだレコードを一旦配列へ格納
                        readLowData = readData.Split('\t');

                        // カラム数チェック
                        if (COLUMNS_NUMBER != readLowData.Length)
                        {
                            // Split keeps empty fields, so a line with eight tabs gives nine
                            // fields and passes. A blank line gives one field and a trailing extra
                            // tab gives ten; either aborts the whole read. Rows already added stay
                            // in the table, but Insert is not reached.
                            lock (this)
                            {
                                log.Error("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + readData);
                            }

                            // 例外を発生させる。
                            String msgStr = "ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。";

                            log.Error(msgStr);
                            throw new AdvanceException(msgStr);
                        }

                        // 新規データレコードを作る。
                        newRow = ModulePageLinkDataTable.NewRow();

                        // サイト画面ID
                        newRow[COLUMN_SITE_ID] = SiteId;

                        // モジュールID
                        if ("".Equals(readLowData[0]))
                        {
                            // An empty module id is stored as DBNull, so the insert writes NULL.
                            // Any other text must parse as Int32, otherwise Int32.Parse raises
                            // FormatException (for "1a") or OverflowException (for "3000000000"),
                            // both handled below.
                            newRow[COLUMN_MODULE_ID] = DBNull.Value;
                        }
                        else
                        {
                            newRow[COLUMN_MODULE_ID] = Int32.Parse(readLowData[0]);
                        }

                        // 表示設定
                        newRow[COLUMN_DISP_SETTING] = textConverter.TextConvert(readLowData[1]);

                        // フォント種類
                        newRow[COLUMN_FONT_KIND] = textConverter.TextConvert(readLowData[2]);

                        // サイズ種類
                        newRow[COLUMN_SIZE_KIND] = textConverter.TextConvert(readLowData[3]);

                        // 文字色
                        newRow[COLUMN_CHAR_COLOR] = textConverter.TextConvert(readLowData[4]);

                        // 背景色
                        newRow[COLUMN_BKCOLOR] = textConverter.TextConvert(readLowData[5]);

                        // カテゴリアイコン
                        newRow[COLUMN_CATEGORY_ICON] = textConverter.TextConvert(readLowData[6]);

                        // 第1アイコン設定
                        newRow[COLUMN_FIRST_ICON_SET] = textConverter.TextConvert(readLowData[7]);

                        // 第2アイコン設定
                        newRow[COLUMN_SECOND_ICON_SET] = textConverter.TextConvert(readLowData[8]);

                        // データテーブルにデータレコードを追加する。
                        ModulePageLinkDataTable.Rows.Add(newRow);
                    }
                }
                else
                {
                    lock (this)
                    {
                        log.Debug("ページリンクモジュールモジュール設定情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    return;
                }
            }
            catch (IOException e)
            {
                // Covers failures opening or reading the file. The error is rethrown as
                // AdvanceException with the original as inner exception, so callers see the same
                // exception type from every read failure handled here.
                lock (this)
                {
                    log.Error("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(e.ToString());
                }

                // 例外を発生させる。
                throw new AdvanceException("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
            }
            catch (ArgumentException e)
            {
                // ArgumentException comes from constructing the stream or reader, for example a
                // path with invalid characters. In that case readData has not yet been assigned a
                // line and logs as empty.
                lock (this)
                {
                    log.Error("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }

                // 例外を発生させる。
                throw new AdvanceException("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
            }
            catch (FormatException e)
            {
                // Raised by Int32.Parse on a non-numeric module id; readData holds the offending
                // line for the log.
                lock (this)
                {
                    log.Error("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }
                // 例外を発生させる。
                throw new AdvanceException("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
            }
            catch (OverflowException e)
            {
                // Raised by Int32.Parse when the module id is outside the Int32 range.
                lock (this)
                {
                    log.Error("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }
                // 例外を発生させる。
                throw new AdvanceException("ページリンクモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
            }
            finally
            {
                // Closing the StreamReader also closes the FileStream it wraps. On the early
                // return for a missing file, reader is still null and nothing is closed. Insert is
                // called after this block only when the try finished normally.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            // 読み込んだデータをデータベースにインサート
            Insert();

        }
        #endregion

        #region データベースへの書き込み Insert()
        /* --------------------------------------------------
         * データテーブルの内容をデータベースに書く。
         * --------------------------------------------------
         */
        public void Insert()
        {
            // A new helper is created on each call; its BeginTrans, Commit and Rollback bracket
            // each batch. Every row currently in the table is written. The table is never cleared
            // here, so calling Run or Insert again on the same instance writes the earlier rows a
            // second time.
            AdvanceDataAcccessUtil dataAccessUtil = new AdvanceDataAcccessUtil();

            // [ページリンクモジュールページ設定情報]テーブル追加
            String tInsertSql = "INSERT INTO DT_MODULE_PAGE_LINK"
                                +" ( SITE_ID, MODULE_ID, DISP_SETTING, FONT_KIND, SIZE_KIND "
                                +" , CHAR_COLOR, BKCOLOR, CATEGORY_ICON, FIRST_ICON_SET, SECOND_ICON_SET ) "
                                +" VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

            // limitの数分ループで回す。
            int mod = ModulePageLinkDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // loop is the number of batches, rounded up. For a limit of 100 and 250 rows, mod is
            // 50 and loop is 2, raised to 3, giving batches of 100, 100 and 50. With no rows loop
            // stays 0 and no transaction is begun.
            int loop = ModulePageLinkDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

            if (mod > 0)
            {
                loop++;
            }

            int index = 0;
            for (int i = 0; i < loop; i++)
            {
                // Each batch is its own transaction. A failure in a later batch therefore leaves
                // the earlier, already committed batches in the database.
                dataAccessUtil.BeginTrans();

                // テーブルにInsertしていく
                for (int j = 0; j < B0201BaseClass.LIMIT_RECODE_NUMBER; j++)
                {
                    // 限界越境
                    if ((i * LIMIT_RECODE_NUMBER + j) >= ModulePageLinkDataTable.Rows.Count)
                    {
                        // Only the final, partial batch reaches this break; full batches end when
                        // j reaches the limit.
                        break;
                    }
                    // i * LIMIT_RECODE_NUMBER + j を入れていく
                    index = i * LIMIT_RECODE_NUMBER + j;

                    DataRow row = ModulePageLinkDataTable.Rows[index];

                    // OleDb binds parameters by position to the ? placeholders, not by name. The
                    // Add calls below must therefore stay in the same order as the column list in
                    // tInsertSql. DBNull module ids are passed through and stored as NULL.
                    OleDbCommand insertCommand = new OleDbCommand(tInsertSql);
                    insertCommand.Parameters.Add(new OleDbParameter("SITE_ID", row[COLUMN_SITE_ID]));
                    insertCommand.Parameters.Add(new OleDbParameter("MODULE_ID", row[COLUMN_MODULE_ID]));
                    insertCommand.Parameters.Add(new OleDbParameter("DISP_SETTING", row[COLUMN_DISP_SETTING]));
                    insertCommand.Parameters.Add(new OleDbParameter("FONT_KIND", row[COLUMN_FONT_KIND]));
                    insertCommand.Parameters.Add(new OleDbParameter("SIZE_KIND", row[COLUMN_SIZE_KIND]));
                    insertCommand.Parameters.Add(new OleDbParameter("CHAR_COLOR", row[COLUMN_CHAR_COLOR]));
                    insertCommand.Parameters.Add(new OleDbParameter("BKCOLOR", row[COLUMN_BKCOLOR]));
                    insertCommand.Parameters.Add(new OleDbParameter("CATEGORY_ICON", row[COLUMN_CATEGORY_ICON]));
                    insertCommand.Parameters.Add(new OleDbParameter("FIRST_ICON_SET", row[COLUMN_FIRST_ICON_SET]));
                    insertCommand.Parameters.Add(new OleDbParameter("SECOND_ICON_SET", row[COLUMN_SECOND_ICON_SET]));

                    try
                    {
                        dataAccessUtil.Update(insertCommand);
                    }
                    catch (AdvanceException ae)
                    {
                        // Only the current batch is rolled back. The error is then wrapped as
                        // SystemException, so write failures reach callers as a different
                        // exception type from read failures.
                        dataAccessUtil.Rollback();

                        lock (this)
                        {
                            log.Error("ページリンクモジュールモジュール設定情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(ae.ToString());
                        }

                        // 例外を発生させる。
                        throw new SystemException("ページリンクモジュールモジュール設定情報DB書き込み処理でエラーが発生しました(更新エラー)。", ae);
                    }
                }

                // コミット
                try
                {
                    // Commit ends this batch's transaction; the next outer iteration begins a new
                    // one on the same helper.
                    dataAccessUtil.Commit();
                }
                catch (AdvanceException ae)
                {
                    lock (this)
                    {
                        log.Error("ページリンクモジュールモジュール設定情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ae.ToString());
                    }

                    // 例外を発生させる。
                    throw new SystemException("ページリンクモジュールモジュール設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
                }
            }

        }
        #endregion
    }
}
