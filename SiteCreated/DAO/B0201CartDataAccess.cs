/*
 * Reads a site's tab-separated cart settings file, turns each line into a typed row of an
 * in-memory table, and writes those rows into the DT_CART database table. The constructor stores
 * the site identity and the text converter, then builds the table's columns. Run parses the file
 * under the site folder, checks the field count and each numeric field, and calls Insert only
 * after the whole file has been read without an exception. Insert sends the rows in transactions
 * of at most LIMIT_RECODE_NUMBER rows and commits each batch before starting the next. A missing
 * file is logged and ends Run without touching the database.
 */
using System;
using System.Text;
using System.IO;
using System.Data.OleDb;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// The path pieces, log, textConverter and site fields used below are not declared in this
    /// class, so they are inherited from B0201BaseClass; this class adds the cart column layout,
    /// the line parsing and the batched insert.
    /// </summary>
    class B0201CartDataAccess : B0201BaseClass
    {
        /// <summary>
        /// Holds the parsed lines until Insert. Only Run fills it and only Insert reads it. Nothing
        /// here clears it, so rows read by an earlier Run on the same instance stay in it and are
        /// passed to Insert again.
        /// </summary>
        private System.Data.DataTable CartDataTable = new System.Data.DataTable();

        //ファイル名
        //--**--2008年3月改修 ファイル名変更dt_cart_func => dt_cart
        public static string FILE_NAME = "\\dt_cart";

        //カラム数
        protected static int COLUMNS_NUMBER = 34;

        //カラム定義
        public static string COLUMN_SITE_ID = "SITE_ID";
        /// <summary>
        /// These names serve as the DataTable column names and as the keys Insert uses to pick each
        /// bound value. The SQL text in Insert spells the same names literally, so renaming a
        /// constant here does not change the SQL.
        /// </summary>
        public static string COLUMN_REPORTS_DISP = "REPORTS_DISP";
        public static string COLUMN_REPORT_COMMENT = "REPORT_COMMENT";
        public static string COLUMN_DISP_ADDR_SEPARATELY = "DISP_ADDR_SEPARATELY";
        public static string COLUMN_ADDR_COMM_SEPARATELY = "ADDR_COMM_SEPARATELY";
        public static string COLUMN_DELI_ETC_DISP = "DELI_ETC_DISP";
        public static string COLUMN_DELI_ETC_COMMENT = "DELI_ETC_COMMENT";
        public static string COLUMN_GUIDE_MAIL_DISP = "GUIDE_MAIL_DISP";
        public static string COLUMN_GUIDE_MAIL_COMM = "GUIDE_MAIL_COMM";
        public static string COLUMN_DISCOUNT_SETTING_COND1 = "DISCOUNT_SETTING_COND1";
        public static string COLUMN_DISCOUNT_SETTING_RATE1 = "DISCOUNT_SETTING_RATE1";
        public static string COLUMN_DISCOUNT_SETTING_COND2 = "DISCOUNT_SETTING_COND2";
        public static string COLUMN_DISCOUNT_SETTING_RATE2 = "DISCOUNT_SETTING_RATE2";
        public static string COLUMN_DISCOUNT_SETTING_COND3 = "DISCOUNT_SETTING_COND3";
        public static string COLUMN_DISCOUNT_SETTING_RATE3 = "DISCOUNT_SETTING_RATE3";
        public static string COLUMN_CASH_DELI_SET_CONDITION1 = "CASH_DELI_SET_CONDITION1";
        public static string COLUMN_CASH_DELI_SET_AMOUNT1 = "CASH_DELI_SET_AMOUNT1";
        public static string COLUMN_CASH_DELI_SET_CONDITION2 = "CASH_DELI_SET_CONDITION2";
        public static string COLUMN_CASH_DELI_SET_AMOUNT2 = "CASH_DELI_SET_AMOUNT2";
        public static string COLUMN_CASH_DELI_SET_CONDITION3 = "CASH_DELI_SET_CONDITION3";
        public static string COLUMN_CASH_DELI_SET_AMOUNT3 = "CASH_DELI_SET_AMOUNT3";
        public static string COLUMN_NEW_ARRIVED_ICON_DISP = "NEW_ARRIVED_ICON_DISP";
        public static string COLUMN_NEW_ICON_IMAGE = "NEW_ICON_IMAGE";
        public static string COLUMN_SP_PRICE_ICON = "SP_PRICE_ICON";
        public static string COLUMN_RECOM_ICON = "RECOM_ICON";
        public static string COLUMN_CMD_INQUIRY = "CMD_INQUIRY";
        public static string COLUMN_CMD_INQUIRY_ACKNOW = "CMD_INQUIRY_ACKNOW";
        public static string COLUMN_CMD_INQUIRY_CANCELL = "CMD_INQUIRY_CANCELL";
        public static string COLUMN_ORDER_BTN = "ORDER_BTN";
        public static string COLUMN_ORDER_CONFIRM = "ORDER_CONFIRM";
        public static string COLUMN_ORDER_CANCEL = "ORDER_CANCEL";
        public static string COLUMN_TRANS_COMMENT = "TRANS_COMMENT";
        public static string COLUMN_TAG_APPLICATION = "TAG_APPLICATION";
        public static string COLUMN_TAG_THANKS = "TAG_THANKS";
        public static string COLUMN_TAG_CMD_INQUIRY = "TAG_CMD_INQUIRY";



        /// <summary>
        /// カート機能初期設定情報データアクセスクラスコンストラクタ
        /// </summary>
        /// <param name="siteId">サイトID</param>
        /// <param name="siteFolderName">サイトフォルダ名</param>
        /// <param name="cgiPass">cgiパスワード</param>
        public B0201CartDataAccess(int siteId, String siteFolderName, String cgiPass, B0213 textConverter)
        {
            // The site ID is not read from the file. Run copies this value into every row, so all
            // rows of one run belong to this one site.
            this.SiteId = siteId;
            this.SiteFolderName = siteFolderName;
            this.CgiPass = cgiPass;
            this.textConverter = textConverter;
            // The logger is given this class's Type, because the declaring type of the running
            // constructor is B0201CartDataAccess.
            this.log = new SHARP.Advance.Win.Common.Logging(MethodBase.GetCurrentMethod().DeclaringType);

            //カート機能初期設定情報データテーブルセットアップ処理
            this.SetUpTabDataTable();
        }

        /// <summary>
        /// カート機能初期設定情報データテーブルセットアップ処理
        /// </summary>
        public void SetUpTabDataTable()
        {
            //カラム追加
            CartDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
            // Together with SITE_ID above, the table has 35 columns: one per file field plus the
            // site ID. That is why COLUMNS_NUMBER is 34 while Insert binds 35 values.
            // DataColumnCollection.Add rejects a duplicate name, so a second call to this public
            // method on the same instance throws DuplicateNameException.
            CartDataTable.Columns.Add(COLUMN_REPORTS_DISP, typeof(Boolean));
            CartDataTable.Columns.Add(COLUMN_REPORT_COMMENT, typeof(String));
            CartDataTable.Columns.Add(COLUMN_DISP_ADDR_SEPARATELY, typeof(Boolean));
            CartDataTable.Columns.Add(COLUMN_ADDR_COMM_SEPARATELY, typeof(String));
            CartDataTable.Columns.Add(COLUMN_DELI_ETC_DISP, typeof(Boolean));
            CartDataTable.Columns.Add(COLUMN_DELI_ETC_COMMENT, typeof(String));
            CartDataTable.Columns.Add(COLUMN_GUIDE_MAIL_DISP, typeof(Boolean));
            CartDataTable.Columns.Add(COLUMN_GUIDE_MAIL_COMM, typeof(String));
            // Conditions, rates and amounts are typed Decimal. If a value of another type is
            // stored, DataRow tries to convert it, and a value it cannot convert raises
            // ArgumentException, which Run's handler catches.
            CartDataTable.Columns.Add(COLUMN_DISCOUNT_SETTING_COND1, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_DISCOUNT_SETTING_RATE1, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_DISCOUNT_SETTING_COND2, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_DISCOUNT_SETTING_RATE2, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_DISCOUNT_SETTING_COND3, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_DISCOUNT_SETTING_RATE3, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_CASH_DELI_SET_CONDITION1, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_CASH_DELI_SET_AMOUNT1, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_CASH_DELI_SET_CONDITION2, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_CASH_DELI_SET_AMOUNT2, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_CASH_DELI_SET_CONDITION3, typeof(Decimal));
            CartDataTable.Columns.Add(COLUMN_CASH_DELI_SET_AMOUNT3, typeof(Decimal));
            // This is the only Int32 column. Run writes either an Int32.Parse result or DBNull
            // into it.
            CartDataTable.Columns.Add(COLUMN_NEW_ARRIVED_ICON_DISP, typeof(Int32));
            CartDataTable.Columns.Add(COLUMN_NEW_ICON_IMAGE, typeof(String));
            CartDataTable.Columns.Add(COLUMN_SP_PRICE_ICON, typeof(String));
            CartDataTable.Columns.Add(COLUMN_RECOM_ICON, typeof(String));
            CartDataTable.Columns.Add(COLUMN_CMD_INQUIRY, typeof(String));
            CartDataTable.Columns.Add(COLUMN_CMD_INQUIRY_ACKNOW, typeof(String));
            CartDataTable.Columns.Add(COLUMN_CMD_INQUIRY_CANCELL, typeof(String));
            CartDataTable.Columns.Add(COLUMN_ORDER_BTN, typeof(String));
            CartDataTable.Columns.Add(COLUMN_ORDER_CONFIRM, typeof(String));
            CartDataTable.Columns.Add(COLUMN_ORDER_CANCEL, typeof(String));
            CartDataTable.Columns.Add(COLUMN_TRANS_COMMENT, typeof(String));
            CartDataTable.Columns.Add(COLUMN_TAG_APPLICATION, typeof(String));
            CartDataTable.Columns.Add(COLUMN_TAG_THANKS, typeof(String));
            CartDataTable.Columns.Add(COLUMN_TAG_CMD_INQUIRY, typeof(String));
        }

        /// <summary>
        /// カート機能初期設定情報データファイル読み込み処理
        /// </summary>
        public void Run()
        {
            // fs and sr start as null so the finally block can tell whether the reader was ever
            // created before closing it.
            FileStream fs = null;
            // text is declared outside the loop so the catch blocks can log the line that was
            // being parsed when the exception was raised.
            String text = String.Empty;
            // Split on a single tab keeps empty fields, so "a\t\tb" yields three entries with an
            // empty middle one. The checks below turn such empty entries into DBNull for most
            // columns.
            String[] columns;
            StreamReader sr = null;

            // Everything from the existence check to the last row added is inside one try. Any of
            // the four handled exception types is logged and rethrown as AdvanceException, and
            // rows already added stay in the table, but Insert is not reached.
            try
            {
                // The path is SITE_PASS, the site folder, TMP_PASS, "\dt_cart" and DAT_EXTENSION
                // joined together; every log message below rebuilds the same expression. The file
                // is read as code page 932 (Shift_JIS), one line per row.
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    //FileStreamオブジェクトを作成する
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, System.IO.FileMode.Open);
                    //文字コードを指定して、StreamReaderを作成する
                    sr = new StreamReader(fs, System.Text.Encoding.GetEncoding(932));

                    //ファイルを一行ずつ読み込む
                    while ((text = sr.ReadLine()) != null)
                    {
                        //タブで区切り、文字列を配列に格納する
                        columns = text.Split(new Char[] { '\t' });

                        //列数が一致しているかチェックする
                        if (columns.Length != COLUMNS_NUMBER)
                        {
                            // The lock takes this instance's monitor, so these log calls cannot
                            // interleave with other code that locks on the same object. It does
                            // not guard the table.
                            lock (this)
                            {
                                log.Error("カート機能初期設定情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + text);
                            }
                            // The error is written once more with the full message, and
                            // AdvanceException then stops the read. A blank line splits into a
                            // single empty field, which is 1 instead of 34, so one blank line
                            // anywhere in the file aborts the whole import.
                            log.Error("カート機能初期設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("カート機能初期設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        //データベースへ書き込むデータテーブルの行のオブジェクト作成
                        System.Data.DataRow row = CartDataTable.NewRow();

                        //サイトID格納
                        row[COLUMN_SITE_ID] = SiteId;

                        //レポート表示格納
                        row[COLUMN_REPORTS_DISP] = textConverter.ConvBoolean(columns[0]);

                        //レポートコメント格納
                        if (columns[1].Equals(""))
                        {
                            // An empty report comment becomes DBNull rather than an empty string.
                            // Field 0 above has no empty check, so ConvBoolean always receives it,
                            // even when it is empty.
                            row[COLUMN_REPORT_COMMENT] = System.DBNull.Value;
                        }
                        else
                        {
                            // Fields 3, 5 and 7, and 21 to 33 below, are always passed through
                            // TextConvert, even when empty. Only fields 1, 2, 4, 6 and 8 to 20 map
                            // an empty string to DBNull.
                            row[COLUMN_REPORT_COMMENT] = textConverter.TextConvert(columns[1]);
                        }

                        //配送先情報別途ボタン表示格納
                        if (columns[2].Equals(""))
                        {
                            // The display flags in fields 2, 4 and 6 share one pattern: empty
                            // gives DBNull, and any other text goes through ConvBoolean into a
                            // Boolean column.
                            row[COLUMN_DISP_ADDR_SEPARATELY] = System.DBNull.Value;
                        }
                        else
                        {
                            row[COLUMN_DISP_ADDR_SEPARATELY] = textConverter.ConvBoolean(columns[2]);
                        }

                        //配送先情報別途案内格納
                        row[COLUMN_ADDR_COMM_SEPARATELY] = textConverter.TextConvert(columns[3]);

                        //配送時に必要な情報表示格納
                        if (columns[4].Equals(""))
                        {
                            row[COLUMN_DELI_ETC_DISP] = System.DBNull.Value;
                        }
                        else
                        {
                            row[COLUMN_DELI_ETC_DISP] = textConverter.ConvBoolean(columns[4]);
                        }

                        //配送時に必要なその他情報格納
                        row[COLUMN_DELI_ETC_COMMENT] = textConverter.TextConvert(columns[5]);

                        //ご案内メール表示格納
                        if (columns[6].Equals(""))
                        {
                            row[COLUMN_GUIDE_MAIL_DISP] = System.DBNull.Value;
                        }
                        else
                        {
                            row[COLUMN_GUIDE_MAIL_DISP] = textConverter.ConvBoolean(columns[6]);
                        }

                        //ご案内メール格納
                        row[COLUMN_GUIDE_MAIL_COMM] = textConverter.TextConvert(columns[7]);

                        //値引き条件格納
                        if (columns[8].Equals(""))
                        {
                            // The twelve numeric fields 8 to 19 share one pattern. Empty gives
                            // DBNull. Otherwise the text is parsed with Decimal.Parse and passed
                            // to ResolutionDecimalCheck, and the value is stored only if that call
                            // returns true.
                            row[COLUMN_DISCOUNT_SETTING_COND1] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[8])))
                            {
                                // The field is parsed a second time instead of reusing the checked
                                // value; both parses read the same string, so they give the same
                                // Decimal. Decimal.Parse uses the current culture with
                                // NumberStyles.Number, so under a culture whose group separator is
                                // a comma, "1,000" becomes 1000.
                                row[COLUMN_DISCOUNT_SETTING_COND1] = Decimal.Parse(columns[8]);
                            }
                            else
                            {
                                // When the check fails, only the file path is logged, not the line
                                // or the field, and AdvanceException ends Run before Insert.
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                // All twelve numeric fields throw this same message, so the
                                // exception alone does not tell which field failed.
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //値引き受注金額格納
                        if (columns[9].Equals(""))
                        {
                            // The odd-numbered fields 9, 11 and 13 fill the RATE columns. Each one
                            // sits right after its matching COND field, in the order COND1, RATE1,
                            // COND2, RATE2, COND3, RATE3.
                            row[COLUMN_DISCOUNT_SETTING_RATE1] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[9])))
                            {
                                // A non-numeric text such as "abc" never reaches this line: the
                                // first Decimal.Parse in the condition above throws
                                // FormatException, which the handlers at the end of Run catch.
                                row[COLUMN_DISCOUNT_SETTING_RATE1] = Decimal.Parse(columns[9]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //値引き条件格納
                        if (columns[10].Equals(""))
                        {
                            row[COLUMN_DISCOUNT_SETTING_COND2] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[10])))
                            {
                                row[COLUMN_DISCOUNT_SETTING_COND2] = Decimal.Parse(columns[10]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //値引き受注金額格納
                        if (columns[11].Equals(""))
                        {
                            row[COLUMN_DISCOUNT_SETTING_RATE2] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[11])))
                            {
                                row[COLUMN_DISCOUNT_SETTING_RATE2] = Decimal.Parse(columns[11]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //値引き条件格納
                        if (columns[12].Equals(""))
                        {
                            row[COLUMN_DISCOUNT_SETTING_COND3] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[12])))
                            {
                                row[COLUMN_DISCOUNT_SETTING_COND3] = Decimal.Parse(columns[12]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //値引き受注金額格納
                        if (columns[13].Equals(""))
                        {
                            row[COLUMN_DISCOUNT_SETTING_RATE3] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[13])))
                            {
                                row[COLUMN_DISCOUNT_SETTING_RATE3] = Decimal.Parse(columns[13]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //代引き手数料条件格納
                        if (columns[14].Equals(""))
                        {
                            // Fields 14 to 19 alternate between CASH_DELI_SET_CONDITION1 to 3 and
                            // CASH_DELI_SET_AMOUNT1 to 3, with the same empty, parse and check
                            // rules as the discount fields.
                            row[COLUMN_CASH_DELI_SET_CONDITION1] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[14])))
                            {
                                row[COLUMN_CASH_DELI_SET_CONDITION1] = Decimal.Parse(columns[14]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //代引き手数料金額格納
                        if (columns[15].Equals(""))
                        {
                            row[COLUMN_CASH_DELI_SET_AMOUNT1] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[15])))
                            {
                                row[COLUMN_CASH_DELI_SET_AMOUNT1] = Decimal.Parse(columns[15]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //代引き手数料条件格納
                        if (columns[16].Equals(""))
                        {
                            row[COLUMN_CASH_DELI_SET_CONDITION2] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[16])))
                            {
                                row[COLUMN_CASH_DELI_SET_CONDITION2] = Decimal.Parse(columns[16]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //代引き手数料金額格納
                        if (columns[17].Equals(""))
                        {
                            row[COLUMN_CASH_DELI_SET_AMOUNT2] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[17])))
                            {
                                row[COLUMN_CASH_DELI_SET_AMOUNT2] = Decimal.Parse(columns[17]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //代引き手数料条件格納
                        if (columns[18].Equals(""))
                        {
                            row[COLUMN_CASH_DELI_SET_CONDITION3] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[18])))
                            {
                                row[COLUMN_CASH_DELI_SET_CONDITION3] = Decimal.Parse(columns[18]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //代引き手数料金額格納
                        if (columns[19].Equals(""))
                        {
                            row[COLUMN_CASH_DELI_SET_AMOUNT3] = System.DBNull.Value;
                        }
                        else
                        {
                            //入力チェック
                            if (textConverter.ResolutionDecimalCheck(Decimal.Parse(columns[19])))
                            {
                                row[COLUMN_CASH_DELI_SET_AMOUNT3] = Decimal.Parse(columns[19]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("カート機能初期設定情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："
                                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }
                                throw new AdvanceException("カート機能初期設定情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        //NEWアライバルアイコン表示格納
                        if (columns[20].Equals(""))
                        {
                            // Field 20 skips ResolutionDecimalCheck. Empty gives DBNull, and any
                            // other text must parse as an Int32.
                            row[COLUMN_NEW_ARRIVED_ICON_DISP] = System.DBNull.Value;
                        }
                        else
                        {
                            // Int32.Parse rejects decimals and text: "1.5" raises FormatException,
                            // and "3000000000" raises OverflowException because it exceeds
                            // Int32.MaxValue. Both end Run through the handlers below.
                            row[COLUMN_NEW_ARRIVED_ICON_DISP] = Int32.Parse(columns[20]);
                        }

                        //NEWアライバルアイコン画像パス格納
                        row[COLUMN_NEW_ICON_IMAGE] = textConverter.TextConvert(columns[21]);

                        //特別価格アイコン画像パス格納
                        row[COLUMN_SP_PRICE_ICON] = textConverter.TextConvert(columns[22]);

                        //おすすめ商品アイコン画像パス格納
                        row[COLUMN_RECOM_ICON] = textConverter.TextConvert(columns[23]);

                        //資料請求ボタン画像パス格納
                        row[COLUMN_CMD_INQUIRY] = textConverter.TextConvert(columns[24]);

                        //資料請求確認ボタン画像パス格納
                        row[COLUMN_CMD_INQUIRY_ACKNOW] = textConverter.TextConvert(columns[25]);

                        //資料請求戻るボタン画像パス格納
                        row[COLUMN_CMD_INQUIRY_CANCELL] = textConverter.TextConvert(columns[26]);

                        //注文ボタン画像パス格納
                        row[COLUMN_ORDER_BTN] = textConverter.TextConvert(columns[27]);

                        //注文確認ボタン画像パス格納
                        row[COLUMN_ORDER_CONFIRM] = textConverter.TextConvert(columns[28]);

                        //注文戻るボタン画像パス格納
                        row[COLUMN_ORDER_CANCEL] = textConverter.TextConvert(columns[29]);

                        //取引内容より前に表示のコメントを格納
                        row[COLUMN_TRANS_COMMENT] = textConverter.TextConvert(columns[30]);

                        //任意アプリケーションタグ格納
                        row[COLUMN_TAG_APPLICATION] = textConverter.TextConvert(columns[31]);

                        //「受注完了のコメント」ページ用のタグ
                        row[COLUMN_TAG_THANKS] = textConverter.TextConvert(columns[32]);

                        //「資料完了のコメント」ページ用のタグ
                        row[COLUMN_TAG_CMD_INQUIRY] = textConverter.TextConvert(columns[33]);

                        //データテーブルに行格納
                        CartDataTable.Rows.Add(row);
                    }
                }
                else
                {
                    // Without the file, only debug entries are written. The finally block still
                    // runs but finds no reader to close.
                    lock (this)
                    {
                        log.Debug("サイト情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル："
                            + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    // Returning here skips Insert. Even if Insert ran on an empty table, it would
                    // compute zero batches and begin no transaction.
                    return;
                }
            }
            catch (System.IO.IOException exception)
            {
                // I/O failures while opening or reading are logged with the path and the full
                // exception text. They are then wrapped in AdvanceException, so the original stays
                // reachable through InnerException.
                lock (this)
                {
                    log.Error("カート機能初期設定情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル："
                        + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(exception.ToString());
                }
                // Line contents are not logged here, because the failure may happen before any
                // line is read.
                throw new AdvanceException("カート機能初期設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", exception);
            }
            catch (System.ArgumentException exception)
            {
                // ArgumentException also covers a value that a typed DataTable column refuses to
                // convert. Logging text shows which line held it.
                lock (this)
                {
                    log.Error("カート機能初期設定情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + text);
                    log.Debug(exception.ToString());
                }
                throw new AdvanceException("カート機能初期設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", exception);
            }
            catch (System.FormatException exception)
            {
                // FormatException comes from Decimal.Parse or Int32.Parse on text that is not a
                // number. Because text still holds the current line, the log shows the whole line.
                lock (this)
                {
                    log.Error("カート機能初期設定情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + text);
                    log.Debug(exception.ToString());
                }
                throw new AdvanceException("カート機能初期設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", exception);
            }
            catch (System.OverflowException exception)
            {
                // OverflowException comes from a number outside the Decimal or Int32 range, for
                // example 3000000000 in field 20.
                lock (this)
                {
                    log.Error("カート機能初期設定情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + text);
                    log.Debug(exception.ToString());
                }
                throw new AdvanceException("カート機能初期設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", exception);
            }
            finally
            {
                // 最後に閉じる
                if (sr != null)
                {
                    // Closing the StreamReader also closes the FileStream it wraps. This runs
                    // after a normal read, after the early return, and on every exception thrown
                    // after the reader exists.
                    sr.Close();
                }
            }

            //サイト情報データベース書き込み処理
            this.Insert();
        }


        /// <summary>
        /// サイト情報データベース書き込み処理
        /// </summary>
        public void Insert()
        {
            // The statement uses 35 positional OLE DB "?" placeholders: one for SITE_ID and one
            // for each of the 34 file fields. OleDbCommand binds them in the order the parameters
            // are added, not by name, so the Add calls below must keep the column list's order.
            AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();

            //データベース登録SQL
            string insertSQL = @"INSERT INTO DT_CART " +
                " ( SITE_ID, REPORTS_DISP, REPORT_COMMENT, DISP_ADDR_SEPARATELY " +
                " , ADDR_COMM_SEPARATELY, DELI_ETC_DISP, DELI_ETC_COMMENT " +
                " , GUIDE_MAIL_DISP, GUIDE_MAIL_COMM, DISCOUNT_SETTING_COND1 " +
                " , DISCOUNT_SETTING_RATE1, DISCOUNT_SETTING_COND2, DISCOUNT_SETTING_RATE2 " +
                " , DISCOUNT_SETTING_COND3, DISCOUNT_SETTING_RATE3, CASH_DELI_SET_CONDITION1 " +
                " , CASH_DELI_SET_AMOUNT1, CASH_DELI_SET_CONDITION2, CASH_DELI_SET_AMOUNT2 " +
                " , CASH_DELI_SET_CONDITION3, CASH_DELI_SET_AMOUNT3, NEW_ARRIVED_ICON_DISP " +
                " , NEW_ICON_IMAGE, SP_PRICE_ICON, RECOM_ICON, CMD_INQUIRY, CMD_INQUIRY_ACKNOW " +
                " , CMD_INQUIRY_CANCELL, ORDER_BTN, ORDER_CONFIRM, ORDER_CANCEL, TRANS_COMMENT " +
                " , TAG_APPLICATION, TAG_THANKS, TAG_CMD_INQUIRY)" +
                " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" +
                " , ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) ";

            //登録行数取得
            int rowCnt = CartDataTable.Rows.Count;

            //登録行数が最大登録行数より多い場合は最大登録数で処理を分割し、件数を計算する
            int number = rowCnt % LIMIT_RECODE_NUMBER;

            //制限件数を超えない場合・・・DataTable件数を最大件数で割った数を回数とする
            int times = rowCnt / LIMIT_RECODE_NUMBER;

            //制限件数を超えた場合・・・制限件数で割ったときの余りが0の場合と0以外の場合で処理が異なる
            if (number > 0)
            {
                //制限件数で余った件数をプラス1して、処理回数とする
                times += 1;
            }

            //データ行
            int rowCounter = 0;

            // times is rowCnt / LIMIT_RECODE_NUMBER rounded up. With 25 rows and a limit of 10,
            // number is 5 and times is 2 + 1 = 3, giving batches of rows 0 to 9, 10 to 19 and 20
            // to 24. With 20 rows, number is 0 and times stays 2. With no rows, times is 0 and no
            // transaction begins.
            for (int counter = 0; counter < times; counter++)
            {
                //トランザクション開始
                util.BeginTrans();

                //連続処理を行うため、テーブルの中身を1行ずつ取得
                for (int index = 0; index < LIMIT_RECODE_NUMBER; index++)
                {
                    //最後の行まで処理したら処理終了
                    if (counter * LIMIT_RECODE_NUMBER + index >= CartDataTable.Rows.Count)
                    {
                        // Only the last batch can end early. With 25 rows and a limit of 10, the
                        // third pass stops when index reaches 5, because 2*10+5 = 25 is past the
                        // last row, index 24.
                        break;
                    }

                    //処理行と指定
                    rowCounter = counter * LIMIT_RECODE_NUMBER + index;
                    // rowCounter is the absolute row index across batches, found as batch number
                    // times the limit plus the offset within the batch.
                    System.Data.DataRow row = CartDataTable.Rows[rowCounter];

                    //以下、パラメータ構築
                    //*******データベースへの登録*******
                    OleDbCommand insertCmd = new OleDbCommand(insertSQL);

                    // DBNull values from Run are passed as they are, so empty fields become SQL
                    // NULL. Each parameter's type is inferred from its value, so the Boolean,
                    // Decimal, Int32 and String column types decide how each value is bound.
                    insertCmd.Parameters.Add(new OleDbParameter("SITE_ID", row[COLUMN_SITE_ID]));
                    insertCmd.Parameters.Add(new OleDbParameter("REPORTS_DISP", row[COLUMN_REPORTS_DISP]));
                    insertCmd.Parameters.Add(new OleDbParameter("REPORT_COMMENT", row[COLUMN_REPORT_COMMENT]));
                    insertCmd.Parameters.Add(new OleDbParameter("DISP_ADDR_SEPARATELY", row[COLUMN_DISP_ADDR_SEPARATELY]));
                    insertCmd.Parameters.Add(new OleDbParameter("ADDR_COMM_SEPARATELY", row[COLUMN_ADDR_COMM_SEPARATELY]));
                    insertCmd.Parameters.Add(new OleDbParameter("DELI_ETC_DISP", row[COLUMN_DELI_ETC_DISP]));
                    insertCmd.Parameters.Add(new OleDbParameter("DELI_ETC_COMMENT", row[COLUMN_DELI_ETC_COMMENT]));
                    insertCmd.Parameters.Add(new OleDbParameter("GUIDE_MAIL_DISP", row[COLUMN_GUIDE_MAIL_DISP]));
                    insertCmd.Parameters.Add(new OleDbParameter("GUIDE_MAIL_COMM", row[COLUMN_GUIDE_MAIL_COMM]));
                    insertCmd.Parameters.Add(new OleDbParameter("DISCOUNT_SETTING_COND1", row[COLUMN_DISCOUNT_SETTING_COND1]));
                    insertCmd.Parameters.Add(new OleDbParameter("DISCOUNT_SETTING_RATE1", row[COLUMN_DISCOUNT_SETTING_RATE1]));
                    insertCmd.Parameters.Add(new OleDbParameter("DISCOUNT_SETTING_COND2", row[COLUMN_DISCOUNT_SETTING_COND2]));
                    insertCmd.Parameters.Add(new OleDbParameter("DISCOUNT_SETTING_RATE2", row[COLUMN_DISCOUNT_SETTING_RATE2]));
                    insertCmd.Parameters.Add(new OleDbParameter("DISCOUNT_SETTING_COND3", row[COLUMN_DISCOUNT_SETTING_COND3]));
                    insertCmd.Parameters.Add(new OleDbParameter("DISCOUNT_SETTING_RATE3", row[COLUMN_DISCOUNT_SETTING_RATE3]));
                    insertCmd.Parameters.Add(new OleDbParameter("CASH_DELI_SET_CONDITION1", row[COLUMN_CASH_DELI_SET_CONDITION1]));
                    insertCmd.Parameters.Add(new OleDbParameter("CASH_DELI_SET_AMOUNT1", row[COLUMN_CASH_DELI_SET_AMOUNT1]));
                    insertCmd.Parameters.Add(new OleDbParameter("CASH_DELI_SET_CONDITION2", row[COLUMN_CASH_DELI_SET_CONDITION2]));
                    insertCmd.Parameters.Add(new OleDbParameter("CASH_DELI_SET_AMOUNT2", row[COLUMN_CASH_DELI_SET_AMOUNT2]));
                    insertCmd.Parameters.Add(new OleDbParameter("CASH_DELI_SET_CONDITION3", row[COLUMN_CASH_DELI_SET_CONDITION3]));
                    insertCmd.Parameters.Add(new OleDbParameter("CASH_DELI_SET_AMOUNT3", row[COLUMN_CASH_DELI_SET_AMOUNT3]));
                    insertCmd.Parameters.Add(new OleDbParameter("NEW_ARRIVED_ICON_DISP", row[COLUMN_NEW_ARRIVED_ICON_DISP]));
                    insertCmd.Parameters.Add(new OleDbParameter("NEW_ICON_IMAGE", row[COLUMN_NEW_ICON_IMAGE]));
                    insertCmd.Parameters.Add(new OleDbParameter("SP_PRICE_ICON", row[COLUMN_SP_PRICE_ICON]));
                    insertCmd.Parameters.Add(new OleDbParameter("RECOM_ICON", row[COLUMN_RECOM_ICON]));
                    insertCmd.Parameters.Add(new OleDbParameter("CMD_INQUIRY", row[COLUMN_CMD_INQUIRY]));
                    insertCmd.Parameters.Add(new OleDbParameter("CMD_INQUIRY_ACKNOW", row[COLUMN_CMD_INQUIRY_ACKNOW]));
                    insertCmd.Parameters.Add(new OleDbParameter("CMD_INQUIRY_CANCELL", row[COLUMN_CMD_INQUIRY_CANCELL]));
                    insertCmd.Parameters.Add(new OleDbParameter("ORDER_BTN", row[COLUMN_ORDER_BTN]));
                    insertCmd.Parameters.Add(new OleDbParameter("ORDER_CONFIRM", row[COLUMN_ORDER_CONFIRM]));
                    insertCmd.Parameters.Add(new OleDbParameter("ORDER_CANCEL", row[COLUMN_ORDER_CANCEL]));
                    insertCmd.Parameters.Add(new OleDbParameter("TRANS_COMMENT", row[COLUMN_TRANS_COMMENT]));
                    insertCmd.Parameters.Add(new OleDbParameter("TAG_APPLICATION", row[COLUMN_TAG_APPLICATION]));
                    insertCmd.Parameters.Add(new OleDbParameter("TAG_THANKS", row[COLUMN_TAG_THANKS]));
                    insertCmd.Parameters.Add(new OleDbParameter("TAG_CMD_INQUIRY", row[COLUMN_TAG_CMD_INQUIRY]));

                    // 登録・更新処理
                    try
                    {
                        // Each row gets its own new command. Update is called on util, which holds
                        // the transaction begun for this batch.
                        util.Update(insertCmd);
                    }
                    catch (AdvanceException exception)
                    {
                        //トランザクション終了
                        util.Rollback();

                        // Rollback undoes only the current batch. Batches committed in earlier
                        // passes stay in DT_CART, so with a limit of 10, a failure on row 15
                        // leaves rows 0 to 9 stored.
                        lock (this)
                        {
                            log.Error("カート機能初期設定情報データDB書き込み処理でエラー(更新エラー)");
                            log.Debug(exception.ToString());
                        }
                        // The failure is rethrown as SystemException wrapping the original
                        // AdvanceException. It ends Insert, so no later row or batch is attempted.
                        throw new SystemException("カート機能初期設定情報データDB書き込み処理でエラーが発生しました(更新エラー)。", exception);
                    }
                }


                // データベースのコミット
                try
                {
                    // Commit ends this batch's transaction, and the next pass of the outer loop
                    // begins a new one. Each batch is therefore stored or dropped on its own.
                    util.Commit();
                }
                catch (AdvanceException exception)
                {
                    // Unlike the update handler above, this handler does not call Rollback before
                    // rethrowing.
                    lock (this)
                    {
                        log.Error("カート機能初期設定情報データDB書き込み処理でエラー(コミットエラー)");
                        log.Debug(exception.ToString());
                    }
                    // A commit failure also surfaces as SystemException, so callers of Insert see
                    // SystemException for database errors, while Run's read errors arrive as
                    // AdvanceException.
                    throw new SystemException("カート機能初期設定情報データDB書き込み処理でエラーが発生しました(コミットエラー)。", exception);
                }

            }
        }
    }
}
