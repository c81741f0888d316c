/*
 * Loads layout part settings for one site from a tab-separated Shift_JIS data file in the site's
 * work folder into an in-memory DataTable, then inserts them into DT_LAYOUT_PARTS. The constructor
 * stores the site ID, folder, path and text converter in base class members and builds the table's
 * columns, so it must finish before Run is called. Run reads every line, checks the field count,
 * stamps each row with the site ID and passes each field through the text converter. Only after
 * the whole file has been read does Run call Insert, which writes the rows in batches, each batch
 * in its own transaction.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using SHARP.Advance.Win.Common;
using System.Data.OleDb;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// レイアウトパーツ情報を取り扱うデータアクセスクラス。
	/// </summary>
	internal class B0201LayoutPartsDataAccess : B0201BaseClass
	{
		/// <summary>取り込みを行うファイル名</summary>
		public static string FILE_NAME = @"\dt_layout_parts";

		/// <summary>サイトIDのカラム名</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";

		/// <summary>モジュールの表示位置</summary>
		public static string COLUMN_DISP_POSITION = "DISP_POSITION";

		/// <summary>モジュール間隔</summary>
		public static string COLUMN_MODULE_INTERVAL = "MODULE_INTERVAL";

		/// <summary>モジュール幅</summary>
		public static string COLUMN_PARTS_WIDTH = "PARTS_WIDTH";

		/// <summary>モジュール幅の単位</summary>
		public static string COLUMN_PARTS_WIDTH_UNIT = "PARTS_WIDTH_UNIT";

		/// <summary>データ取込先DataTable</summary>
		private System.Data.DataTable LayoutPartsDataTable = new System.Data.DataTable();

		/// <summary>カラム数</summary>
		protected static int COLUMNS_NUMBER = 4;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">サイト公開先デフォルトパス</param>
		public B0201LayoutPartsDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter) {
			// These base class members are shared state: Run uses SiteFolderName to build the file
			// path, SiteId to stamp every row, textConverter on every field and log for all error
			// reporting.
			this.SiteId = siteId;
			this.SiteFolderName = siteFolderName;
			this.CgiPass = cgiPass;
			this.textConverter = textConverter;
			log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

			// 作業用データテーブルを作成
			SetUpTabDataTable();
		}

		/// <summary>
		/// データ取込先DataTableのセットアップを行う
		/// </summary>
		public void SetUpTabDataTable() {
			// The table has five columns but each file line has four fields, because SITE_ID comes
			// from the constructor rather than the file. Adding a column name twice throws
			// DuplicateNameException, so this method can run only once per instance.
			LayoutPartsDataTable.Columns.Add(B0201LayoutPartsDataAccess.COLUMN_SITE_ID, typeof(int));
			LayoutPartsDataTable.Columns.Add(B0201LayoutPartsDataAccess.COLUMN_DISP_POSITION, typeof(string));
			LayoutPartsDataTable.Columns.Add(B0201LayoutPartsDataAccess.COLUMN_MODULE_INTERVAL, typeof(int));
			LayoutPartsDataTable.Columns.Add(B0201LayoutPartsDataAccess.COLUMN_PARTS_WIDTH, typeof(int));
			LayoutPartsDataTable.Columns.Add(B0201LayoutPartsDataAccess.COLUMN_PARTS_WIDTH_UNIT, typeof(string));
		}

		/// <summary>
		/// データファイルを読み込みDataTableにデータを格納し、
		/// DataTableに格納されたデータを使い、DB更新を行う。
		/// データファイルの存在が無い場合は、異常とせず、正常として処理を終了する。
		/// </summary>
		public void Run() {
			// line is declared outside the try block so the catch handlers can log the line that
			// was being processed when a failure occurred.
			FileStream fs = null;
			string line = string.Empty;
			string[] columnsValue;
			StreamReader stReader = null;
			System.Data.DataRow row;
			try {
				// ファイルの存在を調査し、存在している時は読み込む
				if (System.IO.File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION)) {
					fs = new FileStream(
						SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION,
						System.IO.FileMode.Open
						);
					// Code page 932 is Shift_JIS, the encoding the data file is decoded with.
					stReader = new System.IO.StreamReader(fs, System.Text.Encoding.GetEncoding(932));

					while ((line = stReader.ReadLine()) != null) {
						lock (this) {
						}
						// A line must split into exactly four tab-separated fields. A blank line
						// yields one field and a trailing tab yields five, so both stop the whole
						// import.
						columnsValue = line.Split('\t');
						// カラム数が想定数と異なる場合は処理を異常終了させる
						if (columnsValue.Length != B0201LayoutPartsDataAccess.COLUMNS_NUMBER) {
							lock (this) {
								log.Error("レイアウトパーツパーツ情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + line);
							}
							log.Error("レイアウトパーツパーツ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("レイアウトパーツパーツ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}
						row = LayoutPartsDataTable.NewRow();
						row[B0201LayoutPartsDataAccess.COLUMN_SITE_ID] = SiteId;
						// Fields map by position: 0 display position, 1 module interval, 2 parts
						// width, 3 width unit.
						row[B0201LayoutPartsDataAccess.COLUMN_DISP_POSITION] = textConverter.TextConvert(columnsValue[0]);
						row[B0201LayoutPartsDataAccess.COLUMN_MODULE_INTERVAL] = textConverter.TextConvert(columnsValue[1]);
						row[B0201LayoutPartsDataAccess.COLUMN_PARTS_WIDTH] = textConverter.TextConvert(columnsValue[2]);
						row[B0201LayoutPartsDataAccess.COLUMN_PARTS_WIDTH_UNIT] = textConverter.TextConvert(columnsValue[3]);
						LayoutPartsDataTable.Rows.Add(row);
					}
				} else {
					lock (this) {
						log.Debug("レイアウトパーツパーツ情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					return;
				}
				// IOエラー
			} catch (System.IO.IOException ioe) {
				lock (this) {
					log.Error("レイアウトパーツパーツ情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(ioe.ToString());
				}
				throw new AdvanceException("レイアウトパーツパーツ情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
			} catch (System.ArgumentException are) {
				lock (this) {
					log.Error("レイアウトパーツパーツ情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(are.ToString());
				}
				throw new AdvanceException("レイアウトパーツパーツ情報データファイル読み込み処理でエラーが発生しました(引数例外)。", are);
			} catch (System.FormatException fe) {
				lock (this) {
					log.Error("レイアウトパーツパーツ情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(fe.ToString());
				}
				throw new AdvanceException("レイアウトパーツパーツ情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", fe);
			} catch (System.OverflowException oe) {
				lock (this) {
					log.Error("レイアウトパーツパーツ情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(oe.ToString());
				}
				throw new AdvanceException("レイアウトパーツパーツ情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", oe);
			} finally {
				// This runs on every path, including the early return for a missing file, so the
				// file handle is released before Insert starts.
				if (fs != null) {
					fs.Close();
				}
			}

			// Insert is reached only when every line parsed without error, so one bad line
			// prevents the whole file from being inserted.
			Insert();
		}

		/// <summary>
		/// レイアウトパーツ情報のDB登録を行う
		/// </summary>
		public void Insert() {
			AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();
			String sqlInsertStr =
				"INSERT INTO DT_LAYOUT_PARTS " +
				" ( " +
				"SITE_ID, " +
				"DISP_POSITION, " +
				"MODULE_INTERVAL, " +
				"PARTS_WIDTH, " +
				"PARTS_WIDTH_UNIT " +
				") " +
				" VALUES " +
				"( ?, ?, ?, ?, ? ) ";

			// The rows are split into batches of LIMIT_RECODE_NUMBER. For example, with a limit of
			// 100 and 250 rows, the remainder is 50 and the quotient is 2, so the 50 leftover rows
			// make a third batch. With an empty table there are zero batches and no transaction is
			// opened.
			int rowCount = LayoutPartsDataTable.Rows.Count % LIMIT_RECODE_NUMBER;

			int sumCount = LayoutPartsDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if (rowCount > 0) {
				sumCount = sumCount + 1;
			}

			int rowPos = 0;
			System.Data.DataRow row;
			System.Data.OleDb.OleDbCommand command;

			for (int count = 0; count < sumCount; count++) {
				// Each batch is its own transaction, so a failure in a later batch does not undo
				// batches that were already committed.
				util.BeginTrans();

				for (int loopCnt = 0; loopCnt < B0201BaseClass.LIMIT_RECODE_NUMBER; loopCnt++) {
					// This break ends the last, partial batch. In the 250-row example, the third
					// batch stops at index 250 after inserting 50 rows.
					if (count * B0201BaseClass.LIMIT_RECODE_NUMBER + loopCnt >= LayoutPartsDataTable.Rows.Count) {
						break;
					}

					rowPos = count * B0201BaseClass.LIMIT_RECODE_NUMBER + loopCnt;

					row = LayoutPartsDataTable.Rows[rowPos];

					// OleDb binds the ? placeholders by position, not by name, so the parameters
					// must be added in the same order as the column list.
					command = new System.Data.OleDb.OleDbCommand(sqlInsertStr);
					command.Parameters.Add(new OleDbParameter("SITE_ID", row[B0201LayoutPartsDataAccess.COLUMN_SITE_ID]));
					command.Parameters.Add(new OleDbParameter("DISP_POSITION", row[B0201LayoutPartsDataAccess.COLUMN_DISP_POSITION]));
					command.Parameters.Add(new OleDbParameter("MODULE_INTERVAL", row[B0201LayoutPartsDataAccess.COLUMN_MODULE_INTERVAL]));
					command.Parameters.Add(new OleDbParameter("PARTS_WIDTH", row[B0201LayoutPartsDataAccess.COLUMN_PARTS_WIDTH]));
					command.Parameters.Add(new OleDbParameter("PARTS_WIDTH_UNIT", row[B0201LayoutPartsDataAccess.COLUMN_PARTS_WIDTH_UNIT]));
					try {
						// If an insert fails, only the current batch is rolled back, and the error
						// is rethrown as a SystemException instead of an AdvanceException.
						util.Update(command);
					} catch (AdvanceException ex) {
						util.Rollback();
						lock (this) {
							log.Error("レイアウトパーツパーツ情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(ex.ToString());
						}
						throw new System.SystemException("レイアウトパーツパーツ情報DB書き込み処理でエラーが発生しました(更新エラー)。", ex);
					}
				}
				try {
					// A commit failure is logged and rethrown as a SystemException, which stops
					// all remaining batches.
					util.Commit();
				} catch (AdvanceException ex) {
					lock (this) {
						log.Error("レイアウトパーツパーツ情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(ex.ToString());
					}
					throw new System.SystemException("レイアウトパーツパーツ情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ex);
				}
			}
		}
	}
}
