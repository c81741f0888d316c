/*
 * Loads one site's module item list settings from a tab-separated file and writes them into
 * DT_MODULE_ITEM_LIST. The constructor stores the site ID, folder name, CGI path and text
 * converter in inherited members and builds the seven-column in-memory table. Run reads the file
 * at the path built from SITE_PASS, the site folder, TMP_PASS, FILE_NAME and DAT_EXTENSION, adds
 * one row per line, and calls Insert only after every line has been read. Insert copies the table
 * to the database in batches of at most LIMIT_RECODE_NUMBER rows, each batch in its own
 * transaction. Read failures are logged and rethrown as AdvanceException, and database failures as
 * SystemException.
 */
using System;
using System.Text;
using System.Reflection;
using System.Data;
using System.IO;
using SHARP.Advance.Win.Common;
using System.Data.OleDb;

namespace SHARP.Advance.Win.SiteCreated.DAO {
    class B0201ModuleItemListDataAccess : B0201BaseClass {

        #region メンバ

        /// <summary>
        ///  ModuleItemListDataTable　変更不可
        /// </summary>
        private DataTable ModuleItemListDataTable = new DataTable();

        #endregion

        #region 定数

        #region 数値

        /// <summary>
        /// Expected number of fields per file line. It is one less than the table's seven columns
        /// because SITE_ID comes from the constructor argument, not from the file.
        /// </summary>
        protected static int COLUMNS_NUMBER = 6;

        #endregion

        #region コラム名

        /// <summary>tsvファイル格納パス</summary>
        public static String FILE_NAME = @"\dt_module_item_list";

        /// <summary>サイトID</summary>
        public static String COLUMN_SITE_ID = "SITE_ID";

        /// <summary>モジュールID</summary>
        public static String COLUMN_MODULE_ID = "MODULE_ID";

        /// <summary>フォントの種類</summary>
        public static String COLUMN_FONT_KIND = "FONT_KIND";

        /// <summary>フォントサイズ</summary>
        public static String COLUMN_SIZE_KIND = "SIZE_KIND";

        /// <summary>文字の色</summary>
        public static String COLUMN_CHAR_COLOR = "CHAR_COLOR";

        /// <summary>背景色</summary>
        public static String COLUMN_BKCOLOR = "BKCOLOR";

        /// <summary>外部のiconのパスと外部iconのファイル名を使って表示する文字列情報</summary>
        public static String COLUMN_ICON_SETTING = "ICON_SETTING";


        #endregion

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="siteId">サイトID</param>
        /// <param name="siteFolderName">サイトフォルダ名</param>
        /// <param name="cgiPass">CGI格納先ルートパス</param>
        /// <param name="textConverter">データ変換クラスのインスタンス</param>
        public B0201ModuleItemListDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter) {

            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;

            log = new Logging(MethodBase.GetCurrentMethod().DeclaringType);
            // The columns must exist before Run adds rows, so they are created during
            // construction.
            SetUpTabDataTable();

        }

        /// <summary>
        /// Adds the seven typed columns whose names Run and Insert use to store and read values.
        /// The constructor already calls this method, and a second call on the same instance would
        /// add names that already exist, which DataColumnCollection rejects with
        /// DuplicateNameException.
        /// </summary>
        public void SetUpTabDataTable() {
            // SITE_ID and MODULE_ID are typed int, so the integers parsed or passed in reach the
            // INSERT as numbers; the remaining columns hold converted text.
            ModuleItemListDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            ModuleItemListDataTable.Columns.Add(COLUMN_MODULE_ID, typeof(int));
            ModuleItemListDataTable.Columns.Add(COLUMN_FONT_KIND, typeof(string));
            ModuleItemListDataTable.Columns.Add(COLUMN_SIZE_KIND, typeof(string));
            ModuleItemListDataTable.Columns.Add(COLUMN_CHAR_COLOR, typeof(string));
            ModuleItemListDataTable.Columns.Add(COLUMN_BKCOLOR, typeof(string));
            ModuleItemListDataTable.Columns.Add(COLUMN_ICON_SETTING, typeof(string));
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 実行メソッド
        /// </summary>
        public void Run() {

            #region templet変数

            //FileStream読み込みファイル操作
            FileStream fileStream = null;

            //一行データ格納用
            string data = string.Empty;

            //分割したデータを格納する文字列配列
            string[] splitedData;

            //読み込み用ストリーム
            StreamReader streamReader = null;

            //一行をデータセット化するDataRow子クラス
            DataRow dataRow;

            #endregion

            // Each catch below logs the failure and rethrows it wrapped in AdvanceException,
            // keeping the cause as the inner exception. The finally block closes the reader on
            // every exit path, including the missing-file return, where the reader is still null.
            try {
                //指定フォルダにファイルがあるかチェック
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION)) {

                    // ファイルオブジェクト生成
                    fileStream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open); //FileMode.Openでファイルが無いとファイルオープンエラー

                    // ストリーム生成
                    streamReader = new StreamReader(fileStream, System.Text.Encoding.GetEncoding(932));

                    // データ取り込み＆読み込み
                    while ((data = streamReader.ReadLine()) != null) {

                        lock (this) {
                        }
                        //"\t"でデータ分割
                        splitedData = data.Split('\t');

                        //カラム数のチェック
                        if (splitedData.Length != COLUMNS_NUMBER) {

                            // Locking this instance keeps the three log lines of this error
                            // together with respect to any other code that locks the same object.
                            lock (this) {
                                log.Error("商品一覧モジュール設定情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + data);
                            }
                            log.Error("商品一覧モジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            // A line such as 12, A, B, C, D, E joined by tabs splits into six
                            // fields and passes; a blank line splits into one empty field and
                            // fails here. Because every handler rethrows, Insert is never reached
                            // once reading fails, so nothing from a bad file is written.
                            throw new AdvanceException("商品一覧モジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        //データをセット
                        dataRow = ModuleItemListDataTable.NewRow();
                        // Every row takes its site ID from the constructor, so all rows of one run
                        // share the same SITE_ID.
                        dataRow[COLUMN_SITE_ID] = SiteId;

                        //モジュールIDが空ならnull
                        if (splitedData[0].Equals("")) {
                            // An empty first field is stored as DBNull, and Insert passes it to
                            // the INSERT as a null MODULE_ID.
                            dataRow[COLUMN_MODULE_ID] = System.DBNull.Value;
                        } else {
                            // int.Parse throws FormatException for text such as "abc" and
                            // OverflowException for values outside the Int32 range, such as
                            // "3000000000". Both are caught below, and the offending line is
                            // written to the debug log.
                            dataRow[COLUMN_MODULE_ID] = int.Parse(splitedData[0]);
                        }
                        // Fields 1 to 5 are mapped by position after passing through
                        // textConverter.TextConvert. Reordering these lines changes which file
                        // column ends up in which table column.
                        dataRow[COLUMN_FONT_KIND] = textConverter.TextConvert(splitedData[1]);
                        dataRow[COLUMN_SIZE_KIND] = textConverter.TextConvert(splitedData[2]);
                        dataRow[COLUMN_CHAR_COLOR] = textConverter.TextConvert(splitedData[3]);
                        dataRow[COLUMN_BKCOLOR] = textConverter.TextConvert(splitedData[4]);
                        dataRow[COLUMN_ICON_SETTING] = textConverter.TextConvert(splitedData[5]);

                        ModuleItemListDataTable.Rows.Add(dataRow);

                    }

                } else {
                    lock (this) {
                        log.Debug("商品一覧モジュール設定情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }

                    // A missing file is not treated as an error: the method returns here without
                    // calling Insert, so nothing is written for this site.
                    return;
                }

            } catch (IOException IOException) {
                lock (this) {
                    log.Error("商品一覧モジュール設定情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(IOException.ToString());
                }
                throw new AdvanceException("商品一覧モジュール設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", IOException);

            } catch (ArgumentException ArgumentException) {
                // Handles an ArgumentException raised while opening the file or filling a row.
                // data holds the last line read, or an empty string if no line had been read yet.
                lock (this) {
                    log.Error("商品一覧モジュール設定情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(ArgumentException.ToString());
                }
                throw new AdvanceException("商品一覧モジュール設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ArgumentException);

            } catch (FormatException FormatException) {
                lock (this) {
                    log.Error("商品一覧モジュール設定情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(FormatException.ToString());
                }
                throw new AdvanceException("商品一覧モジュール設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", FormatException);

            } catch (OverflowException OverflowException) {
                lock (this) {
                    log.Error("商品一覧モジュール設定情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(OverflowException.ToString());
                }
                throw new AdvanceException("商品一覧モジュール設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", OverflowException);

            } finally {

                //ファイルが開いていれば閉じる
                if (streamReader != null) {
                    // Closing the StreamReader also closes the FileStream it wraps.
                    streamReader.Close();
                }

            }

            //DB書き込み
            Insert();

        }


        #region Insert

        /// <summary>
        /// Insert
        /// DB書込み
        /// </summary>
        public void Insert() {

            // A single helper instance is used for all batches, so BeginTrans, Update, Rollback
            // and Commit below all act on the same object.
            AdvanceDataAcccessUtil dataUtil = new AdvanceDataAcccessUtil();

            #region SQL文

            // OLE DB binds "?" placeholders by position, so the seven parameters added later must
            // follow this column order; their names play no part in binding.
            string insertSqlStr =
               " INSERT INTO DT_MODULE_ITEM_LIST "
            + " ( "
            + "     SITE_ID, "
            + "     MODULE_ID, "
            + "     FONT_KIND, "
            + "     SIZE_KIND, "
            + "     CHAR_COLOR, "
            + "     BKCOLOR, "
            + "     ICON_SETTING "
            + " ) "
            + " VALUES "
            + " ( "
            + "     ?, "
            + "     ?, "
            + "     ?, "
            + "     ?, "
            + "     ?, "
            + "     ?, "
            + "     ? "
            + " ) ";

            #endregion

            //ループ回数（端数があれば+1）
            int amari = ModuleItemListDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // The batch count is the row count divided by LIMIT_RECODE_NUMBER, rounded up by the
            // remainder check. With a limit of 100 and 250 rows, amari is 50 and loop becomes 2 +
            // 1 = 3. Zero rows give zero batches, and no transaction is opened.
            int loop = ModuleItemListDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

            if (amari > 0) {
                loop++;
            }
            int index = 0;

            // Each pass opens a transaction, inserts one batch and commits it. If a later batch
            // fails, the batches before it are already committed.
            for (int i = 0; i < loop; i++) {

                dataUtil.BeginTrans();

                //件数制限つき、件数分処理
                for (int j = 0; j < LIMIT_RECODE_NUMBER && i * LIMIT_RECODE_NUMBER + j < ModuleItemListDataTable.Rows.Count; j++) {

                    // The inner loop guard i * LIMIT_RECODE_NUMBER + j < Count ends the last,
                    // partial batch early. With the figures above, pass i = 2 covers indices 200
                    // through 249.
                    index = i * LIMIT_RECODE_NUMBER + j;

                    DataRow dataRow = ModuleItemListDataTable.Rows[index];
                    // A new command is created for each row and carries that row's seven values.
                    OleDbCommand command = new OleDbCommand(insertSqlStr);

                    // The order of these Add calls is what pairs each value with its "?" in
                    // insertSqlStr.
                    command.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, dataRow[COLUMN_SITE_ID]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_MODULE_ID, dataRow[COLUMN_MODULE_ID]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_FONT_KIND, dataRow[COLUMN_FONT_KIND]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_SIZE_KIND, dataRow[COLUMN_SIZE_KIND]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_CHAR_COLOR, dataRow[COLUMN_CHAR_COLOR]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_BKCOLOR, dataRow[COLUMN_BKCOLOR]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_ICON_SETTING, dataRow[COLUMN_ICON_SETTING]));


                    try {

                        dataUtil.Update(command);
                    } catch (AdvanceException e) {

                        // The rollback discards only the current batch's uncommitted inserts
                        // before the error is rethrown as SystemException with the cause attached.
                        dataUtil.Rollback();
                        lock (this) {
                            log.Error("商品一覧モジュール設定情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(e.ToString());
                        }
                        throw new SystemException("商品一覧モジュール設定情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
                    }
                }

                try {

                    // A commit failure is logged and wrapped in SystemException without a rollback
                    // call.
                    dataUtil.Commit();

                } catch (AdvanceException e) {

                    lock (this) {
                        log.Error("商品一覧モジュール設定情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(e.ToString());
                    }
                    throw new SystemException("商品一覧モジュール設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
                }
            }
        }
        #endregion

        #endregion
    }
}
