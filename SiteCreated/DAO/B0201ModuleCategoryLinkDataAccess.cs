/*
 * Loads the dt_module_category_link data file from the site's working folder and writes its rows
 * to DT_MODULE_CATEGORY_LINK. The constructor stores the site values and builds the seven-column
 * table, so Run can be called straight away. Run decodes the file as code page 932, splits each
 * line on tabs, converts the five text fields through textConverter and adds a row stamped with
 * SiteId. Only after the whole file has been read does Run call Insert, which writes the rows in
 * transactions of at most LIMIT_RECODE_NUMBER rows; read and parse errors become AdvanceException,
 * database errors SystemException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Data;
using System.Data.OleDb;

using SHARP.Advance.Win;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	///.NAME(B0201ModuleCategoryLinkDataAccess)
	/// <summary>
	/// <remarks>
	/// 管理カテゴリモジュール設定情報をデータベースに書き込みを行うクラス。
	/// </remarks>
	/// </summary>
	///.END
	internal class B0201ModuleCategoryLinkDataAccess:B0201BaseClass
	{
		/// <summary>
		/// Fields per input line: a module ID followed by five text settings; the table's seventh
		/// column, SITE_ID, comes from the SiteId property.
		/// </summary>
		protected static int COLUMNS_NUMBER = 6;
		/// <summary>
		/// Appended directly after TMP_PASS and followed by the inherited DAT_EXTENSION to form the
		/// input path, hence the leading backslash.
		/// </summary>
		public static string FILE_NAME                 = @"\dt_module_category_link";
		public static string COLUMN_SITE_ID            = "SITE_ID";
		public static string COLUMN_MODULE_ID          = "MODULE_ID";
		public static string COLUMN_FONT_KIND          = "FONT_KIND";
		public static string COLUMN_SIZE_KIND          = "SIZE_KIND";
		public static string COLUMN_CHAR_COLOR         = "CHAR_COLOR";
		public static string COLUMN_BKCOLOR            = "BKCOLOR";
		public static string COLUMN_ICON_SETTING       = "ICON_SETTING";
		private DataTable ModuleCategoryLinkDataTable  = new DataTable();

		/// <summary>
		///.NAME(コンストラクタ)
		/// <summary>
		/// <remarks>
		/// 管理カテゴリモジュール設定情報テーブル準備、エラーログを出力するクラスのコンストラクタ
		/// </remarks>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">PUBディレクトリ</param>
		/// <param name="cgiPass">サイトの出力先ディレクトリ</param>
		/// <param name="textConverter">文字列変換クラス</param>
		/// </summary>
		///.END
		public B0201ModuleCategoryLinkDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
		{
			this.SiteId         = siteId;
            this.SiteFolderName = siteFolderName;
            this.CgiPass        = cgiPass;
            this.textConverter  = textConverter;
			// The logger is tied to this class's type, found by reflection from the constructor.
			this.log            = new Logging(MethodBase.GetCurrentMethod().DeclaringType);
			// Columns are built once here; calling SetUpTabDataTable again on the same instance
			// would make DataTable throw DuplicateNameException for the repeated names.
			SetUpTabDataTable();
		}

		/// <summary>
		///.NAME(管理カテゴリモジュール設定情報のカラム定義)
		/// <summary>
		/// <remarks>
		/// 管理カテゴリモジュール設定情報テーブルのカラム定義を設定する。
		/// </remarks>
		/// </summary>
		///.END
		public void SetUpTabDataTable()
		{
			ModuleCategoryLinkDataTable.Columns.Add(COLUMN_SITE_ID,       typeof(int));
			ModuleCategoryLinkDataTable.Columns.Add(COLUMN_MODULE_ID,     typeof(int));
			ModuleCategoryLinkDataTable.Columns.Add(COLUMN_FONT_KIND,     typeof(string));
			ModuleCategoryLinkDataTable.Columns.Add(COLUMN_SIZE_KIND,     typeof(string));
			ModuleCategoryLinkDataTable.Columns.Add(COLUMN_CHAR_COLOR,    typeof(string));
			ModuleCategoryLinkDataTable.Columns.Add(COLUMN_BKCOLOR,       typeof(string));
			ModuleCategoryLinkDataTable.Columns.Add(COLUMN_ICON_SETTING,  typeof(string));
		}

		/// <summary>
		///.NAME(実行処理)
		/// <summary>
		/// <remarks>
		/// ファイルを開き、読み取ったデータを管理カテゴリモジュール設定情報テーブルに保存する。
		/// </remarks>
		/// </summary>
		///.END
		public void Run()
		{
			FileStream fileStream  = null;
			string     data        = string.Empty;
			string[]   moduleCategoryLinkArray = null;
			TextReader fileReader = null;
			try
			{
				// 管理カテゴリモジュール設定情報データファイルの存在チェック
				if(File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
				{
					// 管理カテゴリモジュール設定情報データファイルをオープン
					fileStream  = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
					// Always decoded as code page 932 (Shift_JIS); no marker file switches this
					// reader to UTF-8.
					fileReader  = new StreamReader(fileStream, Encoding.GetEncoding(932));
					
					// 読取るデータがなくなるまで繰り返し
					while ((data = fileReader.ReadLine()) != null)
					{
						// The split keeps empty fields, so a line of five tabs gives six empty
						// fields and passes the count check.
						moduleCategoryLinkArray = data.Split(new char[] { '\t' });
						// 列数チェック
						if(moduleCategoryLinkArray.Length != COLUMNS_NUMBER)
						{
							lock (this)
							{
								log.Error("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + data);
							}
							log.Error("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}
						DataRow row = ModuleCategoryLinkDataTable.NewRow();
						row[COLUMN_SITE_ID]        = SiteId;

						// カテゴリモジュールID未入力ならNULL
						if (moduleCategoryLinkArray[0].Equals(""))
						{
							row[COLUMN_MODULE_ID]= System.DBNull.Value;
						}
						else
						{
							row[COLUMN_MODULE_ID]= int.Parse(moduleCategoryLinkArray[0]);
						}

						// 文字列変換
						row[COLUMN_FONT_KIND]      = textConverter.TextConvert(moduleCategoryLinkArray[1]);
						row[COLUMN_SIZE_KIND]      = textConverter.TextConvert(moduleCategoryLinkArray[2]);
						row[COLUMN_CHAR_COLOR]     = textConverter.TextConvert(moduleCategoryLinkArray[3]);
						row[COLUMN_BKCOLOR]        = textConverter.TextConvert(moduleCategoryLinkArray[4]);
						row[COLUMN_ICON_SETTING]   = textConverter.TextConvert(moduleCategoryLinkArray[5]);
						ModuleCategoryLinkDataTable.Rows.Add(row);
					}
				}
				else
				{
					lock (this)
					{
						log.Debug("カテゴリリンクモジュール設定情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					// A missing file is not an error: the method returns without calling Insert,
					// so nothing is written for this site.
					return;
				}
			}
			catch (IOException e)
			{
				lock (this)
				{
					log.Error("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(e.ToString());
				}
				// I/O failures while opening or reading are rethrown as AdvanceException with the
				// original as the inner exception; the finally block below still runs.
				throw new AdvanceException("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (ArgumentException e)
			{
				lock (this)
				{
					log.Error("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (FormatException e)
			{
				lock (this)
				{
					log.Error("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (OverflowException e)
			{
				lock (this)
				{
					log.Error("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("カテゴリリンクモジュール設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
			finally
			{
				//ファイルをクローズ
				if (fileReader != null)
				{
					// Closing the StreamReader also closes the FileStream it wraps.
					fileReader.Close();
				}
			}
			// Reached only when the whole file parsed without an exception, so a bad line leaves
			// the database untouched.
			Insert();
		}

		/// <summary>
		///.NAME(DBへのアクセス処理)
		/// <summary>
		/// <remarks>
		/// DBに管理カテゴリモジュール設定情報テーブルのデータを書き込む。
		/// </remarks>
		/// </summary>
		///.END
		public void Insert()
		{
			AdvanceDataAcccessUtil db = new AdvanceDataAcccessUtil();
			// The seven ? placeholders are bound by position, so the Parameters.Add calls below
			// must stay in this column order.
			string sql = "INSERT INTO DT_MODULE_CATEGORY_LINK " +
						 " ( SITE_ID, MODULE_ID, FONT_KIND, SIZE_KIND, CHAR_COLOR, BKCOLOR, ICON_SETTING ) " +
						 " VALUES ( ?, ?, ?, ?, ?, ?, ? ) " ;
			// INSERTする回数を計算（残りがある場合はカウントアップ）
            int dataTableCnt = ModuleCategoryLinkDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // Batches needed, rounded up: 10,000 rows give 1 batch (remainder 0), 10,001 rows give
            // 2, the second holding only row index 10,000; an empty table gives 0 and no
            // transaction is started.
            int execCnt      = ModuleCategoryLinkDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if (dataTableCnt > 0)
            {
                execCnt++;
            }
            // INSERT開始
            int rowIndex = 0;
            int roopCnt1 = 0;
            int roopCnt2 = 0;
            while (roopCnt2 < execCnt)
            {
                db.BeginTrans();
                roopCnt1 = 0;
                // The second condition ends the final, shorter batch at the last row instead of
                // indexing past the table.
                while ((roopCnt1 < LIMIT_RECODE_NUMBER) && (roopCnt2 * LIMIT_RECODE_NUMBER + roopCnt1 < ModuleCategoryLinkDataTable.Rows.Count))
                {
                    rowIndex = roopCnt2 * LIMIT_RECODE_NUMBER + roopCnt1;
                    DataRow row = ModuleCategoryLinkDataTable.Rows[rowIndex];
                    // A new command with its own parameters is built for every row.
                    OleDbCommand update = new OleDbCommand(sql);
                    update.Parameters.Add(new OleDbParameter("SITE_ID", row[COLUMN_SITE_ID]));
                    update.Parameters.Add(new OleDbParameter("MODULE_ID", row[COLUMN_MODULE_ID]));
                    update.Parameters.Add(new OleDbParameter("FONT_KIND", row[COLUMN_FONT_KIND]));
                    update.Parameters.Add(new OleDbParameter("SIZE_KIND", row[COLUMN_SIZE_KIND]));
                    update.Parameters.Add(new OleDbParameter("CHAR_COLOR", row[COLUMN_CHAR_COLOR]));
                    update.Parameters.Add(new OleDbParameter("BKCOLOR", row[COLUMN_BKCOLOR]));
                    update.Parameters.Add(new OleDbParameter("ICON_SETTING", row[COLUMN_ICON_SETTING]));
                    try
                    {
                        db.Update(update);
                    }
                    catch (AdvanceException e)
                    {
                        // A failed insert rolls back the current batch; earlier batches are
                        // already committed.
                        db.Rollback();
                        lock (this)
                        {
                            log.Error("カテゴリリンクモジュール設定情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(e.ToString());
                        }
                        throw new SystemException("カテゴリリンクモジュール設定情報DB書き込み処理でエラーが発生しました(更新エラー)。", e);
                    }
                    roopCnt1++;
                }
                try
                {
                    db.Commit();
                }
                catch (AdvanceException e)
                {
                    // A failed commit is rolled back before rethrowing, so the method stops with
                    // the current batch discarded and earlier batches kept.
                    db.Rollback();
					lock (this)
					{
						log.Error("カテゴリリンクモジュール設定情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
                    throw new SystemException("カテゴリリンクモジュール設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e);
                }
                // Moves on to the next block of LIMIT_RECODE_NUMBER rows only after the current
                // block has committed.
                roopCnt2++;
            }

        }
	}
}
