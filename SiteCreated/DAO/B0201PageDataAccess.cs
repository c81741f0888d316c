/*
 * Reads the site's tab-separated page data file from its tmp folder into a 23-column DataTable,
 * then inserts the rows into DT_PAGE. The constructor records the site ID, folder, CGI path and
 * text converter, and builds the schema. Run rejects any line without exactly 22 fields. It maps
 * field i to table column i+1, with SITE_ID taken from the constructor. Text fields pass through
 * textConverter.TextConvert and flag fields through ConvBoolean. Insert is reached only after the
 * whole file parses, and it commits in batches of LIMIT_RECODE_NUMBER rows. The table is never
 * cleared, so repeated Run calls reinsert earlier rows.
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
	/// B0201ページ情報ファイル情報DAOクラス
	/// </summary>
	class B0201PageDataAccess : B0201BaseClass
	{
		/// <summary>ページ情報ファイル情報データファイルのカラム数</summary>
		protected static int COLUMNS_NUMBER = 22;

		/// <summary>ページ情報ファイル情報データファイル</summary>
		public static string FILE_NAME = @"\dt_page";

		/// <summary>サイトIDカラム名</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";

		/// <summary>ページIDカラム名</summary>
		public static string COLUMN_PAGE_ID = "PAGE_ID";

		/// <summary>ページ名カラム名</summary>
		public static string COLUMN_PAGE_NAME = "PAGE_NAME";

		/// <summary>ページ種別カラム名</summary>
		public static string COLUMN_PAGE_KIND = "PAGE_KIND";

		/// <summary>URLカラム名</summary>
		public static string COLUMN_URL1 = "URL1";

		/// <summary>ツリー系統カラム名</summary>
		public static string COLUMN_TREE_ADDR = "TREE_ADDR";

		/// <summary>公開フラグカラム名</summary>
		public static string COLUMN_OPENING_FLG = "OPENING_FLG";

		/// <summary>サイト情報継承フラグカラム名</summary>
		public static string COLUMN_SITE_INFO_INHERIT_FLG = "SITE_INFO_INHERIT_FLG";

		/// <summary>タイトルカラム名</summary>
		public static string COLUMN_TITLE = "TITLE";

		/// <summary>ページ概要カラム名</summary>
		public static string COLUMN_OUTLINE_OF_PAGE = "OUTLINE_OF_PAGE";

		/// <summary>キーワード1カラム名</summary>
		public static string COLUMN_KEYWORD1 = "KEYWORD1";

		/// <summary>キーワード2カラム名</summary>
		public static string COLUMN_KEYWORD2 = "KEYWORD2";

		/// <summary>キーワード3カラム名</summary>
		public static string COLUMN_KEYWORD3 = "KEYWORD3";

		/// <summary>キーワード4カラム名</summary>
		public static string COLUMN_KEYWORD4 = "KEYWORD4";

		/// <summary>キーワード5カラム名</summary>
		public static string COLUMN_KEYWORD5 = "KEYWORD5";

		/// <summary>キーワード6カラム名</summary>
		public static string COLUMN_KEYWORD6 = "KEYWORD6";

		/// <summary>キーワード7カラム名</summary>
		public static string COLUMN_KEYWORD7 = "KEYWORD7";

		/// <summary>キーワード8カラム名</summary>
		public static string COLUMN_KEYWORD8 = "KEYWORD8";

		/// <summary>キーワード9カラム名</summary>
		public static string COLUMN_KEYWORD9 = "KEYWORD9";

		/// <summary>キーワード10カラム名</summary>
		public static string COLUMN_KEYWORD10 = "KEYWORD10";

		/// <summary>認証フラグカラム名</summary>
		public static string COLUMN_ATTESTATION_FLG = "ATTESTATION_FLG";

		/// <summary>ヘッダ付加カラム名</summary>
		public static string COLUMN_HEADER_ADDITION = "HEADER_ADDITION";

		/// <summary>サイトヘッダ付加継承フラグカラム名</summary>
		public static string COLUMN_SITE_HEADER_ADDITION_INHERIT_FLG = "SITE_HEADER_ADDITION_INHERIT_FLG";

		/// <summary>ページ情報ファイル情報データテーブル</summary>
		private DataTable PageDataTable = new DataTable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイト配置フォルダ</param>
		/// <param name="cgiPass">CGIパス</param>
		/// <param name="textConverter">文字変換クラス</param>
		public B0201PageDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
		{
			// サイトIDのセット
			this.SiteId = siteId;

			// サイト配置フォルダのセット
			this.SiteFolderName = siteFolderName;

			// CGIパスのセット
			this.CgiPass = cgiPass;

            // 文字変換クラス
            this.textConverter = textConverter;

			// The logger takes the declaring type of this constructor, so log entries carry this
			// class.
			log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

			// テーブル定義をセットアップ
			SetUpTabDataTable();
		}

		/// <summary>
		/// テーブル定義のセットアップ
		/// </summary>
		public void SetUpTabDataTable()
		{
			// ページ情報ファイル情報データテーブル作成
			PageDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
			// The column order here matches the file's field order shifted by one. SITE_ID comes
			// first and is not part of the file. Calling this method again would add duplicate
			// column names, and DataTable rejects those with DuplicateNameException.
			PageDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(int));
			PageDataTable.Columns.Add(COLUMN_PAGE_NAME, typeof(string));
			PageDataTable.Columns.Add(COLUMN_PAGE_KIND, typeof(int));
			PageDataTable.Columns.Add(COLUMN_URL1, typeof(string));
			PageDataTable.Columns.Add(COLUMN_TREE_ADDR, typeof(string));
			// The bool columns accept only what ConvBoolean returns, or DBNull. A value the column
			// cannot store raises ArgumentException, which Run's catch turns into
			// AdvanceException.
			PageDataTable.Columns.Add(COLUMN_OPENING_FLG, typeof(bool));
			PageDataTable.Columns.Add(COLUMN_SITE_INFO_INHERIT_FLG, typeof(bool));
			PageDataTable.Columns.Add(COLUMN_TITLE, typeof(string));
			PageDataTable.Columns.Add(COLUMN_OUTLINE_OF_PAGE, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD1, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD2, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD3, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD4, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD5, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD6, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD7, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD8, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD9, typeof(string));
			PageDataTable.Columns.Add(COLUMN_KEYWORD10, typeof(string));
			PageDataTable.Columns.Add(COLUMN_ATTESTATION_FLG, typeof(bool));
			PageDataTable.Columns.Add(COLUMN_HEADER_ADDITION, typeof(string));
			PageDataTable.Columns.Add(COLUMN_SITE_HEADER_ADDITION_INHERIT_FLG, typeof(bool));
		}

		/// <summary>
		/// ページ情報ファイル情報データファイル読み込み処理
		/// </summary>
		public void Run()
		{
			FileStream tmpFile = null;
			string tmpBuf = string.Empty;
			string[] tmpArray;
			StreamReader tmpStream = null;

			try
			{
				// tmpファイルのチェック
				if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
				{
					// tmpファイルのオープン
					tmpFile = new FileStream( SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION,FileMode.Open);

					// shiftjis
					tmpStream = new StreamReader(tmpFile,Encoding.GetEncoding(932));
	
					// Each line must be one page record. An empty line splits into a single field,
					// and a line with an extra trailing tab gives 23 fields. Both fail the count
					// check.
					while ((tmpBuf = tmpStream.ReadLine()) != null )
					{
						// カラム数チェック
						if (tmpBuf.Split('\t').Length != COLUMNS_NUMBER)
						{
							lock (this)
							{
								log.Error("ページ情報ファイル情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + tmpBuf);
							}

							log.Error("ページ情報ファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							// The first malformed line ends the read. Rows parsed before it stay
							// in PageDataTable, and Insert is skipped.
							throw new AdvanceException("ページ情報ファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						// ファイルデータを配列に格納
						tmpArray = tmpBuf.Split('\t');

						// ファイルデータをDataRowに格納
						DataRow drow = PageDataTable.NewRow();

						drow[COLUMN_SITE_ID] = SiteId;

						// ページIDは空文字列は設定不可
						if (tmpArray[0].Equals(""))
						{
							// Only an exact empty string maps to DBNull. A blank made of spaces
							// reaches Int32.Parse and raises FormatException.
							drow[COLUMN_PAGE_ID] = System.DBNull.Value;
						}
						else
						{
							// The file field at index 0 is the page ID. For example,
							// "15\tTop\t..." stores 15 in PAGE_ID, and "abc" or a value above
							// Int32.MaxValue falls into the FormatException or OverflowException
							// catch.
							drow[COLUMN_PAGE_ID] = Int32.Parse(tmpArray[0]);
						}

						drow[COLUMN_PAGE_NAME] = textConverter.TextConvert(tmpArray[1]);

						// ページ種別は空文字は設定不可
						if (tmpArray[2].Equals(""))
						{
							drow[COLUMN_PAGE_KIND] = System.DBNull.Value;
						}
						else
						{
							// PAGE_KIND follows the same rule as PAGE_ID: an empty field gives
							// DBNull, and anything else must parse as an int.
							drow[COLUMN_PAGE_KIND] = Int32.Parse(tmpArray[2]);
						}

						// String fields are never turned into DBNull here, so an empty field is
						// stored as whatever TextConvert returns for "".
						drow[COLUMN_URL1] = textConverter.TextConvert(tmpArray[3]);
						drow[COLUMN_TREE_ADDR] = textConverter.TextConvert(tmpArray[4]);
                        
						// 公開フラグは空文字は設定不可
						if (tmpArray[5].Equals(""))
						{
							drow[COLUMN_OPENING_FLG] = System.DBNull.Value;
						}
						else
						{
							// Each of the four flags (indices 5, 6, 19 and 21) uses the same
							// pattern: an empty field gives DBNull, and any other text goes
							// through ConvBoolean.
							drow[COLUMN_OPENING_FLG] = textConverter.ConvBoolean(tmpArray[5]);
						}

						// サイト情報継承フラグは空文字は設定不可
						if (tmpArray[6].Equals(""))
						{
							drow[COLUMN_SITE_INFO_INHERIT_FLG] = System.DBNull.Value;
						}
						else
						{
							drow[COLUMN_SITE_INFO_INHERIT_FLG] = textConverter.ConvBoolean(tmpArray[6]);
						}

						drow[COLUMN_TITLE] = textConverter.TextConvert(tmpArray[7]);
						drow[COLUMN_OUTLINE_OF_PAGE] = textConverter.TextConvert(tmpArray[8]);
						// File indices 9 to 18 fill KEYWORD1 to KEYWORD10 in order. Shifting any
						// index here also shifts which text lands in which keyword column.
						drow[COLUMN_KEYWORD1] = textConverter.TextConvert(tmpArray[9]);
						drow[COLUMN_KEYWORD2] = textConverter.TextConvert(tmpArray[10]);
						drow[COLUMN_KEYWORD3] = textConverter.TextConvert(tmpArray[11]);
						drow[COLUMN_KEYWORD4] = textConverter.TextConvert(tmpArray[12]);
						drow[COLUMN_KEYWORD5] = textConverter.TextConvert(tmpArray[13]);
						drow[COLUMN_KEYWORD6] = textConverter.TextConvert(tmpArray[14]);
						drow[COLUMN_KEYWORD7] = textConverter.TextConvert(tmpArray[15]);
						drow[COLUMN_KEYWORD8] = textConverter.TextConvert(tmpArray[16]);
						drow[COLUMN_KEYWORD9] = textConverter.TextConvert(tmpArray[17]);
						drow[COLUMN_KEYWORD10] = textConverter.TextConvert(tmpArray[18]);
                        
						// 認証フラグは空文字は設定不可
						if (tmpArray[19].Equals(""))
						{
							drow[COLUMN_ATTESTATION_FLG] = System.DBNull.Value;
						}
						else
						{
							drow[COLUMN_ATTESTATION_FLG] = textConverter.ConvBoolean(tmpArray[19]);
						}

						// Index 20 is the header addition text, which sits between the two
						// trailing flags.
						drow[COLUMN_HEADER_ADDITION] = textConverter.TextConvert(tmpArray[20]);

						// サイトヘッダ付加継承フラグは空文字は設定不可
						if (tmpArray[21].Equals(""))
						{
							drow[COLUMN_SITE_HEADER_ADDITION_INHERIT_FLG] = System.DBNull.Value;
						}
						else
						{
							drow[COLUMN_SITE_HEADER_ADDITION_INHERIT_FLG] = textConverter.ConvBoolean(tmpArray[21]);
						}

						// DataTableに設定
						PageDataTable.Rows.Add(drow);
					}
				}
				else
				{
					lock (this)
					{
						// tmpファイルがない場合はなにもしない。
						log.Debug("ページ情報ファイルデータファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}

					// A missing file is not an error. The method logs it, skips Insert, and
					// returns through the finally with a null reader.
					return;
				}
			}
			catch (IOException e)
			{
				lock (this)
				{
					log.Error("ページ情報ファイル情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("ページ情報ファイル情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (ArgumentException e)
			{
				lock (this)
				{
					log.Error("ページ情報ファイル情報データファイル読み込み処理でエラー(引数例外)");
					// tmpBuf still holds the line being parsed when the exception was raised, so
					// the log shows the record that failed.
					log.Debug("読み込みデータ：" + tmpBuf);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("ページ情報ファイル情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (FormatException e)
			{
				lock (this)
				{
					log.Error("ページ情報ファイル情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + tmpBuf);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("ページ情報ファイル情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (OverflowException e)
			{
				lock (this)
				{
					log.Error("ページ情報ファイル情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + tmpBuf);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("ページ情報ファイル情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}finally
			{
				// This closes the reader for every path after it was created, including the
				// column-count exception. A null check is needed because the missing-file path
				// never opens it.
				if (tmpStream != null)
				{
					tmpStream.Close();
				}
			}
			
			// データベースへの挿入を行う
			Insert();
		}

		/// <summary>
		/// ページ情報ファイル情報データファイルをDBへ書き込む。
		/// </summary>
		public void Insert()
		{
			AdvanceDataAcccessUtil commandutil = new AdvanceDataAcccessUtil();

			// 挿入：DT_PAGE
			string cmdText = @"INSERT INTO DT_PAGE "+
				" ( SITE_ID, PAGE_ID, PAGE_NAME, PAGE_KIND, URL1, TREE_ADDR, OPENING_FLG " +
				" , SITE_INFO_INHERIT_FLG, TITLE, OUTLINE_OF_PAGE, KEYWORD1, KEYWORD2 " +
				" , KEYWORD3, KEYWORD4, KEYWORD5, KEYWORD6, KEYWORD7, KEYWORD8, KEYWORD9 " +
				" , KEYWORD10, ATTESTATION_FLG, HEADER_ADDITION, SITE_HEADER_ADDITION_INHERIT_FLG ) " +
				" VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

			// データベースに書き込むレコード数を算出
			int TmpModAmari = PageDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			// This computes the number of transactions, rounded up. With a limit of 50 and 120
			// pages, 120 / 50 = 2 and the remainder is 20, giving 3 batches of 50, 50 and 20. With
			// 0 pages, the loop does not run.
			int TmpModAmariSuu = PageDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			// テーブルの余りがある場合はトランザクションの回数を加算
			if ( TmpModAmari > 0 )
			{
				TmpModAmariSuu = TmpModAmariSuu + 1;
			}
			
			int jj = 0;

			for ( int num1 = 0; num1 < TmpModAmariSuu; num1++ )
			{
				// トランザクション開始
				commandutil.BeginTrans();

				// LIMIT_RECODE_NUMBER件ごとにトランザクションをかける
				for ( int num2 = 0; num2 < LIMIT_RECODE_NUMBER; num2++ )
				{
					// テーブル行数を超えていれば終了
					if (( num1*LIMIT_RECODE_NUMBER + num2 ) >= PageDataTable.Rows.Count)
					{
						// Only the last batch stops early. In the example above, the third batch
						// breaks when the index reaches 120 after rows 100 to 119.
						break;
					}

					// テーブルの行数計算
					jj = num1 * LIMIT_RECODE_NUMBER + num2;

					// 挿入を行うデータの取得
					DataRow sRow = PageDataTable.Rows[jj];

					// コマンドを生成
					OleDbCommand CmdDBIns = new OleDbCommand(cmdText);
				
					// コマンドにパラメータを登録
					CmdDBIns.Parameters.Add(new OleDbParameter("SITE_ID", sRow[COLUMN_SITE_ID]));
					// The 23 parameters must follow the column list of cmdText in order, because
					// OleDb matches ? placeholders by position. Adding or moving a column means
					// changing the INSERT text, this list and SetUpTabDataTable together.
					CmdDBIns.Parameters.Add(new OleDbParameter("PAGE_ID", sRow[COLUMN_PAGE_ID]));
					CmdDBIns.Parameters.Add(new OleDbParameter("PAGE_NAME", sRow[COLUMN_PAGE_NAME]));
					CmdDBIns.Parameters.Add(new OleDbParameter("PAGE_KIND", sRow[COLUMN_PAGE_KIND]));
					CmdDBIns.Parameters.Add(new OleDbParameter("URL1", sRow[COLUMN_URL1]));
					CmdDBIns.Parameters.Add(new OleDbParameter("TREE_ADDR", sRow[COLUMN_TREE_ADDR]));
					CmdDBIns.Parameters.Add(new OleDbParameter("OPENING_FLG", sRow[COLUMN_OPENING_FLG]));
					CmdDBIns.Parameters.Add(new OleDbParameter("SITE_INFO_INHERIT_FLG", sRow[COLUMN_SITE_INFO_INHERIT_FLG]));
					CmdDBIns.Parameters.Add(new OleDbParameter("TITLE", sRow[COLUMN_TITLE]));
					CmdDBIns.Parameters.Add(new OleDbParameter("OUTLINE_OF_PAGE", sRow[COLUMN_OUTLINE_OF_PAGE]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD1", sRow[COLUMN_KEYWORD1]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD2", sRow[COLUMN_KEYWORD2]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD3", sRow[COLUMN_KEYWORD3]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD4", sRow[COLUMN_KEYWORD4]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD5", sRow[COLUMN_KEYWORD5]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD6", sRow[COLUMN_KEYWORD6]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD7", sRow[COLUMN_KEYWORD7]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD8", sRow[COLUMN_KEYWORD8]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD9", sRow[COLUMN_KEYWORD9]));
					CmdDBIns.Parameters.Add(new OleDbParameter("KEYWORD10", sRow[COLUMN_KEYWORD10]));
					CmdDBIns.Parameters.Add(new OleDbParameter("ATTESTATION_FLG", sRow[COLUMN_ATTESTATION_FLG]));
					CmdDBIns.Parameters.Add(new OleDbParameter("HEADER_ADDITION", sRow[COLUMN_HEADER_ADDITION]));
					CmdDBIns.Parameters.Add(new OleDbParameter("SITE_HEADER_ADDITION_INHERIT_FLG", sRow[COLUMN_SITE_HEADER_ADDITION_INHERIT_FLG]));
					

					try
					{
						// データベースを更新する
						commandutil.Update(CmdDBIns);
					}
					catch(AdvanceException e)
					{
						// A failure on any row rolls back only the rows of the current batch.
						// Batches committed on earlier iterations of the outer loop remain in
						// DT_PAGE, and later batches are never started.
						commandutil.Rollback();
						
						lock (this)
						{
							log.Error("ページ情報ファイル情報DB書き込み処理でエラー(更新エラー)");
							log.Debug( e.ToString());
						}

						throw new System.SystemException("ページ情報ファイル情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
					}

				}

				// The commit ends this batch's transaction, so the next iteration's BeginTrans
				// starts a new one.
				try
				{
					// コミットする
					commandutil.Commit();
				}
				catch(AdvanceException e)
				{
					lock (this)
					{
						log.Error("ページ情報ファイル情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug( e.ToString());
					}

					throw new System.SystemException("ページ情報ファイル情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}


			}
		}
	}
}
