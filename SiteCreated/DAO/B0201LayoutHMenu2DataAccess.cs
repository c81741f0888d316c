/*
 * Loads one tab-separated settings record for a site's layout menu part from a Shift_JIS data file
 * under the site's temporary folder and inserts it into the DT_LAYOUT_HMENU2 table. The
 * constructor stores the site context in the B0201BaseClass fields and builds the in-memory
 * DataTable schema. Run reads and validates the file, turns its fields into one DataRow and calls
 * Insert. Insert writes the table's rows through AdvanceDataAcccessUtil in separately committed
 * batches. Read failures reach the caller as AdvanceException and database failures as
 * SystemException, and each is logged first.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    class B0201LayoutHMenu2DataAccess:B0201BaseClass
        {

        /// <summary>
        /// Number of fields expected in the file; the table has one column more because SITE_ID
        /// comes from the constructor's siteId, not from the file. Declared with new, so it hides
        /// the base member and base-class code still sees its own value.
        /// </summary>
        new protected static int COLUMNS_NUMBER = 7;
        /// <summary>
        /// Placed between SITE_PASS + SiteFolderName + TMP_PASS and DAT_EXTENSION to form the full
        /// data-file path; the leading backslash supplies the separator.
        /// </summary>
        public static string FILE_NAME = @"\dt_layout_hmenu2";

        public static String COLUMN_SITE_ID = "SITE_ID";
        public static String COLUMN_SET_MODE = "SET_MODE";
        public static String COLUMN_DISP_POSITION = "DISP_POSITION";
        public static String COLUMN_MODULE_INTERVAL = "MODULE_INTERVAL";
        public static String COLUMN_MENU_WIDTH = "MENU_WIDTH";
        public static String COLUMN_MENU_WIDTH_UNIT = "MENU_WIDTH_UNIT";
        public static String COLUMN_BKCOLOR = "BKCOLOR";
        public static String COLUMN_FREE_SET_CONTENT = "FREE_SET_CONTENT";

        /// <summary>
        /// Filled by Run and read by Insert, so a row must be added before Insert has anything to
        /// write. Nothing here clears it, so each Run adds to the rows already present.
        /// </summary>
        private DataTable LayoutHMenu2DataTable = new DataTable();
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public B0201LayoutHMenu2DataAccess(int siteId, String siteFolderName, String cgiPass, B0213 textConverter)
        {
            // Run uses these base-class fields to build the file path, supply the row's SITE_ID
            // and convert the text fields.
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;

            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            // The schema must exist before Run creates rows, because NewRow and the column-name
            // indexers depend on these columns.
            SetUpTabDataTable();
        }

        /// <summary>
        /// DataTable作成
        /// </summary>
        public void SetUpTabDataTable()
        {
            // SITE_ID, MODULE_INTERVAL and MENU_WIDTH are integer columns, so both parsed ints and
            // DBNull fit. The same names are reused as OleDb parameter names in Insert. Calling
            // this a second time throws, because the column names already exist.
            LayoutHMenu2DataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
            LayoutHMenu2DataTable.Columns.Add(COLUMN_SET_MODE, typeof(String));
            LayoutHMenu2DataTable.Columns.Add(COLUMN_DISP_POSITION, typeof(String));
            LayoutHMenu2DataTable.Columns.Add(COLUMN_MODULE_INTERVAL, typeof(int));
            LayoutHMenu2DataTable.Columns.Add(COLUMN_MENU_WIDTH, typeof(int));
            LayoutHMenu2DataTable.Columns.Add(COLUMN_MENU_WIDTH_UNIT, typeof(String));
            LayoutHMenu2DataTable.Columns.Add(COLUMN_BKCOLOR, typeof(String));
            LayoutHMenu2DataTable.Columns.Add(COLUMN_FREE_SET_CONTENT, typeof(String));
        }

        /// <summary>
        /// データ登録
        /// </summary>
        public new void Run()
        {
            // Declared outside the try so that finally can close it on every path.
            FileStream fileStream = null;

            // Kept outside the try so the catch blocks can log the raw text; it is still empty if
            // the failure happens before ReadToEnd.
            String data = String.Empty;

            try
            {
                // A missing file is not an error. It is logged at debug level and Run returns
                // without calling Insert, so nothing is written to the database.
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    fileStream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

                    StreamReader sr = new StreamReader(fileStream, Encoding.GetEncoding(932));

                    // The whole file is one record. It is read in one go and split only on tabs,
                    // so line breaks do not separate records, and any line break present stays
                    // inside a field.
                    data = sr.ReadToEnd();

                    String[] columns = data.Split('\t');

                    // Exactly seven fields are required. A file with six tabs passes, while one
                    // with an extra trailing tab yields eight fields and is rejected.
                    if (columns.Length != COLUMNS_NUMBER)
                    {
                        lock (this)
                        {
                            log.Error("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + data);
                        }


                        log.Error("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        throw new AdvanceException("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                    }

                    // Field order in the file is fixed: 0 set mode, 1 display position, 2 module
                    // interval, 3 menu width, 4 width unit, 5 background colour, 6 free content.
                    DataRow row = LayoutHMenu2DataTable.NewRow();

                    row[COLUMN_SITE_ID] = SiteId;
                    row[COLUMN_SET_MODE] = textConverter.TextConvert(columns[0]);
                    row[COLUMN_DISP_POSITION] = textConverter.TextConvert(columns[1]);
                    // An empty field becomes DBNull and is stored as NULL. Otherwise int.Parse
                    // runs: text such as "12px" throws FormatException and a value above
                    // Int32.MaxValue throws OverflowException, and both are caught below.
                    if (columns[2].Equals("")) 
                    {
                        row[COLUMN_MODULE_INTERVAL] = DBNull.Value;
                    }
                    else
                    {
                        row[COLUMN_MODULE_INTERVAL] = int.Parse(columns[2]);
                    }
                    if (columns[3].Equals(""))
                    {
                        row[COLUMN_MENU_WIDTH] = DBNull.Value;
                    }
                    else
                    {
                        row[COLUMN_MENU_WIDTH] = int.Parse(columns[3]);
                    }
                    row[COLUMN_MENU_WIDTH_UNIT] = textConverter.TextConvert(columns[4]);
                    row[COLUMN_BKCOLOR] = textConverter.TextConvert(columns[5]);
                    // Only the free-content field goes through TextEditConvert; the other text
                    // fields use TextConvert.
                    row[COLUMN_FREE_SET_CONTENT] = textConverter.TextEditConvert(columns[6]);

                    LayoutHMenu2DataTable.Rows.Add(row);
                }
                else
                {
                    lock (this)
                    {
                        log.Debug("レイアウトパーツパーツ縦メニュー２ファイル情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }

                    return;
                }
            }
            catch (IOException ex)
            {
                // Each handler logs under the instance lock, then rethrows as AdvanceException
                // with the original as the inner exception. The caller therefore sees a single
                // exception type for every read failure.
                lock (this)
                {
                    log.Error("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(ex.ToString());
                }

                throw new AdvanceException("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ex);
            }
            catch (ArgumentException ex)
            {
                lock (this)
                {
                    log.Error("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(ex.ToString());
                }

                throw new AdvanceException("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ex);
            }
            catch (FormatException ex)
            {
                lock (this)
                {
                    log.Error("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(ex.ToString());
                }

                throw new AdvanceException("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", ex);
            }
            catch (OverflowException ex)
            {
                lock (this)
                {
                    log.Error("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(ex.ToString());
                }

                throw new AdvanceException("レイアウトパーツパーツ縦メニュー２ファイル情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", ex);
            }
            finally
            {
                // Closing the stream releases the file even when a handler has rethrown.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }


            // Reached only after a successful read, since the missing-file branch returns and
            // every catch rethrows.
            Insert();
        }

        /// <summary>
        /// DB書き込み
        /// </summary>
        public void Insert()
        {
            // One utility instance is used for every batch below.
            AdvanceDataAcccessUtil advanceUtil = new AdvanceDataAcccessUtil();
            // The statement uses positional ? markers, so OleDb binds parameters in the order they
            // are added, not by their names. The Parameters.Add calls below must follow this
            // column list.
            String sql = "INSERT INTO " +
                "DT_LAYOUT_HMENU2 " +
                " ( " +
                "SITE_ID, " +
                "SET_MODE, " +
                "DISP_POSITION, " +
                "MODULE_INTERVAL, " +
                "MENU_WIDTH, " +
                "MENU_WIDTH_UNIT, " +
                "BKCOLOR, " +
                "FREE_SET_CONTENT " +
                ") " +
                " VALUES ( " +
                "?, " +
                "?, " +
                "?, " +
                "?, " +
                "?, " +
                "?, " +
                "?, " +
                "? " +
                ") ";

            // The number of transactions is the row count divided by LIMIT_RECODE_NUMBER, rounded
            // up: with 250 rows and a limit of 100, 250 / 100 = 2 with remainder 50, so three
            // batches run. Run adds at most one row, so here there is one batch, or none for an
            // empty table.
            int remainder = LayoutHMenu2DataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            int frequencyUpdate = LayoutHMenu2DataTable.Rows.Count / LIMIT_RECODE_NUMBER;

            //割り切れるかどうかの判断
            if (remainder > 0)
            {
                frequencyUpdate += 1;
            }

            int loopCount = 0;

            for (int loopCountUpdate = 0; loopCountUpdate < frequencyUpdate; loopCountUpdate++)
            {
                advanceUtil.BeginTrans();

                for (int loopCountInTrans = 0; loopCountInTrans < LIMIT_RECODE_NUMBER; loopCountInTrans++)
                {
                    // The table index is the batch number times the limit plus the offset inside
                    // the batch. In the 250-row example the third batch covers rows 200–249 and
                    // breaks out when the index reaches 250.
                    loopCount = (loopCountUpdate * LIMIT_RECODE_NUMBER) + loopCountInTrans;

                    if (loopCount < LayoutHMenu2DataTable.Rows.Count)
                    {
                        DataRow rowSql = LayoutHMenu2DataTable.Rows[loopCount];

                        OleDbCommand cmd = new OleDbCommand(sql);
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, rowSql[COLUMN_SITE_ID]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_SET_MODE, rowSql[COLUMN_SET_MODE]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_DISP_POSITION, rowSql[COLUMN_DISP_POSITION]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_MODULE_INTERVAL, rowSql[COLUMN_MODULE_INTERVAL]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_MENU_WIDTH, rowSql[COLUMN_MENU_WIDTH]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_MENU_WIDTH_UNIT, rowSql[COLUMN_MENU_WIDTH_UNIT]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_BKCOLOR, rowSql[COLUMN_BKCOLOR]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_FREE_SET_CONTENT, rowSql[COLUMN_FREE_SET_CONTENT]));


                        // If one insert fails, only the current batch is rolled back and a
                        // SystemException is thrown; batches committed earlier stay in the
                        // database.
                        try
                        {
                            //SQLの実行
                            advanceUtil.Update(cmd);
                        }
                        catch (AdvanceException ex)
                        {
                            //ロールバック
                            advanceUtil.Rollback();

                            lock (this)
                            {
                                log.Error("レイアウトパーツパーツ縦メニュー２ファイル情報DB書き込み処理でエラー(更新エラー)");
                                log.Debug(ex.ToString());
                            }
                            throw new SystemException("レイアウトパーツパーツ縦メニュー２ファイル情報DB書き込み処理でエラーが発生しました(更新エラー)。", ex);
                        }

                    }
                    else
                    {
                        break;
                    }
                }

                // Each batch commits on its own. A commit failure is logged and rethrown as
                // SystemException.
                try
                {
                    //コミット
                    advanceUtil.Commit();
                }
                catch (AdvanceException ex)
                {
                    lock (this)
                    {
                        log.Error("レイアウトパーツ縦メニュー２情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ex.ToString());
                    }
                    throw new SystemException("レイアウトパーツ縦メニュー２情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ex);
                }
            }

        }

    }
}
