/*
 * Loads the tab-separated free-item data file from the site's tmp folder into an in-memory
 * DataTable, then writes those rows into DT_ITEM_FREE. The constructor stores the site settings
 * and builds the table schema. Run validates and parses each line, fills SITE_ID from the
 * constructor's siteId, and calls Insert only when the file exists and every line parsed. Insert
 * writes in batches of LIMIT_RECODE_NUMBER rows, one transaction per batch. Rows remain in
 * ItemFreeDataTable, so a second Run appends to them and Insert writes the earlier rows again.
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
	/// B0201任意項目情報DAOクラス
	/// </summary>
	class B0201ItemFreeDataAccess : B0201BaseClass
    {
        /// <summary>任意項目情報データファイルのカラム数</summary>
        protected static int COLUMNS_NUMBER = 2;

        /// <summary>任意項目情報データファイル</summary>
        public static string FILE_NAME = @"\dt_item_free";

        /// <summary>サイトIDカラム名</summary>
        public static string COLUMN_SITE_ID = "SITE_ID";

        /// <summary>任意項目IDカラム名</summary>
        public static string COLUMN_ARBITRARY_ITEM_ID = "ARBITRARY_ITEM_ID";

        /// <summary>任意項目名カラム名</summary>
        public static string COLUMN_ARBITRARY_ITEM_NAME = "ARBITRARY_ITEM_NAME";

        /// <summary>任意項目情報データテーブル</summary>
        private DataTable ItemFreeDataTable = new DataTable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイト配置フォルダ</param>
		/// <param name="cgiPass">CGIパス</param>
		/// <param name="textConverter">文字変換クラス</param>
		public B0201ItemFreeDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
		{
			// サイトIDのセット
			this.SiteId = siteId;

			// サイト配置フォルダのセット
			this.SiteFolderName = siteFolderName;

			// CGIパスのセット
			this.CgiPass = cgiPass;

            // 文字変換クラス
            this.textConverter = textConverter;

			log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

			// テーブル定義をセットアップ
			SetUpTabDataTable();
		}

		/// <summary>
		/// テーブル定義のセットアップ
		/// </summary>
		public void SetUpTabDataTable()
		{
			// 任意項目情報データテーブル作成
			ItemFreeDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
			// The table has one more column than the file, because SITE_ID is not read from the
			// file. A second call to this method adds column names that already exist, which
			// DataTable rejects with DuplicateNameException.
			ItemFreeDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM_ID, typeof(int));
			ItemFreeDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM_NAME, typeof(string));
		}

		/// <summary>
		/// 任意項目情報ファイル情報データファイル読み込み処理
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
	
					// A blank line splits into one field, so it fails the two-column check. A
					// trailing tab, as in "12\tName\t", gives three fields and fails too.
					while ((tmpBuf = tmpStream.ReadLine()) != null )
					{
						// カラム数チェック
						if (tmpBuf.Split('\t').Length != COLUMNS_NUMBER)
						{
							lock (this)
							{
								log.Error("任意項目情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + tmpBuf);
							}

							log.Error("任意項目情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							// Reading stops at the first bad line. Rows already added stay in the
							// table, and Insert is not reached.
							throw new AdvanceException("任意項目情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}
					
						// ファイルデータを配列に格納
						tmpArray = tmpBuf.Split('\t');
                        
						// ファイルデータをDataRowに格納
						DataRow drow = ItemFreeDataTable.NewRow();

						drow[COLUMN_SITE_ID] = SiteId;

						// 任意項目IDは空文字列は設定不可
						if (tmpArray[0].Equals(""))
						{
							// Only the exact empty string becomes DBNull. A whitespace-only ID
							// goes to Int32.Parse and fails with FormatException.
							drow[COLUMN_ARBITRARY_ITEM_ID] = System.DBNull.Value;
						}
						else
						{
							// A non-numeric value raises FormatException and a value beyond the
							// int range raises OverflowException. The catches below wrap both,
							// with tmpBuf still holding the offending line.
							drow[COLUMN_ARBITRARY_ITEM_ID] = Int32.Parse(tmpArray[0]);
						}

					    drow[COLUMN_ARBITRARY_ITEM_NAME] = textConverter.TextConvert(tmpArray[1]);

						// DataTableに設定
						ItemFreeDataTable.Rows.Add(drow);
					}
				}
				else
				{
					lock (this)
					{
						// tmpファイルがない場合はなにもしない。
						log.Debug("任意項目情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}

					// Returning here skips Insert, so a missing file leaves the database
					// untouched. The finally still runs, with a null reader.
					return;
				}
			}
			catch (IOException e)
			{
				lock (this)
				{
					log.Error("任意項目情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("任意項目情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (ArgumentException e)
			{
				lock (this)
				{
					log.Error("任意項目情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + tmpBuf);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("任意項目情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (FormatException e)
			{
				lock (this)
				{
					log.Error("任意項目情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + tmpBuf);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("任意項目情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (OverflowException e)
			{
				lock (this)
				{
					log.Error("任意項目情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + tmpBuf);
					log.Debug( e.ToString());
				}

				throw new AdvanceException("任意項目情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}finally
			{
				if (tmpStream != null)
				{
					tmpStream.Close();
				}
			}
			
			// データベースへの挿入を行う
			Insert();
		}

		/// <summary>
		/// 任意項目情報データファイルをDBへ書き込む。
		/// </summary>
		public void Insert()
		{
			AdvanceDataAcccessUtil commandutil = new AdvanceDataAcccessUtil();

			// 挿入：DT_ITEM_FREE
			string cmdText = @"INSERT INTO DT_ITEM_FREE "+
				" ( SITE_ID, ARBITRARY_ITEM_ID, ARBITRARY_ITEM_NAME ) " +
				" VALUES ( ?, ?, ? ) ";

			
			// データベースに書き込むレコード数を算出
			int TmpModAmari = ItemFreeDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			// This is the batch count, rounded up. With a limit of 100 and 250 rows, 250 / 100 = 2
			// and the remainder is 50, so there are 3 transactions. An empty table gives 0, and
			// nothing is written.
			int TmpModAmariSuu = ItemFreeDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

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
					if (( num1*LIMIT_RECODE_NUMBER + num2 ) >= ItemFreeDataTable.Rows.Count)
					{
						// Only the final partial batch reaches this. In the example above, the
						// third batch breaks at index 250 after rows 200 to 249.
						break;
					}

					// テーブルの行数計算
					jj = num1 * LIMIT_RECODE_NUMBER + num2;

					// 挿入を行うデータの取得
					DataRow sRow = ItemFreeDataTable.Rows[jj];

					// コマンドを生成
					OleDbCommand CmdDBIns = new OleDbCommand(cmdText);
				
					// コマンドにパラメータを登録
					CmdDBIns.Parameters.Add(new OleDbParameter("SITE_ID", sRow[COLUMN_SITE_ID]));
					CmdDBIns.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM_ID", sRow[COLUMN_ARBITRARY_ITEM_ID]));
					// OleDb binds the ? placeholders by position, so the parameters must be added
					// in the order of the column list.
					CmdDBIns.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM_NAME", sRow[COLUMN_ARBITRARY_ITEM_NAME]));

					try
					{
						// データベースを更新する
						commandutil.Update(CmdDBIns);
					}
					catch(AdvanceException e)
					{
						// The rollback covers only the current batch. Earlier batches were already
						// committed.
						commandutil.Rollback();
						
						lock (this)
						{
							log.Error("任意項目情報DB書き込み処理でエラー(更新エラー)");
							log.Debug( e.ToString());
						}

						throw new System.SystemException("任意項目情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
					}

				}

				try
				{
					// コミットする
					commandutil.Commit();
				}
				catch(AdvanceException e)
				{
					lock (this)
					{
						log.Error("任意項目情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug( e.ToString());
					}

					throw new System.SystemException("任意項目情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}


			}
        }
    }
}
