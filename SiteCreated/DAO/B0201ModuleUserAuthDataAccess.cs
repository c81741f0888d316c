/*
 * Loads a site's user-authentication module settings from a Shift_JIS, tab-separated data file,
 * one record per line, and inserts them into the DT_MODULE_USER_AUTH table. The constructor
 * records the site context in the B0201BaseClass fields and builds the DataTable schema. Run
 * parses each line into a DataRow and stops with an AdvanceException at the first bad line. It
 * then calls Insert, which writes the collected rows in batches of LIMIT_RECODE_NUMBER, each
 * committed separately. Database failures are rethrown as SystemException.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    class B0201ModuleUserAuthDataAccess : B0201BaseClass
    {

        /// <summary>
        /// Seven fields are expected per line; the table's eighth column, SITE_ID, is filled from
        /// the constructor argument. The new modifier hides the base member, so base-class code
        /// keeps seeing its own value.
        /// </summary>
        new protected static int COLUMNS_NUMBER = 7;
        /// <summary>
        /// Placed between SITE_PASS + SiteFolderName + TMP_PASS and DAT_EXTENSION to build the
        /// data-file path.
        /// </summary>
        public static string FILE_NAME = @"\dt_module_user_auth";

        public static String COLUMN_SITE_ID = "SITE_ID";
        public static String COLUMN_MODULE_ID = "MODULE_ID";
        public static String COLUMN_TITLE = "TITLE";
        public static String COLUMN_FONT_KIND = "FONT_KIND";
        public static String COLUMN_SIZE_KIND = "SIZE_KIND";
        public static String COLUMN_CHAR_COLOR = "CHAR_COLOR";
        public static String COLUMN_BKCOLOR = "BKCOLOR";
        public static String COLUMN_BKGRND_IMG_PATH = "BKGRND_IMG_PATH";

        /// <summary>
        /// Filled by Run and read by Insert. Nothing here clears it, so rows from an earlier Run on
        /// the same instance remain.
        /// </summary>
        private DataTable ModuleUserAuthDataTable = new DataTable();
        

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public B0201ModuleUserAuthDataAccess(int siteId, String siteFolderName, String cgiPass, B0213 textConverter)
        {
            // Run uses these base-class fields for the file path, the SITE_ID value and text
            // conversion.
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;

            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            // Must run before any row is created, because Run indexes rows by these column names.
            SetUpTabDataTable();
        }

        /// <summary>
        /// DataTable作成
        /// </summary>
        new public void SetUpTabDataTable()
        {
            // The new modifier hides the base method of the same name, so this version runs only
            // when called through this type, as the constructor does. A second call throws,
            // because the column names already exist.
            ModuleUserAuthDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
            ModuleUserAuthDataTable.Columns.Add(COLUMN_MODULE_ID, typeof(Int32));
            ModuleUserAuthDataTable.Columns.Add(COLUMN_TITLE, typeof(String));
            ModuleUserAuthDataTable.Columns.Add(COLUMN_FONT_KIND, typeof(String));
            ModuleUserAuthDataTable.Columns.Add(COLUMN_SIZE_KIND, typeof(String));
            ModuleUserAuthDataTable.Columns.Add(COLUMN_CHAR_COLOR, typeof(String));
            ModuleUserAuthDataTable.Columns.Add(COLUMN_BKCOLOR, typeof(String));
            ModuleUserAuthDataTable.Columns.Add(COLUMN_BKGRND_IMG_PATH, typeof(String));
        }

        /// <summary>
        /// データ登録
        /// </summary>
        public new void Run()
        {
            // Both are declared before the try so that finally can close the reader, which also
            // closes the underlying stream.
            FileStream fileStream = null;
            StreamReader sr = null;

            // Holds the line being parsed, so the catch blocks log the exact line that failed;
            // after the loop ends normally it is null.
            String data = String.Empty;
            try
            {
                // When the file is absent, Run logs at debug level and returns before Insert, so
                // nothing is written.
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    fileStream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

                    //文字コードをシフトJISに指定 
                    sr = new StreamReader(fileStream, Encoding.GetEncoding(932));

                    // Each line is one record, and ReadLine returns null at end of file. An empty
                    // file therefore yields no rows, and Insert then starts no transaction. A
                    // blank line splits into one field and fails the count check.
                    while ((data = sr.ReadLine()) != null)
                    {
                        String[] columns = data.Split('\t');

                        // The first line without exactly seven fields aborts the whole load.
                        // Insert is never reached, so no row from the file is written.
                        if (columns.Length != COLUMNS_NUMBER)
                        {
                            lock (this)
                            {
                                log.Error("ユーザ認証モジュール設定情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + data);
                            }


                            log.Error("ユーザ認証モジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("ユーザ認証モジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        DataRow row = ModuleUserAuthDataTable.NewRow();

                        row[COLUMN_SITE_ID] = SiteId;
                        // An empty module ID is stored as NULL. Otherwise int.Parse runs: "abc"
                        // raises FormatException and "3000000000" raises OverflowException, and
                        // each is caught below with the offending line logged.
                        if (columns[0].Equals(""))
                        {
                            row[COLUMN_MODULE_ID] = DBNull.Value;
                        }
                        else
                        {
                            row[COLUMN_MODULE_ID] = int.Parse(columns[0]);
                        }
                        // Fields 1–6 map in file order to title, font kind, size kind, character
                        // colour, background colour and background image path, each passed through
                        // textConverter.TextConvert.
                        row[COLUMN_TITLE] = textConverter.TextConvert(columns[1]);
                        row[COLUMN_FONT_KIND] = textConverter.TextConvert(columns[2]);
                        row[COLUMN_SIZE_KIND] = textConverter.TextConvert(columns[3]);
                        row[COLUMN_CHAR_COLOR] = textConverter.TextConvert(columns[4]);
                        row[COLUMN_BKCOLOR] = textConverter.TextConvert(columns[5]);
                        row[COLUMN_BKGRND_IMG_PATH] = textConverter.TextConvert(columns[6]);

                        ModuleUserAuthDataTable.Rows.Add(row);
                        
                    }
                }
                else
                {
                    lock (this)
                    {
                        log.Debug("ユーザ認証モジュール設定情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }

                    return;
                }
            }
            catch (IOException ex)
            {
                // Every handler logs under the instance lock, then rethrows as AdvanceException
                // carrying the original exception. The caller therefore sees one exception type
                // for both file and parse failures.
                lock (this)
                {
                    log.Error("ユーザ認証モジュール設定情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(ex.ToString());
                }

                throw new AdvanceException("ユーザ認証モジュール設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ex);
            }
            catch (ArgumentException ex)
            {
                lock (this)
                {
                    log.Error("ユーザ認証モジュール設定情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(ex.ToString());
                }

                throw new AdvanceException("ユーザ認証モジュール設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ex);
            }
            catch (FormatException ex)
            {
                lock (this)
                {
                    log.Error("ユーザ認証モジュール設定情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(ex.ToString());
                }
                throw new AdvanceException("ユーザ認証モジュール設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", ex);

            }
            catch (OverflowException ex)
            {
                lock (this)
                {
                    log.Error("ユーザ認証モジュール設定情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + data);
                    log.Debug(ex.ToString());
                }
                throw new AdvanceException("ユーザ認証モジュール設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", ex);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }


            // Reached only when the whole file has parsed, since every failure rethrows and the
            // missing-file branch returns.
            Insert();
        }

        /// <summary>
        /// DB書き込み
        /// </summary>
        public void Insert()
        {
            AdvanceDataAcccessUtil advanceUtil = new AdvanceDataAcccessUtil();
            // Values bind to the ? markers by position, so the Parameters.Add calls below must
            // follow this column order. The separate " , " piece only supplies the comma after
            // SIZE_KIND.
            String sql = "INSERT INTO " +
                "DT_MODULE_USER_AUTH " +
                " ( " +
                "SITE_ID, " +
                "MODULE_ID, " +
                "TITLE, " +
                "FONT_KIND, " +
                "SIZE_KIND " +
                " , " +
                "CHAR_COLOR, " +
                "BKCOLOR, " +
                "BKGRND_IMG_PATH " +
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

            // Batches are the row count divided by LIMIT_RECODE_NUMBER, rounded up. If the limit
            // were 100, 250 lines give two full batches plus a remainder of 50, so three
            // transactions run; exactly 200 lines give remainder 0 and two transactions.
            int remainder = ModuleUserAuthDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            int frequencyUpdate = ModuleUserAuthDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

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
                    // Global row index: the batch number times the limit plus the offset. In the
                    // 250-line case the last batch handles rows 200–249 and breaks at 250.
                    loopCount = (loopCountUpdate * LIMIT_RECODE_NUMBER) + loopCountInTrans;

                    if (loopCount < ModuleUserAuthDataTable.Rows.Count)
                    {
                        DataRow rowSql = ModuleUserAuthDataTable.Rows[loopCount];

                        // A fresh command is built for each row, carrying that row's eight values.
                        OleDbCommand cmd = new OleDbCommand(sql);
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, rowSql[COLUMN_SITE_ID]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_MODULE_ID, rowSql[COLUMN_MODULE_ID]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_TITLE, rowSql[COLUMN_TITLE]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_FONT_KIND, rowSql[COLUMN_FONT_KIND]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_SIZE_KIND, rowSql[COLUMN_SIZE_KIND]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_CHAR_COLOR, rowSql[COLUMN_CHAR_COLOR]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_BKCOLOR, rowSql[COLUMN_BKCOLOR]));
                        cmd.Parameters.Add(new OleDbParameter(COLUMN_BKGRND_IMG_PATH, rowSql[COLUMN_BKGRND_IMG_PATH]));


                        // A failed insert rolls back only the current batch, while batches already
                        // committed stay. The failure is rethrown as SystemException.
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
                                log.Error("ユーザ認証モジュール設定情報DB書き込み処理でエラー(更新エラー)");
                                log.Debug(ex.ToString());
                            }
                            throw new SystemException("ユーザ認証モジュール設定情報DB書き込み処理でエラーが発生しました(更新エラー)。", ex);
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                // Commit ends each batch, so every group of LIMIT_RECODE_NUMBER rows is stored
                // independently of later batches.
                try
                {
                    //コミット
                    advanceUtil.Commit();
                }
                catch (AdvanceException ex)
                {
                    lock (this)
                    {
                        log.Error("ユーザ認証モジュール設定情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ex.ToString());
                    }
                    throw new SystemException("ユーザ認証モジュール設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ex);
                }
            }

        }
    }
}
