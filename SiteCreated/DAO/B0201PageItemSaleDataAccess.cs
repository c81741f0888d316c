/*
 * Loads the tab-separated product sale page settings file from the site's temporary folder into a
 * DataTable, then inserts each row into DT_PAGE_ITEM_SALE. The constructor stores the site values,
 * creates the logger and builds the table's eleven columns. Run then parses the file line by line
 * and calls Insert only when the file exists and every line parses. Insert writes the table in
 * blocks of LIMIT_RECODE_NUMBER rows, one transaction per block. Empty numeric fields become
 * DBNull and are written as NULL; read failures surface as AdvanceException and write failures as
 * SystemException.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using SHARP.Advance.Win.Common;
using System.Windows.Forms;


namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// 商品販売情報テーブル操作クラス。
	/// </summary>	
	internal class B0201PageItemSaleDataAccess : B0201BaseClass
    {

        /// <summary>
        /// カラム数
        /// </summary>
        protected static int COLUMNS_NUMBER = 10;

        /// <summary>
        /// 商品販売情報ファイル名
        /// </summary>
        public static string FILE_NAME = @"\dt_page_item_sale";

        /// <summary>
        /// サイトID。テーブル外部キー
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";

        /// <summary>
        /// ページID。テーブル外部キー
        /// </summary>
        public static string COLUMN_PAGE_ID = "PAGE_ID";

        /// <summary>
        /// 背景色(色コード)
        /// </summary>
        public static string COLUMN_PAGE_BGCOLOR = "PAGE_BGCOLOR";

        /// <summary>
        /// 背景ファイル
        /// </summary>
        public static string COLUMN_PAGE_BACKGROUND_FILE = "PAGE_BACKGROUND_FILE";

        /// <summary>
        /// １ページ当たりの表示商品数
        /// </summary>
        public static string COLUMN_COM_NUM_PAGE = "COM_NUM_PAGE";

        /// <summary>
        /// 枠線の太さ
        /// </summary>
        public static string COLUMN_CMD_ITEM_FRM_THICK = "CMD_ITEM_FRM_THICK";

        /// <summary>
        /// 枠線の色
        /// </summary>
        public static string COLUMN_CMD_ITEM_FRM_CLR = "CMD_ITEM_FRM_CLR";

        /// <summary>
        /// ブランド名背景色
        /// </summary>
        public static string COLUMN_BKCOLOR_BRAND_NAME = "BKCOLOR_BRAND_NAME";

        /// <summary>
        /// 枠線内背景色
        /// </summary>
        public static string COLUMN_BKCOLOR_CMD_ITEM_FRM = "BKCOLOR_CMD_ITEM_FRM";

        /// <summary>
        /// 次のページへのページ送りのリンク画像
        /// </summary>
        public static string COLUMN_PAGE_TURNING_NEXT = "PAGE_TURNING_NEXT";

        /// <summary>
        /// 最後のページへのページ送りのリンク画像
        /// </summary>
        public static string COLUMN_PAGE_TURNING_LAST = "PAGE_TURNING_LAST";

        // 商品販売情報データテーブル
        private DataTable PageItemSaleDataTable = new DataTable();

        /// <summary>
        /// 商品販売情報の登録を行う
        /// </summary>
        public B0201PageItemSaleDataAccess(int siteId ,string siteFolderName ,string cgiPass ,B0213 textConverter)
        {
            // These inherited members feed the input path built in Run, and SiteId is stamped onto
            // every row. SITE_PASS, TMP_PASS, DAT_EXTENSION and LIMIT_RECODE_NUMBER, used later,
            // are also inherited from the base class.
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            // The converter is called for every text field in Run, so it has to be set before a
            // non-empty file is read; the columns are built here once, and Run does not add them
            // again.
            this.textConverter = textConverter;

            // トレースログの初期化
            log = new Logging(MethodBase.GetCurrentMethod().DeclaringType);

            // 商品販売情報データテーブルの初期化
            SetUpTabDataTable();
        }

        /// <summary>
        /// 商品販売情報データテーブル初期化を行う。
        /// </summary>
        public void SetUpTabDataTable()
        {
            //商品販売情報データテーブルの初期化
            PageItemSaleDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            // Column order and types mirror the INSERT statement in Insert. PAGE_ID, COM_NUM_PAGE
            // and CMD_ITEM_FRM_THICK are int columns, and Run stores DBNull in them when their
            // field is empty.
            PageItemSaleDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(int));
            PageItemSaleDataTable.Columns.Add(COLUMN_PAGE_BGCOLOR, typeof(string));
            PageItemSaleDataTable.Columns.Add(COLUMN_PAGE_BACKGROUND_FILE, typeof(string));
            PageItemSaleDataTable.Columns.Add(COLUMN_COM_NUM_PAGE, typeof(int));
            PageItemSaleDataTable.Columns.Add(COLUMN_CMD_ITEM_FRM_THICK, typeof(int));
            PageItemSaleDataTable.Columns.Add(COLUMN_CMD_ITEM_FRM_CLR, typeof(string));
            PageItemSaleDataTable.Columns.Add(COLUMN_BKCOLOR_BRAND_NAME, typeof(string));
            PageItemSaleDataTable.Columns.Add(COLUMN_BKCOLOR_CMD_ITEM_FRM, typeof(string));
            PageItemSaleDataTable.Columns.Add(COLUMN_PAGE_TURNING_NEXT, typeof(string));
            PageItemSaleDataTable.Columns.Add(COLUMN_PAGE_TURNING_LAST, typeof(string));
        }

        /// <summary>
        /// サイトページ情報データファイル読み込み処理を行う
        /// </summary>
        public void Run()
        {
            // ファイルストリーム
            FileStream fs = null;

            // 取得データ
            string readData = string.Empty;

            // 分割済みデータ1レコード単位
            string[] splitData;

            // ストリームリーダー
            StreamReader tabData = null;

            // The catches below log and rethrow specific failures as AdvanceException, and the
            // finally block closes the reader on every exit, including the early return.
            try
            {

                // The path is SITE_PASS, the folder name, TMP_PASS, "\dt_page_item_sale" and
                // DAT_EXTENSION, resolved against the current directory. When the file is missing,
                // the else branch logs and returns before Insert, so the table stays empty and
                // nothing is written.
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {

                    // There is no encoding marker check here, so this file is always decoded as
                    // Shift-JIS (code page 932); FileMode.Open requires the file to exist.
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

					// Shift-JisのCodePageを指定(932)して、Streamriderを作成
					tabData = new StreamReader(fs,Encoding.GetEncoding(932));

                    // Each line becomes one row, and every line, including an empty one, must pass
                    // the field count check below.
                    while ((readData = tabData.ReadLine()) != null)
                    {
                        // TABで分割してStringの配列に格納する
                        splitData = readData.Split('\t');

                        // データカラムは10件の固定。
                        // 件数が異なる場合、取得できたデータにエラーがあるとみなす。
                        if (splitData.Length != COLUMNS_NUMBER)
                        {
                            // A line must hold exactly ten tab-separated fields, which means nine
                            // tabs. Any other count, including one field for an empty line, stops
                            // the load with an AdvanceException, leaves earlier rows in the table
                            // and skips Insert, because the throw leaves Run before its last line.
                            // The lock is on this instance, so these log lines are not interleaved
                            // with other code that locks the same instance.
                            lock (this)
                            {
                                // エラーログ
                                log.Debug("商品販売情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");

                                //デバッグログ（取得したレコードを出力)
                                log.Debug("読み込みデータ：" + readData);
                            }
                            // 利用者への通知
                            log.Error("商品販売情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");

                            // 取得データにエラーがある場合は、B0201で処理が中断する
                            throw new AdvanceException("商品販売情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        // 読み込んだデータテーブルに読み込んだ情報を追加する
                        DataRow row = PageItemSaleDataTable.NewRow();
                        // SITE_ID always comes from the instance, never from the file.
                        row[COLUMN_SITE_ID] = SiteId;

                        // An empty PAGE_ID field becomes DBNull, so the insert writes NULL. Any
                        // other text must parse as Int32; for example, " " throws FormatException
                        // and "99999999999" throws OverflowException, and both are caught below.
                        if (splitData[0].Equals(""))
                        {
                            row[COLUMN_PAGE_ID] = DBNull.Value;
                        }
                        else
                        {
                            row[COLUMN_PAGE_ID] = int.Parse(splitData[0]);
                        }
                        // Text fields are not checked for emptiness: an empty string is passed to
                        // TextConvert as is, and whatever it returns is stored.
                        row[COLUMN_PAGE_BGCOLOR] = textConverter.TextConvert(splitData[1]);
                        row[COLUMN_PAGE_BACKGROUND_FILE] = textConverter.TextConvert(splitData[2]);

                        // The items-per-page field follows the same rule as PAGE_ID: an empty
                        // field becomes DBNull, and any other value is parsed as Int32.
                        if (splitData[3].Equals(""))
                        {
                            row[COLUMN_COM_NUM_PAGE] = DBNull.Value;
                        }
                        else
                        {
                            row[COLUMN_COM_NUM_PAGE] = int.Parse(splitData[3]);
                        }

                        // The frame thickness field follows the same rule: an empty field becomes
                        // DBNull, and any other value is parsed as Int32.
                        if (splitData[4].Equals(""))
                        {
                            row[COLUMN_CMD_ITEM_FRM_THICK] = DBNull.Value;
                        }
                        else
                        {
                            row[COLUMN_CMD_ITEM_FRM_THICK] = int.Parse(splitData[4]);
                        }
                        // Fields 5 to 9 map in order to frame colour, brand name background, frame
                        // background, next-page link image and last-page link image, each passed
                        // through the converter.
                        row[COLUMN_CMD_ITEM_FRM_CLR] = textConverter.TextConvert(splitData[5]);
                        row[COLUMN_BKCOLOR_BRAND_NAME] = textConverter.TextConvert(splitData[6]);
                        row[COLUMN_BKCOLOR_CMD_ITEM_FRM] = textConverter.TextConvert(splitData[7]);
                        row[COLUMN_PAGE_TURNING_NEXT] = textConverter.TextConvert(splitData[8]);
                        row[COLUMN_PAGE_TURNING_LAST] = textConverter.TextConvert(splitData[9]);
                        PageItemSaleDataTable.Rows.Add(row);
                    }
                }
                else
                {
                    // The missing-file case is only logged at debug level together with the
                    // expected path; it does not throw.
                    lock (this)
                    {
                        //デバッグログページ情報がないので終了
                        log.Debug("商品販売情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    //なにもしないで終了する。
                    return;
                    
                }
            }
            catch (IOException e)
            {
                // I/O failures while opening or reading are logged with the file path and rethrown
                // as AdvanceException with the original as inner exception.
                lock (this)
                {

                    // エラーログ
                    log.Error("商品販売情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(e.ToString());
                }
                // 利用者への通知
                throw new AdvanceException("商品販売情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);

            }
            catch (ArgumentException e)
            {
                // ArgumentException and its subclasses are caught here, for example from creating
                // the encoding or from assigning a value to a typed column; readData holds the
                // line in progress when the failure happens inside the loop.
                lock (this)
                {
                    // エラーログ
                    log.Error("商品販売情報データファイル読み込み処理でエラー(引数例外)");
                    //デバッグログ（取得したレコードを出力)
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }
                // 利用者への通知
                throw new AdvanceException("商品販売情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
            }
            catch (FormatException e)
            {
                // Raised by int.Parse on field 0, 3 or 4 when the field is not empty and not
                // numeric.
                lock (this)
                {
                    // エラーログ
                    log.Error("商品販売情報データファイル読み込み処理でエラー(不正な文字)");
                    //デバッグログ（取得したレコードを出力)
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }
                // 利用者への通知
                throw new AdvanceException("商品販売情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);

            }
            catch (OverflowException e)
            {
                // Raised by int.Parse when field 0, 3 or 4 holds a number outside the Int32 range.
                lock (this)
                {
                    // エラーログ
                    log.Error("商品販売情報データファイル読み込み処理でエラー(オーバーフロー)");
                    //デバッグログ（取得したレコードを出力)
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }

                // 利用者への通知
                throw new AdvanceException("商品販売情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);

            }
            finally
            {
                // Closing the reader also closes the wrapped FileStream; tabData is null when the
                // file was absent.
                if (tabData != null)
                {
                    tabData.Close();
                }
            }

            // This line is reached only when the file existed and every line parsed, because the
            // early return and every catch branch leave Run before it.
            Insert();
        }

        #region 取得した情報をDBにINSERTするメソッド
        
        /// <summary>
        /// データベースに情報を投入する処理
        /// </summary>
        public void Insert()
        {
			// DB処理
            AdvanceDataAcccessUtil ado = new AdvanceDataAcccessUtil();

            // ページ情報の登録SQLステートメント
            const string insertSQL = "INSERT INTO DT_PAGE_ITEM_SALE "
                + " ( SITE_ID, PAGE_ID, PAGE_BGCOLOR, PAGE_BACKGROUND_FILE "
                + " , COM_NUM_PAGE, CMD_ITEM_FRM_THICK, CMD_ITEM_FRM_CLR "
                + " , BKCOLOR_BRAND_NAME, BKCOLOR_CMD_ITEM_FRM, PAGE_TURNING_NEXT "
                + " , PAGE_TURNING_LAST ) "
                + " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

            //大量更新パフォーマンス向上のため10000件でトランザクション処理する
            int page_size = PageItemSaleDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // With 3 rows, the remainder is 3 and the quotient is 0, so page_loop becomes 1 and a
            // single transaction inserts all three rows. With 20000 rows, the remainder is 0 and
            // there are exactly 2 blocks. With zero rows, no transaction is begun.
            int page_loop = PageItemSaleDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
    
            if(    page_size > 0) {
                page_loop++;
            }
        
            //カレントカウンタ（PageItemSaleDataTable）を宣言する
            int pageCurrent  = 0;
        
            //ブロックループ
            for(int i=0;i<page_loop;i++)
            {
            
                //トランザクションを開始する
                ado.BeginTrans();

                //件数ループ
                for(int j=0;j<LIMIT_RECODE_NUMBER;j++)
                {

                    // Block i covers rows i*LIMIT_RECODE_NUMBER through the next
                    // LIMIT_RECODE_NUMBER-1. This check stops the inner loop at the table's end,
                    // which happens only in the last block when there is a remainder.
                    if(i*LIMIT_RECODE_NUMBER+j >= PageItemSaleDataTable.Rows.Count)
                        break;
                    
                    pageCurrent  = i*LIMIT_RECODE_NUMBER+j;

                    //データテーブルの行を取得する
                    DataRow row = PageItemSaleDataTable.Rows[pageCurrent];
                    
                    //挿入時クエリインスタンス
                    OleDbCommand cmd = new OleDbCommand(insertSQL);                
                    // OleDb binds parameters by position, so these eleven must be added in the
                    // same order as the INSERT column list and its eleven ? markers. DBNull values
                    // from the table are sent as NULL.
                    cmd.Parameters.Add(new OleDbParameter("SITE_ID",row[COLUMN_SITE_ID]));
                    cmd.Parameters.Add(new OleDbParameter("PAGE_ID",row[COLUMN_PAGE_ID]));
                    cmd.Parameters.Add(new OleDbParameter("PAGE_BGCOLOR",row[COLUMN_PAGE_BGCOLOR]));
                    cmd.Parameters.Add(new OleDbParameter("PAGE_BACKGROUND_FILE",row[COLUMN_PAGE_BACKGROUND_FILE]));
                    cmd.Parameters.Add(new OleDbParameter("COM_NUM_PAGE",row[COLUMN_COM_NUM_PAGE]));
                    cmd.Parameters.Add(new OleDbParameter("CMD_ITEM_FRM_THICK",row[COLUMN_CMD_ITEM_FRM_THICK]));
                    cmd.Parameters.Add(new OleDbParameter("CMD_ITEM_FRM_CLR",row[COLUMN_CMD_ITEM_FRM_CLR]));
                    cmd.Parameters.Add(new OleDbParameter("BKCOLOR_BRAND_NAME",row[COLUMN_BKCOLOR_BRAND_NAME]));
                    cmd.Parameters.Add(new OleDbParameter("BKCOLOR_CMD_ITEM_FRM",row[COLUMN_BKCOLOR_CMD_ITEM_FRM]));
                    cmd.Parameters.Add(new OleDbParameter("PAGE_TURNING_NEXT",row[COLUMN_PAGE_TURNING_NEXT]));
                    cmd.Parameters.Add(new OleDbParameter("PAGE_TURNING_LAST",row[COLUMN_PAGE_TURNING_LAST]));
                
                    // A failed insert rolls back only the current block; earlier blocks are
                    // already committed and stay in DT_PAGE_ITEM_SALE. The failure is rethrown as
                    // SystemException, which ends the remaining rows.
                    try {
                        //クエリを実行する
                        ado.Update(cmd);
                    }
                    catch (AdvanceException e)
                    {
                       //ロールバックを実行する
                       ado.Rollback();
                    
                       lock (this)
                       {
                          // エラーログ
                          log.Error("商品販売情報DB書き込み処理でエラー(更新エラー)");
                          log.Debug(e.ToString());
                       }
                    
                       // 利用者への通知
                       throw new SystemException("商品販売情報DB書き込み処理でエラーが発生しました(更新エラー)。" , e);
                    
                   } 
                            

                }

                // Each block is committed before the next BeginTrans, so each transaction holds at
                // most LIMIT_RECODE_NUMBER inserts.
                try {
                    //コミットを実行する
                    ado.Commit();
                }
                catch (AdvanceException e)
                {
                    // A commit failure is logged and rethrown as SystemException with the original
                    // as inner exception, which stops the remaining blocks.
                    lock (this)
                    {
                        // エラーログ
                        log.Error("商品販売情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(e.ToString());
                    }

                    // 利用者への通知
                    throw new SystemException("商品販売情報DB書き込み処理でエラーが発生しました(コミットエラー)。" , e);
                }

            }
        }
        #endregion
    }
}
