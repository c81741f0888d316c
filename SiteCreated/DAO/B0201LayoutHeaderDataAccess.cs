/*
 * Loads one tab-separated layout header record from a Shift_JIS data file in the site's temporary
 * folder into an in-memory DataTable, then inserts the table's rows into DT_LAYOUT_HEADER through
 * parameterized OLE DB commands. The constructor stores the site values and builds the table's
 * nine columns. Run reads and checks the file, converts each field, adds one row and then calls
 * Insert. Insert walks the table in blocks of LIMIT_RECODE_NUMBER rows, each block in its own
 * transaction. Read errors are logged and rethrown as AdvanceException, and database errors as
 * SystemException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using System.Data.OleDb;

using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// 課室グループ元情報DB登録クラス
	/// </summary>

	internal class B0201LayoutHeaderDataAccess : B0201BaseClass
	{
        //--------- メンバ変数 ---------

        private DataTable LayoutHeaderDataTable = new DataTable();

        /// <summary>
        /// Expected number of tab-separated fields in the data file; it is one fewer than the
        /// table's column count because SITE_ID comes from the constructor, not from the file.
        /// </summary>
        protected static int COLUMNS_NUMBER = 8;
		
        /// <summary>
        /// 帳票ヘッダー情報テーブルデータ取得ファイル名
        /// </summary>
		public static string FILE_NAME = "\\dt_layout_header";

        /// <summary>
        /// These names serve both as DataTable column names and as OleDbParameter names; OLE DB
        /// binds the ? placeholders by position, so the order in which Insert adds parameters must
        /// match its INSERT column list.
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_SET_MODE = "SET_MODE";
        public static string COLUMN_HEADER_TEXT = "HEADER_TEXT";
        public static string COLUMN_TEXT_POSITION = "TEXT_POSITION";
        public static string COLUMN_HEADER_HEIGHT = "HEADER_HEIGHT";
        public static string COLUMN_IMAGE_SETTING = "IMAGE_SETTING";
        public static string COLUMN_LINK_AHEAD = "LINK_AHEAD";
        public static string COLUMN_WINDOW_OPR = "WINDOW_OPR";
        public static string COLUMN_FREE_SET_CONTENT = "FREE_SET_CONTENT";

		//--------- メソッド ---------

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="siteId">サイトID</param>
        /// <param name="siteFolderName">サイトフォルダーネーム</param>
        /// <param name="cgiPass">CGIパス</param>
        /// <param name="textConverter">テキスト変換クラス</param>
		public B0201LayoutHeaderDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter) : base()
		{
            // SiteId fills the SITE_ID column, and SiteFolderName picks the folder the data file
            // is read from.
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;

            // The logger is keyed to this class's type, taken by reflection from the running
            // constructor.
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            // Columns must exist before Run adds rows; calling SetUpTabDataTable again on the same
            // instance would throw, because a DataTable rejects a duplicate column name.
            SetUpTabDataTable();
		}

        /// <summary>
        /// テーブルデータクラスのセットアップ
        /// </summary>
        public void SetUpTabDataTable()
        {
            // Column types decide what a row accepts: SITE_ID and HEADER_HEIGHT take ints,
            // WINDOW_OPR takes a bool and the rest take strings; all accept DBNull, which Run uses
            // for an empty height or window field.
            LayoutHeaderDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            LayoutHeaderDataTable.Columns.Add(COLUMN_SET_MODE, typeof(string));
            LayoutHeaderDataTable.Columns.Add(COLUMN_HEADER_TEXT, typeof(string));
            LayoutHeaderDataTable.Columns.Add(COLUMN_TEXT_POSITION, typeof(string));
            LayoutHeaderDataTable.Columns.Add(COLUMN_HEADER_HEIGHT, typeof(int));
            LayoutHeaderDataTable.Columns.Add(COLUMN_IMAGE_SETTING, typeof(string));
            LayoutHeaderDataTable.Columns.Add(COLUMN_LINK_AHEAD, typeof(string));
            LayoutHeaderDataTable.Columns.Add(COLUMN_WINDOW_OPR, typeof(bool));
            LayoutHeaderDataTable.Columns.Add(COLUMN_FREE_SET_CONTENT, typeof(string));
        }

        /// <summary>
        /// ファイル読み込み実行処理
        /// </summary>
        public void Run()
        {
            // Declared before the try so that the finally block can close the stream and the catch
            // blocks can log readData even when a failure happens partway.
            FileStream file = null;
            string readData = String.Empty;
            string[] splitLine = null;
            StreamReader streamReader;
            DataRow newRow;

            try
            {
                //ファイルの有無確認
                if(File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    //ファイルを開く
                    file = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
                    // Shift_JIS decodes the file's bytes; any other encoding would garble the
                    // Japanese text before conversion.
                    streamReader = new StreamReader(file, System.Text.Encoding.GetEncoding("Shift_JIS"));

                    // The whole file is read as one string and split only on tabs, so it holds a
                    // single record; line breaks stay inside fields, and one extra tab anywhere
                    // makes the count check fail.
                    readData = streamReader.ReadToEnd();

                    //タブで分割
                    splitLine = readData.Split('\t');

                    //カラム数チェック
                    if(splitLine.Length != COLUMNS_NUMBER)
                    {
                        lock(this)
                        {
                            log.Error("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + readData);
                            log.Debug("splitLine.Length：" + splitLine.Length);
                            log.Debug("COLUMNS_NUMBER：" + COLUMNS_NUMBER);
                        }

                        log.Error("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        // Throwing here leaves the table unchanged and skips Insert, so a
                        // malformed file writes nothing.
                        throw new AdvanceException("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                    }

                    //データセットを作成
                    newRow = LayoutHeaderDataTable.NewRow();

                    // File fields 0 to 7 fill the columns after SITE_ID in order; text fields pass
                    // through textConverter.TextConvert, and the last field passes through
                    // TextEditConvert.
                    newRow[COLUMN_SITE_ID] = SiteId;
                    newRow[COLUMN_SET_MODE] = textConverter.TextConvert(splitLine[0]);
                    newRow[COLUMN_HEADER_TEXT] = textConverter.TextConvert(splitLine[1]);
                    newRow[COLUMN_TEXT_POSITION] = textConverter.TextConvert(splitLine[2]);
                    // An empty height field becomes a database NULL; otherwise int.Parse must
                    // succeed, e.g. "40" stores 40, while "4a" throws FormatException and a value
                    // beyond Int32 throws OverflowException, both caught below.
                    if(splitLine[3].Equals(""))
                    {
                        newRow[COLUMN_HEADER_HEIGHT] = DBNull.Value;
                    }
                    else
                    {
                        newRow[COLUMN_HEADER_HEIGHT] = int.Parse(splitLine[3]);
                    }
                    newRow[COLUMN_IMAGE_SETTING] = textConverter.TextConvert(splitLine[4]);
                    newRow[COLUMN_LINK_AHEAD] = textConverter.TextConvert(splitLine[5]);
                    if (splitLine[6].Equals(""))
                    {
                        newRow[COLUMN_WINDOW_OPR] = DBNull.Value;
                    }
                    else
                    {
                        // An empty window field also becomes NULL rather than going to
                        // ConvBoolean, whose result fills the bool column.
                        newRow[COLUMN_WINDOW_OPR] = textConverter.ConvBoolean(splitLine[6]);
                    }
                    newRow[COLUMN_FREE_SET_CONTENT] = textConverter.TextEditConvert(splitLine[7]);

                    LayoutHeaderDataTable.Rows.Add(newRow);
                }
                else
                {
                    lock(this)
                    {
                        log.Debug("レイアウトパーツヘッダーファイル情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }

                    // A missing file is not an error: it is only logged at debug level, and Run
                    // returns before Insert, so nothing is written.
                    return;
                }
            }
            catch(IOException exception)
            {
                lock(this)
                {
                    log.Error("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(exception.ToString());
                }

                // Each catch logs the path or the raw data, then wraps the cause in
                // AdvanceException, so callers handle a single exception type.
                throw new AdvanceException("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", exception);
            }
            catch(ArgumentException exception)
            {
                lock(this)
                {
                    log.Error("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(exception.ToString());
                }

                // An ArgumentException can come, for example, from the FileStream path, from
                // Encoding.GetEncoding or from a value that does not fit a column's type.
                throw new AdvanceException("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラーが発生しました(引数例外)。", exception);
            }
            catch(FormatException exception)
            {
                lock(this)
                {
                    log.Error("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(exception.ToString());
                }

                throw new AdvanceException("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", exception);
            }
            catch(OverflowException exception)
            {
                lock(this)
                {
                    log.Error("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(exception.ToString());
                }

                throw new AdvanceException("レイアウトパーツヘッダーファイル情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", exception);
            }
            finally
            {
                // Runs on every path, including the early return and the rethrows, releasing the
                // file handle opened above.
                if(file != null)
                {
                    file.Close();
                }
            }

            // Reached only when the file existed and its row was added; the file is already closed
            // by then.
            Insert();
        }

        /// <summary>
        /// DBInsert実行処理
        /// </summary>
        public void Insert()
        {
            AdvanceDataAcccessUtil advanceDataAcccessUtil = new AdvanceDataAcccessUtil();

            // Nine ? placeholders, matched by position to the nine parameters added below in the
            // same column order.
            string sql = "INSERT INTO DT_LAYOUT_HEADER " +
                         " ( SITE_ID, " +
                         "SET_MODE, " +
                         "HEADER_TEXT, " +
                         "TEXT_POSITION,  " +
                         "HEADER_HEIGHT, " +
                         "IMAGE_SETTING, " +
                         "LINK_AHEAD, " +
                         "WINDOW_OPR,  " +
                         "FREE_SET_CONTENT " +
                         ") " +
                         " VALUES " +
                         " ( ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

            // The block count is the row count divided by LIMIT_RECODE_NUMBER, rounded up: with a
            // limit of 100 and 250 rows, 250 / 100 = 2 with remainder 50, giving 3 blocks of 100,
            // 100 and 50 rows. With zero rows there are no blocks and no transaction begins.
            int restRecode = LayoutHeaderDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            int fileCount = LayoutHeaderDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if(restRecode > 0)
            {
                fileCount++;
            }

            int recode = 0;

            // Here "file" is a block index, not a file.
            for(int file = 0; file < fileCount; file++)
            {
                // Each block gets its own transaction on the single utility instance that all
                // blocks share.
                advanceDataAcccessUtil.BeginTrans();

                for(int block = 0; block < LIMIT_RECODE_NUMBER; block++)
                {
                    // Rows are addressed as block index * limit + offset; once that passes the row
                    // count, which can happen only in the last block, the inner loop stops early.
                    if(file * LIMIT_RECODE_NUMBER + block < LayoutHeaderDataTable.Rows.Count)
                    {
                        recode = file * LIMIT_RECODE_NUMBER + block;
                        DataRow newRow = LayoutHeaderDataTable.Rows[recode];

                        // A new command is built for each row, with no connection set on it here.
                        OleDbCommand command = new OleDbCommand(sql);
                        command.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, newRow[COLUMN_SITE_ID]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_SET_MODE, newRow[COLUMN_SET_MODE]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_HEADER_TEXT, newRow[COLUMN_HEADER_TEXT]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_TEXT_POSITION, newRow[COLUMN_TEXT_POSITION]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_HEADER_HEIGHT, newRow[COLUMN_HEADER_HEIGHT]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_IMAGE_SETTING, newRow[COLUMN_IMAGE_SETTING]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_LINK_AHEAD, newRow[COLUMN_LINK_AHEAD]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_WINDOW_OPR, newRow[COLUMN_WINDOW_OPR]));
                        command.Parameters.Add(new OleDbParameter(COLUMN_FREE_SET_CONTENT, newRow[COLUMN_FREE_SET_CONTENT]));

                        try
                        {
                            advanceDataAcccessUtil.Update(command);
                        }
                        catch(AdvanceException exception)
                        {
                            // An update failure rolls back only the current block; blocks
                            // committed earlier stay in the database.
                            advanceDataAcccessUtil.Rollback();

                            lock(this)
                            {
                                log.Error("レイアウトパーツヘッダーファイル情報DB書き込み処理でエラー(更新エラー)");
                                log.Debug(exception.ToString());
                            }

                            throw new SystemException("レイアウトパーツヘッダーファイル情報DB書き込み処理でエラーが発生しました(更新エラー)。", exception);
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                try
                {
                    // Commit ends this block's transaction before the next BeginTrans; a commit
                    // failure is logged and rethrown as SystemException, which stops any later
                    // blocks.
                    advanceDataAcccessUtil.Commit();
                }
                catch(AdvanceException exception)
                {
                    lock(this)
                    {
                        log.Error("レイアウトパーツヘッダーファイル情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(exception.ToString());
                    }

                    throw new SystemException("レイアウトパーツヘッダーファイル情報DB書き込み処理でエラーが発生しました(コミットエラー)。", exception);
                }
            }
        }
	}
}
