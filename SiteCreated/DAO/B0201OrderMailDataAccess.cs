/*
 * Imports the order confirmation mail settings for one site, address, subject, header and footer,
 * from a tab-separated Shift_JIS data file into DT_ORDER_MAIL. The constructor fills the base
 * class members and defines the work table. Run parses every line into that table and calls Insert
 * only after the file has been read completely. Insert then writes the rows in fixed-size batches,
 * each committed separately. If the data file is absent, the import ends normally and nothing is
 * inserted.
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
	/// 注文確認メール情報を取り扱うデータアクセスクラス。
	/// </summary>
	internal class B0201OrderMailDataAccess : B0201BaseClass
	{
		/// <summary>取り込みを行うファイル名</summary>
		public static string FILE_NAME = @"\dt_order_mail";

		/// <summary>サイトIDのカラム名</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";

		/// <summary>メール送信先アドレス</summary>
		public static string COLUMN_MAIL_ADDRESS = "MAIL_ADDRESS";

		/// <summary>メールタイトル</summary>
		public static string COLUMN_MAIL_SUBJECT = "MAIL_SUBJECT";

		/// <summary>メールヘッダー</summary>
		public static string COLUMN_MAIL_HEADER = "MAIL_HEADER";

		/// <summary>メールフッター</summary>
		public static string COLUMN_MAIL_FOOTER = "MAIL_FOOTER";

		/// <summary>データ取込先DataTable</summary>
		private System.Data.DataTable OrderMailDataTable = new System.Data.DataTable();

		/// <summary>カラム数</summary>
		protected static int COLUMNS_NUMBER = 4;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">サイト公開先デフォルトパス</param>
		/// <param name="textConverter">テキスト変換オブジェクト</param>
		public B0201OrderMailDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter) {
			// Run and Insert rely on these base class members: the folder name for the file path,
			// the ID stamped on every row, the converter applied to every field, and the logger.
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
			// SITE_ID is the only integer column, and it is filled from the constructor. The other
			// four columns are strings taken in file order. Running this setup a second time would
			// throw DuplicateNameException.
			OrderMailDataTable.Columns.Add(B0201OrderMailDataAccess.COLUMN_SITE_ID, typeof(int));
			OrderMailDataTable.Columns.Add(B0201OrderMailDataAccess.COLUMN_MAIL_ADDRESS, typeof(string));
			OrderMailDataTable.Columns.Add(B0201OrderMailDataAccess.COLUMN_MAIL_SUBJECT, typeof(string));
			OrderMailDataTable.Columns.Add(B0201OrderMailDataAccess.COLUMN_MAIL_HEADER, typeof(string));
			OrderMailDataTable.Columns.Add(B0201OrderMailDataAccess.COLUMN_MAIL_FOOTER, typeof(string));
		}

		/// <summary>
		/// データファイルを読み込みDataTableにデータを格納し、
		/// DataTableに格納されたデータを使い、DB更新を行う。
		/// データファイルの存在が無い場合は、異常とせず、正常として処理を終了する。
		/// </summary>
		public void Run() {
			FileStream fs = null;
			// line is kept outside the try block so that each catch handler can log the text it
			// failed on.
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
					// The file is decoded as code page 932, which is Shift_JIS.
					stReader = new System.IO.StreamReader(fs, System.Text.Encoding.GetEncoding(932));

					while ((line = stReader.ReadLine()) != null) {
						// Exactly four fields are required. An empty line or an extra tab changes
						// the count and aborts the import before any database write.
						columnsValue = line.Split('\t');
						// カラム数が想定数と異なる場合は処理を異常終了させる
						if (columnsValue.Length != B0201OrderMailDataAccess.COLUMNS_NUMBER) {
							lock (this) {
								log.Error("注文確認メール情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + line);
							}
							log.Error("注文確認メール情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("注文確認メール情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}
						row = OrderMailDataTable.NewRow();
						row[B0201OrderMailDataAccess.COLUMN_SITE_ID] = SiteId;
						// Fields map by position: 0 address, 1 subject, 2 header, 3 footer. Each
						// one passes through the converter before it is stored.
						row[B0201OrderMailDataAccess.COLUMN_MAIL_ADDRESS] = textConverter.TextConvert(columnsValue[0]);
						row[B0201OrderMailDataAccess.COLUMN_MAIL_SUBJECT] = textConverter.TextConvert(columnsValue[1]);
						row[B0201OrderMailDataAccess.COLUMN_MAIL_HEADER] = textConverter.TextConvert(columnsValue[2]);
						row[B0201OrderMailDataAccess.COLUMN_MAIL_FOOTER] = textConverter.TextConvert(columnsValue[3]);
						OrderMailDataTable.Rows.Add(row);
					}
				} else {
					lock (this) {
						log.Debug("注文確認メール情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					return;
				}
				// IOエラー
			} catch (System.IO.IOException ioe) {
				lock (this) {
					log.Error("注文確認メール情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(ioe.ToString());
				}
				throw new AdvanceException("注文確認メール情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
			} catch (System.ArgumentException are) {
				lock (this) {
					log.Error("注文確認メール情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(are.ToString());
				}
				throw new AdvanceException("注文確認メール情報データファイル読み込み処理でエラーが発生しました(引数例外)。", are);
			} catch (System.FormatException fe) {
				lock (this) {
					log.Error("注文確認メール情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(fe.ToString());
				}
				throw new AdvanceException("注文確認メール情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", fe);
			} catch (System.OverflowException oe) {
				lock (this) {
					log.Error("注文確認メール情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + line);
					log.Debug(oe.ToString());
				}
				throw new AdvanceException("注文確認メール情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", oe);
			} finally {
				// Closing the reader also closes the underlying FileStream. This runs on every
				// path, including the early return.
				if (stReader != null) {
					stReader.Close();
				}
			}

			// This call is reached only after a complete, error-free read, so a partially parsed
			// file is never inserted.
			Insert();
		}

		/// <summary>
		/// 注文確認メール情報のDB登録を行う
		/// </summary>
		public void Insert() {
			AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();
			String sqlInsertStr =
				"INSERT INTO DT_ORDER_MAIL " +
				" ( " +
				"SITE_ID, " +
				"MAIL_ADDRESS, " +
				"MAIL_SUBJECT, " +
				"MAIL_HEADER, " +
				"MAIL_FOOTER " +
				") " +
				" VALUES " +
				"(?, ?, ?, ?, ?) ";

			// The batch count rounds up. For example, with a limit of 100 and 101 rows, 101 / 100
			// is 1 and the remainder 1 adds a batch, giving 2 batches, the second holding one row.
			int rowCount = OrderMailDataTable.Rows.Count % LIMIT_RECODE_NUMBER;

			int sumCount = OrderMailDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if (rowCount > 0) {
				sumCount = sumCount + 1;
			}

			int rowPos = 0;
			System.Data.DataRow row;
			System.Data.OleDb.OleDbCommand command;

			for (int count = 0; count < sumCount; count++) {
				// A separate transaction is opened for each batch, and batches committed earlier
				// stay in place if a later one fails.
				util.BeginTrans();

				for (int loopCnt = 0; loopCnt < B0201BaseClass.LIMIT_RECODE_NUMBER; loopCnt++) {
					// This stops the final batch once the absolute row index reaches the table's
					// row count.
					if (count * B0201BaseClass.LIMIT_RECODE_NUMBER + loopCnt >= OrderMailDataTable.Rows.Count) {
						break;
					}

					rowPos = count * B0201BaseClass.LIMIT_RECODE_NUMBER + loopCnt;

					row = OrderMailDataTable.Rows[rowPos];

					// The placeholders are positional under OleDb, so the order of the Add calls
					// must follow the INSERT column order.
					command = new System.Data.OleDb.OleDbCommand(sqlInsertStr);
					command.Parameters.Add(new OleDbParameter("SITE_ID", row[B0201OrderMailDataAccess.COLUMN_SITE_ID]));
					command.Parameters.Add(new OleDbParameter("MAIL_ADDRESS", row[B0201OrderMailDataAccess.COLUMN_MAIL_ADDRESS]));
					command.Parameters.Add(new OleDbParameter("MAIL_SUBJECT", row[B0201OrderMailDataAccess.COLUMN_MAIL_SUBJECT]));
					command.Parameters.Add(new OleDbParameter("MAIL_HEADER", row[B0201OrderMailDataAccess.COLUMN_MAIL_HEADER]));
					command.Parameters.Add(new OleDbParameter("MAIL_FOOTER", row[B0201OrderMailDataAccess.COLUMN_MAIL_FOOTER]));

					try {
						// A failed insert rolls back only the open batch, then surfaces as a
						// SystemException wrapping the AdvanceException.
						util.Update(command);
					} catch (AdvanceException ex) {
						util.Rollback();
						lock (this) {
							log.Error("注文確認メール情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(ex.ToString());
						}
						throw new System.SystemException("注文確認メール情報DB書き込み処理でエラーが発生しました(更新エラー)。", ex);
					}
				}
				try {
					// If the commit fails, the error is logged and rethrown as a SystemException,
					// and no further batches are attempted.
					util.Commit();
				} catch (AdvanceException ex) {
					lock (this) {
						log.Error("注文確認メール情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(ex.ToString());
					}
					throw new System.SystemException("注文確認メール情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ex);
				}
			}
		}
	}
}
