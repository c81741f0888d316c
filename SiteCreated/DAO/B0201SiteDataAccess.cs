/*
 * Loads a site's page and header settings from a tab-separated file into DT_SITE. Construction
 * stores the site ID, folder name, CGI path and text converter in inherited members and builds a
 * fifteen-column in-memory table. Run reads each line of the file found under SITE_PASS, the site
 * folder, TMP_PASS, FILE_NAME and DAT_EXTENSION, converts its fourteen text fields into a row, and
 * then hands the whole table to Insert. Insert writes the rows through one data-access helper,
 * committing in transactions of at most LIMIT_RECODE_NUMBER rows. Reading failures surface as
 * AdvanceException and database failures as SystemException, each after being logged.
 */
using System;
using System.Reflection;
using System.Data;
using System.IO;
using SHARP.Advance.Win.Common;
using System.Data.OleDb;

namespace SHARP.Advance.Win.SiteCreated.DAO {

	class B0201SiteDataAccess : B0201BaseClass {

		#region メンバ

		/// <summary>
		///  SiteDataTable 変更不可
		/// </summary>
		private DataTable SiteDataTable = new DataTable();

		#endregion

		#region 定数

		#region 数値

		/// <summary>
		/// Number of fields expected per line. The table has fifteen columns because SITE_ID comes
		/// from the constructor, so a line needs exactly fourteen tab-separated values, empty ones
		/// included.
		/// </summary>
		protected static int COLUMNS_NUMBER = 14;

		#endregion

        #region コラム名

		/// <summary>Cgiファイル格納パス</summary>
		public static String FILE_NAME = @"\dt_site";

		/// <summary>サイトID</summary>
		public static String COLUMN_SITE_ID = "SITE_ID";

		/// <summary>Metaタグに記載する情報ページURL</summary>
		public static String COLUMN_META_INFO_PAGE = "META_INFO_PAGE";

		/// <summary>トップページタイトル</summary>
		public static String COLUMN_TITLE = "TITLE";

		/// <summary>Metaタグ記載：サイト概要</summary>
		public static String COLUMN_OUTLINE_SITE = "OUTLINE_SITE";

		/// <summary>Metaタグ記載：キーワードタグ1</summary>
		public static String COLUMN_KEYWORD1 = "KEYWORD1";

		/// <summary>Metaタグ記載：キーワードタグ2</summary>
		public static String COLUMN_KEYWORD2 = "KEYWORD2";

		/// <summary>Metaタグ記載：キーワードタグ3</summary>
		public static String COLUMN_KEYWORD3 = "KEYWORD3";

		/// <summary>Metaタグ記載：キーワードタグ4</summary>
		public static String COLUMN_KEYWORD4 = "KEYWORD4";

		/// <summary>Metaタグ記載：キーワードタグ5</summary>
		public static String COLUMN_KEYWORD5 = "KEYWORD5";

		/// <summary>Metaタグ記載：キーワードタグ6</summary>
		public static String COLUMN_KEYWORD6 = "KEYWORD6";

		/// <summary>Metaタグ記載：キーワードタグ7</summary>
		public static String COLUMN_KEYWORD7 = "KEYWORD7";

		/// <summary>Metaタグ記載：キーワードタグ8</summary>
		public static String COLUMN_KEYWORD8 = "KEYWORD8";

		/// <summary>Metaタグ記載：キーワードタグ9</summary>
		public static String COLUMN_KEYWORD9 = "KEYWORD9";

		/// <summary>Metaタグ記載：キーワードタグ10</summary>
		public static String COLUMN_KEYWORD10 = "KEYWORD10";

		/// <summary>HTMLヘッダファイルで使用する個々の文字列（ファイル名を送信）</summary>
		public static String COLUMN_HEADER_ADDITION = "HEADER_ADDITION";
		#endregion

		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">CGI格納先ルートパス</param>
		/// <param name="textConverter">データ変換クラスのインスタンス</param>
		public B0201SiteDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter) {

			SiteId = siteId;
			SiteFolderName = siteFolderName;
			CgiPass = cgiPass;
			this.textConverter = textConverter;

			log = new Logging(MethodBase.GetCurrentMethod().DeclaringType);
			// The columns are created here so that Run can add rows right after construction.
			SetUpTabDataTable();

		}

        /// <summary>
        /// Creates the fifteen columns in the same order the INSERT lists them; only SITE_ID is
        /// typed int. The constructor already invokes this method, and a repeat call on the same
        /// instance fails with DuplicateNameException because each column name would be added
        /// twice.
        /// </summary>
        public void SetUpTabDataTable() {

            SiteDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            SiteDataTable.Columns.Add(COLUMN_META_INFO_PAGE, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_TITLE, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_OUTLINE_SITE, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD1, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD2, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD3, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD4, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD5, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD6, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD7, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD8, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD9, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_KEYWORD10, typeof(string));
            SiteDataTable.Columns.Add(COLUMN_HEADER_ADDITION, typeof(string));
        }

		#endregion

		#region メソッド

		/// <summary>
		/// 実行メソッド
		/// </summary>
		public void Run() {

			#region templet変数

			//FileStream読み込みファイル操作
			FileStream fileStream = null;

			//一行データ格納用
			string data = string.Empty;

			//分割したデータを格納する文字列配列
			string[] splitedData;

			//読み込み用ストリーム
			StreamReader streamReader = null;

			//一行をデータセット化するDataRow子クラス
			DataRow dataRow;

			#endregion

			// The whole read runs inside this try. When the file is missing, the method logs at
			// debug level and returns before Insert, so an absent file writes nothing and raises
			// nothing. The finally below runs on every exit and closes the reader if one was
			// opened.
			try {

				//指定フォルダにファイルがあるかチェック
				if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION)) {

					// ファイルオブジェクト生成
					fileStream = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open); //FileMode.Openでファイルが無いとファイルオープンエラー

					// ストリーム生成
					streamReader = new StreamReader(fileStream, System.Text.Encoding.GetEncoding(932));

					// データ取り込み＆読み込み
					while ((data = streamReader.ReadLine()) != null) {

						//"\t"でデータ分割
						splitedData = data.Split('\t');

						//カラム数のチェック
						if (splitedData.Length != COLUMNS_NUMBER) {

							// The lock keeps this error's three messages together with respect to
							// anything else that locks this instance.
							lock (this) {
								log.Error("サイト情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + data);
							}
							log.Error("サイト情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							// A line containing thirteen tab characters yields fourteen fields and
							// passes; a blank line yields a single empty field and fails here.
							// Because every catch below rethrows, any reading failure leaves
							// Insert uncalled, so no partial file content reaches the database.
							throw new AdvanceException("サイト情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						//データをセット
						dataRow = SiteDataTable.NewRow();
						// SITE_ID always comes from the constructor's siteId and never from the
						// file, so every row of one run carries the same site ID.
						dataRow[COLUMN_SITE_ID] = SiteId;
						// Each of the fourteen fields passes through textConverter.TextConvert and
						// is stored by position. Field 0 is the info page, 1 the title, 2 the
						// outline, 3 to 12 the ten keywords, and 13 the header addition.
						// Reordering these lines changes which file column lands in which table
						// column.
						dataRow[COLUMN_META_INFO_PAGE] = textConverter.TextConvert(splitedData[0]);
						dataRow[COLUMN_TITLE] = textConverter.TextConvert(splitedData[1]);
						dataRow[COLUMN_OUTLINE_SITE] = textConverter.TextConvert(splitedData[2]);
						dataRow[COLUMN_KEYWORD1] = textConverter.TextConvert(splitedData[3]);
						dataRow[COLUMN_KEYWORD2] = textConverter.TextConvert(splitedData[4]);
						dataRow[COLUMN_KEYWORD3] = textConverter.TextConvert(splitedData[5]);
						dataRow[COLUMN_KEYWORD4] = textConverter.TextConvert(splitedData[6]);
						dataRow[COLUMN_KEYWORD5] = textConverter.TextConvert(splitedData[7]);
						dataRow[COLUMN_KEYWORD6] = textConverter.TextConvert(splitedData[8]);
						dataRow[COLUMN_KEYWORD7] = textConverter.TextConvert(splitedData[9]);
						dataRow[COLUMN_KEYWORD8] = textConverter.TextConvert(splitedData[10]);
						dataRow[COLUMN_KEYWORD9] = textConverter.TextConvert(splitedData[11]);
						dataRow[COLUMN_KEYWORD10] = textConverter.TextConvert(splitedData[12]);
						dataRow[COLUMN_HEADER_ADDITION] = textConverter.TextConvert(splitedData[13]);

						// Nothing checks for repeated lines. A two-line file yields two rows with
						// the same SITE_ID, and Insert sends both.
						SiteDataTable.Rows.Add(dataRow);

					}

				} else {

					lock (this) {
						log.Debug("サイト情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}

					// Returning here skips Insert as well as the row-building loop.
					return;

				}

			} catch (IOException IOException) {
				// The logged path is rebuilt from the same pieces as the path that was opened.
				lock (this) {
					log.Error("サイト情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(IOException.ToString());
				}
				throw new AdvanceException("サイト情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", IOException);

			} catch (ArgumentException ArgumentException) {
				// Handles an ArgumentException raised while opening the file or filling a row.
				// data holds the last line read, or an empty string if no line had been read yet.
				lock (this) {
					log.Error("サイト情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(ArgumentException.ToString());
				}
				throw new AdvanceException("サイト情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ArgumentException);

			} catch (FormatException FormatException) {
				// The format and overflow handlers follow the same pattern: they log the current
				// line, then wrap the cause in AdvanceException.
				lock (this) {
					log.Error("サイト情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(FormatException.ToString());
				}
				throw new AdvanceException("サイト情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", FormatException);

			} catch (OverflowException OverflowException) {
				lock (this) {
					log.Error("サイト情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(OverflowException.ToString());
				}
				throw new AdvanceException("サイト情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", OverflowException);

			} finally {

				//ファイルが開いていれば閉じる
				if (streamReader != null) {
					// Closing the StreamReader also closes the FileStream beneath it, so only the
					// reader needs to be closed here.
					streamReader.Close();
				}

			}

			//DB書き込み
			Insert();

		}


		#region Insert

		/// <summary>
        /// Insert
        /// DB書込み
		/// </summary>
		public void Insert() {

			// One helper instance carries the state that BeginTrans, Update, Rollback and Commit
			// act on across every batch.
			AdvanceDataAcccessUtil dataUtil = new AdvanceDataAcccessUtil();

			#region SQL文

            // OLE DB binds "?" by position, so the fifteen placeholders pair with the fifteen
            // parameters in the order they are added below, not by their names.
            string insertSqlStr =
                " INSERT INTO DT_SITE "
                + " ( "
                + "     SITE_ID, "
                + "     META_INFO_PAGE, "
                + "     TITLE, "
                + "     OUTLINE_SITE, "
                + "     KEYWORD1, "
                + "     KEYWORD2 , "
                + "     KEYWORD3, "
                + "     KEYWORD4, "
                + "     KEYWORD5, "
                + "     KEYWORD6, "
                + "     KEYWORD7, "
                + "     KEYWORD8, "
                + "     KEYWORD9 , "
                + "     KEYWORD10, "
                + "     HEADER_ADDITION"
                + " ) "
                + " VALUES "
                + " ( "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ?, "
                + "     ? "
                + " ) ";

			#endregion

			//ループ回数（端数があれば+1）
			int amari = SiteDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			// The count is rounded up. With a limit of 10 and 25 rows, the remainder is 5, so loop
			// rises from 2 to 3. Exactly 20 rows give 2 batches, and zero rows give no batch and
			// no transaction.
			int loop = SiteDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if (amari > 0) {
				loop++;
			}
			int index = 0;

			for (int i = 0; i < loop; i++) {

				// A transaction is opened for each batch, and each batch commits on its own. An
				// error in batch 3 therefore leaves batches 1 and 2 already stored in DT_SITE.
				dataUtil.BeginTrans();

				//件数制限つき、件数分処理
				for (int j = 0; j < LIMIT_RECODE_NUMBER && i * LIMIT_RECODE_NUMBER + j < SiteDataTable.Rows.Count; j++) {

					// The absolute row index is computed from the batch number and the offset. In
					// the example, batch i = 2 starts at 2 * 10 + 0 = 20, and the loop guard stops
					// after index 24.
					index = i * LIMIT_RECODE_NUMBER + j;

					DataRow dataRow = SiteDataTable.Rows[index];
					// A new command is created for each row and holds only that row's values.
					OleDbCommand command = new OleDbCommand(insertSqlStr);

                    // The parameter order mirrors the INSERT column list. Adding, removing or
                    // moving a column needs the same change in the SQL, in SetUpTabDataTable and
                    // in Run.
                    command.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, dataRow[COLUMN_SITE_ID]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_META_INFO_PAGE, dataRow[COLUMN_META_INFO_PAGE]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_TITLE, dataRow[COLUMN_TITLE]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_OUTLINE_SITE, dataRow[COLUMN_OUTLINE_SITE]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD1, dataRow[COLUMN_KEYWORD1]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD2, dataRow[COLUMN_KEYWORD2]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD3, dataRow[COLUMN_KEYWORD3]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD4, dataRow[COLUMN_KEYWORD4]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD5, dataRow[COLUMN_KEYWORD5]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD6, dataRow[COLUMN_KEYWORD6]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD7, dataRow[COLUMN_KEYWORD7]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD8, dataRow[COLUMN_KEYWORD8]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD9, dataRow[COLUMN_KEYWORD9]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_KEYWORD10, dataRow[COLUMN_KEYWORD10]));
                    command.Parameters.Add(new OleDbParameter(COLUMN_HEADER_ADDITION, dataRow[COLUMN_HEADER_ADDITION]));

					try {

						dataUtil.Update(command);
					} catch (AdvanceException e) {

						// The rollback undoes only this batch's uncommitted rows. The error is
						// then wrapped in SystemException with the original kept as the inner
						// exception.
						dataUtil.Rollback();
						lock (this) {
							log.Error("サイト情報データファイルDB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}
						throw new SystemException("サイト情報データファイルDB書き込み処理でエラーが発生しました(更新エラー)。", e);
					}
				}

				try {

					// Committing ends the batch. A failure here is logged and wrapped in
					// SystemException without a rollback call.
					dataUtil.Commit();

				} catch (AdvanceException e) {

					lock (this) {
						log.Error("サイト情報データファイルDB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new SystemException("サイト情報データファイルDB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}
			}
		}
		#endregion

		#endregion

	}
}
