/*
 * Reads a tab-separated settlement-method master file from a site's working folder, turns each
 * line into a typed row of an in-memory DataTable, and then inserts all rows into
 * DT_CART_SETTLE_PROCEDURE in batched transactions. Run is the entry point: it builds the file
 * path from the static path pieces plus SiteFolderName and CgiPass, and picks UTF-8 or code page
 * 932 depending on whether a UTF-8.dat marker file exists. It then calls SetUpTabDataTable to
 * define the 22 columns, parses every line through the textConverter helpers, and finally calls
 * PartInsert. The DataTable cartSettleProcedureTable is the only state shared between reading and
 * writing, so PartInsert writes whatever Run left in it. A missing master file ends Run quietly
 * with no database write, while a malformed line, an unparsable or out-of-range number, or an I/O
 * error ends it with an exception before any insert.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated;

namespace SHARP.Advance.Win.SiteCreated
{

    /// summary


    /// 決済方法マスタ作成クラス


    /// /summary


    internal class B0211 : B0102
    {
        /// summary


        /// 決済方法マスタファイル格納場所


        /// /summary


        public static string SITE_PASS = @"..\site\";

        /// summary


        /// 決済方法マスタの存在するディレクトリ


        /// /summary


        public static string FILE_PASS_CART_SETTLE_PROCEDURE = @"\search\";

        /// summary


        /// 決済方法マスタファイルの名称


        /// /summary


        public static string FILE_PASS_CART_SETTLE_PROCEDURE_NAME = @"item_payment";

        /// summary


        /// 決済方法マスタファイルの拡張子


        /// /summary


        public static string CART_SETTLE_PROCEDURE_EXTENSION = @".cgi";

        /// summary


        /// UTF-8タイプのファイル名


        /// /summary


        private const string UTF8_FILEPASS = "UTF-8.dat";

        /// summary


        /// DB書き込み処理1回当たりの上限レコード数


        /// /summary


        protected static int LIMIT_RECODE_NUMBER = 10000;

        /// summary
        /// 必ず含まれるカラム数
        /// /summary

        protected static int COLUMNS_NUMBER = 21;

        /// <summary>決済方法マスタサイトID列名</summary>
        public static string COLUMN_SITE_ID = "SITE_ID";

        /// <summary>決済方法マスタ決済方法ID列名</summary>
        public static string COLUMN_SETTLE_METHOD_ID = "SETTLE_METHOD_ID";

        /// <summary>決済方法マスタ決済方法名称列名</summary>
        public static string COLUMN_SETTLE_METHOD_NAME = "SETTLE_METHOD_NAME";

        /// <summary>決済方法マスタ表示列名</summary>
        public static string COLUMN_DISP = "DISP";

        /// <summary>決済方法マスタ表示順列名</summary>
        public static string COLUMN_ORDER_DISP = "ORDER_DISP";

        /// <summary>決済方法マスタ決済方法設定自由フラグ列名</summary>
        public static string COLUMN_ARBITRARY_FLG = "ARBITRARY_FLG";

        /// <summary>決済方法マスタ決済方法補足説明列名</summary>
        public static string COLUMN_EXPLANATION = "EXPLANATION";

        /// <summary>決済方法マスタ決済手数料設定有無列名</summary>
        public static string COLUMN_COMMISSION_SETTING = "COMMISSION_SETTING";

        /// <summary>決済方法マスタ決済手数料金額1条件列名</summary>
        public static string COLUMN_COMMISSION_COND1 = "COMMISSION_COND1";

        /// <summary>決済方法マスタ決済手数料金額1列名</summary>
        public static string COLUMN_COMMISSION_1 = "COMMISSION_1";

        /// <summary>決済方法マスタ決済手数料金額2条件列名</summary>
        public static string COLUMN_COMMISSION_COND2 = "COMMISSION_COND2";

        /// <summary>決済方法マスタ決済手数料金額2列名</summary>
        public static string COLUMN_COMMISSION_2 = "COMMISSION_2";

        /// <summary>決済方法マスタ決済手数料金額3条件列名</summary>
        public static string COLUMN_COMMISSION_COND3 = "COMMISSION_COND3";

        /// <summary>決済方法マスタ決済手数料金額3列名</summary>
        public static string COLUMN_COMMISSION_3 = "COMMISSION_3";

        /// <summary>決済方法マスタ決済手数料金額4条件列名</summary>
        public static string COLUMN_COMMISSION_COND4 = "COMMISSION_COND4";

        /// <summary>決済方法マスタ決済手数料金額4列名</summary>
        public static string COLUMN_COMMISSION_4 = "COMMISSION_4";

        /// <summary>決済方法マスタ決済手数料金額5条件列名</summary>
        public static string COLUMN_COMMISSION_COND5 = "COMMISSION_COND5";

        /// <summary>決済方法マスタ決済手数料金額5列名</summary>
        public static string COLUMN_COMMISSION_5 = "COMMISSION_5";

        /// <summary>決済方法マスタ決済手数料金額6条件列名</summary>
        public static string COLUMN_COMMISSION_COND6 = "COMMISSION_COND6";

        /// <summary>決済方法マスタ決済手数料金額6列名</summary>
        public static string COLUMN_COMMISSION_6 = "COMMISSION_6";

        /// <summary>決済方法マスタ決済手数料金額7条件列名</summary>
        public static string COLUMN_COMMISSION_COND7 = "COMMISSION_COND7";

        /// <summary>決済方法マスタ決済手数料金額7列名</summary>
        public static string COLUMN_COMMISSION_7 = "COMMISSION_7";

        /// <summary>
        /// サイトフォルダ名称
        /// </summary>
        private string _siteFolderName = String.Empty;

        /// <summary>
        /// Folder name placed between SITE_PASS and the inherited TMP_PASS when Run builds both the
        /// master file path and the UTF-8 marker path; Run reads it at call time, so changing it
        /// after construction changes which files are read.
        /// </summary>
        public string SiteFolderName
        {
            get { return _siteFolderName; }
            set { _siteFolderName = value; }
        }

        /// <summary>
        /// cgiパス
        /// </summary>
        private string _cgiPass = String.Empty;

        /// <summary>
        /// Path segment inserted between the inherited WWW_PASS and "\search\" in the master file
        /// path; unlike SiteFolderName it plays no part in the UTF-8 marker path.
        /// </summary>
        public string CgiPass
        {
            get { return _cgiPass; }
            set { _cgiPass = value; }
        }

        /// summary


        /// テキスト変換処理で使用済みのインスタンス


        /// /summary


        protected B0213 textConverter = null;

        /// summary


        /// 決済方法データテーブル


        /// /summary


        private DataTable cartSettleProcedureTable = new DataTable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="executablePath">実行ファイルパス</param>
        /// <param name="siteId">サイトID</param>
        /// <param name="siteCreateMode">サイト作成ディスク名</param>
        /// <param name="siteFolderName">サイトフォルダ名称</param>
        /// <param name="cgiPass">cgiパス</param>
        /// <param name="textConverter">テキスト変換処理で使用済みのインスタンス</param>
        public B0211(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter)
            : base(executablePath,siteId,siteCreateMode)
        {
            // executablePath, siteId and siteCreateMode go to the base constructor first;
            // siteCreateMode is used nowhere else in this class, while SiteId and ExecutablePath
            // are also assigned here through the inherited properties.
            this.SiteFolderName = siteFolderName;
            this.SiteId = siteId;
            this.CgiPass = cgiPass;
            // Run uses this instance on every data line for text, boolean and decimal checks, so a
            // null argument is not detected here but only when the first line of a found file is
            // parsed.
            this.textConverter = textConverter;
            this.ExecutablePath = executablePath;
        }

        /// <summary>
        /// 決済方法DataTableのセットアップ
        /// </summary>
        public void SetUpTabDataTable()
        {
            // Column order matches the file's field order (after SITE_ID) and the column list of
            // the INSERT in PartInsert; the types decide what each cell accepts: int for IDs and
            // display order, bool for the three flags, string for name and explanation, decimal
            // for the commission pairs. Adding a column name that already exists throws, and Run
            // calls this method each time it finds the file, so Run can complete only once per
            // instance.
            cartSettleProcedureTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            cartSettleProcedureTable.Columns.Add(COLUMN_SETTLE_METHOD_ID, typeof(int));
            cartSettleProcedureTable.Columns.Add(COLUMN_SETTLE_METHOD_NAME, typeof(string));
            cartSettleProcedureTable.Columns.Add(COLUMN_DISP, typeof(bool));
            cartSettleProcedureTable.Columns.Add(COLUMN_ORDER_DISP, typeof(int));
            cartSettleProcedureTable.Columns.Add(COLUMN_ARBITRARY_FLG, typeof(bool));
            cartSettleProcedureTable.Columns.Add(COLUMN_EXPLANATION, typeof(string));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_SETTING, typeof(bool));
            // Each commission tier n is a pair, COMMISSION_CONDn followed by COMMISSION_n, filled
            // from file fields 5+2n and 6+2n; tier 1 takes fields 7 and 8, tier 7 takes fields 19
            // and 20.
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_COND1, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_1, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_COND2, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_2, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_COND3, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_3, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_COND4, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_4, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_COND5, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_5, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_COND6, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_6, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_COND7, typeof(decimal));
            cartSettleProcedureTable.Columns.Add(COLUMN_COMMISSION_7, typeof(decimal));
        }

        /// <summary>
        /// Reads the whole file into cartSettleProcedureTable before writing anything; I/O,
        /// argument, format and overflow failures while reading are logged and rethrown as
        /// AdvanceException with the original as inner exception, so an error on any line means
        /// PartInsert is not reached and nothing from the file is written.
        /// </summary>
        public override void Run()
        {
            lock (this)
            {
            }
            // Both start as null so the finally block can tell whether the reader was ever
            // created; closing the StreamReader also closes the FileStream it wraps.
            FileStream fileStream = null;
            StreamReader streamReader = null;
            // Holds the most recent line read so the catch blocks can log the offending line; it
            // is still empty if a failure happens before the first read.
            string message = string.Empty;

            // The full path is SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass +
            // "\search\" + "item_payment" + ".cgi"; because SITE_PASS starts with "..", it
            // resolves against the process's current directory, not executablePath. For a folder
            // named "shop" it begins "..\site\shop" and continues with the inherited TMP_PASS and
            // WWW_PASS. FileMode.Open throws FileNotFoundException, an IOException, if the file
            // disappears between the existence check and the open.
            try
            {
                // ファイルが存在していれば以下の処理を実行
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION))
                {
                    // ファイルを読み込む為のインスタンス生成
                    fileStream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION, FileMode.Open);
                }
                else // 決済方法マスタファイルが存在しない場合は何もせずメソッドを抜ける
                {
                    // A missing file is not treated as an error: the path is logged at debug level
                    // and Run returns from inside the try, so the finally block runs with the
                    // reader still null and PartInsert is never called.
                    log.Debug("決済方法マスタファイルが在りませんでした。");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                    return;
                }

                // 文字コードチェック
                string convFile = SITE_PASS + SiteFolderName + TMP_PASS + "\\" + UTF8_FILEPASS;
                // Only the existence of UTF-8.dat directly under SiteFolderName plus TMP_PASS
                // matters; its content is never read. Without an explicit encoding StreamReader
                // decodes as UTF-8 and honours a byte order mark; otherwise the file is decoded
                // with code page 932 (Shift-JIS).
                if (File.Exists(convFile))
                {
                    // UTF-8で読み込み
                    streamReader = new StreamReader(fileStream);
                }
                else
                {
                    // Shift-JISで読み込み
                    streamReader = new StreamReader(fileStream, Encoding.GetEncoding(932));
                }

                // DataTableのセットアップ
                SetUpTabDataTable();

                // ファイルを一行読み込む
                while ((message = streamReader.ReadLine()) != null)
                {
                    // Lines are split on the tab character alone, with no quoting, so a tab inside
                    // a name or explanation shifts every later field and fails the count check. A
                    // line with 20 tabs gives 21 fields and passes; an empty line, including a
                    // blank last line, gives one field and stops the whole run.
                    lock (this)
                    {
                    }

                    // 読み込みデータを分割
                    string[] data = message.Split('	');

                    // デリミタの数が正しいかチェック(前方一致で必ずある項目の数)
                    if (data.Length != COLUMNS_NUMBER) // エラー処理
                    {
                        // The count must equal COLUMNS_NUMBER (21) exactly, covering file fields 0
                        // through 20, from the settlement method ID to the seventh commission
                        // amount; extra trailing fields are rejected just like missing ones.
                        lock (this)
                        {
                            log.Error("決済方法マスタ読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + message);
                        }

                        // Throwing here abandons the whole file: rows already added for earlier
                        // lines are never written, because PartInsert is only called after the try
                        // block completes normally.
                        log.Error("決済方法マスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        // 例外処理
                        throw new AdvanceException("決済方法マスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                    }

                    // The row takes its shape from the columns defined in SetUpTabDataTable and is
                    // appended only at the end of the loop body, so a line that throws halfway
                    // leaves no partial row in the table.
                    DataRow row = cartSettleProcedureTable.NewRow();
                    // SITE_ID comes from the instance rather than from the file, so every row of
                    // one run carries the same site ID, and field 0 of each line is the settlement
                    // method ID.
                    row[COLUMN_SITE_ID] = base.SiteId;
                    // An empty numeric or flag field becomes DBNull rather than zero or false, so
                    // the database receives NULL; a non-empty value that is not an integer makes
                    // int.Parse throw FormatException, and one outside the int range throws
                    // OverflowException, both handled by the catch blocks below.
                    if (data[0].Equals(""))
                    {
                        row[COLUMN_SETTLE_METHOD_ID] = DBNull.Value;
                    }
                    else
                    {
                        row[COLUMN_SETTLE_METHOD_ID] = int.Parse(data[0]);
                    }
                    // Name (field 1) and explanation (field 5) have no empty check: whatever
                    // TextConvert returns is stored, even for an empty field.
                    row[COLUMN_SETTLE_METHOD_NAME] = textConverter.TextConvert(data[1]);
                    log.Debug("決済方法名:" + textConverter.TextConvert(data[1]));
                    if (data[2].Equals(""))
                    {
                        row[COLUMN_DISP] = DBNull.Value;
                    }
                    else
                    {
                        // Flag fields 2, 4 and 6 store the result of ConvBoolean in bool columns;
                        // a value the column cannot convert to bool makes the DataRow throw
                        // ArgumentException, which the catch below reports with the line.
                        row[COLUMN_DISP] = textConverter.ConvBoolean(data[2]);
                    }
                    if (data[3].Equals(""))
                    {
                        row[COLUMN_ORDER_DISP] = DBNull.Value;
                    }
                    else
                    {
                        // Display order follows the same rule as the method ID: "3" stores 3, ""
                        // stores NULL, and "3.5" throws FormatException.
                        row[COLUMN_ORDER_DISP] = int.Parse(data[3]);
                    }
                    if (data[4].Equals(""))
                    {
                        row[COLUMN_ARBITRARY_FLG] = DBNull.Value;
                    }
                    else
                    {
                        row[COLUMN_ARBITRARY_FLG] = textConverter.ConvBoolean(data[4]);
                    }
                    row[COLUMN_EXPLANATION] = textConverter.TextConvert(data[5]);
                    if (data[6].Equals(""))
                    {
                        row[COLUMN_COMMISSION_SETTING] = DBNull.Value;
                        log.Debug("手数料設定:nul");
                    }
                    else
                    {
                        row[COLUMN_COMMISSION_SETTING] = textConverter.ConvBoolean(data[6]);
                        log.Debug("手数料設定:"+textConverter.ConvBoolean(data[6]));
                    }
                    // All seven tier pairs share one pattern: an empty field gives DBNull;
                    // otherwise the text is parsed as decimal, passed to ResolutionDecimalCheck,
                    // and stored only if the check returns true, while false logs the file path
                    // and throws AdvanceException. Text decimal.Parse cannot read throws
                    // FormatException, and a magnitude beyond decimal's range (about 7.9e28)
                    // throws OverflowException, both before the check runs.
                    if (data[7].Equals(""))
                    {
                        row[COLUMN_COMMISSION_COND1] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[7])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            // The text is parsed a second time for storage with the same culture,
                            // so the stored value equals the one that passed the check.
                            row[COLUMN_COMMISSION_COND1] = decimal.Parse(data[7]);
                        }
                    }
                    // Field 8 is the first commission amount, the partner of condition field 7,
                    // and gets the same empty, parse and range handling.
                    if (data[8].Equals(""))
                    {
                        row[COLUMN_COMMISSION_1] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[8])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_1] = decimal.Parse(data[8]);
                        }
                    }
                    // Fields 9 and 10 fill the second condition and amount with the same handling
                    // as the first pair.
                    if (data[9].Equals(""))
                    {
                        row[COLUMN_COMMISSION_COND2] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[9])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_COND2] = decimal.Parse(data[9]);
                        }
                    }
                    if (data[10].Equals(""))
                    {
                        row[COLUMN_COMMISSION_2] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[10])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_2] = decimal.Parse(data[10]);
                        }
                    }
                    // Fields 11 and 12 fill the third pair.
                    if (data[11].Equals(""))
                    {
                        row[COLUMN_COMMISSION_COND3] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[11])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_COND3] = decimal.Parse(data[11]);
                        }
                    }
                    if (data[12].Equals(""))
                    {
                        row[COLUMN_COMMISSION_3] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[12])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_3] = decimal.Parse(data[12]);
                        }
                    }
                    // Fields 13 and 14 fill the fourth pair.
                    if (data[13].Equals(""))
                    {
                        row[COLUMN_COMMISSION_COND4] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[13])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_COND4] = decimal.Parse(data[13]);
                        }
                    }
                    if (data[14].Equals(""))
                    {
                        row[COLUMN_COMMISSION_4] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[14])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_4] = decimal.Parse(data[14]);
                        }
                    }
                    // Fields 15 and 16 fill the fifth pair.
                    if (data[15].Equals(""))
                    {
                        row[COLUMN_COMMISSION_COND5] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[15])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_COND5] = decimal.Parse(data[15]);
                        }
                    }
                    if (data[16].Equals(""))
                    {
                        row[COLUMN_COMMISSION_5] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[16])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_5] = decimal.Parse(data[16]);
                        }
                    }
                    // Fields 17 and 18 fill the sixth pair.
                    if (data[17].Equals(""))
                    {
                        row[COLUMN_COMMISSION_COND6] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[17])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_COND6] = decimal.Parse(data[17]);
                        }
                    }
                    if (data[18].Equals(""))
                    {
                        row[COLUMN_COMMISSION_6] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[18])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_6] = decimal.Parse(data[18]);
                        }
                    }
                    // Fields 19 and 20 fill the seventh and last pair; index 20 is the highest the
                    // column-count check guarantees, so every index read in this loop body exists.
                    if (data[19].Equals(""))
                    {
                        row[COLUMN_COMMISSION_COND7] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[19])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_COND7] = decimal.Parse(data[19]);
                        }
                    }
                    if (data[20].Equals(""))
                    {
                        row[COLUMN_COMMISSION_7] = DBNull.Value;
                    }
                    else
                    {
                        // 入力項目の数値の大きさをチェック
                        if (!textConverter.ResolutionDecimalCheck(decimal.Parse(data[20])))
                        {
                            // 決済方法名ファイル入力値数値がdecimal範囲を超えていた場合
                            lock (this)
                            {
                                log.Error("決済方法マスタファイル入力チェック処理でエラー");
                                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                            }
                            throw new AdvanceException("決済方法マスタファイル入力チェック処理でエラーが発生しました。");// 例外処理
                        }
                        else
                        {
                            row[COLUMN_COMMISSION_7] = decimal.Parse(data[20]);
                        }
                    }

                    // Rows are appended in file order, and PartInsert reads them back by index, so
                    // insert order follows the file.
                    cartSettleProcedureTable.Rows.Add(row);
                }

            }
            catch (IOException ioEx) // I/Oエラー
            {
                // Covers failures opening or reading the file, including one removed after the
                // existence check; the path is logged rather than the line because the failure may
                // occur before any line was read.
                lock (this)
                {
                    log.Error("決済方法マスタ読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_SETTLE_PROCEDURE + FILE_PASS_CART_SETTLE_PROCEDURE_NAME + CART_SETTLE_PROCEDURE_EXTENSION);
                    log.Debug(ioEx.ToString());
                }
                throw new AdvanceException("決済方法マスタ読み込み処理でエラーが発生しました(I/Oエラー)。", ioEx);
            }
            catch (ArgumentException argEx) // 引数例外
            {
                // Includes a DataRow refusing a value its column type cannot store; message holds
                // the whole line so the offending field can be found.
                lock (this)
                {
                    log.Error("決済方法マスタ読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + message);
                    log.Debug(argEx.ToString());
                }
                throw new AdvanceException("決済方法マスタ読み込み処理でエラーが発生しました(引数例外)。", argEx);
            }
            catch (FormatException formatEx) // 不正な文字
            {
                // Comes from int.Parse or decimal.Parse meeting non-numeric text in an ID,
                // display-order or commission field.
                lock (this)
                {
                    log.Error("決済方法マスタ読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + message);
                    log.Debug(formatEx.ToString());
                }
                throw new AdvanceException("決済方法マスタ読み込み処理でエラーが発生しました(不正な文字)。", formatEx);
            }
            catch (OverflowException overEx) // オーバーフロー
            {
                // Comes from a number too large for int in an ID or display-order field, or for
                // decimal in a commission field.
                lock (this)
                {
                    log.Error("決済方法マスタ読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + message);
                    log.Debug(overEx.ToString());
                }
                throw new AdvanceException("決済方法マスタ読み込み処理でエラーが発生しました(オーバーフロー)。", overEx);
            }
            finally
            {
                // ファイルを閉じる
                if (streamReader != null)
                {
                    // Runs on success, on the early return for a missing file (reader still null)
                    // and on every error; closing the reader releases the file handle through the
                    // wrapped FileStream.
                    streamReader.Close();
                }
            }
            // DB書き込み処理実行
            PartInsert();
        }

        /// <summary>
        /// Inserts every row of cartSettleProcedureTable into DT_CART_SETTLE_PROCEDURE in batches
        /// of LIMIT_RECODE_NUMBER rows, each batch inside its own transaction on one
        /// AdvanceDataAcccessUtil instance. A failed insert rolls back only the current batch;
        /// batches committed before it stay in the database, and the error is rethrown as
        /// SystemException. With an empty table putCount is 0, so no transaction is begun and
        /// nothing is written.
        /// </summary>
        public void PartInsert()
        {
            // データアクセスクラスのインスタンス生成
            AdvanceDataAcccessUtil adu = new AdvanceDataAcccessUtil();

            // DB書き込み用のSQL文
            string strSQL = "INSERT INTO DT_CART_SETTLE_PROCEDURE " +
                " ( SITE_ID, SETTLE_METHOD_ID, SETTLE_METHOD_NAME, DISP, ORDER_DISP " +
                " , ARBITRARY_FLG, EXPLANATION, COMMISSION_SETTING, COMMISSION_COND1 " +
                " , COMMISSION_1, COMMISSION_COND2, COMMISSION_2, COMMISSION_COND3 " +
                " , COMMISSION_3, COMMISSION_COND4, COMMISSION_4, COMMISSION_COND5 " +
                " , COMMISSION_5, COMMISSION_COND6, COMMISSION_6, COMMISSION_COND7 " +
                " , COMMISSION_7 ) " +
                " VALUES (" +
                " ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? " +
                " ) ";

            // amari is the count left after full batches, and together with putCount this gives
            // the number of batches rounded up. For 25,000 rows putCount is 2 and amari 5,000, so
            // putCount becomes 3 and the batches cover rows 0–9,999, 10,000–19,999 and
            // 20,000–24,999; for exactly 20,000 rows amari is 0 and two batches suffice.
            int amari = cartSettleProcedureTable.Rows.Count % LIMIT_RECODE_NUMBER;

            int putCount = cartSettleProcedureTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if (amari > 0)
            {
                // １回当たりの上限を超えていたら、その分のデータ用に1つ処理を増やす
                putCount++;
            }

            // Absolute row index i * LIMIT_RECODE_NUMBER + x; for example batch 2, offset 15 gives
            // row 20,015.
            int writeCount = 0;
            // Each pass of this loop is one transaction: BeginTrans opens it and the Commit after
            // the inner loop closes it, both on the same adu.
            for (int i = 0; i < putCount; i++)
            {
                // トランザクションの開始
                adu.BeginTrans();

                // The inner loop leaves early at the first index past the last row, which only
                // happens in the final partial batch; that batch is still committed afterwards.
                for (int x = 0; x < LIMIT_RECODE_NUMBER; x++)
                {
                    if ((i * LIMIT_RECODE_NUMBER) + x < cartSettleProcedureTable.Rows.Count)
                    {
                        writeCount = (i * LIMIT_RECODE_NUMBER) + x;
                    }
                    else
                    {
                        // データが存在しない場合は以後の処理を行わないようにforを抜ける
                        break;
                    }

                    // データを入れるDataRowを作成
                    DataRow row = cartSettleProcedureTable.Rows[writeCount];

                    // OleDbCommand用SQLを作成
                    OleDbCommand ocm = new OleDbCommand(strSQL);

                    // OLE DB binds the ? placeholders by position, not by name, so these Add calls
                    // must stay in the same order as the column list in strSQL; the names only
                    // label the parameters. DBNull cells are passed through and insert NULL, and a
                    // new command with fresh parameters is built for each row.
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, row[COLUMN_SITE_ID]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_SETTLE_METHOD_ID, row[COLUMN_SETTLE_METHOD_ID]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_SETTLE_METHOD_NAME, row[COLUMN_SETTLE_METHOD_NAME]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_DISP, row[COLUMN_DISP]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_ORDER_DISP, row[COLUMN_ORDER_DISP]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_ARBITRARY_FLG, row[COLUMN_ARBITRARY_FLG]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_EXPLANATION, row[COLUMN_EXPLANATION]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_SETTING, row[COLUMN_COMMISSION_SETTING]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_COND1, row[COLUMN_COMMISSION_COND1]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_1, row[COLUMN_COMMISSION_1]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_COND2, row[COLUMN_COMMISSION_COND2]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_2, row[COLUMN_COMMISSION_2]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_COND3, row[COLUMN_COMMISSION_COND3]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_3, row[COLUMN_COMMISSION_3]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_COND4, row[COLUMN_COMMISSION_COND4]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_4, row[COLUMN_COMMISSION_4]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_COND5, row[COLUMN_COMMISSION_COND5]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_5, row[COLUMN_COMMISSION_5]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_COND6, row[COLUMN_COMMISSION_COND6]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_6, row[COLUMN_COMMISSION_6]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_COND7, row[COLUMN_COMMISSION_COND7]));
                    ocm.Parameters.Add(new OleDbParameter(COLUMN_COMMISSION_7, row[COLUMN_COMMISSION_7]));

                    // adu.Update runs the command inside the transaction opened for the current
                    // batch.
                    try
                    {
                        // SQLを実行
                        adu.Update(ocm);
                    }
                    catch (AdvanceException advEx)		// 更新エラー
                    {
                        // Rollback undoes only rows inserted in the current batch; if batch 3 of 3
                        // fails, the first 20,000 rows remain committed.
                        adu.Rollback();

                        lock (this)
                        {
                            log.Error("決済方法マスタDB書き込み処理でエラー(更新エラー)");
                            log.Debug(advEx.ToString());
                        }
                        // The error leaves as SystemException, not AdvanceException, and
                        // PartInsert is called outside Run's try block, so callers catching only
                        // AdvanceException from Run do not see database errors.
                        throw new System.SystemException("決済方法マスタDB書き込み処理でエラーが発生しました(更新エラー)。", advEx);
                    }
                }
                // Committing closes this batch; the next pass of the outer loop begins a new
                // transaction.
                try
                {
                    // トランザクションのコミット
                    adu.Commit();
                }
                catch (AdvanceException advEx)
                {
                    lock (this)
                    {
                        log.Error("決済方法マスタDB書き込み処理でエラー(コミットエラー)");
                        log.Debug(advEx.ToString());
                    }
                    // A commit failure is wrapped as SystemException and ends the loop, so later
                    // batches are not attempted.
                    throw new System.SystemException("決済方法マスタDB書き込み処理でエラーが発生しました(コミットエラー)。", advEx);
                }
            }
        }
    }
}
