/*
 * Reads a tab-separated data file of page display settings for product sales from the site's
 * folder and inserts every line into the DT_PAGE_ITEM_SALE_VIEW table through OLE DB. The
 * constructor builds an in-memory DataTable with 21 columns, and Run() fills it. Each file line
 * becomes one row, with the constructor's site ID added as the first column. Run() then calls
 * Insert(), which writes the rows in batches, each batch in its own transaction. Read errors are
 * logged and rethrown as AdvanceException. Write errors roll back the current batch and are
 * rethrown as SystemException.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;

using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{

    /// <summary>
    ///商品販売用表示項目データアクセスクラスです。
    /// </summary>
    class B0201PageItemSaleViewDataAccess : B0201BaseClass
    {
        /// <summary>商品販売用表示項目情報DIファイルのカラム数</summary>
        protected static int COLUMNS_NUMBER = 20;
         /// <summary>商品販売用表示項目情報DIファイルのファイル名</summary>
        public static string FILE_NAME = "\\dt_page_item_sale_view";

        //DBのカラム名をstatic型で定義（定義部を分かりやすくするため）
        public static string COLUMN_SITE_ID = "SITE_ID";
        /// <summary>
        /// PAGE_ID through ARBITRARY_ITEM8 follow the same order as the 20 tab-separated fields of
        /// a file line, field 0 to field 19. SITE_ID is not in the file; it comes from the
        /// constructor.
        /// </summary>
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

        /// <summary>商品販売用表示項目管理用の格納テーブル</summary>
        private DataTable PageItemSaleViewDataTable = new DataTable();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="siteId">設置先ID</param>
        /// <param name="siteFolderName">サイトフォルダ名</param>
        /// <param name="cgiPass">CGIパス</param>
        /// <param name="textConverter">文字型変換クラス</param>
        public B0201PageItemSaleViewDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // SiteId is stamped into every row that Run() creates. SiteFolderName selects the
            // folder whose data file is read.
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;

            // The logger is tagged with the declaring type of the constructor, which is this
            // class.
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            // The columns must exist before Run() adds rows, because the row fields are set by
            // column name.
            SetUpTabDataTable();
        }

        /// <summary>
        /// 商品販売用表示項目データテーブルのカラム構造をセットアップし<br></br>
        /// メモリ上に展開します。
        /// </summary>
        public void SetUpTabDataTable()
        {
            // The column types here decide what each cell accepts. The int columns take int.Parse
            // results, the Boolean columns take ConvBoolean results, and every column also accepts
            // DBNull. Calling this method a second time on the same instance adds columns whose
            // names already exist, and DataTable throws DuplicateNameException.
            PageItemSaleViewDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(int));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_NAIL_VIEW, typeof(int));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_PAGE_VIEW, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_IMG_VIEW, typeof(Boolean));
            // HEADER_IMG and the two comment columns are the only string columns. They are filled
            // through TextConvert and never set to DBNull by Run().
            PageItemSaleViewDataTable.Columns.Add(COLUMN_HEADER_IMG, typeof(string));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_HEADER_COMMENT, typeof(string));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_FOOTER_COMMENT, typeof(string));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_NAME_OF_ARTICLES, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_PRICE_TAX, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_SIMPLE_EXPLANATION, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_EXPLANATION, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_PUBLISHING_TERM, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM1, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM2, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM3, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM4, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM5, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM6, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM7, typeof(Boolean));
            PageItemSaleViewDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM8, typeof(Boolean));
        }

        /// <summary>
        /// 商品販売用表示項目ファイル読み込みを実施し、<br></br>
        /// メモリ上に展開したデータテーブルに格納します。
        /// </summary>
        public void Run()
        {
            // These locals are declared before the try so that the catch blocks and the finally
            // can use them. strBUffer keeps the last line read, so the error logs can show the
            // line that failed.
            FileStream oStream = null;
            String strBUffer = string.Empty;
            String[] strBufferArray;
            StreamReader oReader = null;

            // Only IOException, ArgumentException, FormatException and OverflowException are
            // caught and wrapped below. Any other exception leaves Run() unchanged, after the
            // finally block closes the reader.
            try
            {
                //ファイルが存在する場合のみ読み込み
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    //読み込み処理
                    oStream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

                    // The file is decoded with code page 932. Closing the StreamReader in the
                    // finally block also closes oStream.
                    oReader = new StreamReader(oStream, Encoding.GetEncoding(932));

                    //読み込みデータが無くなるまで
                    while ((strBUffer = oReader.ReadLine()) != null)
                    {
                        lock (this)
                        {
                        }

                        //タブで分割
                        strBufferArray = strBUffer.Split('\t');

                        //読み込んだカラム数が、規定のカラム数と異なる場合はエラー
                        if (strBufferArray.Length != COLUMNS_NUMBER)
                        {
                            // A line must split into exactly 20 fields, for example 19 tab
                            // characters. A blank line splits into 1 field and fails this check,
                            // and so does a line with a trailing extra tab.
                            lock (this)
                            {
                                log.Error("商品販売用表示項目設定情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + strBUffer);
                            }
                            log.Error("商品販売用表示項目設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            // AdvanceException is not one of the caught types, so it leaves Run()
                            // directly. Rows added from earlier lines stay in the table, and
                            // Insert() is not reached.
                            throw new AdvanceException("商品販売用表示項目設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        //テーブルに情報を格納

                        DataRow rowTABLE = PageItemSaleViewDataTable.NewRow();

                        //設置先ID
                        rowTABLE[COLUMN_SITE_ID] = SiteId;
                        //ページID
                        if (strBufferArray[0].Equals(""))
                        {
                            // An empty field becomes DBNull. A line beginning "\t3\t..." gives
                            // PAGE_ID = DBNull and NAIL_VIEW = 3.
                            rowTABLE[COLUMN_PAGE_ID] = System.DBNull.Value;
                        }
                        else
                        {
                            // int.Parse throws FormatException for text such as "abc" and
                            // OverflowException for values beyond the int range such as
                            // "99999999999". Both are caught below and wrapped in
                            // AdvanceException.
                            rowTABLE[COLUMN_PAGE_ID] = int.Parse(strBufferArray[0]);
                        }
                        //サムネイル表示列数
                        if (strBufferArray[1].Equals(""))
                        {
                            rowTABLE[COLUMN_NAIL_VIEW] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_NAIL_VIEW] = int.Parse(strBufferArray[1]);
                        }
                        //ページ数
                        if (strBufferArray[2].Equals(""))
                        {
                            rowTABLE[COLUMN_PAGE_VIEW] = System.DBNull.Value;
                        }
                        else
                        {
                            // The same pattern repeats for each Boolean column: an empty field
                            // gives DBNull, and anything else is passed to ConvBoolean, whose
                            // result is stored.
                            rowTABLE[COLUMN_PAGE_VIEW] = textConverter.ConvBoolean(strBufferArray[2]);
                        }
                        //画像表示
                        if (strBufferArray[3].Equals(""))
                        {
                            rowTABLE[COLUMN_IMG_VIEW] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_IMG_VIEW] = textConverter.ConvBoolean(strBufferArray[3]);
                        }
                        //ヘッダー画像
                        rowTABLE[COLUMN_HEADER_IMG] = textConverter.TextConvert(strBufferArray[4]);
                        //ヘッダーコメント
                        rowTABLE[COLUMN_HEADER_COMMENT] = textConverter.TextConvert(strBufferArray[5]);
                        //フッターコメント
                        rowTABLE[COLUMN_FOOTER_COMMENT] = textConverter.TextConvert(strBufferArray[6]);
                        //商品名
                        if (strBufferArray[7].Equals(""))
                        {
                            rowTABLE[COLUMN_NAME_OF_ARTICLES] = System.DBNull.Value;
                        }
                        else
                        {
                            // Fields 7 to 19 are all Boolean flags that follow the same
                            // empty-or-ConvBoolean rule.
                            rowTABLE[COLUMN_NAME_OF_ARTICLES] = textConverter.ConvBoolean(strBufferArray[7]);
                        }
                        //価格
                        if (strBufferArray[8].Equals(""))
                        {
                            rowTABLE[COLUMN_PRICE_TAX] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_PRICE_TAX] = textConverter.ConvBoolean(strBufferArray[8]);
                        }
                        //簡単な説明
                        if (strBufferArray[9].Equals(""))
                        {
                            rowTABLE[COLUMN_SIMPLE_EXPLANATION] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_SIMPLE_EXPLANATION] = textConverter.ConvBoolean(strBufferArray[9]);
                        }
                        //説明
                        if (strBufferArray[10].Equals(""))
                        {
                            rowTABLE[COLUMN_EXPLANATION] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_EXPLANATION] = textConverter.ConvBoolean(strBufferArray[10]);
                        }
                        //発売日
                        if (strBufferArray[11].Equals(""))
                        {
                            rowTABLE[COLUMN_PUBLISHING_TERM] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_PUBLISHING_TERM] = textConverter.ConvBoolean(strBufferArray[11]);
                        }
                        //任意項目１
                        if (strBufferArray[12].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM1] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM1] = textConverter.ConvBoolean(strBufferArray[12]);
                        }
                        //任意項目２
                        if (strBufferArray[13].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM2] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM2] = textConverter.ConvBoolean(strBufferArray[13]);
                        }
                        //任意項目３
                        if (strBufferArray[14].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM3] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM3] = textConverter.ConvBoolean(strBufferArray[14]);
                        }
                        //任意項目４
                        if (strBufferArray[15].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM4] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM4] = textConverter.ConvBoolean(strBufferArray[15]);
                        }
                        //任意項目５
                        if (strBufferArray[16].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM5] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM5] = textConverter.ConvBoolean(strBufferArray[16]);
                        }
                        //任意項目６
                        if (strBufferArray[17].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM6] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM6] = textConverter.ConvBoolean(strBufferArray[17]);
                        }
                        //任意項目７
                        if (strBufferArray[18].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM7] = System.DBNull.Value;
                        }
                        else
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM7] = textConverter.ConvBoolean(strBufferArray[18]);
                        }
                        //任意項目８
                        if (strBufferArray[19].Equals(""))
                        {
                            rowTABLE[COLUMN_ARBITRARY_ITEM8] = System.DBNull.Value;
                        }
                        else
                        {
                            // Index 19 is the last field. The column-count check above guarantees
                            // that indexes 0 through 19 exist.
                            rowTABLE[COLUMN_ARBITRARY_ITEM8] = textConverter.ConvBoolean(strBufferArray[19]);
                        }


                        //テーブルに行追加
                        PageItemSaleViewDataTable.Rows.Add(rowTABLE);
                    }

                }
                else
                {
                    // When the data file is missing, Run() only logs the path and returns.
                    // Insert() is not called, and the finally block runs with a null reader. An
                    // existing but empty file, by contrast, reaches Insert() with no rows.
                    lock (this)
                    {
                        //ファイルがない場合インサート処理は実行しない
                        log.Debug("商品販売用表示項目設定情報データファイルがありませんでした。");
                        // The path is built by plain concatenation. FILE_NAME supplies its own
                        // leading backslash.
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                        return;
                    }
                }
            }
            catch (IOException e)
            {
                // File open and read failures end here. The original exception is kept as the
                // inner exception of the AdvanceException.
                lock (this)
                {
                    log.Error("商品販売用表示項目設定情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品販売用表示項目設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
            }
            catch (ArgumentException e)
            {
                // An ArgumentException raised while reading or filling a row is wrapped here. The
                // last line read is logged with it.
                lock (this)
                {
                    log.Error("商品販売用表示項目設定情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + strBUffer);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品販売用表示項目設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
            }
            catch (FormatException e)
            {
                // A FormatException comes from int.Parse on PAGE_ID or NAIL_VIEW and is wrapped
                // here.
                lock (this)
                {
                    log.Error("商品販売用表示項目設定情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + strBUffer);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品販売用表示項目設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
            }
            catch (OverflowException e)
            {
                // An OverflowException comes from int.Parse when a number does not fit in an int.
                lock (this)
                {
                    log.Error("商品販売用表示項目設定情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + strBUffer);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品販売用表示項目設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
            }
            finally
            {
                // The finally block runs on success, on the missing-file return and on every
                // exception, so the file handle is released in each of these cases.
                if (oReader != null)
                {
                    oReader.Close();
                }
            }

            //データベースにインサート
            this.Insert();
        }

        /// <summary>
        /// 商品販売用表示項目を商品販売用表示項目テーブルにインサートし<br></br>
        /// データベースに格納します。<br></br>
        /// １クエリ辺りのインサート件数は<br></br>
        /// <seealso cref="B0201BaseClass"/>の<br></br>
        /// <seealso cref="B0201BaseClass.LIMIT_RECODE_NUMBER"/>で<br></br>
        /// 指定しています。
        /// </summary>
        public void Insert()
        {
            // One util instance carries every batch's transaction. BeginTrans, Update, Rollback
            // and Commit are all called on it.
            AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();

            // OLE DB binds "?" placeholders by position, not by name. The Parameters.Add calls
            // below must stay in the same order as this column list, and there must be exactly 21
            // of them.
            string sqlTxt =
                "INSERT INTO DT_PAGE_ITEM_SALE_VIEW " +
                " ( SITE_ID, PAGE_ID, NAIL_VIEW, PAGE_VIEW, IMG_VIEW, HEADER_IMG " +
                " , HEADER_COMMENT, FOOTER_COMMENT, NAME_OF_ARTICLES, PRICE_TAX " +
                " , SIMPLE_EXPLANATION, EXPLANATION, PUBLISHING_TERM, ARBITRARY_ITEM1 " +
                " , ARBITRARY_ITEM2, ARBITRARY_ITEM3, ARBITRARY_ITEM4, ARBITRARY_ITEM5 " +
                " , ARBITRARY_ITEM6, ARBITRARY_ITEM7, ARBITRARY_ITEM8 ) " +
                " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" +
                ", ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) " ;

            // The batch count is the row count divided by LIMIT_RECODE_NUMBER, rounded up. With
            // 250 rows and a limit of 100, intAmari is 50 and intKethu is 2, raised to 3.
            // LIMIT_RECODE_NUMBER must be non-zero, because both the modulo and the division throw
            // DivideByZeroException on zero.
            int intAmari = PageItemSaleViewDataTable.Rows.Count % B0201BaseClass.LIMIT_RECODE_NUMBER;
            int intKethu = PageItemSaleViewDataTable.Rows.Count / B0201BaseClass.LIMIT_RECODE_NUMBER;

            if (intAmari > 0)
            {
                // The extra batch holds the remainder rows. With 0 rows, intKethu stays 0, and no
                // transaction is begun.
                intKethu++;
            }

            // intMin holds the absolute index of the row being inserted.
            int intMin = 0;
            

            //更新処理
            for (int intCnt = 0; intCnt < intKethu; intCnt++)
            {
                //トランザクション開始
                util.BeginTrans();

                // Each outer pass covers one batch inside one transaction. In the example above,
                // the passes cover rows 0–99, 100–199 and 200–249.
                for (int intIns = 0; intIns < B0201BaseClass.LIMIT_RECODE_NUMBER; intIns++)
                {
                    // This check stops the last, partial batch. In the example, the third pass
                    // breaks when intIns reaches 50, at index 250.
                    if (intCnt * B0201BaseClass.LIMIT_RECODE_NUMBER + intIns >= PageItemSaleViewDataTable.Rows.Count)
                    {
                        //ループを抜ける
                        break;
                    }

                    // The absolute row index is the batch number times the batch size plus the
                    // offset, for example 2 × 100 + 49 = 249.
                    intMin = intCnt * B0201BaseClass.LIMIT_RECODE_NUMBER + intIns;

                    //商品販売用表示項目テーブルのデータを生成
                    DataRow rowTABLE = PageItemSaleViewDataTable.Rows[intMin];
                    // A new command is built for each row, but all rows share the same SQL text.
                    OleDbCommand command = new OleDbCommand(sqlTxt);
                    // The parameter values are taken from the row as stored. DBNull cells pass
                    // DBNull, so empty file fields are sent as NULL.
                    command.Parameters.Add(new OleDbParameter("SITE_ID", rowTABLE[COLUMN_SITE_ID]));
                    command.Parameters.Add(new OleDbParameter("PAGE_ID", rowTABLE[COLUMN_PAGE_ID]));
                    command.Parameters.Add(new OleDbParameter("NAIL_VIEW", rowTABLE[COLUMN_NAIL_VIEW]));
                    command.Parameters.Add(new OleDbParameter("PAGE_VIEW", rowTABLE[COLUMN_PAGE_VIEW]));
                    command.Parameters.Add(new OleDbParameter("IMG_VIEW", rowTABLE[COLUMN_IMG_VIEW]));
                    command.Parameters.Add(new OleDbParameter("HEADER_IMG", rowTABLE[COLUMN_HEADER_IMG]));
                    command.Parameters.Add(new OleDbParameter("HEADER_COMMENT", rowTABLE[COLUMN_HEADER_COMMENT]));
                    command.Parameters.Add(new OleDbParameter("FOOTER_COMMENT", rowTABLE[COLUMN_FOOTER_COMMENT]));
                    command.Parameters.Add(new OleDbParameter("NAME_OF_ARTICLES", rowTABLE[COLUMN_NAME_OF_ARTICLES]));
                    command.Parameters.Add(new OleDbParameter("PRICE_TAX", rowTABLE[COLUMN_PRICE_TAX]));
                    command.Parameters.Add(new OleDbParameter("SIMPLE_EXPLANATION", rowTABLE[COLUMN_SIMPLE_EXPLANATION]));
                    command.Parameters.Add(new OleDbParameter("EXPLANATION", rowTABLE[COLUMN_EXPLANATION]));
                    command.Parameters.Add(new OleDbParameter("PUBLISHING_TERM", rowTABLE[COLUMN_PUBLISHING_TERM]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM1", rowTABLE[COLUMN_ARBITRARY_ITEM1]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM2", rowTABLE[COLUMN_ARBITRARY_ITEM2]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM3", rowTABLE[COLUMN_ARBITRARY_ITEM3]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM4", rowTABLE[COLUMN_ARBITRARY_ITEM4]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM5", rowTABLE[COLUMN_ARBITRARY_ITEM5]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM6", rowTABLE[COLUMN_ARBITRARY_ITEM6]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM7", rowTABLE[COLUMN_ARBITRARY_ITEM7]));
                    command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM8", rowTABLE[COLUMN_ARBITRARY_ITEM8]));

                    try
                    {
                        // Only AdvanceException is caught here. Any other exception leaves the
                        // method without the Rollback call below.
                        util.Update(command);
                    }
                    catch (AdvanceException e)
                    {
                        // Rollback undoes only the current batch. Batches committed earlier stay
                        // in the database.
                        util.Rollback();
                        lock (this)
                        {
                            log.Error("商品販売用表示項目設定情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(e.ToString());
                        }
                        throw new SystemException("商品販売用表示項目設定情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
                    }
                }
                //コミット
                try
                {
                    // Each batch is committed before the next batch's transaction begins.
                    util.Commit();
                }
                catch (AdvanceException e)
                {
                    // A commit failure is logged and rethrown as SystemException. Batches
                    // committed before it remain in the database.
                    lock (this)
                    {
                        log.Error("商品販売用表示項目設定情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(e.ToString());
                    }
                    throw new SystemException("商品販売用表示項目設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
                }
            }
        }
    }
}
