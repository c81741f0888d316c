/*
 * Reads a tab-separated delivery type master file from a site folder into an in-memory DataTable,
 * then inserts every row into DT_CARRIAGE_TYPE. Run builds the file path from SiteFolderName,
 * CgiPass and the path constants, and returns quietly if the file is absent. It reads the file as
 * UTF-8 or code page 932 depending on whether a UTF-8.dat marker file exists, and turns each
 * 52-field line into a row keyed by the COLUMN_ strings. Text fields pass through the injected
 * B0213 TextConvert, and every non-empty charge field must pass ResolutionDecimalCheck before it
 * is stored. Run calls PartInsert only after the whole file has parsed; PartInsert writes the
 * table in transactions of at most LIMIT_RECODE_NUMBER rows.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;


namespace SHARP.Advance.Win.SiteCreated
{
    /// <summary>B0201_配送タイプマスタ読み込みクラス
    /// </summary>
    class B0207 : B0102
    {
        /// <summary>
        /// ファイル：UTF-8.dat
        /// </summary>
        private const string UTF8_FILEPASS = "UTF-8.dat";

        /// <summary>
        /// 置換後のサイトフォルダ名
        /// </summary>
        public string SiteFolderName
        {
            // Read in Run for both the master file path and the UTF-8.dat marker path. A null
            // value concatenates as an empty string, so the path would then run straight from
            // SITE_PASS into TMP_PASS.
            get { return _siteFolderName; }
            set { _siteFolderName = value; }
        }

        /// <summary>
        /// 置換後のサイト連絡先
        /// </summary>
        public string CgiPass
        {
            // Used only in the master file path, between WWW_PASS and the backslash separator. The
            // UTF-8.dat check does not include it, so the encoding choice depends only on
            // SiteFolderName.
            get { return _cgiPass; }
            set { _cgiPass = value; }
        }

        /// <summary>
        /// 置換後のサイトフォルダ名を保有する変数
        /// </summary>
        private string _siteFolderName = string.Empty;

        /// <summary>
        /// 置換後のサイト連絡先を保有する変数
        /// </summary>
        private string _cgiPass = string.Empty;

        /// <summary>
        /// テキスト変換クラス
        /// </summary>
        protected B0213 textConverter = null;

        /// <summary>
        /// 共通・DTテーブル[データテーブル:CarriageTypeDataTable]
        /// </summary>
        private DataTable carriageTypeTable = new DataTable();


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="executablePath"></param>
        /// <param name="siteId"></param>
        /// <param name="siteCreateMode"></param>
        /// <param name="siteFolderName"></param>
        /// <param name="cgiPass"></param>
        /// <param name="textConverter"></param>
        public B0207(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter)
            : base(executablePath, siteId, siteCreateMode)
        {
            // Nothing is validated here. A wrong folder name shows up only later in Run, as the
            // quiet return for a missing file or as an I/O error.
            this.SiteFolderName = siteFolderName;
            // SiteId becomes the first column of every row Run builds, so each inserted record
            // carries this value whatever the file says. The file's own first field is the
            // delivery type id.
            base.SiteId = siteId;
            this.CgiPass = cgiPass;
            // Run calls TextConvert and ResolutionDecimalCheck on this object for each data line,
            // so a null here fails on the first line with a NullReferenceException, which is not
            // one of the exception types Run catches. An empty file never touches the converter.
            this.textConverter = textConverter;

            base.executablePath = executablePath;
        }


        /// <summary>
        /// DataTable生成
        /// </summary>
        public void SetUpTabDataTable()
        {
            // Columns are named by the COLUMN_ constants, which include surrounding spaces. Run
            // and PartInsert index rows with the same strings. Adding a name that already exists
            // throws DuplicateNameException, so this method can succeed only once per instance,
            // and Run calls it each time it reads a file.
            this.carriageTypeTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
            // The integer columns take the int.Parse result in Run. A value a typed column cannot
            // convert is rejected with an ArgumentException, which Run reports under its
            // argument-error branch.
            this.carriageTypeTable.Columns.Add(COLUMN_DELI_TYPE_ID, typeof(Int32));
            // The text columns hold whatever TextConvert returns for fields 1 and 2. EXPLANATION
            // receives the converted last field.
            this.carriageTypeTable.Columns.Add(COLUMN_DELI_TYPE_NAME, typeof(string));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_TYPE, typeof(string));
            // The charge columns are decimal and keep the default AllowDBNull of true, which lets
            // Run store DBNull for an empty field.
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_UNIFORM, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_HOKKAIDO, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_AOMORI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_IWATE, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_AKITA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_YAMAGATA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_MIYAGI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_FUKUSHIMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_IBARAGI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_TOCHIGI, typeof(decimal));
            // YAMANASHI comes after TOCHIGI here and in PartInsert's SQL, but it is field 22 of a
            // file line, between FUKUI and NAGANO. Rows are filled by name, so this column order
            // only has to agree with PartInsert, not with the file.
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_YAMANASHI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_GUMMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_TOKYO, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_KANAGAWA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_CHIBA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_SAITAMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_NAGANO, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_NIIGATA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_ISHIKAWA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_FUKUI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_TOYAMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_SHIZUOKA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_AICHI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_GIFU, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_MIE, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_HYOGO, typeof(decimal));
            // HYOGO, OSAKA, KYOTO, SHIGA run in this order here, the reverse of fields 28 to 31 in
            // the file.
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_OSAKA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_KYOTO, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_SHIGA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_NARA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_WAKAYAMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_OKAYAMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_TOTTORI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_HIROSHIMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_SHIMANE, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_YAMAGUCHI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_KAGAWA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_TOKUSHIMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_EHIME, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_KOCHI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_FUKUOKA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_OITA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_MIYAZAKI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_SAGA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_NAGASAKI, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_KUMAMOTO, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_KAGOSHIMA, typeof(decimal));
            this.carriageTypeTable.Columns.Add(COLUMN_CARRIAGE_OKINAWA, typeof(decimal));
            // EXPLANATION is last in the table, the SQL and the file alike. It is the only text
            // field after the charges, at file index 51.
            this.carriageTypeTable.Columns.Add(COLUMN_EXPLANATION, typeof(string));
        }


        /// <summary>
        /// 配送タイプマスタ読込処理
        /// </summary>
        public override void Run()
        {
            // Holds only the UTF-8.dat marker path. The master file path is concatenated again
            // inline each time it is needed.
            string filepass = "";	// ファイル格納ディレクトリ
            // Declared outside the try so the catch blocks can log the line being parsed when a
            // failure occurs. It stays empty if the failure happens before the first ReadLine.
            string line = string.Empty;		// テキストの行を読み込む
            // Holds the split fields of the current line. Index 0 is the delivery type id, 1 and 2
            // are text, 3 to 50 are charges (3 uniform, 4 to 50 per prefecture) and 51 is the
            // explanation.
            string[] deliveries;            // 配送タイプの属性
            // Opened before the reader and wrapped by it. Only the reader is closed in finally,
            // and closing a StreamReader also closes the stream it wraps.
            FileStream stream = null;		// 読込用ストリーム
            // Stays null until the encoding is chosen. finally tests it, so the early return for a
            // missing file closes nothing.
            StreamReader file=null;		// 読込用ファイル

            /*同期(lock〜解除まで)*/
            lock (this)
            {
            }
            // Everything from the existence check to the last row sits in one try. The finally
            // below therefore runs on the early return as well as on each thrown exception.
            try
            {

                /* ファイルの存在チェック */
                if (!File.Exists(@SITE_PASS + this.SiteFolderName + @TMP_PASS + @WWW_PASS + this.CgiPass + @FILE_PASS_DELIVERY + @FILE_PASS_DELIVERY_NAME + @DELIVERY_EXTENSION))
                {
                    // A missing master file is not an error. Both messages go to Debug and Run
                    // returns before SetUpTabDataTable and PartInsert, so the table keeps no
                    // columns and nothing is inserted.
                    log.Debug("配送タイプマスタファイルが在りませんでした。");
                    // This is the same concatenation the existence check uses. With SiteFolderName
                    // "shop1" and CgiPass "cgi" it is ..\site\shop1 + TMP_PASS + WWW_PASS +
                    // cgi\item_delivery.cgi, resolved against the process working directory
                    // because SITE_PASS is relative.
                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);

                    // The return passes through finally, where file is still null, so nothing is
                    // closed.
                    return;
                }

                /* 配送タイプマスタファイル読込 */
                stream = new FileStream(@SITE_PASS + this.SiteFolderName + @TMP_PASS + @WWW_PASS + this.CgiPass + @FILE_PASS_DELIVERY + @FILE_PASS_DELIVERY_NAME + @DELIVERY_EXTENSION, FileMode.Open);


                //UTF-8 ファイルの存在チェック
                filepass = SITE_PASS + this.SiteFolderName + TMP_PASS + "\\" + @UTF8_FILEPASS;

                // The @ in front of a name such as @filepass is C#'s verbatim-identifier prefix
                // and refers to the same variable. The encoding comes from the marker file
                // SITE_PASS + SiteFolderName + TMP_PASS + \UTF-8.dat, not from the master file. If
                // the marker exists, StreamReader's default UTF-8 is used, which also honours a
                // byte order mark; if not, code page 932 (Shift JIS) is used. A file saved in the
                // other encoding is read without error, but its Japanese text comes out garbled.
                if (File.Exists(@filepass))
                {
                    // UTF-8を読み込む
                    file = new StreamReader(stream);
                }
                else
                {
                    //SJISを読み込む
                    file = new StreamReader(stream, Encoding.GetEncoding(932));
                }


                /* DataTable生成 */
                SetUpTabDataTable();

                /* テキスト行の終わりまで読みこむ */
                while ((line = file.ReadLine()) != null)
                {

                    /* 読み込みデータの区切り文字ごと格納 */
                    lock (this)
                    {
                    }
                    // Split on tab keeps empty fields, so 51 tabs give 52 fields, and a blank
                    // value between two tabs becomes "" instead of being dropped. A blank line
                    // gives one field and fails the count check below.
                    deliveries = line.Split('\t');

                    // COLUMNS_NUMBER is 52, fields 0 to 51. Checking the count first guarantees
                    // that every fixed index used below exists. A tab inside the explanation or
                    // one extra trailing tab gives 53 fields and stops the whole read.
                    if (deliveries.Length != COLUMNS_NUMBER)
                    {
                        lock (this)
                        {
                            // The Error line and the raw offending line in Debug are written under
                            // lock(this), so other code locking this instance cannot run between
                            // them.
                            log.Error("配送タイプ読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + line);
                        }
                        // The failure is logged again at Error and thrown. Rows already added stay
                        // in the table, but PartInsert is never reached, so nothing from this file
                        // is written.
                        log.Error("配送タイプ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        throw new AdvanceException("配送タイプ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                    }
                    else
                    {

                        // NewRow gives a row with the table's schema but does not attach it. The
                        // row joins the table only at Rows.Add, after all 52 fields have
                        // succeeded, so a failure midway leaves no partial row.
                        DataRow newCarriageData = this.carriageTypeTable.NewRow();

                        // The site id comes from the instance, not from the line.
                        newCarriageData[COLUMN_SITE_ID] = base.SiteId;
                        // int.Parse accepts surrounding spaces and a sign. "", "1,000" or "1.0"
                        // throw FormatException, and values beyond Int32 throw OverflowException;
                        // both are caught below and rethrown after the line is logged.
                        newCarriageData[COLUMN_DELI_TYPE_ID] = int.Parse(deliveries[0]);
                        // Only fields 1, 2 and 51 pass through TextConvert. The numeric fields are
                        // parsed as they stand.
                        newCarriageData[COLUMN_DELI_TYPE_NAME] = textConverter.TextConvert(deliveries[1]);
                        newCarriageData[COLUMN_CARRIAGE_TYPE] = textConverter.TextConvert(deliveries[2]);
                        // Field 3 is the uniform charge. Only an exactly empty string becomes
                        // DBNull; a field of spaces is not empty and goes on to decimal.Parse.
                        if (deliveries[3].Equals(""))
                        {
                            // DBNull stays in the row and reaches PartInsert as a NULL parameter
                            // value.
                            newCarriageData[COLUMN_CARRIAGE_UNIFORM] = System.DBNull.Value;
                        }
                        else
                        {
                            // decimal.Parse uses the Number style and the current culture, so
                            // "1,200" gives 1200 but "1e3" throws FormatException. A false result
                            // from ResolutionDecimalCheck rejects the whole file, not just this
                            // field.
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[3])))
                            {
                                // The same text is parsed a second time for storage, so the stored
                                // value equals the checked one. For example, "800" is checked as
                                // 800m and stored as 800m.
                                newCarriageData[COLUMN_CARRIAGE_UNIFORM] = decimal.Parse(deliveries[3]);
                            }
                            else
                            {
                                // On a failed check only the file path is logged, not the line or
                                // the field, so the rejected value has to be found by reading the
                                // file.
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                // Unlike the wrapped exceptions in the catch blocks below, this
                                // one carries no inner exception.
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }

                        }
                        // Field 4 is HOKKAIDO. Fields 4 to 6 (HOKKAIDO, AOMORI, IWATE) follow the
                        // table and SQL order, each one position later than its file index because
                        // SITE_ID leads the table: field 4 lands at table position 5.
                        if (deliveries[4].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_HOKKAIDO] = System.DBNull.Value;
                        }
                        else
                        {
                            // A negative or zero value parses normally. Whether it is kept depends
                            // only on what ResolutionDecimalCheck returns.
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[4])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_HOKKAIDO] = decimal.Parse(deliveries[4]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 5 is AOMORI, table and SQL position 6.
                        if (deliveries[5].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_AOMORI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[5])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_AOMORI] = decimal.Parse(deliveries[5]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 6 is IWATE, position 7. The next file field breaks the simple
                        // one-step shift.
                        if (deliveries[6].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_IWATE] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[6])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_IWATE] = decimal.Parse(deliveries[6]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 7 is MIYAGI, which the file lists before AKITA and YAMAGATA. The
                        // table and SQL put it after them, at position 10. Assigning by column
                        // name is what keeps the value in the right column.
                        if (deliveries[7].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_MIYAGI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[7])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_MIYAGI] = decimal.Parse(deliveries[7]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 8 is AKITA, table position 8, so this file index and table
                        // position coincide.
                        if (deliveries[8].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_AKITA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[8])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_AKITA] = decimal.Parse(deliveries[8]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 9 is YAMAGATA, table position 9.
                        if (deliveries[9].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_YAMAGATA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[9])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_YAMAGATA] = decimal.Parse(deliveries[9]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 10 is FUKUSHIMA, position 11. From here the one-step shift returns
                        // for IBARAGI and TOCHIGI.
                        if (deliveries[10].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_FUKUSHIMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[10])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_FUKUSHIMA] = decimal.Parse(deliveries[10]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 11 is IBARAGI, spelled as in its constant and the SQL, position
                        // 12.
                        if (deliveries[11].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_IBARAGI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[11])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_IBARAGI] = decimal.Parse(deliveries[11]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 12 is TOCHIGI, position 13. The next table column, YAMANASHI, is
                        // filled from field 22 further down.
                        if (deliveries[12].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_TOCHIGI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[12])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_TOCHIGI] = decimal.Parse(deliveries[12]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 13 is GUMMA, position 15, one past the YAMANASHI slot.
                        if (deliveries[13].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_GUMMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[13])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_GUMMA] = decimal.Parse(deliveries[13]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 14 is SAITAMA, which the file lists before CHIBA, TOKYO and
                        // KANAGAWA. The table puts it at position 19, after CHIBA.
                        if (deliveries[14].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_SAITAMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[14])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_SAITAMA] = decimal.Parse(deliveries[14]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 15 is CHIBA, position 18.
                        if (deliveries[15].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_CHIBA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[15])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_CHIBA] = decimal.Parse(deliveries[15]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 16 is TOKYO, position 16, where file index and table position
                        // coincide again.
                        if (deliveries[16].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_TOKYO] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[16])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_TOKYO] = decimal.Parse(deliveries[16]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 17 is KANAGAWA, position 17.
                        if (deliveries[17].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_KANAGAWA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[17])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_KANAGAWA] = decimal.Parse(deliveries[17]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 18 is NIIGATA, position 21. The file skips NAGANO here and reaches
                        // it only at field 23.
                        if (deliveries[18].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_NIIGATA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[18])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_NIIGATA] = decimal.Parse(deliveries[18]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 19 is TOYAMA, which the file lists before ISHIKAWA and FUKUI. The
                        // table places it after them, at position 24.
                        if (deliveries[19].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_TOYAMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[19])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_TOYAMA] = decimal.Parse(deliveries[19]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 20 is ISHIKAWA, position 22.
                        if (deliveries[20].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_ISHIKAWA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[20])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_ISHIKAWA] = decimal.Parse(deliveries[20]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 21 is FUKUI, position 23.
                        if (deliveries[21].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_FUKUI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[21])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_FUKUI] = decimal.Parse(deliveries[21]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 22 is YAMANASHI, the largest jump between file and table: it sits
                        // at position 14, right after TOCHIGI.
                        if (deliveries[22].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_YAMANASHI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[22])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_YAMANASHI] = decimal.Parse(deliveries[22]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 23 is NAGANO, position 20, just before NIIGATA in the table but
                        // after it in the file.
                        if (deliveries[23].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_NAGANO] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[23])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_NAGANO] = decimal.Parse(deliveries[23]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 24 is GIFU, which the file lists before SHIZUOKA, AICHI and MIE.
                        // The table places it at position 27.
                        if (deliveries[24].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_GIFU] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[24])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_GIFU] = decimal.Parse(deliveries[24]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 25 is SHIZUOKA, position 25.
                        if (deliveries[25].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_SHIZUOKA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[25])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_SHIZUOKA] = decimal.Parse(deliveries[25]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 26 is AICHI, position 26.
                        if (deliveries[26].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_AICHI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[26])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_AICHI] = decimal.Parse(deliveries[26]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 27 is MIE, position 28.
                        if (deliveries[27].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_MIE] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[27])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_MIE] = decimal.Parse(deliveries[27]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Fields 28 to 31 are SHIGA, KYOTO, OSAKA, HYOGO, the exact reverse of
                        // table positions 29 to 32 (HYOGO, OSAKA, KYOTO, SHIGA). Field 28, SHIGA,
                        // goes to position 32.
                        if (deliveries[28].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_SHIGA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[28])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_SHIGA] = decimal.Parse(deliveries[28]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 29 is KYOTO, position 31.
                        if (deliveries[29].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_KYOTO] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[29])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_KYOTO] = decimal.Parse(deliveries[29]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 30 is OSAKA, position 30, the middle of the reversed group.
                        if (deliveries[30].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_OSAKA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[30])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_OSAKA] = decimal.Parse(deliveries[30]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 31 is HYOGO, position 29.
                        if (deliveries[31].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_HYOGO] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[31])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_HYOGO] = decimal.Parse(deliveries[31]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 32 is NARA, position 33, back to the one-step shift.
                        if (deliveries[32].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_NARA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[32])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_NARA] = decimal.Parse(deliveries[32]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 33 is WAKAYAMA, position 34.
                        if (deliveries[33].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_WAKAYAMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[33])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_WAKAYAMA] = decimal.Parse(deliveries[33]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Fields 34 to 37 are TOTTORI, SHIMANE, OKAYAMA, HIROSHIMA. The table
                        // orders them OKAYAMA 35, TOTTORI 36, HIROSHIMA 37, SHIMANE 38, so field
                        // 34 goes to position 36.
                        if (deliveries[34].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_TOTTORI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[34])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_TOTTORI] = decimal.Parse(deliveries[34]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 35 is SHIMANE, position 38.
                        if (deliveries[35].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_SHIMANE] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[35])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_SHIMANE] = decimal.Parse(deliveries[35]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 36 is OKAYAMA, position 35.
                        if (deliveries[36].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_OKAYAMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[36])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_OKAYAMA] = decimal.Parse(deliveries[36]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 37 is HIROSHIMA, position 37.
                        if (deliveries[37].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_HIROSHIMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[37])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_HIROSHIMA] = decimal.Parse(deliveries[37]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 38 is YAMAGUCHI, position 39.
                        if (deliveries[38].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_YAMAGUCHI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[38])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_YAMAGUCHI] = decimal.Parse(deliveries[38]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 39 is TOKUSHIMA. The file puts it before KAGAWA, the table after,
                        // at position 41.
                        if (deliveries[39].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_TOKUSHIMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[39])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_TOKUSHIMA] = decimal.Parse(deliveries[39]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 40 is KAGAWA, position 40.
                        if (deliveries[40].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_KAGAWA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[40])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_KAGAWA] = decimal.Parse(deliveries[40]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 41 is EHIME, position 42.
                        if (deliveries[41].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_EHIME] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[41])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_EHIME] = decimal.Parse(deliveries[41]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 42 is KOCHI, position 43.
                        if (deliveries[42].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_KOCHI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[42])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_KOCHI] = decimal.Parse(deliveries[42]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 43 is FUKUOKA, position 44.
                        if (deliveries[43].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_FUKUOKA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[43])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_FUKUOKA] = decimal.Parse(deliveries[43]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Fields 44 to 48 are SAGA, NAGASAKI, KUMAMOTO, OITA, MIYAZAKI. The table
                        // orders them OITA 45, MIYAZAKI 46, SAGA 47, NAGASAKI 48, KUMAMOTO 49, so
                        // field 44 goes to position 47.
                        if (deliveries[44].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_SAGA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[44])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_SAGA] = decimal.Parse(deliveries[44]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 45 is NAGASAKI, position 48.
                        if (deliveries[45].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_NAGASAKI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[45])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_NAGASAKI] = decimal.Parse(deliveries[45]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 46 is KUMAMOTO, position 49.
                        if (deliveries[46].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_KUMAMOTO] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[46])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_KUMAMOTO] = decimal.Parse(deliveries[46]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 47 is OITA, position 45.
                        if (deliveries[47].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_OITA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[47])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_OITA] = decimal.Parse(deliveries[47]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 48 is MIYAZAKI, position 46.
                        if (deliveries[48].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_MIYAZAKI] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[48])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_MIYAZAKI] = decimal.Parse(deliveries[48]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 49 is KAGOSHIMA, position 50.
                        if (deliveries[49].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_KAGOSHIMA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[49])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_KAGOSHIMA] = decimal.Parse(deliveries[49]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 50 is OKINAWA, the last charge, position 51.
                        if (deliveries[50].Equals(""))
                        {
                            newCarriageData[COLUMN_CARRIAGE_OKINAWA] = System.DBNull.Value;
                        }
                        else
                        {
                            if (textConverter.ResolutionDecimalCheck(decimal.Parse(deliveries[50])))
                            {
                                newCarriageData[COLUMN_CARRIAGE_OKINAWA] = decimal.Parse(deliveries[50]);
                            }
                            else
                            {
                                lock (this)
                                {
                                    log.Error("配送タイプファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);
                                }
                                throw new AdvanceException("配送タイプファイル入力チェック処理でエラーが発生しました。");
                            }
                        }
                        // Field 51 is the last index the count check guarantees. Unlike the
                        // charges, an empty explanation is not turned into DBNull; whatever
                        // TextConvert returns is stored.
                        newCarriageData[COLUMN_EXPLANATION] = textConverter.TextConvert(deliveries[51]);
                        // The row is attached only here. PartInsert reads rows in this order,
                        // which is the file's line order.
                        this.carriageTypeTable.Rows.Add(newCarriageData);

                    }
                }
            }
            catch (IOException exception)
            {
                // IOException also covers FileNotFoundException and DirectoryNotFoundException, so
                // a file removed between the existence check and the open lands here. The path is
                // logged rather than the line.
                lock (this)
                {
                    log.Error("配送タイプ読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + TMP_PASS + WWW_PASS + this.CgiPass + FILE_PASS_DELIVERY + FILE_PASS_DELIVERY_NAME + DELIVERY_EXTENSION);


                    // The full exception text, including the stack trace, goes to Debug. The Error
                    // entry names only the category.
                    log.Debug(exception.ToString());
                }
                // The exception is rethrown as AdvanceException with the original as inner
                // exception. In every handled case Run stops before PartInsert.
                throw new AdvanceException("配送タイプ読み込み処理でエラーが発生しました(I/Oエラー)。", exception);
            }
            catch (ArgumentException exception)
            {
                // ArgumentException can come from the FileStream path argument or from a typed
                // column rejecting a value.
                lock (this)
                {
                    log.Error("配送タイプ読み込み処理でエラー(引数例外)");
                    // line holds the text being parsed at the failure, or stays empty if the
                    // failure came before the first read.
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(exception.ToString());
                }
                throw new AdvanceException("配送タイプ読み込み処理でエラーが発生しました(引数例外)。", exception);
            }
            catch (FormatException exception)
            {
                // FormatException comes from int.Parse or decimal.Parse on a field that is not a
                // number, such as one containing a letter or a full-width digit.
                lock (this)
                {
                    log.Error("配送タイプ読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(exception.ToString());
                }
                throw new AdvanceException("配送タイプ読み込み処理でエラーが発生しました(不正な文字)。", exception);
            }
            catch (OverflowException exception)
            {
                // OverflowException means an id outside the Int32 range or a charge beyond
                // decimal's range of about 7.9e28.
                lock (this)
                {
                    log.Error("配送タイプ読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(exception.ToString());
                }
                throw new AdvanceException("配送タイプ読み込み処理でエラーが発生しました(オーバーフロー)。", exception);
            }
            finally
            {
                //ファイルが存在しない判定
                if (file != null)
                {
                    // Runs after success and after each exception. Closing the reader also
                    // releases the stream.
                    file.Close();
                }
            }


            // Reached only when every line has parsed and the file is closed, so any parsing
            // failure leaves the database untouched by this call.
            PartInsert();
        }


        /// <summary>DB登録処理
        /// </summary>
        public void PartInsert()
        {
            /* DB接続 */
            AdvanceDataAcccessUtil accessUtil = new AdvanceDataAcccessUtil();

            // OleDb binds ? markers by position, not by parameter name. The 53 Add calls below
            // must therefore follow this column list exactly, and adding a column means a new name
            // here, a new ? and a new Add at the same place. The list follows SetUpTabDataTable's
            // column order.
            string sql = "INSERT INTO DT_CARRIAGE_TYPE  ( SITE_ID, DELI_TYPE_ID, DELI_TYPE_NAME,  CARRIAGE_TYPE, CARRIAGE_UNIFORM, CARRIAGE_HOKKAIDO, CARRIAGE_AOMORI, CARRIAGE_IWATE, CARRIAGE_AKITA, CARRIAGE_YAMAGATA, CARRIAGE_MIYAGI, CARRIAGE_FUKUSHIMA, CARRIAGE_IBARAGI, CARRIAGE_TOCHIGI, CARRIAGE_YAMANASHI, CARRIAGE_GUMMA, CARRIAGE_TOKYO, CARRIAGE_KANAGAWA, CARRIAGE_CHIBA, CARRIAGE_SAITAMA, CARRIAGE_NAGANO, CARRIAGE_NIIGATA, CARRIAGE_ISHIKAWA, CARRIAGE_FUKUI, CARRIAGE_TOYAMA, CARRIAGE_SHIZUOKA, CARRIAGE_AICHI, CARRIAGE_GIFU, CARRIAGE_MIE, CARRIAGE_HYOGO, CARRIAGE_OSAKA, CARRIAGE_KYOTO, CARRIAGE_SHIGA, CARRIAGE_NARA, CARRIAGE_WAKAYAMA, CARRIAGE_OKAYAMA, CARRIAGE_TOTTORI, CARRIAGE_HIROSHIMA, CARRIAGE_SHIMANE, CARRIAGE_YAMAGUCHI, CARRIAGE_KAGAWA, CARRIAGE_TOKUSHIMA, CARRIAGE_EHIME, CARRIAGE_KOCHI, CARRIAGE_FUKUOKA, CARRIAGE_OITA, CARRIAGE_MIYAZAKI, CARRIAGE_SAGA, CARRIAGE_NAGASAKI, CARRIAGE_KUMAMOTO, CARRIAGE_KAGOSHIMA, CARRIAGE_OKINAWA, EXPLANATION  )  VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?,  ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,  ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,  ?, ?, ? ) ";

            //登録件数を上限件数ごとのトランザクション数に換算
            int countYusen = this.carriageTypeTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // Together with the remainder above, this is a ceiling division. 25,000 rows give 2
            // full batches and a remainder of 5,000, so 3 transactions; exactly 10,000 rows give
            // 1; an empty table gives 0, and no transaction starts.
            int countYusenKuri = this.carriageTypeTable.Rows.Count / LIMIT_RECODE_NUMBER;
            // Any leftover rows need one more, shorter batch.
            if (countYusen > 0)
            {
                countYusenKuri++;
            }

            int cnt = 0;


            // One pass per batch, each in its own transaction. A failure in the third batch leaves
            // the first two committed.
            for (int i = 0; i < countYusenKuri; i++)
            {
                OleDbCommand command;
                // A transaction is begun once per batch on the shared accessUtil, and every Update
                // up to the Commit below follows it.
                accessUtil.BeginTrans();

                // Up to LIMIT_RECODE_NUMBER rows per pass. Only the last batch can stop early.
                for (int j = 0; j < LIMIT_RECODE_NUMBER; j++)
                {
                    // With 25,000 rows, batch i = 2 stops at j = 5,000, because 2 × 10,000 + 5,000
                    // reaches Rows.Count.
                    if (i * LIMIT_RECODE_NUMBER + j >= this.carriageTypeTable.Rows.Count)
                    {
                        break;
                    }
                    // Absolute row index: batch number × LIMIT_RECODE_NUMBER + offset, so batch 1,
                    // offset 3 reads row 10,003.
                    cnt = i * LIMIT_RECODE_NUMBER + j;

                    /* パーツレコード取り出し */
                    DataRow tableRow = this.carriageTypeTable.Rows[cnt];

                    /* SQL */
                    command = new OleDbCommand(sql);

                    // Values are read from the row by column key. DBNull entries set by Run become
                    // NULLs in the insert.
                    command.Parameters.Add(new OleDbParameter("SITE_ID", tableRow[COLUMN_SITE_ID]));
                    command.Parameters.Add(new OleDbParameter("DELI_TYPE_ID", tableRow[COLUMN_DELI_TYPE_ID]));
                    command.Parameters.Add(new OleDbParameter("DELI_TYPE_NAME", tableRow[COLUMN_DELI_TYPE_NAME]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_TYPE", tableRow[COLUMN_CARRIAGE_TYPE]));
                    // The parameter names repeat the SQL column names for readability only.
                    // Positional ? markers ignore them.
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_UNIFORM", tableRow[COLUMN_CARRIAGE_UNIFORM]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_HOKKAIDO", tableRow[COLUMN_CARRIAGE_HOKKAIDO]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_AOMORI", tableRow[COLUMN_CARRIAGE_AOMORI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_IWATE", tableRow[COLUMN_CARRIAGE_IWATE]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_AKITA", tableRow[COLUMN_CARRIAGE_AKITA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_YAMAGATA", tableRow[COLUMN_CARRIAGE_YAMAGATA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_MIYAGI", tableRow[COLUMN_CARRIAGE_MIYAGI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_FUKUSHIMA", tableRow[COLUMN_CARRIAGE_FUKUSHIMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_IBARAGI", tableRow[COLUMN_CARRIAGE_IBARAGI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_TOCHIGI", tableRow[COLUMN_CARRIAGE_TOCHIGI]));
                    // YAMANASHI is the 15th parameter, after TOCHIGI as in the SQL list, even
                    // though its value came from field 22 of the line.
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_YAMANASHI", tableRow[COLUMN_CARRIAGE_YAMANASHI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_GUMMA", tableRow[COLUMN_CARRIAGE_GUMMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_TOKYO", tableRow[COLUMN_CARRIAGE_TOKYO]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_KANAGAWA", tableRow[COLUMN_CARRIAGE_KANAGAWA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_CHIBA", tableRow[COLUMN_CARRIAGE_CHIBA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_SAITAMA", tableRow[COLUMN_CARRIAGE_SAITAMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_NAGANO", tableRow[COLUMN_CARRIAGE_NAGANO]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_NIIGATA", tableRow[COLUMN_CARRIAGE_NIIGATA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_ISHIKAWA", tableRow[COLUMN_CARRIAGE_ISHIKAWA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_FUKUI", tableRow[COLUMN_CARRIAGE_FUKUI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_TOYAMA", tableRow[COLUMN_CARRIAGE_TOYAMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_SHIZUOKA", tableRow[COLUMN_CARRIAGE_SHIZUOKA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_AICHI", tableRow[COLUMN_CARRIAGE_AICHI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_GIFU", tableRow[COLUMN_CARRIAGE_GIFU]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_MIE", tableRow[COLUMN_CARRIAGE_MIE]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_HYOGO", tableRow[COLUMN_CARRIAGE_HYOGO]));
                    // OSAKA stays at the same position in table, SQL and parameter list. Only the
                    // file order around it differs.
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_OSAKA", tableRow[COLUMN_CARRIAGE_OSAKA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_KYOTO", tableRow[COLUMN_CARRIAGE_KYOTO]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_SHIGA", tableRow[COLUMN_CARRIAGE_SHIGA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_NARA", tableRow[COLUMN_CARRIAGE_NARA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_WAKAYAMA", tableRow[COLUMN_CARRIAGE_WAKAYAMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_OKAYAMA", tableRow[COLUMN_CARRIAGE_OKAYAMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_TOTTORI", tableRow[COLUMN_CARRIAGE_TOTTORI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_HIROSHIMA", tableRow[COLUMN_CARRIAGE_HIROSHIMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_SHIMANE", tableRow[COLUMN_CARRIAGE_SHIMANE]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_YAMAGUCHI", tableRow[COLUMN_CARRIAGE_YAMAGUCHI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_KAGAWA", tableRow[COLUMN_CARRIAGE_KAGAWA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_TOKUSHIMA", tableRow[COLUMN_CARRIAGE_TOKUSHIMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_EHIME", tableRow[COLUMN_CARRIAGE_EHIME]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_KOCHI", tableRow[COLUMN_CARRIAGE_KOCHI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_FUKUOKA", tableRow[COLUMN_CARRIAGE_FUKUOKA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_OITA", tableRow[COLUMN_CARRIAGE_OITA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_MIYAZAKI", tableRow[COLUMN_CARRIAGE_MIYAZAKI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_SAGA", tableRow[COLUMN_CARRIAGE_SAGA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_NAGASAKI", tableRow[COLUMN_CARRIAGE_NAGASAKI]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_KUMAMOTO", tableRow[COLUMN_CARRIAGE_KUMAMOTO]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_KAGOSHIMA", tableRow[COLUMN_CARRIAGE_KAGOSHIMA]));
                    command.Parameters.Add(new OleDbParameter("CARRIAGE_OKINAWA", tableRow[COLUMN_CARRIAGE_OKINAWA]));
                    // EXPLANATION is the 53rd and last parameter, matching the final ? in VALUES.
                    command.Parameters.Add(new OleDbParameter("EXPLANATION", tableRow[COLUMN_EXPLANATION]));


                    //SQL Execute失敗時の処理
                    try
                    {
                        // The command is built with no connection of its own and passed to
                        // accessUtil.Update. Only AdvanceException from it is caught here.
                        accessUtil.Update(command);
                    }
                    catch (AdvanceException ae)
                    {
                        // Only the current batch is rolled back. Batches committed in earlier
                        // passes stay in DT_CARRIAGE_TYPE.
                        accessUtil.Rollback();
                        lock (this)
                        {
                            log.Error("配送タイプDB書き込み処理でエラー(更新エラー)");
                            log.Debug(ae.ToString());
                        }
                        // Write failures leave as SystemException, read failures from Run as
                        // AdvanceException, so callers can tell which stage failed by type.
                        throw new System.SystemException("配送タイプDB書き込み処理でエラーが発生しました(更新エラー)。", ae);
                    }
                }

                try
                {
                    // The batch is committed once every row in it has been updated.
                    accessUtil.Commit();
                }
                catch (AdvanceException ae)
                {
                    lock (this)
                    {
                        log.Error("配送タイプDB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ae.ToString());
                    }
                    // A commit failure is wrapped like an update failure, with the
                    // AdvanceException as inner exception.
                    throw new System.SystemException("配送タイプDB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
                }
            }
        }

        /// <summary>
        /// サイト格納ディレクトリ
        /// </summary>
        public static string SITE_PASS = "..\\site\\";

        /// <summary>
        /// 配送タイプマスタファイルの区切り
        /// </summary>
        public static string FILE_PASS_DELIVERY = "\\";

        /// <summary>
        /// 配送タイプマスタファイル名
        /// </summary>
        public static string FILE_PASS_DELIVERY_NAME = "item_delivery";

        /// <summary>
        /// 配送タイプマスタファイル拡張子
        /// </summary>
        public static string DELIVERY_EXTENSION = ".cgi";

        /// <summary>
        /// 1トランザクションの登録レコード数上限
        /// </summary>
        protected static int LIMIT_RECODE_NUMBER = 10000;

        /// <summary>
        /// 配送タイプマスタファイルのカラム数
        /// </summary>
        protected static int COLUMNS_NUMBER = 52;

        /// <summary>
        /// Each key has a leading and a trailing space, and DataTable looks up column names as
        /// written. Indexing a row with "SITE_ID" without the spaces finds no column and throws
        /// ArgumentException, so rows must be indexed with these constants.
        /// </summary>
        public static string COLUMN_SITE_ID = " SITE_ID ";
        public static string COLUMN_DELI_TYPE_ID = " DELI_TYPE_ID ";
        public static string COLUMN_DELI_TYPE_NAME = " DELI_TYPE_NAME ";
        public static string COLUMN_CARRIAGE_TYPE = " CARRIAGE_TYPE ";
        /// <summary>
        /// These keys only name DataTable columns. The database column names in PartInsert's SQL
        /// are written separately, without spaces.
        /// </summary>
        public static string COLUMN_CARRIAGE_UNIFORM = " CARRIAGE_UNIFORM ";
        public static string COLUMN_CARRIAGE_HOKKAIDO = " CARRIAGE_HOKKAIDO ";
        public static string COLUMN_CARRIAGE_AOMORI = " CARRIAGE_AOMORI ";
        public static string COLUMN_CARRIAGE_IWATE = " CARRIAGE_IWATE ";
        public static string COLUMN_CARRIAGE_AKITA = " CARRIAGE_AKITA ";
        public static string COLUMN_CARRIAGE_YAMAGATA = " CARRIAGE_YAMAGATA ";
        public static string COLUMN_CARRIAGE_MIYAGI = " CARRIAGE_MIYAGI ";
        public static string COLUMN_CARRIAGE_FUKUSHIMA = " CARRIAGE_FUKUSHIMA ";
        public static string COLUMN_CARRIAGE_IBARAGI = " CARRIAGE_IBARAGI ";
        public static string COLUMN_CARRIAGE_TOCHIGI = " CARRIAGE_TOCHIGI ";
        /// <summary>
        /// Declared in the same order as the table and SQL. Declaration order here has no effect at
        /// run time.
        /// </summary>
        public static string COLUMN_CARRIAGE_YAMANASHI = " CARRIAGE_YAMANASHI ";
        public static string COLUMN_CARRIAGE_GUMMA = " CARRIAGE_GUMMA ";
        public static string COLUMN_CARRIAGE_TOKYO = " CARRIAGE_TOKYO ";
        public static string COLUMN_CARRIAGE_KANAGAWA = " CARRIAGE_KANAGAWA ";
        public static string COLUMN_CARRIAGE_CHIBA = " CARRIAGE_CHIBA ";
        public static string COLUMN_CARRIAGE_SAITAMA = " CARRIAGE_SAITAMA ";
        public static string COLUMN_CARRIAGE_NAGANO = " CARRIAGE_NAGANO ";
        public static string COLUMN_CARRIAGE_NIIGATA = " CARRIAGE_NIIGATA ";
        public static string COLUMN_CARRIAGE_ISHIKAWA = " CARRIAGE_ISHIKAWA ";
        public static string COLUMN_CARRIAGE_FUKUI = " CARRIAGE_FUKUI ";
        public static string COLUMN_CARRIAGE_TOYAMA = " CARRIAGE_TOYAMA ";
        public static string COLUMN_CARRIAGE_SHIZUOKA = " CARRIAGE_SHIZUOKA ";
        public static string COLUMN_CARRIAGE_AICHI = " CARRIAGE_AICHI ";
        public static string COLUMN_CARRIAGE_GIFU = " CARRIAGE_GIFU ";
        public static string COLUMN_CARRIAGE_MIE = " CARRIAGE_MIE ";
        public static string COLUMN_CARRIAGE_HYOGO = " CARRIAGE_HYOGO ";
        public static string COLUMN_CARRIAGE_OSAKA = " CARRIAGE_OSAKA ";
        public static string COLUMN_CARRIAGE_KYOTO = " CARRIAGE_KYOTO ";
        public static string COLUMN_CARRIAGE_SHIGA = " CARRIAGE_SHIGA ";
        public static string COLUMN_CARRIAGE_NARA = " CARRIAGE_NARA ";
        public static string COLUMN_CARRIAGE_WAKAYAMA = " CARRIAGE_WAKAYAMA ";
        public static string COLUMN_CARRIAGE_OKAYAMA = " CARRIAGE_OKAYAMA ";
        public static string COLUMN_CARRIAGE_TOTTORI = " CARRIAGE_TOTTORI ";
        public static string COLUMN_CARRIAGE_HIROSHIMA = " CARRIAGE_HIROSHIMA ";
        public static string COLUMN_CARRIAGE_SHIMANE = " CARRIAGE_SHIMANE ";
        public static string COLUMN_CARRIAGE_YAMAGUCHI = " CARRIAGE_YAMAGUCHI ";
        public static string COLUMN_CARRIAGE_KAGAWA = " CARRIAGE_KAGAWA ";
        public static string COLUMN_CARRIAGE_TOKUSHIMA = " CARRIAGE_TOKUSHIMA ";
        public static string COLUMN_CARRIAGE_EHIME = " CARRIAGE_EHIME ";
        public static string COLUMN_CARRIAGE_KOCHI = " CARRIAGE_KOCHI ";
        public static string COLUMN_CARRIAGE_FUKUOKA = " CARRIAGE_FUKUOKA ";
        public static string COLUMN_CARRIAGE_OITA = " CARRIAGE_OITA ";
        public static string COLUMN_CARRIAGE_MIYAZAKI = " CARRIAGE_MIYAZAKI ";
        public static string COLUMN_CARRIAGE_SAGA = " CARRIAGE_SAGA ";
        public static string COLUMN_CARRIAGE_NAGASAKI = " CARRIAGE_NAGASAKI ";
        public static string COLUMN_CARRIAGE_KUMAMOTO = " CARRIAGE_KUMAMOTO ";
        public static string COLUMN_CARRIAGE_KAGOSHIMA = " CARRIAGE_KAGOSHIMA ";
        public static string COLUMN_CARRIAGE_OKINAWA = " CARRIAGE_OKINAWA ";
        /// <summary>
        /// The last key. Its value comes from file field 51 and goes to the 53rd parameter.
        /// </summary>
        public static string COLUMN_EXPLANATION = " EXPLANATION ";
    }
}
