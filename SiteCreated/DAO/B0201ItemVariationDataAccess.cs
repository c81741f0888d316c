/*
 * Loads item variation rows for one site from a tab-separated data file into an in-memory
 * DataTable, then inserts them into DT_ITEM_VARIATION in batched transactions. The constructor
 * stores the site context and builds the table's 14 typed columns before Run can fill them. Run
 * parses each 13-field line into a row with the site ID prepended and closes the reader. Only then
 * does it call Insert. A missing file is logged and Run returns without touching the database.
 * Read and parse failures are rethrown as AdvanceException, and database failures as
 * SystemException.
 */
using System;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.Common.Properties;
using System.IO;
using System.Data.OleDb;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// Rows build up in ItemVariationDataTable and nothing here clears them, so calling Run twice
    /// on one instance would insert the first file's rows again along with the second's.
    /// </summary>
    class B0201ItemVariationDataAccess : B0201BaseClass
    {
        //ファイル名
        public static string FILE_NAME = @"\dt_item_variation";
        //必要カラム数
        protected static int COLUMNS_NUMBER = 13;

        // カラムの定義  
        public static string COLUMN_SITE_ID = "SITE_ID";
        /// <summary>
        /// These names key the DataTable columns only. Insert writes its own column list in the SQL
        /// text and binds values by position, so these strings never have to match the database
        /// column names.
        /// </summary>
        public static string COLUMN_CMD_BASIC_ID = "CMD_BASIC_ID";
        public static string COLUMN_ALART_FLG = "ALART_FLG";
        public static string COLUMN_V_GROUP_NO = "V_GROUP_NO";
        public static string COLUMN_H_GROUP1 = "H_GROUP1";
        public static string COLUMN_H_GROUP2 = "H_GROUP2";
        public static string COLUMN_H_GROUP3 = "H_GROUP3";
        public static string COLUMN_H_GROUP4 = "H_GROUP4";
        public static string COLUMN_H_GROUP5 = "H_GROUP5";
        public static string COLUMN_H_GROUP6 = "H_GROUP6";
        public static string COLUMN_H_GROUP7 = "H_GROUP7";
        public static string COLUMN_H_GROUP8 = "H_GROUP8";
        public static string COLUMN_H_GROUP9 = "H_GROUP9";
        public static string COLUMN_H_GROUP10 = "H_GROUP10";

        //Tabの内容を記述
        private System.Data.DataTable ItemVariationDataTable = new System.Data.DataTable();


        //コンストラクタ
        public B0201ItemVariationDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // SiteId is written into every row's SITE_ID, and SiteFolderName selects the folder of
            // the data file. textConverter and log are used later by Run and Insert.
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;
            // The logger is created for the constructor's declaring type, so log entries are
            // attributed to B0201ItemVariationDataAccess.
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            //メタデータ項目名吐き出し
            SetUpTabDataTable();
        }
        //データテーブルのひな形を設定する(setupTabDataTable)
        public void SetUpTabDataTable()
        {
            // The order and types of these columns define the DataRow shape that Run fills. The
            // int columns hold DBNull when their file field is empty. Because the columns are
            // added unconditionally, a second call on the same instance throws, since a DataTable
            // rejects duplicate column names.
            ItemVariationDataTable.Columns.Add( COLUMN_SITE_ID , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_CMD_BASIC_ID , typeof(string) );
            ItemVariationDataTable.Columns.Add( COLUMN_ALART_FLG , typeof(bool) );
            ItemVariationDataTable.Columns.Add( COLUMN_V_GROUP_NO , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP1 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP2 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP3 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP4 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP5 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP6 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP7 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP8 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP9 , typeof(int) );
            ItemVariationDataTable.Columns.Add( COLUMN_H_GROUP10 , typeof(int) );
        }

        /**
		 *  ファイル読み込み処理とDB書き込みメソッドを呼び出す
		 *  
		 *  @throws AdvanceException 
		 */
        public void Run()
        {
            //ファイルストリーム(ファイルで使用)
            FileStream fs = null;
            // Declared outside the try so that the catch blocks can log the line that was being
            // parsed when the exception occurred.
            string lineData = string.Empty;
            string[] dataArray;
            // Only the StreamReader is closed in finally. Closing a StreamReader also closes the
            // FileStream it wraps.
            StreamReader sr = null;

            // The whole file is parsed into the table before any database work starts. A bad line
            // anywhere therefore aborts the run with nothing inserted.
            try
            {
                //指定したファイルの存在を確認
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION) == true)
                {
                    //ファイルストリームクラスで使用
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
                    // The file is decoded with code page 932. FileMode.Open needs the file to
                    // exist; if it vanishes after the File.Exists check, the resulting
                    // FileNotFoundException is an IOException and is handled by the I/O catch.
                    sr = new StreamReader(fs, System.Text.Encoding.GetEncoding(932));
                    //ストリームの読み取りを行う
                    while ((lineData = sr.ReadLine()) != null)
                    {
                        //タブ区切りで配列に格納
                        dataArray = lineData.Split('\t');

                        //取得したカラム数が規定のカラム数と合っているかチェックする（合わない場合、データファイルを読み込めない）
                        if (dataArray.Length != COLUMNS_NUMBER)
                        {
                            // A line must split into exactly 13 fields. A trailing tab yields 14
                            // fields and an empty line yields 1, so blank lines also stop the run.
                            lock (this)
                            {
                            log.Error("商品バリエーション在庫情報データファイル読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + lineData);
                            }
                            log.Error("商品バリエーション在庫情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            // This exception is raised inside the try, so the finally block still
                            // closes the reader before it propagates.
                            throw new AdvanceException("商品バリエーション在庫情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        //新しい行を作る
                        System.Data.DataRow dr = ItemVariationDataTable.NewRow();
                        //SiteIDの設定
                        dr[COLUMN_SITE_ID] = SiteId;
                        //CMD_BASIC_ID Advance用に変換して格納
                        dr[COLUMN_CMD_BASIC_ID] = textConverter.TextConvert(dataArray[0]);
                        //ALERT_FLG
                        dr[COLUMN_ALART_FLG] = textConverter.ConvBoolean(dataArray[1]);
                        //V_GROUP_NO
                        if (dataArray[2].Equals(""))
                        {
                            // Only an exactly empty field becomes DBNull, and any other text goes
                            // to int.Parse. For example "7" and " 7 " both store 7, "x" raises
                            // FormatException and "3000000000" raises OverflowException; both
                            // exceptions are caught further down.
                            dr[COLUMN_V_GROUP_NO] = System.DBNull.Value; 
                        }
                        else
                        {
                            // The field order is fixed: index 0 is CMD_BASIC_ID, 1 is ALART_FLG, 2
                            // is V_GROUP_NO, and 3 to 12 are H_GROUP1 to H_GROUP10. So H_GROUPn is
                            // read from index n + 2 with the same empty-to-DBNull rule.
                            dr[COLUMN_V_GROUP_NO] = int.Parse(dataArray[2]);
                        }
                        //H_GROUP1
                        if (dataArray[3].Equals(""))
                        {
                            dr[COLUMN_H_GROUP1] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP1] = int.Parse(dataArray[3]);
                        }
                        //H_GROUP2
                        if (dataArray[4].Equals(""))
                        {
                            dr[COLUMN_H_GROUP2] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP2] = int.Parse(dataArray[4]);
                        }
                        //H_GROUP3
                        if (dataArray[5].Equals(""))
                        {
                            dr[COLUMN_H_GROUP3] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP3] = int.Parse(dataArray[5]);
                        }
                        //H_GROUP4
                        if (dataArray[6].Equals(""))
                        {
                            dr[COLUMN_H_GROUP4] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP4] = int.Parse(dataArray[6]);
                        }
                        //H_GROUP5
                        if (dataArray[7].Equals(""))
                        {
                            dr[COLUMN_H_GROUP5] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP5] = int.Parse(dataArray[7]);
                        }
                        //H_GROUP6
                        if (dataArray[8].Equals(""))
                        {
                            dr[COLUMN_H_GROUP6] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP6] = int.Parse(dataArray[8]);
                        }
                        //H_GROUP7
                        if (dataArray[9].Equals(""))
                        {
                            dr[COLUMN_H_GROUP7] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP7] = int.Parse(dataArray[9]);
                        }
                        //H_GROUP8
                        if (dataArray[10].Equals(""))
                        {
                            dr[COLUMN_H_GROUP8] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP8] = int.Parse(dataArray[10]);
                        }
                        //H_GROUP9
                        if (dataArray[11].Equals(""))
                        {
                            dr[COLUMN_H_GROUP9] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP9] = int.Parse(dataArray[11]);
                        }
                        //H_GROUP10
                        if (dataArray[12].Equals(""))
                        {
                            // Index 12 is the last field, and it is in range only because the
                            // count check guaranteed exactly 13 fields.
                            dr[COLUMN_H_GROUP10] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_H_GROUP10] = int.Parse(dataArray[12]);
                        }
                        //一行をテーブルに追加
                        ItemVariationDataTable.Rows.Add(dr);

                    }
                }
                else
                {
                    // A missing file means there is nothing to load, not an error. It is logged at
                    // debug level and Run returns before Insert, so no transaction is opened.
                    lock (this)
                    {
                    log.Debug("商品バリエーション在庫情報データファイルがありませんでした。");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    return;
                }
            }
            catch (IOException e)
            {
                // I/O failures are logged with the file path rather than a data line, then
                // rethrown as AdvanceException with the original as the inner exception.
                lock (this)
                {
                log.Error("商品バリエーション在庫情報データファイル読み込み処理でエラー(I/Oエラー)");
                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                log.Debug(e.ToString());
                }
                throw new AdvanceException("商品バリエーション在庫情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
            }
            catch(ArgumentException e){
                // This handler and the two after it log lineData, which is the line being parsed
                // when the failure occurred.
                lock (this)
                {
                log.Error("商品バリエーション在庫情報データファイル読み込み処理でエラー(引数例外)");
                log.Debug("読み込みデータ：" + lineData);
                log.Debug(e.ToString());
                }
                throw new AdvanceException("商品バリエーション在庫情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
            }
            catch (FormatException e)
            {
                // int.Parse raises this when a non-empty group field is not an integer, for
                // example "1a".
                lock (this)
                {

                    log.Error("商品バリエーション在庫情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + lineData);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("商品バリエーション在庫情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
            }
            catch (OverflowException e)
            {
                // Raised when a numeric field is outside the int range, for example "2147483648".
                lock (this)
                {
                log.Error("商品バリエーション在庫情報データファイル読み込み処理でエラー(オーバーフロー)");
                log.Debug("読み込みデータ：" + lineData);
                log.Debug(e.ToString());
                }
                throw new AdvanceException("商品バリエーション在庫情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
            }
            finally
            {
                //ストリームリーダーのクローズ
                if (sr != null)
                {
                    // Runs on every exit from the try, including the early return for a missing
                    // file, where sr is still null.
                    sr.Close();
                }
            }

            //データベース書き込み
            Insert();
            // Reached only after Insert returns without throwing, so this entry means every batch
            // was committed.
            log.Debug("商品バリエーション在庫情報データファイル" + "  DBにインサート完了");
        }
        //DB書き込み処理
        public void Insert()
        {
            //データアクセスユーティリティ(SHARP内)
            AdvanceDataAcccessUtil adau = new AdvanceDataAcccessUtil();

            //インサート文を作成
            string sql = "INSERT INTO DT_ITEM_VARIATION " 
                                                       + " ( SITE_ID, CMD_BASIC_ID, ALERT_FLG, V_GROUP_NO, H_GROUP1" 
                                                       + " , H_GROUP2, H_GROUP3, H_GROUP4, H_GROUP5, H_GROUP6, H_GROUP7 " 
                                                       + " , H_GROUP8, H_GROUP9, H_GROUP10" 
                                                       + " ) " 
                                                       + " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) "; 

            //SQL発行回数算出
            int cnt_rest = ItemVariationDataTable.Rows.Count % B0201BaseClass.LIMIT_RECODE_NUMBER;
            // The batch count is the row count divided by the limit, rounded up. With 250 rows and
            // a limit of 100, cnt_div is 2 and cnt_rest is 50, so the remainder adds a third
            // batch. With 0 rows both are 0 and no transaction is begun.
            int cnt_div = ItemVariationDataTable.Rows.Count / B0201BaseClass.LIMIT_RECODE_NUMBER;
            //余り
            if (cnt_rest > 0) cnt_div++;

            //データアクセス
            for (int i = 0,rowcnt=0; i < cnt_div; i++)
            {
                //一連の処理をトランザクションとして制御する

                adau.BeginTrans();
                //指定件数が格納されるまでループ
                for (int j = 0; j < B0201BaseClass.LIMIT_RECODE_NUMBER; j++, rowcnt++)
                {
                    // The last batch may be partial, so the loop stops once the absolute index
                    // passes the final row. With 250 rows and a limit of 100, batch 2 stops at j =
                    // 50.
                    if (i * B0201BaseClass.LIMIT_RECODE_NUMBER + j >= ItemVariationDataTable.Rows.Count) break;
                    // The row index is recomputed on each pass as i * limit + j. For example,
                    // batch 1, slot 3 reads row 103 when the limit is 100.
                    rowcnt = i * B0201BaseClass.LIMIT_RECODE_NUMBER + j;
                    //1レコード名取得
                    System.Data.DataRow record = ItemVariationDataTable.Rows[rowcnt];

                    //保存用Prepare文
                    OleDbCommand cmd = new OleDbCommand(sql);

                    //создать Parameters
                    cmd.Parameters.Add(new OleDbParameter("SITE_ID", record[COLUMN_SITE_ID]));
                    // OleDb binds the ? placeholders by position, not by name, so these Add calls
                    // must stay in the order of the column list in sql. The parameter names are
                    // labels only.
                    cmd.Parameters.Add(new OleDbParameter("CMD_BASIC_ID", record[COLUMN_CMD_BASIC_ID]));
                    // The table key ALART_FLG feeds the ALERT_FLG database column. The differing
                    // spelling does not matter because binding is positional.
                    cmd.Parameters.Add(new OleDbParameter("ALART_FLG", record[COLUMN_ALART_FLG]));
                    // DBNull stored by Run for an empty field passes through here and inserts
                    // NULL.
                    cmd.Parameters.Add(new OleDbParameter("V_GROUP_NO", record[COLUMN_V_GROUP_NO]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP1", record[COLUMN_H_GROUP1]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP2", record[COLUMN_H_GROUP2]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP3", record[COLUMN_H_GROUP3]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP4", record[COLUMN_H_GROUP4]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP5", record[COLUMN_H_GROUP5]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP6", record[COLUMN_H_GROUP6]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP7", record[COLUMN_H_GROUP7]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP8", record[COLUMN_H_GROUP8]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP9", record[COLUMN_H_GROUP9]));
                    cmd.Parameters.Add(new OleDbParameter("H_GROUP10", record[COLUMN_H_GROUP10]));

                    // A failed update rolls back the current batch only. Batches committed in
                    // earlier passes of the outer loop stay in the database.
                    try
                    {

                        //保存実行
                        adau.Update(cmd);

                    }
                    //更新エラー発生時
                    catch (AdvanceException e)
                    {
                        //Roll Back をします。
                        adau.Rollback();

                        lock (this)
                        {
                        log.Error("商品バリエーション在庫情報DB書き込み処理でエラー(更新エラー)");
                        log.Debug(e.ToString());
                        }
                        // Database errors surface as SystemException, while file errors surface as
                        // AdvanceException, so callers of Run see different exception types for
                        // the two stages.
                        throw new SystemException("商品バリエーション在庫情報DB書き込み処理でエラーが発生しました(更新エラー)。",e);

                    }
                }
                //コミット
                try
                {
                    // Each batch is committed before the next BeginTrans, so one transaction never
                    // holds more than LIMIT_RECODE_NUMBER rows.
                    adau.Commit();
                }
                catch (AdvanceException e)
                {
                    lock (this)
                    {
                    log.Error("商品バリエーション在庫情報DB書き込み処理でエラー(コミットエラー)");
                    log.Debug(e.ToString());
                    }
                    // A commit failure is rethrown with the original exception inside. This ends
                    // the loop, so later batches are not attempted.
                    throw new SystemException("商品バリエーション在庫情報DB書き込み処理でエラーが発生しました(コミットエラー)。",e);
                }
            }
        }
    }
}
