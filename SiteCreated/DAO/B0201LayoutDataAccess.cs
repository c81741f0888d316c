/*
 * Loads the site's layout pattern file and stores its rows in the DT_LAYOUT table. The constructor
 * stores the site context and builds a 21-column DataTable schema. Run then reads the
 * tab-separated Shift_JIS file from the site's temporary folder. It turns each 20-field line into
 * one row and prefixes it with the constructor's site ID. After a complete read it calls Insert,
 * which writes every buffered row through OleDb in batches of LIMIT_RECODE_NUMBER, one transaction
 * per batch. If the file is missing, Run writes nothing to the database. Any parse or I/O error
 * stops the run before Insert is reached.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.IO;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// レイアウトパターン情報の読み込みと登録処理を行うクラス
    /// </summary>
    class B0201LayoutDataAccess : B0201BaseClass
    {
        # region フィールド
        /// <summary>レイアウトパターン識別ID</summary>
        protected int layoutPatternId;
        /// <summary>
        /// レイアウトパターン識別IDの取得・設定
        /// </summary>
        public int LayoutPatternId
        {
            // Run overwrites this for every line it parses, so after a successful read it holds
            // the pattern ID of the last line in the file.
            set { this.layoutPatternId = value; }
            get { return layoutPatternId; }
        }

        /// <summary>レイアウトパターン情報用データテーブル</summary>
        private DataTable LayoutDataTable = new DataTable();
        # endregion

        # region 定数
        /// <summary>ファイル情報一行分の項目数</summary>
        protected static int COLUMNS_NUMBER = 20;
        /// <summary>ファイル名</summary>
        public static string FILE_NAME = @"\dt_layout";
        /// <summary>カラム名</summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        /// <summary>カラム名</summary>
        public static string COLUMN_LAYOUT_PATTERN_ID = "LAYOUT_PATTERN_ID";
        /// <summary>カラム名</summary>
        public static string COLUMN_WHOLE_DISP_POSI = "WHOLE_DISP_POSI";
        /// <summary>カラム名</summary>
        public static string COLUMN_PAGE_BLANK_LEFT = "PAGE_BLANK_LEFT";
        /// <summary>カラム名</summary>
        public static string COLUMN_PAGE_BLANK_TOP = "PAGE_BLANK_TOP";
        /// <summary>カラム名</summary>
        public static string COLUMN_WHOLE_WIDTH_VALUE = "WHOLE_WIDTH_VALUE";
        /// <summary>カラム名</summary>
        public static string COLUMN_WHOLE_WIDTH_UNIT = "WHOLE_WIDTH_UNIT";
        /// <summary>カラム名</summary>
        public static string COLUMN_BASIC_FONT_KIND = "BASIC_FONT_KIND";
        /// <summary>カラム名</summary>
        public static string COLUMN_SIZE_KIND = "SIZE_KIND";
        /// <summary>カラム名</summary>
        public static string COLUMN_BKCOLOR = "BKCOLOR";
        /// <summary>カラム名</summary>
        public static string COLUMN_BKGRND_IMG_PATH = "BKGRND_IMG_PATH";
        /// <summary>カラム名</summary>
        public static string COLUMN_BKGRND_IMG_PROCESS = "BKGRND_IMG_PROCESS";
        /// <summary>カラム名</summary>
        public static string COLUMN_EDIT_BKCOLOR = "EDIT_BKCOLOR";
        /// <summary>カラム名</summary>
        public static string COLUMN_EDIT_BKGRND_IMG = "EDIT_BKGRND_IMG";
        /// <summary>カラム名</summary>
        public static string COLUMN_EDIT_BKGRND_IMG_PROCESS = "EDIT_BKGRND_IMG_PROCESS";
        /// <summary>カラム名</summary>
        public static string COLUMN_CHAR_COLOR = "CHAR_COLOR";
        /// <summary>カラム名</summary>
        public static string COLUMN_CHAR_CLR_LINK_UNVISIT = "CHAR_CLR_LINK_UNVISIT";
        /// <summary>カラム名</summary>
        public static string COLUMN_CHAR_CLR_LINK_SELECT = "CHAR_CLR_LINK_SELECT";
        /// <summary>カラム名</summary>
        public static string COLUMN_CHAR_CLR_LINK_VISIT = "CHAR_CLR_LINK_VISIT";
        /// <summary>カラム名</summary>
        public static string COLUMN_LINK_CHAR_UNDER_LINE = "LINK_CHAR_UNDER_LINE";
        /// <summary>カラム名</summary>
        public static string COLUMN_LINK_CHAR_BKCOLOR = "LINK_CHAR_BKCOLOR";            
        # endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="siteId">サイトID</param>
        /// <param name="siteFolderName">サイトフォルダ名</param>
        /// <param name="cgiPass">cgiパス</param>
        /// <param name="textConverter">文字変換処理クラス</param>
        public B0201LayoutDataAccess(int siteId, string siteFolderName
            , string cgiPass, B0213 textConverter)
        {
            //初期化処理
            this.SiteId = siteId;
            // The folder name is joined between SITE_PASS and TMP_PASS to locate the data file, so
            // it must not carry its own leading or trailing separator beyond what those constants
            // expect.
            this.SiteFolderName = siteFolderName;
            this.CgiPass = cgiPass;
            // Every text field Run reads passes through this converter before it is stored, so it
            // must be set before Run is called.
            this.textConverter = textConverter;
            // The logger is tagged with the type that declares this constructor, taken through
            // reflection at run time.
            this.log = new Logging(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
            //データテーブルの表設定
            this.SetUpTabDataTable();
        }
        # endregion

        # region 公開メソッド
        /// <summary>
        /// データテーブルの設定処理
        /// </summary>
        public void SetUpTabDataTable()
        {
            //カラム名の追加
            this.LayoutDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            // SITE_ID above comes from the constructor, not the file; from here on, file field i
            // fills column i+1, so column 1 (LAYOUT_PATTERN_ID) takes field 0 and column 20 takes
            // field 19.
            this.LayoutDataTable.Columns.Add(COLUMN_LAYOUT_PATTERN_ID, typeof(int));
            this.LayoutDataTable.Columns.Add(COLUMN_WHOLE_DISP_POSI, typeof(string));
            // The three columns from here are typed int, like LAYOUT_PATTERN_ID, and must receive
            // parsed integers; every other column added here is a string.
            this.LayoutDataTable.Columns.Add(COLUMN_PAGE_BLANK_LEFT, typeof(int));
            this.LayoutDataTable.Columns.Add(COLUMN_PAGE_BLANK_TOP, typeof(int));
            this.LayoutDataTable.Columns.Add(COLUMN_WHOLE_WIDTH_VALUE, typeof(int));
            this.LayoutDataTable.Columns.Add(COLUMN_WHOLE_WIDTH_UNIT, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_BASIC_FONT_KIND, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_SIZE_KIND, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_BKCOLOR, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_BKGRND_IMG_PATH, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_BKGRND_IMG_PROCESS, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_EDIT_BKCOLOR, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_EDIT_BKGRND_IMG, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_EDIT_BKGRND_IMG_PROCESS, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_CHAR_COLOR, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_CHAR_CLR_LINK_UNVISIT, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_CHAR_CLR_LINK_SELECT, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_CHAR_CLR_LINK_VISIT, typeof(string));
            this.LayoutDataTable.Columns.Add(COLUMN_LINK_CHAR_UNDER_LINE, typeof(string));
            // Adding a column whose name already exists raises DuplicateNameException, so this
            // schema setup only succeeds once per instance, and the constructor already performs
            // it.
            this.LayoutDataTable.Columns.Add(COLUMN_LINK_CHAR_BKCOLOR, typeof(string));
        }

        /// <summary>
        /// レイアウトパターンファイル情報データ処理
        /// </summary>
        public void Run()
        {
            //初期化処理
            FileStream aFile = null;
            // The reader is declared outside the try so the finally block can close it on every
            // path, including the early return and all catches.
            StreamReader aReader = null;
            // This keeps the last line read so each catch block can log the exact line that failed
            // to parse.
            string sReadLine = "";
            try
            {
                //ファイルの存在確認
                if (File.Exists(B0201BaseClass.SITE_PASS + this.SiteFolderName
                    + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION))
                {
                    //ストリームの作成
                    aFile = new FileStream(
                        B0201BaseClass.SITE_PASS + this.SiteFolderName
                        + B0201BaseClass.TMP_PASS + FILE_NAME 
                        + B0201BaseClass.DAT_EXTENSION, FileMode.Open);

                    // 文字コード指定
                    aReader = new StreamReader(aFile, System.Text.Encoding.GetEncoding("Shift_JIS"));

                    //サイトレイアウト情報ファイルのデータを一行ずつ取得
                    while ((sReadLine = aReader.ReadLine()) != null)
                    {
                        //Tabで分割してデータを取得
                        string[] splitLine = sReadLine.Split(new char[] { '\t' });

                        //1行分のデータがダメだったらエラー
                        if (splitLine.Length != COLUMNS_NUMBER)
                        {
                            // The lock groups this block of log calls so other blocks that lock
                            // the same instance cannot write between them.
                            lock (this)
                            {
                                log.Error("レイアウトファイル情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + sReadLine);
                                // A line with 19 tabs splits into 20 fields and passes; an extra
                                // trailing tab yields 21 fields, and a blank line yields 1, so
                                // either one aborts the read.
                                log.Debug("splitLine.Length：" + splitLine.Length);
                                log.Debug("COLUMNS_NUMBER：" + COLUMNS_NUMBER);
                            }
                            log.Error("レイアウトファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            // Throwing here ends the read before Insert runs, so no row from the
                            // file reaches the database, although rows already parsed stay in the
                            // in-memory table.
                            throw new AdvanceException("レイアウトファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        //新規行の追加
                        DataRow laydrAdd = this.LayoutDataTable.NewRow();

                        //各フィールドの値を追加
                        laydrAdd[COLUMN_SITE_ID] = this.SiteId;
                        // int.Parse throws FormatException for empty or non-numeric text and
                        // OverflowException for values outside the Int32 range; the matching catch
                        // blocks below log the whole line.
                        laydrAdd[COLUMN_LAYOUT_PATTERN_ID] = int.Parse(splitLine[0]);
                        // The same field is parsed a second time so the public property follows
                        // the row currently being built.
                        this.LayoutPatternId = int.Parse(splitLine[0]);
                        laydrAdd[COLUMN_WHOLE_DISP_POSI] = this.textConverter.TextConvert(splitLine[1]);
                        // Fields 2, 3 and 4 are parsed as integers to match the int columns, while
                        // field 1 and fields 5 to 19 are stored as converted text.
                        laydrAdd[COLUMN_PAGE_BLANK_LEFT] = int.Parse(splitLine[2]);
                        laydrAdd[COLUMN_PAGE_BLANK_TOP] = int.Parse(splitLine[3]);
                        laydrAdd[COLUMN_WHOLE_WIDTH_VALUE] = int.Parse(splitLine[4]);
                        laydrAdd[COLUMN_WHOLE_WIDTH_UNIT] = this.textConverter.TextConvert(splitLine[5]);
                        laydrAdd[COLUMN_BASIC_FONT_KIND] = this.textConverter.TextConvert(splitLine[6]);
                        laydrAdd[COLUMN_SIZE_KIND] = this.textConverter.TextConvert(splitLine[7]);
                        laydrAdd[COLUMN_BKCOLOR] = this.textConverter.TextConvert(splitLine[8]);
                        laydrAdd[COLUMN_BKGRND_IMG_PATH] = this.textConverter.TextConvert(splitLine[9]);
                        laydrAdd[COLUMN_BKGRND_IMG_PROCESS] = this.textConverter.TextConvert(splitLine[10]);
                        laydrAdd[COLUMN_EDIT_BKCOLOR] = this.textConverter.TextConvert(splitLine[11]);
                        laydrAdd[COLUMN_EDIT_BKGRND_IMG] = this.textConverter.TextConvert(splitLine[12]);
                        laydrAdd[COLUMN_EDIT_BKGRND_IMG_PROCESS] = this.textConverter.TextConvert(splitLine[13]);
                        laydrAdd[COLUMN_CHAR_COLOR] = this.textConverter.TextConvert(splitLine[14]);
                        laydrAdd[COLUMN_CHAR_CLR_LINK_UNVISIT] = this.textConverter.TextConvert(splitLine[15]);
                        laydrAdd[COLUMN_CHAR_CLR_LINK_SELECT] = this.textConverter.TextConvert(splitLine[16]);
                        laydrAdd[COLUMN_CHAR_CLR_LINK_VISIT] = this.textConverter.TextConvert(splitLine[17]);
                        laydrAdd[COLUMN_LINK_CHAR_UNDER_LINE] = this.textConverter.TextConvert(splitLine[18]);
                        // Field 19 is the last index that a 20-field line allows, which is why the
                        // column count check above must pass before any of these indexes are read.
                        laydrAdd[COLUMN_LINK_CHAR_BKCOLOR] = this.textConverter.TextConvert(splitLine[19]);

                        //データテーブルに行の追加
                        this.LayoutDataTable.Rows.Add(laydrAdd);
                    }
                }
                else
                {
                    // A missing file is not treated as an error: only debug lines are logged here.
                    lock (this)
                    {
                        log.Debug("レイアウトファイル情報データファイルがありませんでした。");
                        // The path logged here is built the same way as in the existence check and
                        // the FileStream call, so all three must be changed together.
                        log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName
                            + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
                    }
                    // Returning here skips Insert, so nothing is written to the database when the
                    // file is absent; the finally block still runs with a null reader.
                    return;
                }
            }
            catch (IOException ex)
            {
                // Errors raised while opening or reading the stream are wrapped in
                // AdvanceException, with the original kept as the inner exception.
                lock (this)
                {
                    log.Error("レイアウトファイル情報データファイル読み込み処理でエラー(I/Oエラー)");
                    // Unlike the parse errors below, this logs the file path rather than the line,
                    // since the failure may occur before any line is read.
                    log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName
                        + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
                    log.Debug(ex.ToString());
                }
                throw new AdvanceException(
                    "レイアウトファイル情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ex);
            }
            catch (ArgumentException ex)
            {
                // Argument errors raised during opening or row filling are wrapped in the same
                // way, and the last line read is logged.
                lock (this)
                {
                    log.Error("レイアウトファイル情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + sReadLine);
                    log.Debug(ex.ToString());
                }
                throw new AdvanceException(
                    "レイアウトファイル情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ex);
            }
            catch (FormatException ex)
            {
                // Format errors come from the int.Parse calls on fields 0, 2, 3 and 4 when the
                // text is not a valid integer.
                lock (this)
                {
                    log.Error("レイアウトファイル情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + sReadLine);
                    log.Debug(ex.ToString());
                }
                throw new AdvanceException(
                    "レイアウトファイル情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", ex);
            }
            catch (OverflowException ex)
            {
                // Overflow errors come from the same int.Parse calls when a numeric field is
                // outside the Int32 range.
                lock (this)
                {
                    log.Error("レイアウトファイル情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + sReadLine);
                    log.Debug(ex.ToString());
                }
                // Every catch rethrows, so control reaches the Insert call after the finally block
                // only when the whole file was read without error.
                throw new AdvanceException(
                    "レイアウトファイル情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", ex);
            }
            finally
            {
                //リソースの解放
                if (aReader != null)
                {
                    // Closing the StreamReader also closes the FileStream it wraps, so aFile needs
                    // no separate close once the reader exists.
                    aReader.Close();
                }
            }
           //DB登録 
            this.Insert();
        }

        /// <summary>
        /// レイアウトパターン情報のＤＢ登録処理
        /// </summary>
        public void Insert()
        {
            // One utility instance is used for every batch, and each batch opens and ends its own
            // transaction on it.
            AdvanceDataAcccessUtil dac
                = new AdvanceDataAcccessUtil();
            #region 【レイアウトパターン登録SQL】
            // The 21 question marks are positional OleDb placeholders, so the Parameters.Add calls
            // below must follow this exact column order.
            string sql
                = "INSERT INTO DT_LAYOUT " +
                    " ( SITE_ID, LAYOUT_PATTERN_ID, WHOLE_DISP_POSI, PAGE_BLANK_LEFT, PAGE_BLANK_TOP, "+
                    " WHOLE_WIDTH_VALUE, WHOLE_WIDTH_UNIT, BASIC_FONT_KIND, SIZE_KIND, BKCOLOR, "+
                    " BKGRND_IMG_PATH, BKGRND_IMG_PROCESS, EDIT_BKCOLOR, EDIT_BKGRND_IMG, "+
                    " EDIT_BKGRND_IMG_PROCESS, CHAR_COLOR, CHAR_CLR_LINK_UNVISIT, CHAR_CLR_LINK_SELECT, "+
                    " CHAR_CLR_LINK_VISIT, LINK_CHAR_UNDER_LINE, LINK_CHAR_BKCOLOR ) "+
                    " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";
            #endregion

            //データ数の取得
            int iTableCount = this.LayoutDataTable.Rows.Count % B0201BaseClass.LIMIT_RECODE_NUMBER;
            //残りのページ数を取得
            int iPageNum = this.LayoutDataTable.Rows.Count / B0201BaseClass.LIMIT_RECODE_NUMBER;
            // With a limit of 100 and 250 rows, the remainder is 50 and the quotient is 2, so
            // iPageNum becomes 3. An empty table gives 0 pages, so no transaction is started.
            if (iTableCount > 0) { iPageNum++; }

            //上限件数ずつコミットするようにループ
            int index = 0;
            // Each pass begins a transaction, inserts up to the limit's worth of rows, then
            // commits.
            for (int i1 = 0; i1 < iPageNum; i1++)
            {
                //トランザクション開始
                dac.BeginTrans();

                //上限件数ずつ登録処理
                for (int i2 = 0; i2 < B0201BaseClass.LIMIT_RECODE_NUMBER; i2++)
                {
                    //終了判定
                    if (i1 * B0201BaseClass.LIMIT_RECODE_NUMBER 
                            + i2 >= this.LayoutDataTable.Rows.Count)
                    { break; }
                    // The break above ends the last, partial batch: with 250 rows and a limit of
                    // 100, the third pass covers indexes 200 to 249 and stops at i2 = 50.
                    index = i1 * B0201BaseClass.LIMIT_RECODE_NUMBER + i2;

                    //行取得
                    DataRow laydr = this.LayoutDataTable.Rows[index];

                    //パラメータの設定
                    OleDbCommand cmd = new OleDbCommand(sql);
                    // OleDb binds these parameters by position, not by the names given here; each
                    // value is taken from the column of the same name in the current row.
                    cmd.Parameters.Add(new OleDbParameter("SITE_ID", laydr[COLUMN_SITE_ID]));
                    cmd.Parameters.Add(new OleDbParameter("LAYOUT_PATTERN_ID", laydr[COLUMN_LAYOUT_PATTERN_ID]));
                    cmd.Parameters.Add(new OleDbParameter("WHOLE_DISP_POSI", laydr[COLUMN_WHOLE_DISP_POSI]));
                    cmd.Parameters.Add(new OleDbParameter("PAGE_BLANK_LEFT", laydr[COLUMN_PAGE_BLANK_LEFT]));
                    cmd.Parameters.Add(new OleDbParameter("PAGE_BLANK_TOP", laydr[COLUMN_PAGE_BLANK_TOP]));
                    cmd.Parameters.Add(new OleDbParameter("WHOLE_WIDTH_VALUE", laydr[COLUMN_WHOLE_WIDTH_VALUE]));
                    cmd.Parameters.Add(new OleDbParameter("WHOLE_WIDTH_UNIT", laydr[COLUMN_WHOLE_WIDTH_UNIT]));
                    cmd.Parameters.Add(new OleDbParameter("BASIC_FONT_KIND", laydr[COLUMN_BASIC_FONT_KIND]));
                    cmd.Parameters.Add(new OleDbParameter("SIZE_KIND", laydr[COLUMN_SIZE_KIND]));
                    cmd.Parameters.Add(new OleDbParameter("BKCOLOR", laydr[COLUMN_BKCOLOR]));
                    cmd.Parameters.Add(new OleDbParameter("BKGRND_IMG_PATH", laydr[COLUMN_BKGRND_IMG_PATH]));
                    cmd.Parameters.Add(new OleDbParameter("BKGRND_IMG_PROCESS", laydr[COLUMN_BKGRND_IMG_PROCESS]));
                    cmd.Parameters.Add(new OleDbParameter("EDIT_BKCOLOR", laydr[COLUMN_EDIT_BKCOLOR]));
                    cmd.Parameters.Add(new OleDbParameter("EDIT_BKGRND_IMG", laydr[COLUMN_EDIT_BKGRND_IMG]));
                    cmd.Parameters.Add(new OleDbParameter("EDIT_BKGRND_IMG_PROCESS", laydr[COLUMN_EDIT_BKGRND_IMG_PROCESS]));
                    cmd.Parameters.Add(new OleDbParameter("CHAR_COLOR", laydr[COLUMN_CHAR_COLOR]));
                    cmd.Parameters.Add(new OleDbParameter("CHAR_CLR_LINK_UNVISIT", laydr[COLUMN_CHAR_CLR_LINK_UNVISIT]));
                    cmd.Parameters.Add(new OleDbParameter("CHAR_CLR_LINK_SELECT", laydr[COLUMN_CHAR_CLR_LINK_SELECT]));
                    cmd.Parameters.Add(new OleDbParameter("CHAR_CLR_LINK_VISIT", laydr[COLUMN_CHAR_CLR_LINK_VISIT]));
                    cmd.Parameters.Add(new OleDbParameter("LINK_CHAR_UNDER_LINE", laydr[COLUMN_LINK_CHAR_UNDER_LINE]));
                    // A new command is built for every row, and its parameter count of 21 must
                    // match the placeholders in the SQL text.
                    cmd.Parameters.Add(new OleDbParameter("LINK_CHAR_BKCOLOR", laydr[COLUMN_LINK_CHAR_BKCOLOR]));

                    // A failing row rolls back only the current batch; batches committed in
                    // earlier passes stay in the database.
                    try
                    {
                        //更新処理
                        dac.Update(cmd);
                    }
                    catch (AdvanceException ex)
                    {
                        dac.Rollback();
                        lock (this)
                        {
                            log.Error("レイアウトファイル情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(ex.ToString());
                        }
                        // The failure is rethrown as SystemException, not AdvanceException, so
                        // callers must catch that type to see insert errors.
                        throw new SystemException(
                            "レイアウトファイル情報DB書き込み処理でエラーが発生しました(更新エラー)。", ex);
                    }
                }
                //コミット処理
                try
                {
                    // Commit runs once per batch, after its inner loop either reaches the limit or
                    // breaks at the end of the table.
                    dac.Commit();
                }
                catch (AdvanceException ex)
                {
                    lock (this)
                    {
                        log.Error("レイアウトファイル情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ex.ToString());
                    }
                    // A commit failure is also rethrown as SystemException, and batches committed
                    // before it remain written.
                    throw new SystemException(
                        "レイアウトファイル情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ex);
                }
            }
        }
        # endregion
    }
}
