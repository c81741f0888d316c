/*
 * Reads one site's product-parts records from a tab-separated text file into an in-memory
 * DataTable, then inserts them into DT_PARTS_ITEM. The constructor stores the site settings and
 * builds the table's columns. Run fills the table and calls Insert only if every line parsed, and
 * Insert writes the rows in fixed-size batches, one transaction per batch. If the file is absent,
 * Run logs it and returns without touching the database.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Runtime.CompilerServices;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	// 商品パーツデータアクセスクラス
	internal class B0201PartsItemDataAccess : B0201BaseClass
	{
		// データーセット
		DataTable PartsItemDataTable = new DataTable();

		// コンストラクタ
		public B0201PartsItemDataAccess(int siteId, string siteFolderName, string cgiPass ,B0213 textConverter)
		{
			this.SiteId = siteId;
			this.SiteFolderName = siteFolderName;
			this.CgiPass = cgiPass;
			this.textConverter = textConverter;
			this.log = new Logging((System.Reflection.MethodBase.GetCurrentMethod()).DeclaringType);

			// データテーブル生成
			SetUpTabDataTable();
		}

		// データテーブル生成
		public void SetUpTabDataTable()
		{
			// SITE_ID comes from the constructor, not the file; calling this method again on the
			// same instance throws, because the column names already exist.
			PartsItemDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
			PartsItemDataTable.Columns.Add(COLUMN_PARTS_ID, typeof(Int32));
			PartsItemDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(Int32));
			PartsItemDataTable.Columns.Add(COLUMN_CMD_BASIC_ID, typeof(string));
			PartsItemDataTable.Columns.Add(COLUMN_MAIN_ARTICLE_DISP, typeof(Int32));
		}

		// 実行
		public void Run()
		{
			FileStream fileStream = null;
			string readLine = string.Empty;
			string[] columns = null;

			StreamReader streamReader = null;
			DataRow dataRow;

			// 商品パーツの情報ファイル
			try
			{
				// Paths are joined by plain concatenation, so the leading backslash in FILE_NAME
				// supplies the separator before the file name.
				if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
				{
					// 商品データファイルオープン
					fileStream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

					// 商品データファイル用StreamReder
					streamReader = new StreamReader(fileStream);

					while ((readLine = streamReader.ReadLine()) != null)
					{
						lock (this)
						{
						}
						// TAB文字で"カラム"を分割する
						columns = readLine.Split('\t');
						// Exactly four fields are required: an empty line splits into one field
						// and a line with a trailing tab into five, and either stops the read
						// before any row reaches the database.
						if (columns.Length != COLUMNS_NUMBER)
						{
							lock (this)
							{
								log.Error("商品パーツ情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + readLine);
							}
							log.Error("商品パーツ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("商品パーツ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");

						}

						// Example: "5\t\tABC\t1" yields PARTS_ID 5, PAGE_ID DBNull, CMD_BASIC_ID
						// from TextConvert("ABC") and MAIN_ARTICLE_DISP 1.
						dataRow = PartsItemDataTable.NewRow();
						dataRow[COLUMN_SITE_ID] = this.SiteId;

						// Only an exactly empty field becomes DBNull; a field of spaces reaches
						// int.Parse and raises FormatException.
						if (columns[0].Equals(""))
						{
							dataRow[COLUMN_PARTS_ID] = System.DBNull.Value;
						}
						else
						{
							dataRow[COLUMN_PARTS_ID] = int.Parse(columns[0]);
						}

						if (columns[1].Equals(""))
						{
							dataRow[COLUMN_PAGE_ID] = System.DBNull.Value;
						}
						else
						{
							dataRow[COLUMN_PAGE_ID] = int.Parse(columns[1]);
						}
						// This field never becomes DBNull; even an empty string goes through the
						// converter.
						dataRow[COLUMN_CMD_BASIC_ID] = textConverter.TextConvert(columns[2]);
						if (columns[3].Equals(""))
						{
							dataRow[COLUMN_MAIN_ARTICLE_DISP] = System.DBNull.Value;
						}
						else
						{
							dataRow[COLUMN_MAIN_ARTICLE_DISP] = int.Parse(columns[3]);
						}
						PartsItemDataTable.Rows.Add(dataRow);
					}
				}
				else
				{
					lock (this)
					{
						log.Debug("商品パーツ情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}

					// Returning here skips Insert, so a missing file leaves the database
					// unchanged.
					return;
				}
			}
			catch (System.IO.IOException ioe)
			{
				lock (this)
				{
					log.Error("商品パーツ情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(ioe.ToString());
				}
				throw new AdvanceException("商品パーツ情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
			}
			catch (System.ArgumentException ane)
			{
				lock (this)
				{
					log.Error("商品パーツ情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + readLine);
					log.Debug(ane.ToString());
				}
				throw new AdvanceException("商品パーツ情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ane);

			}
			catch (FormatException fe)
			{
				// int.Parse throws FormatException for text such as "12a", and OverflowException,
				// handled below, for values beyond Int32 such as "3000000000".
				lock (this)
				{
					log.Error("商品パーツ情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + readLine);
					log.Debug(fe.ToString());
				}
				throw new AdvanceException("商品パーツ情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", fe);
			}
			catch (OverflowException oe)
			{
				lock (this)
				{
					log.Error("商品パーツ情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + readLine);
					log.Debug(oe.ToString());
				}
				throw new AdvanceException("商品パーツ情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", oe);
			}
			finally
			{
				// Closing the reader also closes the FileStream it wraps; on the missing-file
				// return the reader is still null and this does nothing.
				if (streamReader != null)
				{
					// ストリーム開放
					streamReader.Close();
				}
			}
			// データインポート処理
			Insert();
		}

		// 商品パーツのInsert
		public void Insert()
		{
			// Insert sends whatever rows the table holds; rows added by Run are never cleared, so
			// each call inserts every row read so far.
			AdvanceDataAcccessUtil dataAccessUtil = new AdvanceDataAcccessUtil();

			String insertQuery;
			// OLE DB binds ? placeholders by position, so the parameters below must be added in
			// this column order; their names do not affect binding.
			insertQuery = "INSERT INTO DT_PARTS_ITEM "
					   + " ( SITE_ID, PARTS_ID, PAGE_ID, CMD_BASIC_ID, MAIN_ARTICLE_DISP ) "
					   + " VALUES ( ?, ?, ?, ?, ? ) ";

			// 置き換え行数
			int remainder = PartsItemDataTable.Rows.Count % LIMIT_RECODE_NUMBER;

			// 繰り返し数
			int loopCnt = PartsItemDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
			// Round-up division: if the limit were 1000, 2500 rows give remainder 500, lifting
			// loopCnt from 2 to 3; zero rows leave it 0 and open no transaction.
			if (remainder > 0)
			{
				loopCnt++;
			}

			int rowIndex = 0;
			DataRow updateRow;
			OleDbCommand oleDbCommand;

			for (int loop = 0; loop < loopCnt; loop++)
			{
				// トランザクション開始
				dataAccessUtil.BeginTrans();

				for (int index = 0; index < LIMIT_RECODE_NUMBER; index++)
				{
					// 該当行数
					rowIndex = loop * LIMIT_RECODE_NUMBER + index;
					// Only the last batch ends here: in that example loop 2 stops at index 500,
					// where rowIndex reaches 2500.
					if (rowIndex >= PartsItemDataTable.Rows.Count)
					{
						// 行数が上限に達したので終了
						break;
					}

					// 該当行
					updateRow = PartsItemDataTable.Rows[rowIndex];

					// ＳＱＬ文
					oleDbCommand = new OleDbCommand(insertQuery);
					// ＳＱＬ文にパラメータを設定
					oleDbCommand.Parameters.Add
						(new OleDbParameter("SITE_ID", updateRow[COLUMN_SITE_ID]));
					oleDbCommand.Parameters.Add
						(new OleDbParameter("PARTS_ID", updateRow[COLUMN_PARTS_ID]));
					oleDbCommand.Parameters.Add
						(new OleDbParameter("PAGE_ID", updateRow[COLUMN_PAGE_ID]));
					oleDbCommand.Parameters.Add
						(new OleDbParameter("CMD_BASIC_ID", updateRow[COLUMN_CMD_BASIC_ID]));
					oleDbCommand.Parameters.Add
						(new OleDbParameter("MAIN_ARTICLE_DISP", updateRow[COLUMN_MAIN_ARTICLE_DISP]));

					// A failed insert rolls back only the current batch; earlier batches stay
					// committed and no later batch runs.
					try
					{
						dataAccessUtil.Update(oleDbCommand);
					}
					catch (AdvanceException ade)
					{
						// ロールバック
						dataAccessUtil.Rollback();
						lock (this)
						{
							log.Error("商品パーツ情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(ade.ToString());
						}
						throw new System.SystemException("商品パーツ情報DB書き込み処理でエラーが発生しました(更新エラー)。", ade);
					}
				}
				
				try
				{
					// コミット
					dataAccessUtil.Commit();
				}
				catch (AdvanceException ade)
				{
					lock (this)
					{
						log.Error("商品パーツ情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(ade.ToString());
					}
					throw new System.SystemException("商品パーツ情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ade);
				}
			}
		}

		// カラム数
		protected static int COLUMNS_NUMBER = 4;

		// ファイル名
		public static string FILE_NAME = "\\dt_parts_item";

		// カラム名
		public static string COLUMN_SITE_ID = "SITE_ID";
		public static string COLUMN_PARTS_ID = "PARTS_ID";
		public static string COLUMN_PAGE_ID = "PAGE_ID";
		public static string COLUMN_CMD_BASIC_ID = "CMD_BASIC_ID";
		public static string COLUMN_MAIN_ARTICLE_DISP = "MAIN_ARTICLE_DISP";
	}
}
