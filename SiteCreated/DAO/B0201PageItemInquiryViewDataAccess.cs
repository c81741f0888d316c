/*
 * Loads a tab-separated, Shift_JIS file of per-page display settings for a product inquiry view
 * into an in-memory DataTable, then writes each held row to DT_PAGE_ITEM_INQUIRY_VIEW with
 * parameterized OLE DB inserts. The constructor stores the site context and builds the table's
 * columns. Run reads and checks every line, then hands over to Insert, which commits the rows in
 * batches of LIMIT_RECODE_NUMBER. Each row gets the constructor's site id plus twenty fields from
 * the file, and empty numeric and flag fields become DBNull. A missing file ends Run without
 * touching the database, while a malformed line or an I/O failure is logged and rethrown as
 * AdvanceException.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Text;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO {
    /// <summary>
    /// One instance serves one site, and its DataTable is never cleared, so each further Run
    /// appends the file's rows to those already held, and the following Insert writes all of them.
    /// </summary>
    class B0201PageItemInquiryViewDataAccess : B0201BaseClass {
        
        /// <summary>
        /// Number of tab-separated fields every line must have. The DataTable has one more column
        /// because SITE_ID comes from the constructor rather than the file.
        /// </summary>
        protected static int COLUMNS_NUMBER = 20;
        
        /// <summary>
        /// The leading backslash is needed because this name is concatenated straight after
        /// TMP_PASS, with DAT_EXTENSION appended after it.
        /// </summary>
        public static string FILE_NAME = "\\dt_page_item_inquiry_view";
        /// <summary>
        /// These names label the DataTable columns. The INSERT text in Insert spells the SQL column
        /// names out literally, so changing a constant here does not change the SQL.
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_PAGE_ID = "PAGE_ID";
        public static string COLUMN_NAIL_VIEW = "NAIL_VIEW";
        public static string COLUMN_PAGE_VIEW = "PAGE_VIEW";
        public static string COLUMN_IMG_VIEW = "IMG_VIEW";
        public static string COLUMN_HEADER_IMG = "HEADER_IMG";
        public static string COLUMN_HEADER_COMMENT = "HEADER_COMMENT";
        public static string COLUMN_FOOTER_COMMENT = "FOOTER_COMMENT";
        public static string COLUMN_NAME_OF_ARTICLES = "NAME_OF_ARTICLES";
        public static string COLUMN_PRICE_TAX = "PRICE_TAX";
        public static string COLUMN_SIMPLE_EXPLANATION = "SIMPLE_EXPLANATION";
        public static string COLUMN_EXPLANATION = "EXPLANATION";
        public static string COLUMN_PUBLISHING_TERM = "PUBLISHING_TERM";
        public static string COLUMN_ARBITRARY_ITEM1 = "ARBITRARY_ITEM1";
        public static string COLUMN_ARBITRARY_ITEM2 = "ARBITRARY_ITEM2";
        public static string COLUMN_ARBITRARY_ITEM3 = "ARBITRARY_ITEM3";
        public static string COLUMN_ARBITRARY_ITEM4 = "ARBITRARY_ITEM4";
        public static string COLUMN_ARBITRARY_ITEM5 = "ARBITRARY_ITEM5";
        public static string COLUMN_ARBITRARY_ITEM6 = "ARBITRARY_ITEM6";
        public static string COLUMN_ARBITRARY_ITEM7 = "ARBITRARY_ITEM7";
        public static string COLUMN_ARBITRARY_ITEM8 = "ARBITRARY_ITEM8";

        /// <summary>
        /// Filled row by row in Run and read back by index in Insert.
        /// </summary>
        private DataTable PageItemInquiryViewDataTable = new DataTable();

        
        /// <summary>
        /// Fills the path and site fields that Run uses to build the file path. It also builds the
        /// schema, so Run can add rows straight away.
        /// </summary>
        public B0201PageItemInquiryViewDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter){
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;

            // The logger is named after the declaring type, so entries from this loader can be
            // told apart from other loaders.
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            SetUpTabDataTable();
        }


        /// <summary>
        /// Column order is the file's field order shifted by one: file field 0 goes to PAGE_ID,
        /// field 19 goes to ARBITRARY_ITEM8. The constructor already calls this, and calling it
        /// again would throw DuplicateNameException because the column names already exist.
        /// </summary>
        public void SetUpTabDataTable() {
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(int));
            // NAIL_VIEW is an int, not a flag, so Run fills it with Int32.Parse instead of
            // ConvBoolean.
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_NAIL_VIEW, typeof(int));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_PAGE_VIEW, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_IMG_VIEW, typeof(Boolean));
            // The three string columns are the only ones Run fills without an empty-to-DBNull
            // check.
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_HEADER_IMG, typeof(string));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_HEADER_COMMENT, typeof(string));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_FOOTER_COMMENT, typeof(string));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_NAME_OF_ARTICLES, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_PRICE_TAX, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_SIMPLE_EXPLANATION, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_EXPLANATION, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_PUBLISHING_TERM, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM1, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM2, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM3, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM4, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM5, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM6, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM7, typeof(Boolean));
            PageItemInquiryViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM8, typeof(Boolean));
        }
     
        /// <summary>
        /// Parses the whole file before writing anything. Insert is reached only when the file
        /// exists and every line parsed.
        /// </summary>
        public void Run() {

            StreamReader sr = null;
            FileStream fs = null;
            String readLineText = String.Empty;
            String[] columns;

            try {
                // The path is SITE_PASS + site folder + TMP_PASS + FILE_NAME + DAT_EXTENSION, and
                // it is rebuilt the same way for each use and log message below.
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION)) {

                    // This overload asks for read-write access with the default sharing, so the
                    // file must be writable. A sharing violation surfaces as IOException and is
                    // handled below.
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
                    // GetEncoding throws ArgumentException if "shift_jis" is not available, and
                    // that lands in the ArgumentException handler.
                    sr = new StreamReader(fs, System.Text.Encoding.GetEncoding("shift_jis"));

                    // ReadLine drops the line terminator. A blank line therefore splits into a
                    // single empty field and fails the column count check below.
                    while ((readLineText = sr.ReadLine()) != null) {
                        lock (this) { }
                        // Split keeps empty fields, so a line needs exactly 19 tabs to give 20
                        // fields. A trailing tab after 20 values gives 21 fields and is rejected.
                        columns = readLineText.Split('\t');

                        // The first bad line aborts the run. Rows added before it stay in the
                        // DataTable, but the exception leaves Run before Insert is called.
                        if (columns.Length != COLUMNS_NUMBER) {
                            lock (this) {
                                log.Error("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + readLineText);
                            }
                            log.Error("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        // NewRow only creates a row matching the schema. The row joins the table
                        // at Rows.Add after all fields are set.
                        DataRow dr = PageItemInquiryViewDataTable.NewRow();
                        // The site id comes from the constructor for every row, not from the file.
                        dr[COLUMN_SITE_ID] = SiteId;
                        // An empty field becomes DBNull, "12" becomes 12, and Int32.Parse accepts
                        // surrounding whitespace such as " 12". "abc" throws FormatException, and
                        // "3000000000" throws OverflowException; both are caught below with the
                        // line text logged.
                        if (columns[0].Equals("")) {
                            dr[COLUMN_PAGE_ID] = DBNull.Value;
                        } else {
                            dr[COLUMN_PAGE_ID] = Int32.Parse(columns[0]);
                        }
                        if (columns[1].Equals("")) {
                            dr[COLUMN_NAIL_VIEW] = DBNull.Value;
                        } else {
                            dr[COLUMN_NAIL_VIEW] = Int32.Parse(columns[1]);
                        }
                        if (columns[2].Equals("")) {
                            dr[COLUMN_PAGE_VIEW] = DBNull.Value;
                        } else {
                            // Non-empty flag text goes through textConverter.ConvBoolean. The
                            // DataRow converts the result to the Boolean column type, and if that
                            // fails it raises ArgumentException, which the handler below reports.
                            dr[COLUMN_PAGE_VIEW] = textConverter.ConvBoolean(columns[2]);
                        }
                        if (columns[3].Equals("")) {
                            dr[COLUMN_IMG_VIEW] = DBNull.Value;
                        } else {
                            dr[COLUMN_IMG_VIEW] = textConverter.ConvBoolean(columns[3]);
                        }
                        // The three text fields skip the empty check, so an empty field still goes
                        // through TextConvert and whatever it returns is stored.
                        dr[COLUMN_HEADER_IMG] = textConverter.TextConvert(columns[4]);
                        dr[COLUMN_HEADER_COMMENT] = textConverter.TextConvert(columns[5]);
                        dr[COLUMN_FOOTER_COMMENT] = textConverter.TextConvert(columns[6]);
                        if (columns[7].Equals("")) {
                            dr[COLUMN_NAME_OF_ARTICLES] = DBNull.Value;
                        } else {
                            dr[COLUMN_NAME_OF_ARTICLES] = textConverter.ConvBoolean(columns[7]);
                        }
                        if (columns[8].Equals("")) {
                            dr[COLUMN_PRICE_TAX] = DBNull.Value;
                        } else {
                            dr[COLUMN_PRICE_TAX] = textConverter.ConvBoolean(columns[8]);
                        }
                        if (columns[9].Equals("")) {
                            dr[COLUMN_SIMPLE_EXPLANATION] = DBNull.Value;
                        } else {
                            dr[COLUMN_SIMPLE_EXPLANATION] = textConverter.ConvBoolean(columns[9]);
                        }
                        if (columns[10].Equals("")) {
                            dr[COLUMN_EXPLANATION] = DBNull.Value;
                        } else {
                            dr[COLUMN_EXPLANATION] = textConverter.ConvBoolean(columns[10]);
                        }
                        if (columns[11].Equals("")) {
                            dr[COLUMN_PUBLISHING_TERM] = DBNull.Value;
                        } else {
                            dr[COLUMN_PUBLISHING_TERM] = textConverter.ConvBoolean(columns[11]);
                        }
                        // The eight arbitrary-item flags take file fields 12 to 19 in order.
                        if (columns[12].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM1] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM1] = textConverter.ConvBoolean(columns[12]);
                        }
                        if (columns[13].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM2] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM2] = textConverter.ConvBoolean(columns[13]);
                        }
                        if (columns[14].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM3] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM3] = textConverter.ConvBoolean(columns[14]);
                        }
                        if (columns[15].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM4] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM4] = textConverter.ConvBoolean(columns[15]);
                        }
                        if (columns[16].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM5] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM5] = textConverter.ConvBoolean(columns[16]);
                        }
                        if (columns[17].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM6] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM6] = textConverter.ConvBoolean(columns[17]);
                        }
                        if (columns[18].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM7] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM7] = textConverter.ConvBoolean(columns[18]);
                        }
                        if (columns[19].Equals("")) {
                            dr[COLUMN_ARBITRARY_ITEM8] = DBNull.Value;
                        } else {
                            dr[COLUMN_ARBITRARY_ITEM8] = textConverter.ConvBoolean(columns[19]);
                        }

                        // Rows are kept in file order, and Insert writes them in that order.
                        PageItemInquiryViewDataTable.Rows.Add(dr);
                    }
                } else {
                    // A missing file is logged only at debug level and is not treated as an error.
                    lock (this) {
                        log.Debug("商品問い合わせ用表示項目設定情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    // Returning here skips Insert, so no transaction is opened for this site.
                    return;
                }

            } catch (IOException e) {
                // The original exception is kept as the inner exception of the AdvanceException,
                // so callers can still see the I/O cause.
                lock (this) {
                    log.Error("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
            } catch (ArgumentException e) {
                lock (this) {
                    log.Error("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + readLineText);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
            } catch (FormatException e) {
                lock (this) {
                    log.Error("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + readLineText);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
            } catch (OverflowException e) {
                lock (this) {
                    log.Error("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + readLineText);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品問い合わせ用表示項目設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
            } finally {
                // Closing the StreamReader also closes the FileStream it wraps, on both the
                // success and the exception paths.
                if (sr != null) {
                    sr.Close();
                }
            }

            // Runs only after the reader is closed and every line has been added.
            Insert();
        }

        /// <summary>
        /// Writes every held row to the database, with one transaction and one commit per batch of
        /// LIMIT_RECODE_NUMBER rows.
        /// </summary>
        public void Insert() {
            AdvanceDataAcccessUtil dao = new AdvanceDataAcccessUtil();

            // OLE DB binds "?" placeholders by position, not by parameter name. The 21
            // placeholders must therefore line up with the column list here and with the order of
            // the Parameters.Add calls below.
            string insertQuery = "INSERT INTO DT_PAGE_ITEM_INQUIRY_VIEW " +
                " ( SITE_ID, PAGE_ID, NAIL_VIEW, PAGE_VIEW, IMG_VIEW, HEADER_IMG " +
                " , HEADER_COMMENT, FOOTER_COMMENT, NAME_OF_ARTICLES, PRICE_TAX " +
                " , SIMPLE_EXPLANATION, EXPLANATION, PUBLISHING_TERM, ARBITRARY_ITEM1 " +
                " , ARBITRARY_ITEM2, ARBITRARY_ITEM3, ARBITRARY_ITEM4, ARBITRARY_ITEM5 " +
                " , ARBITRARY_ITEM6, ARBITRARY_ITEM7, ARBITRARY_ITEM8 ) " +
                " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";



            // This is a ceiling division. If LIMIT_RECODE_NUMBER were 100, then 250 rows give mod
            // 50 and turn 2, which becomes 3 batches of 100, 100 and 50. Zero rows give turn 0, so
            // no transaction is started at all.
            int mod = PageItemInquiryViewDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            int turn = PageItemInquiryViewDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if (mod > 0) {
                turn++;
            }
            int i = 0;
            int j = 0;
            for (j = 0; j < turn; j++) {
                // Each batch has its own transaction. Batches committed earlier stay in the
                // database if a later batch fails.
                dao.BeginTrans();
                for (int k = 0; k < LIMIT_RECODE_NUMBER; k++) {
                    // Only the last batch stops early, once the absolute row index passes the
                    // final row.
                    if (j * LIMIT_RECODE_NUMBER + k >= PageItemInquiryViewDataTable.Rows.Count) {
                        break;
                    }
                    i = j * LIMIT_RECODE_NUMBER + k;
                    DataRow dr = PageItemInquiryViewDataTable.Rows[i];

                    //パラメータ設定
                    OleDbCommand dbComm = new OleDbCommand(insertQuery);

                    // These Add calls must follow the placeholder order in insertQuery, and DBNull
                    // values from Run are passed through as SQL NULL.
                    dbComm.Parameters.Add(new OleDbParameter("SITE_ID", dr[COLUMN_SITE_ID]));
                    dbComm.Parameters.Add(new OleDbParameter("PAGE_ID", dr[COLUMN_PAGE_ID]));
                    dbComm.Parameters.Add(new OleDbParameter("NAIL_VIEW", dr[COLUMN_NAIL_VIEW]));
                    dbComm.Parameters.Add(new OleDbParameter("PAGE_VIEW", dr[COLUMN_PAGE_VIEW]));
                    dbComm.Parameters.Add(new OleDbParameter("IMG_VIEW", dr[COLUMN_IMG_VIEW]));
                    dbComm.Parameters.Add(new OleDbParameter("HEADER_IMG", dr[COLUMN_HEADER_IMG]));
                    dbComm.Parameters.Add(new OleDbParameter("HEADER_COMMENT", dr[COLUMN_HEADER_COMMENT]));
                    dbComm.Parameters.Add(new OleDbParameter("FOOTER_COMMENT", dr[COLUMN_FOOTER_COMMENT]));
                    dbComm.Parameters.Add(new OleDbParameter("NAME_OF_ARTICLES", dr[COLUMN_NAME_OF_ARTICLES]));
                    dbComm.Parameters.Add(new OleDbParameter("PRICE_TAX", dr[COLUMN_PRICE_TAX]));
                    dbComm.Parameters.Add(new OleDbParameter("SIMPLE_EXPLANATION", dr[COLUMN_SIMPLE_EXPLANATION]));
                    dbComm.Parameters.Add(new OleDbParameter("EXPLANATION", dr[COLUMN_EXPLANATION]));
                    dbComm.Parameters.Add(new OleDbParameter("PUBLISHING_TERM", dr[COLUMN_PUBLISHING_TERM]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM1", dr[COLUMN_ARBITRARY_ITEM1]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM2", dr[COLUMN_ARBITRARY_ITEM2]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM3", dr[COLUMN_ARBITRARY_ITEM3]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM4", dr[COLUMN_ARBITRARY_ITEM4]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM5", dr[COLUMN_ARBITRARY_ITEM5]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM6", dr[COLUMN_ARBITRARY_ITEM6]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM7", dr[COLUMN_ARBITRARY_ITEM7]));
                    dbComm.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM8", dr[COLUMN_ARBITRARY_ITEM8]));

                    try {
                        // A failed insert rolls back the current batch only and ends the whole
                        // Insert with a SystemException that wraps the cause.
                        dao.Update(dbComm);
                    } catch (AdvanceException e) {
                        dao.Rollback();
                        lock (this) {
                            log.Error("商品問い合わせ用表示項目設定情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(e.ToString());
                        }
                        throw new SystemException("商品問い合わせ用表示項目設定情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
                    }
                }
                try {
                    // Committing here makes this batch permanent before the next one begins.
                    dao.Commit();
                } catch (AdvanceException e) {
                    lock (this) {
                        log.Error("商品問い合わせ用表示項目設定情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(e.ToString());
                    }
                    throw new SystemException("商品問い合わせ用表示項目設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
                }
            }
        }
    }
}
