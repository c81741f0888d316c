/*
 * Loads one layout main record for a site from a tab-separated Shift-JIS data file in the site's
 * temporary folder and writes it to the DT_LAYOUT_MAIN table. The constructor stores the site
 * values and builds a six-column DataTable. Run turns the file into one row of that table and then
 * calls Insert, which writes every row in the table with parameterized OleDb INSERT commands, in
 * transactions of up to LIMIT_RECODE_NUMBER rows. When the file is absent, Run returns before
 * Insert, so nothing is written. Read and parse errors are logged and rethrown as
 * AdvanceException, database errors as SystemException.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.IO;
using System.Text;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// B0201レイアウトメインデータアクセスクラスです。
	/// </summary>
	internal class B0201LayoutMainDataAccess : B0201BaseClass
	{
		/// <summary>レイアウトパーツメインのファイル名</summary>
		public static string FILE_NAME = @"\dt_layout_main";

		/// <summary>列数</summary>
		protected static int COLUMNS_NUMBER = 5;
		
		/// <summary>サイトIDカラムの文字列</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";
        
		/// <summary>設定形式カラムの文字列</summary>
		public static string COLUMN_SET_MODE = "SET_MODE";
         
		/// <summary>画像設定カラムの文字列</summary>
		public static string COLUMN_IMAGE_SETTING = "IMAGE_SETTING";
           
		/// <summary>リンク先カラムの文字列</summary>
		public static string COLUMN_LINK_AHEAD = "LINK_AHEAD";
           
		/// <summary>ウィンドウオープンカラムの文字列</summary>
		public static string COLUMN_WINDOW_OPR = "WINDOW_OPR";
           
		/// <summary>フリー文設定カラムの文字列</summary>
		public static string COLUMN_FREE_SET_CONTENT = "FREE_SET_CONTENT";

		/// <summary>レイアウトパーツメインのデータ格納用DataTable</summary>
		private DataTable LayoutMainDataTable = new DataTable();

		/// <summary>
		/// レイアウトパーツメインデータクラスのコンストラクタです。
		/// </summary>
		/// <param name="siteId">サイトId</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">CGIパス</param>
		/// <param name="textConverter">テキスト変換先</param>
		public B0201LayoutMainDataAccess(int siteId ,string siteFolderName,string cgiPass ,B0213 textConverter)
		{
			SiteId = siteId;
			SiteFolderName = siteFolderName;
			CgiPass = cgiPass;
			this.textConverter = textConverter;
			// Logging receives this class's Type, taken by reflection from the constructor that is
			// running.
			log = new Logging(MethodBase.GetCurrentMethod().DeclaringType);
			// The columns are added here once; calling SetUpTabDataTable again on the same
			// instance would add column names that already exist, which DataColumnCollection
			// rejects with DuplicateNameException.
			SetUpTabDataTable();
		}
        
		/// <summary>
		/// レイアウトパーツメインデータテーブル作成メソッドです。
		/// </summary>
		public void SetUpTabDataTable()
		{
			//カラム作成
			LayoutMainDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
			LayoutMainDataTable.Columns.Add(COLUMN_SET_MODE, typeof(string));
			LayoutMainDataTable.Columns.Add(COLUMN_IMAGE_SETTING, typeof(string));
			LayoutMainDataTable.Columns.Add(COLUMN_LINK_AHEAD, typeof(string));
			// WINDOW_OPR is the only bool column; Run stores DBNull in it for an empty field,
			// which the column accepts because new DataColumns allow nulls by default.
			LayoutMainDataTable.Columns.Add(COLUMN_WINDOW_OPR, typeof(bool));
			LayoutMainDataTable.Columns.Add(COLUMN_FREE_SET_CONTENT, typeof(string));
		}
        
		/// <summary>
		/// レイアウトパーツメインデータファイル読み込み、DBデータ挿入メソッドです。
		/// </summary>
		public void Run()
		{
			FileStream filestream = null;
			string line = string.Empty;

			try
			{
				//ファイルが存在するかを判断する
				if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
				{
					// The path is plain concatenation of the base-class prefix, site folder, temp
					// folder, file name and extension; FILE_NAME starts with a backslash so it
					// joins onto the folder part.
					filestream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
					// Code page 932 is Shift-JIS.
					StreamReader r = new StreamReader(filestream,Encoding.GetEncoding(932));
					// The whole file is read as one record and split only on tabs, so line breaks
					// stay inside the fields, which lets the free text in the fifth field span
					// several lines.
					line = r.ReadToEnd();

					//タブで分割
					string[] column = line.Split('\t');
					//カラム数が一緒かどうかチェック
					if (column.Length != COLUMNS_NUMBER)
					{
						// Exactly five fields are required; a tab inside any text field raises the
						// count and lands here. The lock keeps these three log lines together.
						lock (this)
						{
							log.Error("レイアウトパーツメインファイル情報データファイル読み込み処理でエラー");
							log.Debug("カラム数が正しくありません。");
							log.Debug("読み込みデータ：" + line);
						}
						//もしカラム数が違っていた場合はエラー
						log.Error("レイアウトパーツメインファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						// Throwing here skips Insert, and the finally block still closes the
						// stream.
						throw new Common.AdvanceException("レイアウトパーツメインファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
					}
					DataRow row = LayoutMainDataTable.NewRow();

					// SITE_ID comes from the constructor, not from the file, so the file holds one
					// field fewer than the table has columns.
					row[COLUMN_SITE_ID] = SiteId;
				
					//設定形式にテキスト変換を行う
					row[COLUMN_SET_MODE] = textConverter.TextConvert(column[0]);
                 
					//画像設定にテキスト変換を行う
					row[COLUMN_IMAGE_SETTING] = textConverter.TextConvert(column[1]);
                     
					//リンク先にテキスト変換を行う
					row[COLUMN_LINK_AHEAD] = textConverter.TextConvert(column[2]);
                     
					//ウィンドウオープンにテキスト変換を行う
					//ウィンドウオープンが未設定の場合、NULLを登録する
					if (column[3].Equals(""))
					{
						// An empty fourth field becomes SQL NULL; any other value goes through
						// ConvBoolean. For example, the content "a\tb\tc\t\td" gives a row whose
						// WINDOW_OPR is NULL.
						row[COLUMN_WINDOW_OPR] = DBNull.Value;
					}
					else
					{
						row[COLUMN_WINDOW_OPR] = textConverter.ConvBoolean(column[3]);
					}

					//フリー文設定にテキスト変換を行う
					row[COLUMN_FREE_SET_CONTENT] = textConverter.TextEditConvert(column[4]);

					//DataTableに値を挿入
					LayoutMainDataTable.Rows.Add(row);
					
				}
				else
				{
					lock (this)
					{
						log.Debug("レイアウトパーツメインファイル情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					// Returning here skips Insert, so a missing file writes no row; the finally
					// block still runs, with filestream still null.
					return;
				}
			}
			catch (System.IO.IOException e)
			{
				lock (this)
				{
					log.Error("レイアウトパーツメインファイル情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(e.ToString());
				}
				// FileNotFoundException and other IOException types from opening or reading the
				// file are wrapped, with the original kept as the inner exception.
				throw new Common.AdvanceException("レイアウトパーツメインファイル情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (System.ArgumentException e)
			{
				lock (this)
				{
					log.Error("レイアウトパーツメインファイル情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(e.ToString());
				}
				// ArgumentException can come from Encoding.GetEncoding or from storing a value
				// that the DataRow column type cannot hold.
				throw new Common.AdvanceException("レイアウトパーツメインファイル情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (System.FormatException e)
			{
				lock (this)
				{
					log.Error("レイアウトパーツメインファイル情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(e.ToString());
				}
				throw new Common.AdvanceException("レイアウトパーツメインファイル情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (System.OverflowException e)
			{
				lock (this)
				{
					log.Error("レイアウトパーツメインファイル情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(e.ToString());
				}
				throw new Common.AdvanceException("レイアウトパーツメインファイル情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
			finally
			{
				if (filestream != null)
				{
					// Closing the FileStream here covers the success path and every exception path
					// alike.
					filestream.Close();
				}
			}

			//読んだ値をDBへ挿入
			Insert();

		}
        
		/// <summary>
		/// レイアウトパーツメインデータテーブル挿入メソッドです。
		/// </summary>
		public void Insert()
		{

			//AdvanceDataAcccessUtilクラスのインスタンスを獲得
			AdvanceDataAcccessUtil dau = new AdvanceDataAcccessUtil();

			//sql文章を作成
			string sql =
				"INSERT INTO DT_LAYOUT_MAIN "
				+ " ( SITE_ID, SET_MODE, IMAGE_SETTING, LINK_AHEAD, WINDOW_OPR, FREE_SET_CONTENT ) "
				+ " VALUES ( ?, ?, ?, ?, ?, ? ) ";

			// The batch count is Rows.Count divided by LIMIT_RECODE_NUMBER, rounded up. With 250
			// rows and a limit of 100, amari is 50 and x becomes 3, giving batches of rows 0-99,
			// 100-199 and 200-249. With no rows, x is 0 and no transaction is opened.
			int amari = LayoutMainDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int x = LayoutMainDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
			if (amari > 0)
			{
				x++;
			}

			int i = 0;
			for (int j = 0; j < x; j++)
			{
				//トランザクション開始
				dau.BeginTrans();
				for (int k = 0; k < LIMIT_RECODE_NUMBER; k++)
				{
					// Ends the last, partial batch; in the 250-row example the third batch breaks
					// at k = 50.
					if ((j * LIMIT_RECODE_NUMBER + k) >= LayoutMainDataTable.Rows.Count)
					{
						break;
					}

					//i番目の行を取得する
					i = j * LIMIT_RECODE_NUMBER + k;
					DataRow row = LayoutMainDataTable.Rows[i];

					OleDbCommand command = new OleDbCommand(sql);

					// OleDb binds the ? placeholders by position, not by name, so these Add calls
					// must stay in the same order as the column list in the INSERT text.
					command.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, row[COLUMN_SITE_ID]));
					command.Parameters.Add(new OleDbParameter(COLUMN_SET_MODE, row[COLUMN_SET_MODE]));
					command.Parameters.Add(new OleDbParameter(COLUMN_IMAGE_SETTING, row[COLUMN_IMAGE_SETTING]));
					command.Parameters.Add(new OleDbParameter(COLUMN_LINK_AHEAD, row[COLUMN_LINK_AHEAD]));
					command.Parameters.Add(new OleDbParameter(COLUMN_WINDOW_OPR, row[COLUMN_WINDOW_OPR]));
					command.Parameters.Add(new OleDbParameter(COLUMN_FREE_SET_CONTENT, row[COLUMN_FREE_SET_CONTENT]));
					//SQLの実行
					try
					{
						log.Debug("レイアウトパーツメインファイル情報DB書き込み開始");
						dau.Update(command);
						log.Debug("レイアウトパーツメインファイル情報DB書き込み終了");
					}
					catch (AdvanceException e)
					{
						// A failed row rolls back only the current batch; batches committed
						// earlier stay in the table, and the error leaves as SystemException.
						dau.Rollback();
						lock (this)
						{
							log.Error("レイアウトパーツメインファイル情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}
						throw new SystemException("レイアウトパーツメインファイル情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
					}
				}
				//コミットエラー
				try
				{
					// Each batch is committed on its own, so a failure in a later batch cannot
					// undo it.
					dau.Commit();
				}
				catch (AdvanceException e)
				{
					lock (this)
					{
						log.Error("レイアウトパーツメインファイル情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new SystemException("レイアウトパーツメインファイル情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}
			}
		}
	}
}
