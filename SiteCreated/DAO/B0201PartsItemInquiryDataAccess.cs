/*
 * Loads the product-inquiry-parts records of one site from a tab-separated text file and inserts
 * them into DT_PARTS_ITEM_INQUIRY. After the constructor sets the site values and defines the
 * DataTable columns, Run parses each line into a row. Once the whole file has been read without
 * error, it hands off to Insert. Insert splits the rows into batches of LIMIT_RECODE_NUMBER and
 * commits each batch in a separate transaction. No file means a logged debug message and no
 * database work.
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
	// 商品問い合わせパーツデータアクセスクラス
	internal class B0201PartsItemInquiryDataAccess : B0201BaseClass
	{
		// データーセット
		DataTable ParrsItemInquiryDataTable = new DataTable();

		// コンストラクタ
		public B0201PartsItemInquiryDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
		{
			this.SiteId = siteId;
			this.SiteFolderName = siteFolderName;
			this.CgiPass = cgiPass;
			this.textConverter = textConverter;
			// GetCurrentMethod here returns this constructor, so the log is created for
			// B0201PartsItemInquiryDataAccess.
			this.log = new Logging((System.Reflection.MethodBase.GetCurrentMethod()).DeclaringType);

			// データテーブル生成
			SetUpTabDataTable();
		}

		// データテーブル生成
		public void SetUpTabDataTable()
		{
			// The five columns match the five parameters Insert binds; only four of them come from
			// each file line.
			ParrsItemInquiryDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
			ParrsItemInquiryDataTable.Columns.Add(COLUMN_PARTS_ID, typeof(Int32));
			ParrsItemInquiryDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(Int32));
			ParrsItemInquiryDataTable.Columns.Add(COLUMN_CMD_BASIC_ID, typeof(string));
			ParrsItemInquiryDataTable.Columns.Add(COLUMN_MAIN_ARTICLE_DISP, typeof(Int32));
		}

		// 実行
		public void Run()
		{
			FileStream fileStream = null;
			string readLine = string.Empty;
			string[] columns = null;

			StreamReader streamReader = null;
			DataRow dataRow;

			// 商品問い合わせパーツの情報ファイル
			try
			{
				// The path is built by concatenation, with FILE_NAME's backslash as separator; if
				// the file disappears between this check and the open below, the resulting
				// FileNotFoundException is an IOException and is caught below.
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
						// A wrong field count throws here and aborts Run, so a single malformed
						// line keeps the entire file out of the database.
						if (columns.Length != COLUMNS_NUMBER)
						{
							lock (this)
							{
								log.Error("商品問い合わせパーツ情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + readLine);
							}
							log.Error("商品問い合わせパーツ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("商品問い合わせパーツ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");

						}

						// Each row carries the constructor's site id; the four file fields fill
						// the remaining columns in order.
						dataRow = ParrsItemInquiryDataTable.NewRow();
						dataRow[COLUMN_SITE_ID] = this.SiteId;

						// An empty field stores DBNull, which Insert passes on as a database NULL;
						// any other text must parse as an Int32.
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
						// Unlike the numeric fields, this one is always stored as the converter's
						// result, even when the field is empty.
						dataRow[COLUMN_CMD_BASIC_ID] = textConverter.TextConvert(columns[2]);
						if (columns[3].Equals(""))
						{
							dataRow[COLUMN_MAIN_ARTICLE_DISP] = System.DBNull.Value;
						}
						else
						{
							dataRow[COLUMN_MAIN_ARTICLE_DISP] = int.Parse(columns[3]);
						}
						ParrsItemInquiryDataTable.Rows.Add(dataRow);
					}
				}
				else
				{
					lock (this)
					{
						log.Debug("商品問い合わせパーツ情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}

					return;
				}
			}
			catch (System.IO.IOException ioe)
			{
				lock (this)
				{
					log.Error("商品問い合わせパーツ情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(ioe.ToString());
				}
				throw new AdvanceException("商品問い合わせパーツ情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
			}
			catch (System.ArgumentException ane)
			{
				// ArgumentException is handled too; the current line text is logged to help locate
				// the input that caused it.
				lock (this)
				{
					log.Error("商品問い合わせパーツ情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + readLine);
					log.Debug(ane.ToString());
				}
				throw new AdvanceException("商品問い合わせパーツ情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ane);

			}
			catch (FormatException fe)
			{
				lock (this)
				{
					log.Error("商品問い合わせパーツ情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + readLine);
					log.Debug(fe.ToString());
				}
				throw new AdvanceException("商品問い合わせパーツ情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", fe);
			}
			catch (OverflowException oe)
			{
				// Parsing a number outside Int32, such as "3000000000", lands here.
				lock (this)
				{
					log.Error("商品問い合わせパーツ情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + readLine);
					log.Debug(oe.ToString());
				}
				throw new AdvanceException("商品問い合わせパーツ情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", oe);
			}
			finally
			{
				// Runs on every exit; the reader is null if the file was missing or opening
				// failed, so nothing is closed then.
				if (streamReader != null)
				{
					// ストリーム開放
					streamReader.Close();
				}
			}
			// データインポート処理
			Insert();
		}

		// 商品問い合わせパーツのInsert
		public void Insert()
		{
			AdvanceDataAcccessUtil dataAccessUtil = new AdvanceDataAcccessUtil();

			String insertQuery;
			// The ? markers are positional in OLE DB, so the Add calls below must follow the
			// column list exactly.
			insertQuery = "INSERT INTO DT_PARTS_ITEM_INQUIRY "
					   + " ( SITE_ID, PARTS_ID, PAGE_ID, CMD_BASIC_ID, MAIN_ARTICLE_DISP ) "
					   + " VALUES ( ?, ?, ?, ?, ? ) ";

			// 置き換え行数
			int remainder = ParrsItemInquiryDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			
			// 繰り返し数
			int loopCnt = ParrsItemInquiryDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
			// Ceiling of rows divided by the limit: if the limit were 1000, 1500 rows give 1
			// remainder 500, so loopCnt becomes 2; an exact multiple adds no extra batch.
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
					// Stops the final partial batch; in the 1500-row case loop 1 ends after index
					// 499.
					if (rowIndex >= ParrsItemInquiryDataTable.Rows.Count)
					{
						// 行数が上限に達したので終了
						break;
					}

					// 該当行
					updateRow = ParrsItemInquiryDataTable.Rows[rowIndex];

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

					// On failure only the open batch is rolled back; committed batches remain, and
					// the rethrow ends all further batches.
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
							log.Error("商品問い合わせパーツ情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(ade.ToString());
						}
						throw new System.SystemException("商品問い合わせパーツ情報DB書き込み処理でエラーが発生しました(更新エラー)。", ade);
					}
				}
				
				// The commit closes this batch's transaction before the next loop iteration begins
				// a new one.
				try
				{
					// コミット
					dataAccessUtil.Commit();
				}
				catch (AdvanceException ade)
				{
					lock (this)
					{
						log.Error("商品問い合わせパーツ情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(ade.ToString());
					}
					throw new System.SystemException("商品問い合わせパーツ情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ade);
				}
			}
		}

		// カラム数
		protected static int COLUMNS_NUMBER = 4;

		// ファイル名
		public static string FILE_NAME = "\\dt_parts_item_inquiry";

		// カラム名
		public static string COLUMN_SITE_ID = "SITE_ID";
		/// <summary>
		/// These names are the keys used both to define the DataTable columns and to read and write
		/// each row's values.
		/// </summary>
		public static string COLUMN_PARTS_ID = "PARTS_ID";
		public static string COLUMN_PAGE_ID = "PAGE_ID";
		public static string COLUMN_CMD_BASIC_ID = "CMD_BASIC_ID";
		public static string COLUMN_MAIN_ARTICLE_DISP = "MAIN_ARTICLE_DISP";
	}
}
