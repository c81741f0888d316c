/*
 * Reads a tab-separated slideshow module settings file from the site's temporary folder, turns
 * each line into a row of an in-memory table stamped with the site ID, and then inserts those rows
 * into DT_MODULE_SLIDESHOW. The constructor stores the site ID, folder, CGI path and text
 * converter in base-class members, creates the log and builds the table's twelve columns. Run then
 * fills that table and calls Insert only after the whole file has been read and the reader closed.
 * Read failures are logged and rethrown as AdvanceException, while database failures are rethrown
 * as SystemException. Insert writes the rows in batches, each inside its own transaction.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;

using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO {

	#region CLASS SPEC
	/// <summary>
	///ホームページの作成処理 スライドショーモジュールモジュール設定情報データファイル登録クラス
	///</summary>
	/// <remarks>
	///システム名 : ADVANCE-Site
	///サブ  システム名 : ホームページの作成処理 スライドショーモジュールモジュール設定情報データファイル登録
	///作    成  日  時 : 2005/06/24
	///</remarks>
	#endregion

	internal class B0201ModduleSlideshowDataAccess : B0201BaseClass {
		/// <summary>
		/// スライドショーモジュールモジュール設定情報データファイル項目数
		/// </summary>
		protected static int COLUMNS_NUMBER = 11;

		/// <summary>
		/// スライドショーモジュールモジュール設定情報ファイル名
		/// </summary>
		public static string FILE_NAME = @"\dt_module_slideshow";

		/// <summary>
		/// サイトID指定カラム名
		/// </summary>
		public static string COLUMN_SITE_ID = "SITE_ID";

		///<summary>
		/// 指定カラム名
		/// </summary>
		public static string COLUMN_MODULE_ID = "MODULE_ID";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_SHOW_TITLE = "SHOW_TITLE";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_CHANGE_INTERVAL = "CHANGE_INTERVAL";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH1 = "IMAGE_PATH1";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH2 = "IMAGE_PATH2";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH3 = "IMAGE_PATH3";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH4 = "IMAGE_PATH4";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH5 = "IMAGE_PATH5";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH6 = "IMAGE_PATH6";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH7 = "IMAGE_PATH7";

		///<summary>
		/// 指定カラム名
		/// </summary>
        public static string COLUMN_IMAGE_PATH8 = "IMAGE_PATH8";

        ///<summary>
        /// モジュール項目情報テーブル作成用テーブル
        ///</summary>
        private System.Data.DataTable ModduleSlideshowDataTable = new System.Data.DataTable();

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">CGIのパス</param>
		/// <param name="textConverter">テキスト変換クラス</param>
		public B0201ModduleSlideshowDataAccess( int siteId, string siteFolderName, string cgiPass, B0213 textConverter ){
			// メンバ初期化
			this.SiteId = siteId;
			// The folder name becomes part of the data file path that Run builds.
			this.SiteFolderName = siteFolderName;
			this.CgiPass = cgiPass;
			// The converter is applied to every text field before it is stored, so it must be set
			// before Run is called.
			this.textConverter = textConverter;

			// ログ設定
			this.log = new SHARP.Advance.Win.Common.Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

			// テーブル設定
			this.SetUpTabDataTable();
		}
		#endregion

		#region SetUpTabDataTable テーブルの作成
		/// <summary>
		/// テーブルの作成
		/// </summary>
		public void SetUpTabDataTable() {
			// SITE_ID is filled from the constructor's siteId rather than from the file. That is
			// why the table has twelve columns while each file line carries COLUMNS_NUMBER (11)
			// fields.
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_SITE_ID ,typeof(int) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_MODULE_ID ,typeof(int) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_SHOW_TITLE ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_CHANGE_INTERVAL ,typeof(int) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH1 ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH2 ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH3 ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH4 ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH5 ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH6 ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH7 ,typeof(string) );
			this.ModduleSlideshowDataTable.Columns.Add( COLUMN_IMAGE_PATH8 ,typeof(string) );
		}
		#endregion

		#region Run
		/// <summary>
		/// データファイルを読み込みDBへ書き込みを行う
		/// </summary>
		public void Run() {
			FileStream fileStream = null;
			string line = String.Empty;
			StreamReader reader = null;
			try {
				// テーブルに値を設定する
				if ( System.IO.File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION) ) {
					// ファイルストリームを開く
					fileStream = new System.IO.FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, System.IO.FileMode.Open);
					// Code page 932 is Shift_JIS, so the data file is decoded as Japanese Windows
					// text.
					reader = new System.IO.StreamReader(fileStream, System.Text.Encoding.GetEncoding(932));

					DataRow row;
					string[] columns;
					// Each line is one record. An empty file adds no rows, and Insert then runs
					// zero batches.
					while ( (line =  reader.ReadLine()) != null ) {
						// タブ区切りで切り分ける
						columns = line.Split('\t');
						// A line must split into exactly 11 fields. A blank line splits into one
						// field, and a trailing tab adds a twelfth, so both stop the whole run.
						// Rows already added stay in the table, but Insert is never reached.
						if ( columns.Length != COLUMNS_NUMBER ) {
							// Holding the instance lock keeps these log entries together with
							// respect to other code that locks the same object.
							lock(this) {
								log.Error("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + line );
							}
							log.Error("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new SHARP.Advance.Win.Common.AdvanceException("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						// テーブルに読み込んだ値を設定
						row = ModduleSlideshowDataTable.NewRow();
						// Every row gets the same site ID, taken from the constructor.
						row[COLUMN_SITE_ID] = SiteId;
						// An empty field becomes DBNull, which later passes into the INSERT as a
						// NULL parameter.
						if ( columns[0].Equals("") ) {
							row[COLUMN_MODULE_ID] = System.DBNull.Value;
						} else {
							// int.Parse throws FormatException for text such as "abc" and
							// OverflowException for "3000000000". Both are caught below and logged
							// together with the offending line.
							row[COLUMN_MODULE_ID] = int.Parse(columns[0]);
						}
						// Field order in the file is fixed: module ID, title, interval, then image
						// paths 1 to 8 in fields 3 to 10.
						row[COLUMN_SHOW_TITLE] = textConverter.TextConvert(columns[1]);
						if ( columns[2].Equals("") ) {
							row[COLUMN_CHANGE_INTERVAL] = System.DBNull.Value;
						} else {
							row[COLUMN_CHANGE_INTERVAL] = int.Parse(columns[2]);
						}
						row[COLUMN_IMAGE_PATH1] = textConverter.TextConvert(columns[3]);
						row[COLUMN_IMAGE_PATH2] = textConverter.TextConvert(columns[4]);
						row[COLUMN_IMAGE_PATH3] = textConverter.TextConvert(columns[5]);
						row[COLUMN_IMAGE_PATH4] = textConverter.TextConvert(columns[6]);
						row[COLUMN_IMAGE_PATH5] = textConverter.TextConvert(columns[7]);
						row[COLUMN_IMAGE_PATH6] = textConverter.TextConvert(columns[8]);
						row[COLUMN_IMAGE_PATH7] = textConverter.TextConvert(columns[9]);
						row[COLUMN_IMAGE_PATH8] = textConverter.TextConvert(columns[10]);
						this.ModduleSlideshowDataTable.Rows.Add(row);
					}
				} else {
					lock(this) {
						log.Debug("スライドショーモジュールモジュール設定情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					// A missing file is not an error. The method returns without calling Insert,
					// so nothing is written to the database.
					return;
				}
			} catch (IOException ioExcep) {
				lock(this) {
					log.Error("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(ioExcep.ToString());
				}
				throw new SHARP.Advance.Win.Common.AdvanceException("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。",ioExcep);
			} catch (ArgumentException argExcep) {
				lock(this) {
					log.Error("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラー(引数例外)");
					// line still holds the last line read, so the log shows the record being
					// processed when the exception occurred.
					log.Debug("読み込みデータ：" + line );
					log.Debug(argExcep.ToString());
				}
				throw new SHARP.Advance.Win.Common.AdvanceException("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。",argExcep);
			} catch (FormatException formatExcep) {
				lock(this) {
					log.Error("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + line );
					log.Debug(formatExcep.ToString());
				}
				throw new SHARP.Advance.Win.Common.AdvanceException("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。",formatExcep);
			}	catch (OverflowException overflowExcep) {
				lock(this) {
					log.Error("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + line );
					log.Debug(overflowExcep.ToString());
				}
				throw new SHARP.Advance.Win.Common.AdvanceException("スライドショーモジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。",overflowExcep);
			} finally {
				if ( reader != null ) {
					// Closing the StreamReader also closes the FileStream it wraps.
					reader.Close();
				}
			}

			// DBに書き込む
			this.Insert();
		}
		#endregion

		#region Insert
		/// <summary>
		/// DB書込処理を行う
		/// </summary>
		public void Insert(){

			// Each call creates its own access helper, and all batches below share it for their
			// transactions.
			AdvanceDataAcccessUtil dataAccessUtil = new AdvanceDataAcccessUtil();
			// OleDb binds ? placeholders by position, not by name, so the parameters below must be
			// added in exactly this column order.
			String insertSQL = "INSERT INTO DT_MODULE_SLIDESHOW "
				+ " ( SITE_ID, MODULE_ID, SHOW_TITLE, CHANGE_INTERVAL, IMAGE_PATH1 "
				+ "  , IMAGE_PATH2, IMAGE_PATH3, IMAGE_PATH4, IMAGE_PATH5, IMAGE_PATH6 "
				+ "  , IMAGE_PATH7, IMAGE_PATH8 )"
				+ " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

            #region SQL保存処理
            // 登録するレコード数が上限件数を超える場合は上限件数以下ずつに分けて
            // 繰り返し登録する。
            int limitKamp = ModduleSlideshowDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            // Together with the remainder computed above, this gives the number of batches rounded
            // up. For example, with a limit of 100 and 250 rows, 250 / 100 = 2 and 250 % 100 = 50,
            // so the count becomes 3. With zero rows there are zero batches and no transaction is
            // started.
            int limitRecord = ModduleSlideshowDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if ( limitKamp > 0 ) {
                limitRecord++;
            }
            int k = 0;
            int l = 0;
            // SQLを上限件数単位でトランザクションコントロールしながら実行する。
            for ( ; l < limitRecord; l++ ) {
                // Each batch has its own transaction, so batches committed earlier stay in the
                // database if a later batch fails.
                dataAccessUtil.BeginTrans();
                for ( int j = 0; j < LIMIT_RECODE_NUMBER; j++ ) {
                    // k is the absolute row index. In the example above, batch l = 2 with j = 49
                    // gives 249, the last row. At j = 50, k reaches 250 and the inner loop stops
                    // early.
                    k = ( l * LIMIT_RECODE_NUMBER ) + j ;
                    if ( k >= ModduleSlideshowDataTable.Rows.Count  ) {
                        break;
                    }
                    DataRow insertRecord = ModduleSlideshowDataTable.Rows[ k ];
                    // A new command is built for every row. The helper's Update receives it
                    // without a connection set here.
                    OleDbCommand tempCommand = new OleDbCommand( insertSQL );
                    tempCommand.Parameters.Add( new OleDbParameter( "SITE_ID", insertRecord[COLUMN_SITE_ID]));
                    // MODULE_ID and CHANGE_INTERVAL may hold DBNull from Run.
                    tempCommand.Parameters.Add( new OleDbParameter( "MODULE_ID", insertRecord[COLUMN_MODULE_ID]));
                    tempCommand.Parameters.Add( new OleDbParameter( "SHOW_TITLE", insertRecord[COLUMN_SHOW_TITLE]));
                    tempCommand.Parameters.Add( new OleDbParameter( "CHANGE_INTERVAL", insertRecord[COLUMN_CHANGE_INTERVAL]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH1", insertRecord[COLUMN_IMAGE_PATH1]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH2", insertRecord[COLUMN_IMAGE_PATH2]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH3", insertRecord[COLUMN_IMAGE_PATH3]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH4", insertRecord[COLUMN_IMAGE_PATH4]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH5", insertRecord[COLUMN_IMAGE_PATH5]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH6", insertRecord[COLUMN_IMAGE_PATH6]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH7", insertRecord[COLUMN_IMAGE_PATH7]));
                    tempCommand.Parameters.Add( new OleDbParameter( "IMAGE_PATH8", insertRecord[COLUMN_IMAGE_PATH8]));
                    try{
                        dataAccessUtil.Update( tempCommand );
                    }catch (AdvanceException exp) {
                        // Only the current batch is rolled back before the error is rethrown,
                        // which also abandons the remaining batches.
                        dataAccessUtil.Rollback();
                        lock(this) {
                            log.Error("スライドショーモジュールモジュール設定情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(exp.ToString());
                        }
                        throw new System.SystemException("スライドショーモジュールモジュール設定情報DB書き込み処理でエラーが発生しました(更新エラー)。",exp);
                    }
                }
                try{
                    // The batch is committed only after all of its rows have been sent. A commit
                    // failure is logged and rethrown as SystemException, which ends the loop.
                    dataAccessUtil.Commit();
                }catch (AdvanceException exp) {
                    lock(this) {
                        log.Error("スライドショーモジュールモジュール設定情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(exp.ToString());
                    }
                    throw new System.SystemException("スライドショーモジュールモジュール設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。",exp);
                }
            }
            #endregion
		}
		#endregion
	}
}
