/*
 * Loads one horizontal-menu layout record for a site from a tab-separated data file and inserts it
 * into the DT_LAYOUT_WMENU table. The constructor stores the site context and builds the in-memory
 * DataTable schema. Run reads and validates the file, converts each field into one DataRow and
 * then calls Insert. Insert writes the rows through AdvanceDataAcccessUtil in transaction batches.
 * If the file is missing, Run logs it and returns before Insert, so nothing is written.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Data;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// B0201LayoutWMenuDataAccess の概要の説明です。
	/// </summary>
	internal class B0201LayoutWMenuDataAccess: B0201BaseClass
    {
        /// <summary>
        /// Number of tab-separated fields expected in the file. SITE_ID is not one of them because
        /// it comes from the constructor, so the table has one more column than this.
        /// </summary>
        protected static int COLUMNS_NUMBER = 8;

        /// <summary>
        /// The leading backslash lets this join directly after SiteFolderName + TMP_PASS, and
        /// DAT_EXTENSION is appended after it.
        /// </summary>
        public static string FILE_NAME = "\\dt_layout_wmenu";                       // ファイル名
		public static string COLUMN_SITE_ID = "SITE_ID";				            // SITE_ID
		public static string COLUMN_SET_MODE = "SET_MODE";	                        // SET_MODE
		public static string COLUMN_BKCOLOR = "BKCOLOR";	                        // BKCOLOR
		public static string COLUMN_PAGE_LINK_AHEAD1 = "PAGE_LINK_AHEAD1";	        // PAGE_LINK_AHEAD1
		public static string COLUMN_PAGE_LINK_AHEAD2 = "PAGE_LINK_AHEAD2";  	    // PAGE_LINK_AHEAD2
		public static string COLUMN_PAGE_LINK_AHEAD3 = "PAGE_LINK_AHEAD3";		    // PAGE_LINK_AHEAD3
		public static string COLUMN_PAGE_LINK_AHEAD4 = "PAGE_LINK_AHEAD4";	        // PAGE_LINK_AHEAD4
		public static string COLUMN_PAGE_LINK_AHEAD5 = "PAGE_LINK_AHEAD5";	        // PAGE_LINK_AHEAD5
		
        public static string COLUMN_FREE_SET_CONTENT = "FREE_SET_CONTENT";	        // FREE_SET_CONTENT

        /// <summary>
        /// Rows are never cleared, so each Insert call writes every row added so far.
        /// </summary>
        private DataTable LayoutWMenuDataTable = new DataTable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public B0201LayoutWMenuDataAccess(int siteId,string siteFolderName,string cgiPass,B0213 textConverter)
		{
			// These fields are inherited from B0201BaseClass and are read later by Run and Insert
			// to build the file path and fill SITE_ID.
			this.SiteId = siteId;
			this.SiteFolderName = siteFolderName;
			this.CgiPass = cgiPass;
            this.textConverter = textConverter;
			// The logger is tagged with the declaring type of this constructor, so entries show
			// this class.
			this.log = new SHARP.Advance.Win.Common.Logging(MethodBase.GetCurrentMethod().DeclaringType);

			// テーブル定義
			this.SetUpTabDataTable();
		}

		/// <summary>
		/// テーブル定義
		/// </summary>
		public void SetUpTabDataTable()
		{
			// Column order here does not matter for Insert, because Insert reads every value by
			// column name.
			this.LayoutWMenuDataTable.Columns.Add(COLUMN_SITE_ID,typeof(int));   
			this.LayoutWMenuDataTable.Columns.Add(COLUMN_SET_MODE,typeof(string));
			this.LayoutWMenuDataTable.Columns.Add(COLUMN_BKCOLOR,typeof(string)); 

            // The link columns are typed int and take DBNull when the file field is empty.
            this.LayoutWMenuDataTable.Columns.Add(COLUMN_PAGE_LINK_AHEAD1,typeof(int)); 
            this.LayoutWMenuDataTable.Columns.Add(COLUMN_PAGE_LINK_AHEAD2,typeof(int)); 
            this.LayoutWMenuDataTable.Columns.Add(COLUMN_PAGE_LINK_AHEAD3,typeof(int)); 
            this.LayoutWMenuDataTable.Columns.Add(COLUMN_PAGE_LINK_AHEAD4,typeof(int)); 
            this.LayoutWMenuDataTable.Columns.Add(COLUMN_PAGE_LINK_AHEAD5,typeof(int)); 

            this.LayoutWMenuDataTable.Columns.Add(COLUMN_FREE_SET_CONTENT,typeof(string));
		}

		/// <summary>
		/// 実行メソッド
		/// </summary>
		public void Run()
		{
			// Declared outside the try so the finally block can close the stream after any
			// failure.
			FileStream fs = null;
			String line = String.Empty;

			string[] temp;

			try
			{
				// The full path is SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME +
				// DAT_EXTENSION. The same concatenation is repeated in the log lines below.
				if(File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
				{
					fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION,FileMode.Open);

					// The file is decoded as Windows code page 932 (Shift_JIS).
					StreamReader sr = new StreamReader(fs,Encoding.GetEncoding(932));

					// The whole file is read as one record. Any line break therefore stays inside
					// whichever field it falls in.
					line = sr.ReadToEnd();

					temp = line.Split('\t');
					
					// Exactly 8 fields are accepted. For example, 7 tabs give 8 fields and pass,
					// while 8 tabs give 9 fields and are rejected.
					if(temp.Length != COLUMNS_NUMBER)
					{
						// エラーログ出力
						lock(this)
						{
							log.Error("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラー");
							log.Debug("カラム数が正しくありません。");
							log.Debug("読み込みデータ："+line);
						}

						// This error is logged again outside the lock, right before the exception
						// leaves Run, and Insert is skipped.
						log.Error("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						throw new AdvanceException("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
					}
					
					DataRow newRow = this.LayoutWMenuDataTable.NewRow();

					// SITE_ID comes from the constructor argument, not from the file.
					newRow[COLUMN_SITE_ID] = this.SiteId;
					newRow[COLUMN_SET_MODE] = this.textConverter.TextConvert(temp[0]);
					newRow[COLUMN_BKCOLOR] = this.textConverter.TextConvert(temp[1]);

                    // An empty field becomes DBNull. Otherwise the field is parsed, so "12" stores
                    // 12, and "abc" raises FormatException, which the handler below wraps.
                    if(temp[2].Equals(""))
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD1] = System.DBNull.Value;
                    }
                    else
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD1] = int.Parse(temp[2]);
                    }

                    if(temp[3].Equals(""))
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD2] = System.DBNull.Value;
                    }
                    else
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD2] = int.Parse(temp[3]);
                    }

                    if(temp[4].Equals(""))
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD3] = System.DBNull.Value;
                    }
                    else
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD3] = int.Parse(temp[4]);
                    }

                    if(temp[5].Equals(""))
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD4] = System.DBNull.Value;
                    }
                    else
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD4] = int.Parse(temp[5]);
                    }

                    if(temp[6].Equals(""))
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD5] = System.DBNull.Value;
                    }
                    else
                    {
                        newRow[COLUMN_PAGE_LINK_AHEAD5] = int.Parse(temp[6]);
                    }

                    // The last field goes through TextEditConvert, unlike the other text fields,
                    // which use TextConvert.
                    newRow[COLUMN_FREE_SET_CONTENT] = this.textConverter.TextEditConvert(temp[7]);
  
					//　行追加
					this.LayoutWMenuDataTable.Rows.Add(newRow);
				}
				else
				{
					lock(this)
					{
						log.Debug("レイアウトパーツパーツ横メニューファイル情報データファイルがありませんでした。");
						log.Debug("読み込みファイル："+SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}

					// Returning here skips Insert, so a missing file writes nothing and raises no
					// error.
					return;
				}
			}
			catch(IOException e)
			{
				// I/O failures are logged with the file path and rethrown as AdvanceException with
				// the original exception as the inner exception.
				lock(this)
				{
					log.Error("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル："+SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(e.ToString());
				}

				throw new AdvanceException("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。",e);
			}
			catch(ArgumentException e)
			{
				// An ArgumentException can come, for example, from an invalid path or from a
				// DataRow assignment. The raw file content is logged for diagnosis.
				lock(this)
				{
					log.Error("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ："+line);
					log.Debug(e.ToString());
				}

				throw new AdvanceException("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラーが発生しました(引数例外)。",e);
			}
			catch(FormatException e)
			{
				// Raised by int.Parse when a link field is not numeric.
				lock(this)
				{
					log.Error("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ："+line);
					log.Debug(e.ToString());
				}

				throw new AdvanceException("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラーが発生しました(不正な文字)。",e);
			}
			catch(OverflowException e)
			{
				lock(this)
				{
					log.Error("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ："+line);
					log.Debug(e.ToString());
				}

				throw new AdvanceException("レイアウトパーツパーツ横メニューファイル情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。",e);
			}
			finally
			{
				// Closing the FileStream releases the file whether parsing succeeded or threw.
				if(fs != null)
				{
					fs.Close();
				}
			}


			// データベースは　登録処理
			this.Insert();
		}

		/// <summary>
		/// 登録メソッド
		/// </summary>
		public void Insert()
		{
			// Each batch below starts its own transaction on this one client.
			AdvanceDataAcccessUtil aclient = new AdvanceDataAcccessUtil();
			
			// The placeholders are positional, so the parameters must be added in this exact
			// column order.
			string sql = "INSERT INTO DT_LAYOUT_WMENU " + 
				" ( SITE_ID, SET_MODE, BKCOLOR, PAGE_LINK_AHEAD1 " + 
				" , PAGE_LINK_AHEAD2, PAGE_LINK_AHEAD3, PAGE_LINK_AHEAD4 " + 
				" , PAGE_LINK_AHEAD5, FREE_SET_CONTENT ) " + 
				" VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

			// This is a ceiling division. For example, if LIMIT_RECODE_NUMBER were 100, then 250
			// rows gives 2 remainder 50, so 3 batches. With zero rows there are no batches and no
			// transaction is opened.
			int odd = this.LayoutWMenuDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int i = this.LayoutWMenuDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if(odd > 0)
				i = i + 1;

			int row = 0;
			
			for(int j = 0; j < i; j++)
			{
				// トラザクションの開始
				aclient.BeginTrans();
				
				// Stops at the batch size or the last row, whichever comes first. In the example
				// the third batch covers rows 200 to 249.
				for(int k = 0; (k < LIMIT_RECODE_NUMBER) && ((j*LIMIT_RECODE_NUMBER) + k) < this.LayoutWMenuDataTable.Rows.Count; k++)
				{
					row = (j*LIMIT_RECODE_NUMBER) + k;
					DataRow wRow = this.LayoutWMenuDataTable.Rows[row];
					// A new command is built for each row.
					OleDbCommand cmd = new OleDbCommand(sql);
					
					// The parameter names are only labels, and binding follows the order of the
					// Add calls.
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_SITE_ID, wRow[COLUMN_SITE_ID]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_SET_MODE, wRow[COLUMN_SET_MODE]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_BKCOLOR, wRow[COLUMN_BKCOLOR]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_PAGE_LINK_AHEAD1, wRow[COLUMN_PAGE_LINK_AHEAD1]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_PAGE_LINK_AHEAD2, wRow[COLUMN_PAGE_LINK_AHEAD2]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_PAGE_LINK_AHEAD3, wRow[COLUMN_PAGE_LINK_AHEAD3]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_PAGE_LINK_AHEAD4, wRow[COLUMN_PAGE_LINK_AHEAD4]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_PAGE_LINK_AHEAD5, wRow[COLUMN_PAGE_LINK_AHEAD5]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_FREE_SET_CONTENT, wRow[COLUMN_FREE_SET_CONTENT]));

					// データベースの更新
					try
					{
						aclient.Update(cmd);


					}
					catch (AdvanceException e)
					{
						// Only the current batch is rolled back. Batches already committed stay in
						// the database.
						aclient.Rollback();
						
						// エラーログ出力
						lock(this)
						{
							log.Error("レイアウトパーツパーツ横メニューファイル情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}

						throw new System.SystemException("レイアウトパーツパーツ横メニューファイル情報DB書き込み処理でエラーが発生しました(更新エラー)。",e);
					}
				}
				
				// A commit failure is logged and rethrown without a rollback call.
				try
				{
					// データベースのコミット
					aclient.Commit();
					
				}
				catch(AdvanceException e)
				{
					// エラーログ出力
					lock(this)
					{
						log.Error("レイアウトパーツパーツ横メニューファイル情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					
					throw new System.SystemException("レイアウトパーツパーツ横メニューファイル情報DB書き込み処理でエラーが発生しました(コミットエラー)。",e);
				}
			}

		}
	}
}
