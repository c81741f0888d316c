/*
 * Reads a site's style sheet data file whole and stores it as a single row in the DT_STYLE_SHEET
 * table. The constructor copies the site settings, creates its own logger and builds the
 * two-column table, so Run can be called right away. Run joins every line with
 * Environment.NewLine, adds one row for the site and then calls Insert, which writes the buffered
 * rows in transactions of up to LIMIT_RECODE_NUMBER rows. A missing file ends Run with no database
 * write.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// B0201のスタイルシート情報のデータアクセスクラスです。
	/// </summary>
	class B0201StyleSheetDataAccess : B0201BaseClass
	{
		#region 定数
		/// <summary>カラム数</summary>
		protected static int COLUMNS_NUMBER = 1;
		/// <summary>ファイルパス（DT部以降）</summary>
		public static string FILE_PASS_DT = @"\dt\";
		/// <summary>読み込みファイル名</summary>
		public static string FILE_NAME = @"\dt_style_sheet";
		/// <summary>サーバーデータパス</summary>
		public static string SERVER_DATA_PASS = @"\serverdata\";

		///// <summary>データテーブルのカラム</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";
		public static string COLUMN_STYLE_SHEET = "STYLE_SHEET";

		#endregion

		#region フィールド
		/// <summary>
		/// Rows are never removed, so each successful Run adds one more row, and Insert writes
		/// every row in the table, including those from earlier calls.
		/// </summary>
		private DataTable StyleSheetDataTable = new DataTable();
		#endregion

		#region コンストラクタ
		/// <summary>
		/// スタイルシート情報マスタ作成クラスの初期化を行います。
		/// </summary>
		/// <param name="siteId">サイト番号</param>
		/// <param name="siteFolderName">サイト名</param>
		/// <param name="cgiPass">CGIパス名</param>
		/// <param name="textConverter">テキストコンバーター</param>
		public B0201StyleSheetDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
		{
			SiteId = siteId;
			SiteFolderName = siteFolderName;
			CgiPass = cgiPass;
			this.textConverter = textConverter;

			log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

			// Columns are created once, here; calling SetUpTabDataTable again would add names that
			// already exist, which DataColumnCollection.Add rejects with an exception.
			SetUpTabDataTable();
		}
		#endregion

		public void SetUpTabDataTable()
		{
			StyleSheetDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
			StyleSheetDataTable.Columns.Add(COLUMN_STYLE_SHEET, typeof(string));
		}
		#region スタイルシート情報マスタ作成処理の実行

		/// <summary>
		/// スタイルシート情報マスタ作成処理の実行
		/// </summary>
		public void Run()
		{
			FileStream fsIn = null;
			String readData = string.Empty;

			StreamReader sr = null;
			try
			{
				// The parts are concatenated without separators; FILE_NAME carries its own leading
				// backslash.
				var filePath = SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION;
				if (File.Exists(filePath))
				{
					var sb = new StringBuilder();
					filePath = SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION;
					fsIn = new FileStream(filePath, FileMode.Open);
					// Unlike the settlement-agent loader, this file is always decoded with code
					// page 932, and no UTF-8 marker is checked.
					sr = new StreamReader(fsIn, Encoding.GetEncoding(932));


					lock (this)
					{
						log.Debug("スタイルシート情報データファイル読み込み処理");
						log.Debug("読み込みデータ：" + SITE_PASS + SiteFolderName + TMP_PASS  + FILE_NAME + DAT_EXTENSION);
					}

					
					// １行分ずつ読んで行く
					while ((readData = sr.ReadLine()) != null)
					{
						// 成形する項目を抽出する必要はなし
						sb.Append(readData + Environment.NewLine);
					}

					// The reader and stream are closed as soon as reading ends; the finally block
					// closes the reader again.
					sr.Close();
					fsIn.Close();

					log.Debug("スタイルシートcontent:" + sb.ToString());
					
					DataRow newStyleSheetDataRow = StyleSheetDataTable.NewRow();
					newStyleSheetDataRow[COLUMN_SITE_ID] = SiteId;
					// Every line, the last included, gets Environment.NewLine appended, so only a
					// zero-length file yields an empty string and DBNull; a file holding one blank
					// line yields a single NewLine and goes through CRConvert.
					if (sb.ToString().Equals(""))
					{
						newStyleSheetDataRow[COLUMN_STYLE_SHEET] = DBNull.Value;
					}
					else
					{
						newStyleSheetDataRow[COLUMN_STYLE_SHEET] = textConverter.CRConvert(sb.ToString());
					}

					StyleSheetDataTable.Rows.Add(newStyleSheetDataRow);
				}
				else
				{
					lock (this)
					{
						log.Debug("スタイルシート情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					// A missing file is logged at debug level only, and Insert is skipped.
					return;
				}
			}
			catch (IOException excep)
			{
				lock (this)
				{
					log.Error("スタイルシート情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(excep.ToString());
				}
				throw new AdvanceException("スタイルシート情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", excep);
			}
			catch (ArgumentException excep)
			{
				lock (this)
				{
					// Here readData holds the last line read, or null if the failure came after
					// the end of the file, such as inside CRConvert.
					log.Error("スタイルシート情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + readData);
					log.Debug(excep.ToString());
				}
				throw new AdvanceException("スタイルシート情報データファイル読み込み処理でエラーが発生しました(引数例外)。", excep);
			}
			catch (FormatException excep)
			{
				lock (this)
				{
					log.Error("スタイルシート情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + readData);
					log.Debug(excep.ToString());
				}
				throw new AdvanceException("スタイルシート情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", excep);
			}
			catch (OverflowException excep)
			{
				lock (this)
				{
					log.Error("スタイルシート情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + readData);
					log.Debug(excep.ToString());
				}
				throw new AdvanceException("スタイルシート情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", excep);

			}
			finally
			{
				if (sr != null)
				{
					sr.Close();
				}
			}

			// データベース書き込み処理
			Insert();
		}


		#endregion

		#region データベース書き込み処理
		/// <summary>
		/// スタイルシート情報マスタのDB登録処理
		/// </summary>
		public void Insert()
		{

			AdvanceDataAcccessUtil advanceDataAcccessUtil = new AdvanceDataAcccessUtil();

			string insertString = "INSERT INTO DT_STYLE_SHEET " +
				" ( SITE_ID, STYLE_SHEET ) " +
				" VALUES (?, ?) ";

			// The batch count is the row count divided by LIMIT_RECODE_NUMBER, rounded up; an
			// empty table gives zero batches and no transaction.
			int remainder = StyleSheetDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int maxNumber = StyleSheetDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
			int backupDRidx;

			if (remainder > 0)
			{
				maxNumber++;
			}

			backupDRidx = 0;

			// 指定数ずつコミット 
			for (int j = 0; j < maxNumber; j++)
			{
				advanceDataAcccessUtil.BeginTrans();

				for (int i = 0; i < LIMIT_RECODE_NUMBER; i++)
				{
					if ((j * LIMIT_RECODE_NUMBER + i) >= StyleSheetDataTable.Rows.Count)
					{
						break;
					}

					backupDRidx = j * LIMIT_RECODE_NUMBER + i;
					DataRow tabDr = StyleSheetDataTable.Rows[backupDRidx];

					// Both parameters are positional and must stay in the INSERT's order, SITE_ID
					// then STYLE_SHEET.
					OleDbCommand insertcommand = new OleDbCommand(insertString);
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, tabDr[COLUMN_SITE_ID]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_STYLE_SHEET, tabDr[COLUMN_STYLE_SHEET]));

					try
					{
						advanceDataAcccessUtil.Update(insertcommand);
					}
					catch (AdvanceException excep)
					{
						// A failed insert rolls back the current batch and is rethrown as
						// SystemException.
						advanceDataAcccessUtil.Rollback();
						lock (this)
						{
							log.Error("スタイルシート情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(excep.ToString());
						}
						throw new SystemException("スタイルシート情報DB書き込み処理でエラーが発生しました(更新エラー)。", excep);
					}
				}

				try
				{
					advanceDataAcccessUtil.Commit();
				}
				catch (AdvanceException excep)
				{
					lock (this)
					{
						log.Error("スタイルシート情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(excep.ToString());
					}
					throw new SystemException("スタイルシート情報DB書き込み処理でエラーが発生しました(コミットエラー)。", excep);
				}
			}
		}
		#endregion
	}
}
