/*
 * Loads the blog module records for a site from a tab-separated Shift-JIS data file, one record
 * per line, and writes them to the DT_MODULE_BLOG table. The constructor stores the site values
 * and builds a five-column DataTable. Run parses each line into a row and then calls Insert, which
 * writes every row in transactions of up to LIMIT_RECODE_NUMBER rows. When the file does not
 * exist, Run instead calls InsertInit, which writes a single default row built from the site id
 * and the DT_MODULE_BLOG_* constants, and then returns. Read and parse errors are logged and
 * rethrown as AdvanceException, database errors as SystemException.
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
	/// B0201モジュールブログデータアクセスクラスです。
	/// </summary>
	internal class B0201ModuleBlogDataAccess : B0201BaseClass
	{
		/// <summary>モジュール ブログのファイル名</summary>
		public static string FILE_NAME = @"\dt_module_blog";

		/// <summary>列数</summary>
		protected static int COLUMNS_NUMBER = 4;

		/// <summary>サイトIDカラムの文字列</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";
        
		/// <summary>モジュールIDカラムの文字列</summary>
		public static string COLUMN_MODULE_ID = "MODULE_ID";
         
		/// <summary>タイトルカラムの文字列</summary>
		public static string COLUMN_TITLE = "TITLE";
           
		/// <summary>ブログURIカラムの文字列</summary>
		public static string COLUMN_BLOG_URI = "BLOG_URI";
           
		/// <summary>ブログフラグカラムの文字列</summary>
		public static string COLUMN_BLOG_FLG = "BLOG_FLG";
           
		/// <summary>モジュールIDの文字列</summary>
		public const string DT_MODULE_BLOG_MODULE_ID = "13";

		/// <summary>タイトルの文字列</summary>
		public const string DT_MODULE_BLOG_TITLE = "ブログ";

		/// <summary>ブログフラグの文字列</summary>
		public const bool DT_MODULE_BLOG_BLOG_FLG = false;

		/// <summary>モジュール ブログのデータ格納用DataTable</summary>
		private DataTable ModuleBlogDataTable = new DataTable();

		/// <summary>改行コード</summary>
		private char[] _lineSeparators = { '\n' };
		
		/// <summary>
		/// モジュール ブログデータクラスのコンストラクタです。
		/// </summary>
		/// <param name="siteId">サイトId</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">CGIパス</param>
		/// <param name="textConverter">テキスト変換先</param>
		public B0201ModuleBlogDataAccess(int siteId ,string siteFolderName,string cgiPass ,B0213 textConverter)
		{
			SiteId = siteId;
			SiteFolderName = siteFolderName;
			CgiPass = cgiPass;
			this.textConverter = textConverter;
			log = new Logging(MethodBase.GetCurrentMethod().DeclaringType);
			// The columns are built once per instance; a second SetUpTabDataTable call would fail
			// on duplicate column names.
			SetUpTabDataTable();
		}

		/// <summary>
		/// モジュール ブログデータテーブル作成メソッドです。
		/// </summary>
		public void SetUpTabDataTable()
		{
			//カラム作成
			ModuleBlogDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
			// MODULE_ID and BLOG_FLG can hold DBNull, which Run stores for empty fields; new
			// columns allow nulls by default.
			ModuleBlogDataTable.Columns.Add(COLUMN_MODULE_ID, typeof(int));
			ModuleBlogDataTable.Columns.Add(COLUMN_TITLE, typeof(string));
			ModuleBlogDataTable.Columns.Add(COLUMN_BLOG_URI, typeof(string));
			ModuleBlogDataTable.Columns.Add(COLUMN_BLOG_FLG, typeof(bool));
		}

		/// <summary>
		/// モジュールブログデータファイル読み込み、DBデータ挿入メソッドです。
		/// </summary>
		public void Run()
		{
			FileStream filestream = null;
			string line = string.Empty;
			StreamReader reader = null;

			try
			{
				//ファイルが存在するかを判断する
				if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
				{
					filestream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
					// Each ReadLine call yields one record without its CR or LF terminator, so the
					// last field carries no line break.
					reader = new StreamReader(filestream,Encoding.GetEncoding(932));
                    
					// line keeps the text of the current record so the catch blocks below can log
					// the line that failed; once the loop ends it is null.
					while ((line = reader.ReadLine()) != null)
					{
						//タブで分割
						string[] column = line.Split('\t');
						//カラム数が一緒かどうかチェック
						if (column.Length != COLUMNS_NUMBER)
						{
							// Every line must have exactly four fields. A blank line splits into a
							// single empty field and fails here, as does a line with a tab inside
							// the title or URI.
							lock (this)
							{
								log.Error("blog情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + line);
							}
							//もしカラム数が違っていた場合はエラー
							log.Error("blog情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							// Throwing on the first bad line stops reading; rows already added to
							// the table are never inserted, because Insert is skipped.
							throw new Common.AdvanceException("blog情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						DataRow row = ModuleBlogDataTable.NewRow();

						// SITE_ID comes from the constructor, so the four file fields fill the
						// remaining four columns.
						row[COLUMN_SITE_ID] = SiteId;
                 
						//モジュールIDが未設定の場合、NULLを登録する
						if (column[0].Equals(""))
						{
							row[COLUMN_MODULE_ID] = DBNull.Value;
						}
						else
						{
							// int.Parse throws FormatException for text such as "abc" and
							// OverflowException for a value beyond Int32 range such as
							// "3000000000"; both are caught below.
							row[COLUMN_MODULE_ID] = int.Parse(column[0]);
						}

						//タイトルにテキスト変換を行う
						row[COLUMN_TITLE] = textConverter.TextConvert(column[1]);
                 
						//ブログURIにテキスト変換を行う
						row[COLUMN_BLOG_URI] = textConverter.TextConvert(column[2]);
                     
						//ブログフラグにテキスト変換を行う
						//ブログフラグが未設定の場合、NULLを登録する
						if (column[3].Equals(""))
						{
							// An empty fourth field stores NULL; otherwise ConvBoolean decides the
							// flag value.
							row[COLUMN_BLOG_FLG] = DBNull.Value;
						}
						else
						{
							row[COLUMN_BLOG_FLG] = textConverter.ConvBoolean(column[3]);
						}

						//DataTableに値を挿入
						ModuleBlogDataTable.Rows.Add(row);
					}
				}
				else
				{
					lock (this)
					{
						log.Debug("blog情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					// A missing file is not treated as an error. A default row is written in place
					// of the file's rows, and the return skips Insert.
					InsertInit();
					return;
				}
			}
			catch (System.IO.IOException e)
			{
				lock (this)
				{
					log.Error("blog情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(e.ToString());
				}
				throw new Common.AdvanceException("blog情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (System.ArgumentException e)
			{
				lock (this)
				{
					log.Error("blog情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(e.ToString());
				}
				throw new Common.AdvanceException("blog情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (System.FormatException e)
			{
				lock (this)
				{
					log.Error("blog情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(e.ToString());
				}
				throw new Common.AdvanceException("blog情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (System.OverflowException e)
			{
				lock (this)
				{
					log.Error("blog情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(e.ToString());
				}
				throw new Common.AdvanceException("blog情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
			finally
			{
				// Closing the StreamReader also closes the FileStream beneath it, so filestream is
				// not closed separately.
				if (reader != null)
				{
					reader.Close();
				}
			}

			//読んだ値をDBへ挿入
			Insert();

		}

		/// <summary>
		/// モジュール ブログデータテーブル挿入メソッドです。
		/// </summary>
		public void Insert()
		{

			//AdvanceDataAcccessUtilクラスのインスタンスを獲得
			AdvanceDataAcccessUtil dau = new AdvanceDataAcccessUtil();

			//sql文章を作成
			string sql =
				"INSERT INTO DT_MODULE_BLOG "
				+ " ( SITE_ID, MODULE_ID, TITLE, BLOG_URI, BLOG_FLG ) "
				+ " VALUES ( ?, ?, ?, ?, ? ) ";

			// Rounds up: 5 rows with a limit of 2 give amari 1 and x 3, meaning batches holding
			// rows 0-1, 2-3 and 4.
			int amari = ModuleBlogDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int x = ModuleBlogDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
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
					// Ends the final batch early; in that example the third batch breaks at k = 1.
					if ((j * LIMIT_RECODE_NUMBER + k) >= ModuleBlogDataTable.Rows.Count)
					{
						break;
					}

					//i番目の行を取得する
					i = j * LIMIT_RECODE_NUMBER + k;
					DataRow row = ModuleBlogDataTable.Rows[i];

					OleDbCommand command = new OleDbCommand(sql);

					// Parameters bind to the ? marks by position, so their order must match the
					// INSERT column list.
					command.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, row[COLUMN_SITE_ID]));
					command.Parameters.Add(new OleDbParameter(COLUMN_MODULE_ID, row[COLUMN_MODULE_ID]));
					command.Parameters.Add(new OleDbParameter(COLUMN_TITLE, row[COLUMN_TITLE]));
					command.Parameters.Add(new OleDbParameter(COLUMN_BLOG_URI, row[COLUMN_BLOG_URI]));
					command.Parameters.Add(new OleDbParameter(COLUMN_BLOG_FLG, row[COLUMN_BLOG_FLG]));
					//SQLの実行
					try
					{
						dau.Update(command);
					}
					catch (AdvanceException e)
					{
						// Rolls back only the current batch; batches committed earlier remain in
						// DT_MODULE_BLOG.
						dau.Rollback();
						lock (this)
						{
							log.Error("blog情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}
						throw new SystemException("blog情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
					}
				}
				//コミットエラー
				try
				{
					// Each batch commits before the next BeginTrans, so batches succeed or fail
					// independently.
					dau.Commit();
				}
				catch (AdvanceException e)
				{
					lock (this)
					{
						log.Error("blog情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new SystemException("blog情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}
			}
		}

		/// <summary>
		/// モジュールブログデータのDB挿入の初期化処理です。
		/// </summary>
		public void InsertInit()
		{

			//AdvanceDataAcccessUtilクラスのインスタンスを獲得
			AdvanceDataAcccessUtil dau = new AdvanceDataAcccessUtil();

			//sql文章を作成
			string sql =
				"insert into DT_MODULE_BLOG "
				+ " ( SITE_ID, MODULE_ID, TITLE, BLOG_FLG ) "
				+ "values ( ?, ?, ?, ? ) ";

			// BLOG_URI is left out of the column list, so the default row gets whatever the table
			// supplies for that column when no value is given.
			OleDbCommand command = new OleDbCommand(sql);

			command.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, SiteId));
			// OleDbParameter infers its type from the value, so the module id here is sent as a
			// string, the title as a string and the flag as a bool.
			command.Parameters.Add(new OleDbParameter(COLUMN_MODULE_ID, DT_MODULE_BLOG_MODULE_ID));
			command.Parameters.Add(new OleDbParameter(COLUMN_TITLE, DT_MODULE_BLOG_TITLE));
			command.Parameters.Add(new OleDbParameter(COLUMN_BLOG_FLG, DT_MODULE_BLOG_BLOG_FLG));

			// Unlike Insert, this writes exactly one row in one transaction.
			dau.BeginTrans();
			//SQLの実行
			try
			{
				dau.Update(command);
			}
			catch (AdvanceException e)
			{
				dau.Rollback();
				lock (this)
				{
					log.Error("blog情報DB書き込み処理でエラー(更新エラー２)");
					log.Debug(e.ToString());
				}
				// These messages differ from Insert's, so the log shows whether the default-row
				// path or the file path failed.
				throw new SystemException("blog情報DB書き込み処理でエラーが発生しました(更新エラー２)。", e);
			}
			//コミットエラー
			try
			{
				dau.Commit();
			}
			catch (AdvanceException e)
			{
				// A failed commit rolls the transaction back, as a failed insert does above, so
				// the default row is not left half-written.
				dau.Rollback();
				lock (this)
				{
					log.Error("blog情報DB書き込み処理でエラー(コミットエラー２)");
					log.Debug(e.ToString());
				}
				throw new SystemException("blog情報DB書き込み処理でエラーが発生しました(コミットエラー２)。", e);
			}
		}
	}
}
