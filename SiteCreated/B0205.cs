/*
 * Reads a tab-separated category master file from the site's temporary folder into an in-memory
 * DataTable, then inserts its rows into DT_ITEM_CATEGORY. Run drives the work: MasterAnalysis
 * builds the table's columns and fills it, then PartInsert walks the same table in blocks of
 * LIMIT_RECODE_NUMBER rows, one transaction per block. Both steps share the itemCategoryDataTable
 * field, so PartInsert writes only what MasterAnalysis loaded. When the file is absent the table
 * stays empty and nothing is written. Read failures are logged and rethrown as AdvanceException,
 * and write failures as SystemException.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated.DAO;




namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	/// 商品カテゴリー情報を読み込み、データベースに登録する。
	/// </summary>	
	internal class B0205 : B0102
	{

        /// <summary>
        /// UTF-8形式のファイル名
        /// </summary>
        const string UTF8_FILEPASS = "UTF-8.dat";

        /// <summary>
        /// 生成対象のサイト格納フォルダ名
        /// </summary>
        public string SiteFolderName
        {
            get { return _siteFolderName; }
            set { _siteFolderName = value; }
        }

        /// <summary>
        /// Placed between SITE_PASS and B0102.TMP_PASS when MasterAnalysis builds both the category
        /// file path and the UTF-8 marker path, so it selects which site's temporary files are
        /// read.
        /// </summary>
        private string _siteFolderName = string.Empty;

        /// <summary>
        /// cgi配置パス
        /// </summary>
        public string CgiPass
        {
            get { return _cgiPass; }
            set { _cgiPass = value; }
        }

        /// <summary>
        /// Concatenated as is between B0102.WWW_PASS and FILE_PASS_CATEGORY in the category file
        /// path, so any separator the path needs must already be part of the value.
        /// </summary>
        private string _cgiPass = string.Empty;

        /// <summary>
        /// テキスト変換クラス
        /// </summary>
        protected B0213 textConverter = null;

        /// <summary>
        /// データセットテーブルアクセス同期用オブジェクト
        /// </summary>
        private object itemCategoryDataTableLook = new object();

        /// <summary>
        /// 商品情報のデータテーブル
        /// </summary>
        protected DataTable itemCategoryDataTable = new DataTable();

        /// <summary>
        /// 商品情報のデータテーブル
        /// </summary>
        public DataTable ItemCategoryDataTable
        {
            // The lock covers only reading or replacing the table reference; MasterAnalysis and
            // PartInsert use the field directly, and changes made to the rows of a returned table
            // are outside this lock.
            get
            {
                lock (itemCategoryDataTableLook)
                {
                    return itemCategoryDataTable;
                }
            }
            set
            {
                lock (itemCategoryDataTableLook)
                {
                    this.itemCategoryDataTable = value;
                }
            }
        }

        /// <summary>
        /// サイトページ情報ファイルパス
        /// </summary>
        public static string SITE_PASS = @"..\site\";

        /// <summary>
        /// ファイルパス
        /// </summary>
        public static string FILE_PASS_CATEGORY = @"\search\";

        /// <summary>
        /// 商品カテゴリー情報ファイル名
        /// </summary>
        public static string FILE_PASS_CATEGORY_NAME = "item_category";

        /// <summary>
        /// 商品カテゴリー情報ファイル拡張子
        /// </summary>
        public static string CATEGORY_EXTENSION = ".cgi";

        /// <summary>
        /// 更新レコード毎処理投入件数
        /// </summary>
        protected static int LIMIT_RECODE_NUMBER = 10000;

        /// <summary>
        /// ファイルカラム数
        /// </summary>
        protected static int COLUMNS_NUMBER = 2;

        /// <summary>
        /// サイトID。テーブル外部キー
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";

        /// <summary>
        /// カテゴリID。商品カテゴリーID。テーブル外部キー
        /// </summary>
        public static string COLUMN_CMD_CATEGORY_ID = "CMD_CATEGORY_ID";

        /// <summary>
        /// カテゴリ名。商品カテゴリー名称。
        /// </summary>
        public static string COLUMN_CMD_CATEGORY_NAME = "CMD_CATEGORY_NAME";

		/// <summary>
		/// スレッドを開始する処理
		/// </summary>
		public B0205(string executablePath,int siteId, string siteCreateMode ,string siteFolderName ,string cgiPass ,B0213 textConverter) : base(executablePath,siteId,siteCreateMode)
		{
            // These values feed the input path built in MasterAnalysis, and SiteId is also stamped
            // onto every loaded row as its SITE_ID.
            SiteFolderName = siteFolderName;
            SiteId = siteId;
            CgiPass = cgiPass;
            // The converter is called for every category name in MasterAnalysis, so it has to be
            // set before a non-empty file is read.
            this.textConverter = textConverter;

            // Executableの親フォルダを保持する
            this.executablePath = executablePath;
		}


        /// <summary>
        /// 商品カテゴリーデータテーブル初期化を行う。
        /// </summary>
        public void SetUpTabDataTable()
        {

            // 商品カテゴリーデータテーブルの初期化
            itemCategoryDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            // Columns must exist before NewRow is called in MasterAnalysis, and their names are
            // the same constants PartInsert reads back, so a rename here has to match both places;
            // SITE_ID and CMD_CATEGORY_ID hold int values.
            itemCategoryDataTable.Columns.Add(COLUMN_CMD_CATEGORY_ID, typeof(int));
            itemCategoryDataTable.Columns.Add(COLUMN_CMD_CATEGORY_NAME, typeof(string));

        }

        /// <summary>
        /// マスタファイル解析 商品カテゴリー情報
        /// </summary>
        public void MasterAnalysis()
        {
			// ファイルストリーム
            FileStream fs = null;

			// 取得データ
			string readData = string.Empty;

			// 分割済みデータ1レコード単位
			string[] splitData;

			// ストリームリーダー
			StreamReader tabData = null;

            // Each catch below logs and then rethrows a specific failure as AdvanceException with
            // the original as inner exception, and the finally block closes the reader on every
            // exit path, including the early return.
            try
            {

                // A missing file is not treated as an error: the else branch only logs and
                // returns, the columns are never added, and PartInsert then finds zero rows. The
                // path is relative, so it resolves against the process's current directory.
                if (File.Exists(SITE_PASS + SiteFolderName  + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_CATEGORY + FILE_PASS_CATEGORY_NAME + CATEGORY_EXTENSION))
                {
                    // FileMode.Open requires an existing file; if it disappears after the Exists
                    // check, the resulting FileNotFoundException is an IOException and is handled
                    // by the I/O catch below.
                    fs = new FileStream(SITE_PASS + SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_CATEGORY + FILE_PASS_CATEGORY_NAME + CATEGORY_EXTENSION,FileMode.Open);

					// UTF-8形式のファイルの場合は、文字コードを修正する
                    if (File.Exists(SITE_PASS + SiteFolderName + B0102.TMP_PASS + @"\" + UTF8_FILEPASS))
					{
						// This branch is taken when the marker file UTF-8.dat exists in the site's
						// temporary folder; the reader then uses its default UTF-8 decoding.
						// Without the marker, the file is decoded as Shift-JIS (code page 932).
						tabData = new StreamReader(fs);
					}
					else
					{
                        // Shift-JisのCodePageを指定(932)して、Streamriderを作成
						tabData = new StreamReader(fs,Encoding.GetEncoding(932));
					}

                    // 取得元タブ区切りテキストファイルの読込
                    SetUpTabDataTable();


					// 全件処理するまで繰り返す
					while ((readData = tabData.ReadLine()) != null)
					{
						// TABで分割してStringの配列に格納する
						splitData = readData.Split('\t');

						// データカラムは2件の固定。3件以上のカラムがある場合、取得できたデータにエラーがあるとみなす。
						if (splitData.Length != COLUMNS_NUMBER)
						{
                            // Each line must split into exactly two fields, category id and name.
                            // For example, "12<TAB>Shoes" passes, while an empty line (one field)
                            // or a line with a second tab (three fields) stops the whole load with
                            // an AdvanceException. Rows added before that line stay in the table,
                            // but Run never reaches PartInsert. The lock is on this instance, so
                            // these log lines are not interleaved with other code that locks the
                            // same instance.
                            lock (this)
                            {
                                // エラーログ
                                log.Error("カテゴリマスタ読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");

                                //デバッグログ（取得したレコードを出力)
                                log.Debug("読み込みデータ：" + readData);
                            }
							// 利用者への通知
                            log.Error("カテゴリマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");

							// 取得データにエラーがある場合は、B0201で処理が中断する
							throw new AdvanceException("カテゴリマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						// 読み込んだデータテーブルに読み込んだ情報を追加する
                        DataRow row = itemCategoryDataTable.NewRow();
                        // SITE_ID always comes from the instance, never from the file.
                        row[COLUMN_SITE_ID] = SiteId;
                        // int.Parse throws FormatException for an empty or non-numeric id and
                        // OverflowException for a value outside the Int32 range; both are caught
                        // below and logged together with the offending line.
                        row[COLUMN_CMD_CATEGORY_ID] = int.Parse(splitData[0]);
                        // The name is passed through the shared text converter before storage, so
                        // the database receives the converted text rather than the raw file text.
                        row[COLUMN_CMD_CATEGORY_NAME] = textConverter.TextConvert(splitData[1]);
                        itemCategoryDataTable.Rows.Add(row);
                    }
                }
                else
                {
                    //デバッグログ
                    log.Debug("カテゴリマスタファイルが在りませんでした。");
                    // Logs the full path that was checked, which records where the file was
                    // expected.
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_CATEGORY + FILE_PASS_CATEGORY_NAME + CATEGORY_EXTENSION);

					//そうでない場合は、ない、としてなにもしない。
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
	              log.Error("カテゴリマスタ読み込み処理でエラー(I/Oエラー)");
	              log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_CATEGORY + FILE_PASS_CATEGORY_NAME + CATEGORY_EXTENSION);
	              log.Debug(e.ToString());

	           }

              // 利用者への通知
              throw new AdvanceException("カテゴリマスタ読み込み処理でエラーが発生しました(I/Oエラー)。" , e);

            }
            catch (ArgumentException e)
            {
                // ArgumentException and its subclasses are caught here, for example from creating
                // the encoding or from assigning a value to a typed column. When the failure
                // happens inside the loop, readData still holds the line being processed, so the
                // log shows that line.
                lock (this)
                {
                    // エラーログ
                    log.Error("カテゴリマスタ読み込み処理でエラー(引数例外)");
                    //デバッグログ（取得したレコードを出力)
                    log.Debug("読み込みデータ：" + readData);
                    log.Debug(e.ToString());
                }

                // 利用者への通知
                throw new AdvanceException("カテゴリマスタ読み込み処理でエラーが発生しました(引数例外)。", e);
            }
            catch (FormatException e)
            {
                // Raised by int.Parse on the id field, for example for "abc" or an empty field.
                lock (this)
                {
                    // エラーログ
				    log.Error("カテゴリマスタ読み込み処理でエラー(不正な文字)");
                    //デバッグログ（取得したレコードを出力)
                    log.Debug("読み込みデータ：" + readData);
				    log.Debug(e.ToString());
                }

                // 利用者への通知
                throw new AdvanceException("カテゴリマスタ読み込み処理でエラーが発生しました(不正な文字)。" , e);

            }
            catch (OverflowException e)
            {
                // Raised by int.Parse when an id exceeds the Int32 range, for example 3000000000.
                lock (this)
                {
                    // エラーログ
				    log.Error("カテゴリマスタ読み込み処理でエラー(オーバーフロー)");
                    //デバッグログ（取得したレコードを出力)
                    log.Debug("読み込みデータ：" + readData);
				    log.Debug(e.ToString());
                }

                // 利用者への通知
                throw new AdvanceException("カテゴリマスタ読み込み処理でエラーが発生しました(オーバーフロー)。" , e);

            }
            finally
            {
                // Closing the reader also closes the FileStream it wraps; tabData is null when the
                // file was absent.
                if (tabData != null)
                {
                    tabData.Close();
                }
            }
        }

        /// <summary>
        /// スレッドを開始する処理
        /// </summary>
        public override void Run()
        {

			// マスタファイル解析
			MasterAnalysis();


			// DB書き込み処理
			PartInsert();

        }


        #region 取得した情報をDBにINSERTするメソッド
        
        /// <summary>
        /// データベースに情報を投入する処理
        /// </summary>
        public void PartInsert()
        {
			// DB処理
            AdvanceDataAcccessUtil ado = new AdvanceDataAcccessUtil();

            //SQLステートメント
            const string insertSQL = "INSERT INTO DT_ITEM_CATEGORY "
                + " ( SITE_ID, CMD_CATEGORY_ID, CMD_CATEGORY_NAME ) "
                + " VALUES (?, ?, ?)";

            //大量更新パフォーマンス向上のため10000件でトランザクション処理する
            int category_size = itemCategoryDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // The number of blocks is rows / LIMIT_RECODE_NUMBER, plus one if there is a
            // remainder. For example, 25000 rows give 2 plus a remainder of 5000, so there are 3
            // transactions of 10000, 10000 and 5000 rows. Exactly 10000 rows give one block, and
            // zero rows give none, so no transaction is begun.
            int category_loop = itemCategoryDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
    
            if(    category_size > 0) {
                category_loop++;
            }
        
            //カレントカウンタ（itemCategoryDataTable）を宣言する
            int itemCurrent  = 0;
        
            //ブロックループ
            for(int i=0;i<category_loop;i++)
            {            
                //トランザクションを開始する
                ado.BeginTrans();

                //件数ループ
                for(int j=0;j<LIMIT_RECODE_NUMBER;j++)
                {

                    // Block i covers rows i*10000 through i*10000+9999. This check ends the inner
                    // loop at the table's end, which happens only in the last block when there is
                    // a remainder.
                    if(i*LIMIT_RECODE_NUMBER+j >= itemCategoryDataTable.Rows.Count)
                        break;
                    
                    itemCurrent  = i*LIMIT_RECODE_NUMBER+j;

                    //データテーブルの行を取得する
                    DataRow row = itemCategoryDataTable.Rows[itemCurrent];
                    
                    //挿入時クエリインスタンス
                    OleDbCommand cmd = new OleDbCommand(insertSQL);                   
                    // OleDb binds parameters by position to the ? markers, not by name, so these
                    // three must be added in the same order as the INSERT column list.
                    cmd.Parameters.Add(new OleDbParameter("SITE_ID",row[COLUMN_SITE_ID]));
                    cmd.Parameters.Add(new OleDbParameter("CMD_CATEGORY_ID",row[COLUMN_CMD_CATEGORY_ID]));
                    cmd.Parameters.Add(new OleDbParameter("CMD_CATEGORY_NAME",row[COLUMN_CMD_CATEGORY_NAME]));

                    // A failed insert rolls back only the current block; blocks committed earlier
                    // stay in DT_ITEM_CATEGORY. The failure is rethrown as SystemException, which
                    // skips all remaining rows.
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
                          log.Error("カテゴリマスタDB書き込み処理でエラー(更新エラー)");
                          log.Debug(e.ToString());
                          }
                          
                          // 利用者への通知
                          throw new SystemException("カテゴリマスタDB書き込み処理でエラーが発生しました(更新エラー)。" , e);
                    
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
                   // as inner exception, which ends the remaining blocks.
                   lock (this)
                      {
                      // エラーログ
                      log.Error("カテゴリマスタDB書き込み処理でエラー(コミットエラー)");
                      log.Debug(e.ToString());
                  }
                  
                  // 利用者への通知
                  throw new SystemException("カテゴリマスタDB書き込み処理でエラーが発生しました(コミットエラー)。" , e);
                }  

            } 
        }

        #endregion
    }
}
