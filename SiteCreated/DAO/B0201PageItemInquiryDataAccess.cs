/*
 * Reads product inquiry page settings for one site from a tab-separated Shift-JIS data file into
 * an in-memory DataTable, then writes them to DT_PAGE_ITEM_INQUIRY in batched transactions. The
 * constructor stores the site id, folder name, CGI password and text converter in inherited fields
 * and defines the table's sixteen columns. Calling SetUpTabDataTable a second time would collide
 * on column names. Run builds each row from fifteen file fields plus the constructor's site id.
 * Three numeric fields are parsed as Int32 or stored as NULL when empty, and the rest pass through
 * textConverter.TextConvert. Insert runs only after a complete, error-free read and commits rows
 * in groups of LIMIT_RECODE_NUMBER.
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
    /// 商品問い合わせ
    /// </summary>
    class B0201PageItemInquiryDataAccess : B0201BaseClass
    {
        /// <summary>
        /// カラム数
        /// </summary>
        protected static int COLUMNS_NUMBER = 15;

        /// <summary>
        /// ファイル名
        /// </summary>
        public static string FILE_NAME = "\\dt_page_item_inquiry";

        /// <summary>
        /// These constants key both the DataTable columns and the parameter order for the INSERT.
        /// SITE_ID comes from the constructor rather than the file. That is why a file line has
        /// fifteen fields (COLUMNS_NUMBER) while the table has sixteen columns.
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_PAGE_ID = "PAGE_ID";
        public static string COLUMN_PAGE_BGCOLOR = "PAGE_BGCOLOR";
        public static string COLUMN_PAGE_BACKGROUND_FILE = "PAGE_BACKGROUND_FILE";
        public static string COLUMN_COM_NUM_PAGE = "COM_NUM_PAGE";
        public static string COLUMN_CMD_ITEM_FRM_THICK = "CMD_ITEM_FRM_THICK";
        public static string COLUMN_CMD_ITEM_FRM_CLR = "CMD_ITEM_FRM_CLR";
        public static string COLUMN_BKCOLOR_BRAND_NAME = "BKCOLOR_BRAND_NAME";
        public static string COLUMN_BKCOLOR_CMD_ITEM_FRM = "BKCOLOR_CMD_ITEM_FRM";
        public static string COLUMN_PAGE_TURNING_NEXT = "PAGE_TURNING_NEXT";
        public static string COLUMN_PAGE_TURNING_LAST = "PAGE_TURNING_LAST";
        public static string COLUMN_RECIEVE_MAIL = "RECIEVE_MAIL";
        public static string COLUMN_MAIL_SUBJECT = "MAIL_SUBJECT";
        public static string COLUMN_MAIL_HEADER = "MAIL_HEADER";
        public static string COLUMN_MAIL_FOOTER = "MAIL_FOOTER";
        public static string COLUMN_COMMENT1 = "COMMENT1";

        /// <summary>
        /// データテーブル
        /// </summary>
        private DataTable PageItemInquryDataTable = new DataTable();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="siteFolderName"></param>
        /// <param name="cgiPass"></param>
        /// <param name="textConverter"></param>
        public B0201PageItemInquiryDataAccess(int siteId, String siteFolderName, String cgiPass, B0213 textConverter)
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
            PageItemInquryDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));

            // ページID列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(Int32));

            // ページ背景色列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_PAGE_BGCOLOR, typeof(String));

            // ページ背景ファイル列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_PAGE_BACKGROUND_FILE, typeof(String));

            // 商品問い合わせ不可時表示ページ列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_COM_NUM_PAGE, typeof(Int32));

            // 商品問い合わせフォーム枠太さ列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_CMD_ITEM_FRM_THICK, typeof(Int32));

            // 商品問い合わせフォーム枠色列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_CMD_ITEM_FRM_CLR, typeof(String));

            // 商品問い合わせフォーム背景色(ブランドネーム)列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_BKCOLOR_BRAND_NAME, typeof(String));

            // 商品問い合わせフォーム背景色列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_BKCOLOR_CMD_ITEM_FRM, typeof(String));

            // 次へボタン文言列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_PAGE_TURNING_NEXT, typeof(String));

            // 前へボタン文言列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_PAGE_TURNING_LAST, typeof(String));

            // 受信メールアドレス列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_RECIEVE_MAIL, typeof(String));

            // メール件名列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_MAIL_SUBJECT, typeof(String));

            // メールヘッダ列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_MAIL_HEADER, typeof(String));

            // メールフッタ列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_MAIL_FOOTER, typeof(String));

            // コメント列を追加する。
            PageItemInquryDataTable.Columns.Add(COLUMN_COMMENT1, typeof(String));
        }
        #endregion


        #region ファイルデータ読み込み処理 Run()
        /* --------------------------------------------------
         * ファイルデータ読み込み処理
         * --------------------------------------------------
         */
        public void Run()
        {
            // readData lives outside the try so that each catch can log the line that was being
            // parsed when the failure happened.
            FileStream fs = null;
            String readData = String.Empty;
            String[] readLowData;
            StreamReader reader = null;
            DataRow newRow;
            // When the data file does not exist, Run logs the expected path at debug level and
            // returns before Insert, leaving the database untouched. A file removed after the
            // existence check makes the open throw FileNotFoundException, handled as an
            // IOException below.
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
                            // Fields are split on tabs with empty fields kept: a line with
                            // fourteen tabs yields fifteen fields and passes. An empty line yields
                            // one field, and an extra trailing tab yields sixteen. Both stop the
                            // read here; rows parsed so far remain in the table, but Insert is
                            // skipped.
                            lock (this)
                            {
                                log.Error("商品問い合わせ情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + readData);
                            }

                            // 例外を発生させる。
                            String msgStr = "商品問い合わせ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。";

                            log.Error(msgStr);
                            throw new AdvanceException(msgStr);
                        }

                        // 新規データレコードを作る。
                        newRow = PageItemInquryDataTable.NewRow();

                        // サイト画面ID
                        newRow[COLUMN_SITE_ID] = SiteId;

                        // ページID
                        if ("".Equals(readLowData[0]))
                        {
                            // Field 0 is the page id: an empty string becomes DBNull, and anything
                            // else must parse as Int32.
                            newRow[COLUMN_PAGE_ID] = DBNull.Value;
                        }
                        else
                        {
                            newRow[COLUMN_PAGE_ID] = Int32.Parse(readLowData[0]);
                        }

                        // ページ背景色
                        newRow[COLUMN_PAGE_BGCOLOR] = textConverter.TextConvert(readLowData[1]);

                        // ページ背景ファイル名
                        newRow[COLUMN_PAGE_BACKGROUND_FILE] = textConverter.TextConvert(readLowData[2]);

                        // 対象ページ
                        if ("".Equals(readLowData[3]))
                        {
                            // Field 3 follows the same rule as the page id. Empty gives NULL, and
                            // "12" gives 12. Text such as "12a" throws FormatException, and a
                            // value beyond the Int32 range throws OverflowException.
                            newRow[COLUMN_COM_NUM_PAGE] = DBNull.Value;
                        }
                        else
                        {
                            newRow[COLUMN_COM_NUM_PAGE] = Int32.Parse(readLowData[3]);
                        }

                        // 商品問い合わせフォーム枠太さ
                        if ("".Equals(readLowData[4]))
                        {
                            // Field 4, the form frame thickness, is the third and last numeric
                            // field. Fields 5 through 14 are all stored as converted text.
                            newRow[COLUMN_CMD_ITEM_FRM_THICK] = DBNull.Value;
                        }
                        else
                        {
                            newRow[COLUMN_CMD_ITEM_FRM_THICK] = Int32.Parse(readLowData[4]);
                        }

                        // 商品問い合わせフォーム枠色
                        newRow[COLUMN_CMD_ITEM_FRM_CLR] = textConverter.TextConvert(readLowData[5]);

                        // 背景色ブランド名
                        newRow[COLUMN_BKCOLOR_BRAND_NAME] = textConverter.TextConvert(readLowData[6]);

                        // 背景色商品問い合わせフォーム
                        newRow[COLUMN_BKCOLOR_CMD_ITEM_FRM] = textConverter.TextConvert(readLowData[7]);

                        // 次へ画像set
                        newRow[COLUMN_PAGE_TURNING_NEXT] = textConverter.TextConvert(readLowData[8]);

                        // 前へ画像set
                        newRow[COLUMN_PAGE_TURNING_LAST] = textConverter.TextConvert(readLowData[9]);

                        // 受信メールアドレス
                        newRow[COLUMN_RECIEVE_MAIL] = textConverter.TextConvert(readLowData[10]);

                        // メール件名
                        newRow[COLUMN_MAIL_SUBJECT] = textConverter.TextConvert(readLowData[11]);

                        // メールヘッダ
                        newRow[COLUMN_MAIL_HEADER] = textConverter.TextConvert(readLowData[12]);

                        // メールフッタ
                        newRow[COLUMN_MAIL_FOOTER] = textConverter.TextConvert(readLowData[13]);

                        // コメント
                        newRow[COLUMN_COMMENT1] = textConverter.TextConvert(readLowData[14]);

                        // データテーブルにデータレコードを追加する。
                        PageItemInquryDataTable.Rows.Add(newRow);
                    }
                }
                else
                {
                    lock (this)
                    {
                        log.Debug("商品問い合わせ情報データファイルデータファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    return;
                }
            }
            catch (IOException e)
            {
                // Any I/O failure while opening or reading the file is logged with the full path
                // and rethrown as AdvanceException, keeping the original exception as the inner
                // one.
                lock (this)
                {
                    log.Error("商品問い合わせ情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(e.ToString());
                }

                // 例外を発生させる。
                throw new AdvanceException("商品問い合わせ情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
            }
            catch (ArgumentException e)
            {
                // ArgumentException arises from creating the stream or reader, such as an invalid
                // character in the path. readData has not yet been assigned a line then, so the
                // logged line is empty.
                lock (this)
                {
                    log.Error("商品問い合わせ情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }

                // 例外を発生させる。
                throw new AdvanceException("商品問い合わせ情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
            }
            catch (FormatException e)
            {
                // Comes from Int32.Parse on fields 0, 3 or 4 when they hold non-numeric text;
                // readData holds the whole line for diagnosis.
                lock (this)
                {
                    log.Error("商品問い合わせ情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }
                // 例外を発生させる。
                throw new AdvanceException("商品問い合わせ情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
            }
            catch (OverflowException e)
            {
                // Comes from Int32.Parse on fields 0, 3 or 4 when the number does not fit in
                // Int32.
                lock (this)
                {
                    log.Error("商品問い合わせ情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }
                // 例外を発生させる。
                throw new AdvanceException("商品問い合わせ情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
            }
            finally
            {
                // Closing the reader also closes the underlying FileStream. When the file was
                // missing, reader is null and this does nothing. Control reaches Insert after this
                // block only when the try completed without an exception.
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
            // A fresh helper is created for every call and carries one transaction per batch. All
            // rows in the table are written each time. Since the table is not cleared here,
            // running Run or Insert twice on one instance inserts the earlier rows again.
            AdvanceDataAcccessUtil dataAccessUtil = new AdvanceDataAcccessUtil();

            // [商品問い合わせ情報]テーブル追加
            String tInsertSql = "INSERT INTO DT_PAGE_ITEM_INQUIRY"
                                +" ( SITE_ID, PAGE_ID, PAGE_BGCOLOR, PAGE_BACKGROUND_FILE, COM_NUM_PAGE "
                                +" , CMD_ITEM_FRM_THICK, CMD_ITEM_FRM_CLR, BKCOLOR_BRAND_NAME "
                                +" , BKCOLOR_CMD_ITEM_FRM, PAGE_TURNING_NEXT, PAGE_TURNING_LAST "
                                +" , RECIEVE_MAIL, MAIL_SUBJECT, MAIL_HEADER, MAIL_FOOTER, COMMENT1 ) "
                                +" VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

            // limitの数分ループで回す。
            int mod = PageItemInquryDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // Number of batches, rounded up. With a limit of 50 and 120 rows, mod is 20 and loop
            // becomes 2 + 1 = 3, covering rows 0–49, 50–99 and 100–119. An empty table gives loop
            // 0, so no transaction is started.
            int loop = PageItemInquryDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

            if (mod > 0)
            {
                loop++;
            }

            int index = 0;
            for (int i = 0; i < loop; i++)
            {
                // Each batch is committed separately. When a later batch fails, rows from batches
                // already committed remain in the database.
                dataAccessUtil.BeginTrans();

                // テーブルにInsertしていく
                for (int j = 0; j < B0201BaseClass.LIMIT_RECODE_NUMBER; j++)
                {
                    // 限界越境
                    if ((i * LIMIT_RECODE_NUMBER + j) >= PageItemInquryDataTable.Rows.Count)
                    {
                        // Reached only in the last, partial batch, once the running index passes
                        // the final row.
                        break;
                    }
                    // i * LIMIT_RECODE_NUMBER + j を入れていく
                    index = i * LIMIT_RECODE_NUMBER + j;

                    DataRow row = PageItemInquryDataTable.Rows[index];

                    // OleDb matches parameters to the ? placeholders by position, so these sixteen
                    // Add calls must follow the exact column order in tInsertSql. Reordering
                    // either one silently puts values in the wrong columns. DBNull values from
                    // empty numeric fields are written as NULL.
                    OleDbCommand insertCommand = new OleDbCommand(tInsertSql);
                    insertCommand.Parameters.Add(new OleDbParameter("SITE_ID", row[COLUMN_SITE_ID]));
                    insertCommand.Parameters.Add(new OleDbParameter("PAGE_ID", row[COLUMN_PAGE_ID]));
                    insertCommand.Parameters.Add(new OleDbParameter("PAGE_BGCOLOR", row[COLUMN_PAGE_BGCOLOR]));
                    insertCommand.Parameters.Add(new OleDbParameter("PAGE_BACKGROUND_FILE", row[COLUMN_PAGE_BACKGROUND_FILE]));
                    insertCommand.Parameters.Add(new OleDbParameter("COM_NUM_PAGE", row[COLUMN_COM_NUM_PAGE]));
                    insertCommand.Parameters.Add(new OleDbParameter("CMD_ITEM_FRM_THICK", row[COLUMN_CMD_ITEM_FRM_THICK]));
                    insertCommand.Parameters.Add(new OleDbParameter("CMD_ITEM_FRM_CLR", row[COLUMN_CMD_ITEM_FRM_CLR]));
                    insertCommand.Parameters.Add(new OleDbParameter("BKCOLOR_BRAND_NAME", row[COLUMN_BKCOLOR_BRAND_NAME]));
                    insertCommand.Parameters.Add(new OleDbParameter("BKCOLOR_CMD_ITEM_FRM", row[COLUMN_BKCOLOR_CMD_ITEM_FRM]));
                    insertCommand.Parameters.Add(new OleDbParameter("PAGE_TURNING_NEXT", row[COLUMN_PAGE_TURNING_NEXT]));
                    insertCommand.Parameters.Add(new OleDbParameter("PAGE_TURNING_LAST", row[COLUMN_PAGE_TURNING_LAST]));
                    insertCommand.Parameters.Add(new OleDbParameter("RECIEVE_MAIL", row[COLUMN_RECIEVE_MAIL]));
                    insertCommand.Parameters.Add(new OleDbParameter("MAIL_SUBJECT", row[COLUMN_MAIL_SUBJECT]));
                    insertCommand.Parameters.Add(new OleDbParameter("MAIL_HEADER", row[COLUMN_MAIL_HEADER]));
                    insertCommand.Parameters.Add(new OleDbParameter("MAIL_FOOTER", row[COLUMN_MAIL_FOOTER]));
                    insertCommand.Parameters.Add(new OleDbParameter("COMMENT1", row[COLUMN_COMMENT1]));

                    try
                    {
                        dataAccessUtil.Update(insertCommand);
                    }
                    catch (AdvanceException ae)
                    {
                        // The rollback undoes only the rows of the current batch. The failure is
                        // then rethrown as SystemException, a different type from the
                        // AdvanceException used for read failures.
                        dataAccessUtil.Rollback();

                        lock (this)
                        {
                            log.Error("商品問い合わせ情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(ae.ToString());
                        }

                        // 例外を発生させる。
                        throw new SystemException("商品問い合わせ情報DB書き込み処理でエラーが発生しました(更新エラー)。", ae);
                    }
                }

                // コミット
                try
                {
                    // Commit closes the current batch's transaction so that the next iteration can
                    // begin a new one on the same helper.
                    dataAccessUtil.Commit();
                }
                catch (AdvanceException ae)
                {
                    lock (this)
                    {
                        log.Error("商品問い合わせ情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ae.ToString());
                    }

                    // 例外を発生させる。
                    throw new SystemException("商品問い合わせ報DB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
                }
            }

        }
        #endregion
    }
}
