/*
 * Loads module profile settings for one site from a tab-separated data file and inserts them into
 * DT_MODULE_PROFILE. The constructor stores the site context and builds a nine-column DataTable.
 * Run turns each eight-field line into a row prefixed with the site ID, closes the reader, and
 * then calls Insert; a missing file is logged and skipped. Insert writes the rows in batches of
 * B0201BaseClass.LIMIT_RECODE_NUMBER, each batch in its own transaction. Read errors are rethrown
 * as AdvanceException and database errors as SystemException.
 */
using System;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.Common.Properties;
using System.IO;
using System.Data.OleDb;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// Rows build up in ModuleProfileDataTable and nothing here clears them, so a second Run on the
    /// same instance would insert the earlier rows again.
    /// </summary>
    class B0201ModuleProfileDataAccess : B0201BaseClass
    {
        //ファイル名
        public static string FILE_NAME = @"\dt_module_profile";
        //必要カラム数
        protected static int COLUMNS_NUMBER = 8;

        // カラムの定義  
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_MODULE_ID = "MODULE_ID";
        public static string COLUMN_FONT_KIND = "FONT_KIND";
        public static string COLUMN_SIZE_KIND = "SIZE_KIND";
        public static string COLUMN_CHAR_COLOR = "CHAR_COLOR";
        public static string COLUMN_BKCOLOR = "BKCOLOR";
        public static string COLUMN_IMAGE_SETTING = "IMAGE_SETTING";
        public static string COLUMN_PAGE_ID = "PAGE_ID";
        public static string COLUMN_VIEW_COMMENT = "VIEW_COMMENT";
       
        //Tabの内容を記述
        private System.Data.DataTable ModuleProfileDataTable = new System.Data.DataTable();


        //コンストラクタ
        public B0201ModuleProfileDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // SiteId goes into every row's SITE_ID, and SiteFolderName picks the folder of the
            // data file. textConverter and log are used later by Run and Insert.
            SiteId = siteId;
            SiteFolderName = siteFolderName;
            CgiPass = cgiPass;
            this.textConverter = textConverter;
            // Log entries are attributed to the constructor's declaring type,
            // B0201ModuleProfileDataAccess.
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            //メタデータ項目名吐き出し
            SetUpTabDataTable();
        }
        //データテーブルのひな形を設定する(setupTabDataTable)
        public void SetUpTabDataTable()
        {
            // Besides SITE_ID, only MODULE_ID and PAGE_ID are int columns. The other six hold
            // whatever TextConvert returns. A second call on one instance throws because the
            // column names would repeat.
            ModuleProfileDataTable.Columns.Add( COLUMN_SITE_ID , typeof(int) );
            ModuleProfileDataTable.Columns.Add( COLUMN_MODULE_ID , typeof(int) );
            ModuleProfileDataTable.Columns.Add( COLUMN_FONT_KIND , typeof(string) );
            ModuleProfileDataTable.Columns.Add( COLUMN_SIZE_KIND , typeof(string) );
            ModuleProfileDataTable.Columns.Add( COLUMN_CHAR_COLOR , typeof(string) );
            ModuleProfileDataTable.Columns.Add( COLUMN_BKCOLOR , typeof(string) );
            ModuleProfileDataTable.Columns.Add( COLUMN_IMAGE_SETTING , typeof(string) );
            ModuleProfileDataTable.Columns.Add( COLUMN_PAGE_ID , typeof(int) );
            ModuleProfileDataTable.Columns.Add( COLUMN_VIEW_COMMENT , typeof(string) );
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
            // Kept outside the try so that the catch blocks can log the line being parsed at the
            // time of failure.
            string lineData = string.Empty;
            string[] dataArray;
            // Only the reader is closed in finally. Closing it also closes the FileStream it
            // wraps.
            StreamReader sr = null;

            // Every line is parsed before Insert runs, so one bad line stops the run with nothing
            // written to the database.
            try
            {
                //指定したファイルの存在を確認
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION) == true)
                {
                    //ファイルストリームクラスで使用
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
                    // Decoded with code page 932. If the file disappears after the existence
                    // check, the FileNotFoundException is an IOException and goes to the I/O
                    // handler.
                    sr = new StreamReader(fs, System.Text.Encoding.GetEncoding(932));
                    //ストリームの読み取りを行う
                    while ((lineData = sr.ReadLine()) != null)
                    {
                        //タブ区切りで配列に格納
                        dataArray = lineData.Split('\t');

                        //取得したカラム数が規定のカラム数と合っているかチェックする（合わない場合、データファイルを読み込めない）
                        if (dataArray.Length != COLUMNS_NUMBER)
                        {
                            // A line must split into exactly 8 tab-separated fields. A blank line
                            // gives 1 field and a trailing tab adds an empty ninth, and either
                            // case stops the run.
                            lock (this)
                            {
                            log.Error("プロフィールモジュール設定情報データファイル読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + lineData);
                            }
                            log.Error("プロフィールモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("プロフィールモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        //新しい行を作る
                        System.Data.DataRow dr = ModuleProfileDataTable.NewRow();
                        //SiteIDの設定
                        dr[COLUMN_SITE_ID] = SiteId;
                        //MODULE_ID
                        if (dataArray[0].Equals(""))
                        {
                            // Index 0 is MODULE_ID. Only an exactly empty field becomes DBNull;
                            // for example "12" stores 12, while "a1" raises FormatException.
                            dr[COLUMN_MODULE_ID] = System.DBNull.Value; 
                        }
                        else
                        {
                            dr[COLUMN_MODULE_ID] = int.Parse(dataArray[0]);
                        }
                        //Advance用に変換して格納
                        dr[COLUMN_FONT_KIND] = textConverter.TextConvert(dataArray[1]);
                        //Advance用に変換して格納
                        dr[COLUMN_SIZE_KIND] = textConverter.TextConvert(dataArray[2]);
                        //Advance用に変換して格納
                        dr[COLUMN_CHAR_COLOR] = textConverter.TextConvert(dataArray[3]);
                        //Advance用に変換して格納
                        dr[COLUMN_BKCOLOR] = textConverter.TextConvert(dataArray[4]);
                        //Advance用に変換して格納
                        dr[COLUMN_IMAGE_SETTING] = textConverter.TextConvert(dataArray[5]);
                        //PAGEID
                        if (dataArray[6].Equals(""))
                        {
                            // Index 6 is PAGE_ID with the same empty-to-DBNull rule. Indices 1 to
                            // 5 and 7 get no empty check and are handed to TextConvert as they
                            // are.
                            dr[COLUMN_PAGE_ID] = System.DBNull.Value; 
                        }
                        else {
                            dr[COLUMN_PAGE_ID] = int.Parse(dataArray[6]);
                        }
                        //Advance用に変換して格納
                        dr[COLUMN_VIEW_COMMENT] = textConverter.TextConvert(dataArray[7]);
                        //一行をテーブルに追加
                        ModuleProfileDataTable.Rows.Add(dr);

                    }
                }
                else
                {
                    // A missing file is not an error: it is logged at debug level and Run returns
                    // before Insert, so no transaction opens.
                    lock (this)
                    {
                    log.Debug("プロフィールモジュール設定情報データファイルがありませんでした。");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    return;
                }
            }
            catch (IOException e)
            {
                // Logged with the file path because no single line is at fault, then rethrown as
                // AdvanceException wrapping the original.
                lock (this)
                {
                log.Error("プロフィールモジュール設定情報データファイル読み込み処理でエラー(I/Oエラー)");
                log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                log.Debug(e.ToString());
                }
                throw new AdvanceException("プロフィールモジュール設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
            }
            catch(ArgumentException e){
                lock (this)
                {
                // Like the format and overflow handlers that follow, this logs lineData, the line
                // being parsed when the exception occurred.
                log.Error("プロフィールモジュール設定情報データファイル読み込み処理でエラー(引数例外)");
                log.Debug("読み込みデータ：" + lineData);
                log.Debug(e.ToString());
                }
                throw new AdvanceException("プロフィールモジュール設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
            }
            catch (FormatException e)
            {
                lock (this)
                {

                    // int.Parse raises this when a non-empty MODULE_ID or PAGE_ID field is not an
                    // integer.
                    log.Error("プロフィールモジュール設定情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + lineData);
                    log.Debug(e.ToString());
                }
                throw new AdvanceException("プロフィールモジュール設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
            }
            catch (OverflowException e)
            {
                lock (this)
                {
                // Raised when MODULE_ID or PAGE_ID is outside the int range, for example
                // "2147483648".
                log.Error("プロフィールモジュール設定情報データファイル読み込み処理でエラー(オーバーフロー)");
                log.Debug("読み込みデータ：" + lineData);
                log.Debug(e.ToString());
                }
                throw new AdvanceException("プロフィールモジュール設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
            }
            finally
            {
                //ストリームリーダーのクローズ
                if (sr != null)
                {
                    // Runs on every exit from the try, including the missing-file return, where sr
                    // is still null.
                    sr.Close();
                }
            }

            //データベース書き込み
            Insert();

        }
        //DB書き込み処理
        public void Insert()
        {
            //データアクセスユーティリティ(SHARP内)
            AdvanceDataAcccessUtil adau = new AdvanceDataAcccessUtil();

            //インサート文を作成
            string sql = "INSERT INTO DT_MODULE_PROFILE " 
                                                       + "  ( SITE_ID, MODULE_ID, FONT_KIND, SIZE_KIND, CHAR_COLOR "
                                                       + " , BKCOLOR, IMAGE_SETTING, PAGE_ID, VIEW_COMMENT" 
                                                       + " ) " 
                                                       + " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ? ) "; 

            //SQL発行回数算出
            int cnt_rest = ModuleProfileDataTable.Rows.Count % B0201BaseClass.LIMIT_RECODE_NUMBER;
            // The number of batches is the row count divided by the limit, rounded up. With 250
            // rows and a limit of 100 this gives 2 plus 1 for the remainder, so 3 batches. With 0
            // rows the loop never runs.
            int cnt_div = ModuleProfileDataTable.Rows.Count / B0201BaseClass.LIMIT_RECODE_NUMBER;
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
                    // Stops the last, partial batch at the final row. For example, with 250 rows
                    // and a limit of 100, batch 2 ends at j = 50.
                    if (i * B0201BaseClass.LIMIT_RECODE_NUMBER + j >= ModuleProfileDataTable.Rows.Count) break;
                    // The absolute row index is i * limit + j. With a limit of 100, batch 1, slot
                    // 3 reads row 103.
                    rowcnt = i * B0201BaseClass.LIMIT_RECODE_NUMBER + j;
                    //1レコード名取得
                    System.Data.DataRow record = ModuleProfileDataTable.Rows[rowcnt];

                    //保存用Prepare文
                    OleDbCommand cmd = new OleDbCommand(sql);

                    //создать Parameters
                    cmd.Parameters.Add(new OleDbParameter("SITE_ID", record[COLUMN_SITE_ID]));
                    // The ? placeholders bind by position, so this Add order must match the column
                    // list in sql. The names given to the parameters are not used for binding.
                    cmd.Parameters.Add(new OleDbParameter("MODULE_ID", record[COLUMN_MODULE_ID]));
                    cmd.Parameters.Add(new OleDbParameter("FONT_KIND", record[COLUMN_FONT_KIND]));
                    cmd.Parameters.Add(new OleDbParameter("SIZE_KIND", record[COLUMN_SIZE_KIND]));
                    cmd.Parameters.Add(new OleDbParameter("CHAR_COLOR", record[COLUMN_CHAR_COLOR]));
                    cmd.Parameters.Add(new OleDbParameter("BKCOLOR", record[COLUMN_BKCOLOR]));
                    cmd.Parameters.Add(new OleDbParameter("IMAGE_SETTING", record[COLUMN_IMAGE_SETTING]));
                    // An empty PAGE_ID stored as DBNull inserts NULL here.
                    cmd.Parameters.Add(new OleDbParameter("PAGE_ID", record[COLUMN_PAGE_ID]));
                    cmd.Parameters.Add(new OleDbParameter("VIEW_COMMENT", record[COLUMN_VIEW_COMMENT]));

                    // An update failure rolls back only the current batch. Batches committed
                    // earlier remain in the database.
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
                        log.Error("プロフィールモジュール設定情報DB書き込み処理でエラー(更新エラー)");
                        log.Debug(e.ToString());
                        }
                        // Rethrown as SystemException, a different type from the AdvanceException
                        // used for file errors.
                        throw new SystemException("プロフィールモジュール設定情報DB書き込み処理でエラーが発生しました(更新エラー)。",e);

                    }
                }
                //コミット
                try
                {
                    // The batch is committed before the next BeginTrans, so one transaction covers
                    // at most LIMIT_RECODE_NUMBER rows.
                    adau.Commit();
                }
                catch (AdvanceException e)
                {
                    lock (this)
                    {
                    log.Error("プロフィールモジュール設定情報DB書き込み処理でエラー(コミットエラー)");
                    log.Debug(e.ToString());
                    }
                    // A commit failure ends the loop, so later batches are not written.
                    throw new SystemException("プロフィールモジュール設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。",e);
                }
            }
        }
    }
}
