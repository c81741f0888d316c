/*
 * Reads a tab-separated server settings file from the site's working folder, where each line holds
 * an SSL flag and a mail address. It turns each line into a row tagged with the instance's site ID
 * and then updates the DT_SERVER row for that site. The constructor sets up the logger and table
 * columns; Run reads and validates the file and then calls Insert, which runs one UPDATE per row
 * in transactions of at most LIMIT_RECODE_NUMBER rows. A missing file ends Run without database
 * access, and read or parse failures are logged and rethrown as AdvanceException.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated.DAO;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// サーバ設定情報を取得するクラスです。この情報はDBに書き込む。
	/// </summary>
	class B0201ServerDataAccess : B0201BaseClass
	{
		// 読み込むデータ設定
		/// <summary>サーバ設定情報データファイル名</summary>
		public static string FILE_NAME = @"\s_dt_server";

		/// <summary>サイトID</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";
		/// <summary>SSL利用の有無</summary>
		public static string COLUMN_SSL_USE = "SSL_USE";
		/// <summary>メール受信アドレス</summary>
		public static string COLUMN_MAIL_ADDRESS = "MAIL_ADDRESS";

		// サーバ設定情報データファイルカラム数
		protected static int COLUMNS_NUMBER = 2;

		/// <summary>サーバ情報データテーブル</summary>
		private System.Data.DataTable ServerDataTable = new System.Data.DataTable(); 

		/// <summary>
		/// コンストラクタ 
		/// </summary>
		public B0201ServerDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
		{
			// フィールドに初期値をセット
			this.SiteId			= siteId;  
			// Used in both the data file path and the logged path.
			this.SiteFolderName = siteFolderName;
			this.CgiPass 		= cgiPass;  
			this.textConverter	= textConverter;  
			// The logger is created here because every branch of Run and Insert writes to log.
			this.log			= new SHARP.Advance.Win.Common.Logging(MethodBase.GetCurrentMethod().DeclaringType);	// ロガー出力先設定
	
			// サーバ情報データテーブルの初期化
			SetUpTabDataTable();
		}
		
		/// <summary>
		/// サーバ情報データテーブルのカラムを定義する
		/// </summary>
		public void SetUpTabDataTable()
		{
			//DataTableにカラム定義
			ServerDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));				//サイトID 
			// Columns are defined once by the constructor; calling this again would add duplicate
			// column names and throw.
			ServerDataTable.Columns.Add(COLUMN_SSL_USE, typeof(bool));				//SSL利用の有無
			ServerDataTable.Columns.Add(COLUMN_MAIL_ADDRESS, typeof(string));		//メール受信アドレス
		}

		/// <summary>
		/// サーバ設定情報データ読み込み 
		/// </summary>
		public void Run()
		{
			FileStream fs					= null;
			string sBuf						= string.Empty;
			string[] arrBuf					= null;
			StreamReader sr					= null;

			try
			{
				//サーバ設定情報データファイルパス
				if(File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
				{
					// サーバ設定情報データファイルのオープン
					fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
					// This file is always decoded as code page 932; no UTF-8 marker is checked.
					sr = new StreamReader(fs, System.Text.Encoding.GetEncoding(932));

					while ((sBuf = sr.ReadLine())!= null) 
					{
						// データをとる
						arrBuf = sBuf.Split('\t');

						// カラム数のチェックを行う
						if(arrBuf.Length != COLUMNS_NUMBER)
						{
							// The first line without exactly two fields aborts the read; Insert is
							// never reached, so no update is made.
							lock(this)	
							{
								log.Error("サーバ設定情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + sBuf);
							}
							log.Error("サーバ設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("サーバ設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						// サーバ情報テーブルのデータを生成
						DataRow serverRow		= ServerDataTable.NewRow();
						// Every row carries the same site ID, so Insert updates the same DT_SERVER
						// row once per line, and with several lines the last line's values are the
						// ones left after commit.
						serverRow[COLUMN_SITE_ID]			= SiteId;
						// Unlike the order form reader, an empty flag field is passed to
						// ConvBoolean without a DBNull check.
						serverRow[COLUMN_SSL_USE]			= textConverter.ConvBoolean(arrBuf[0]); 
						serverRow[COLUMN_MAIL_ADDRESS]		= textConverter.TextConvert(arrBuf[1]);

						//作成したレコードをテーブルへ追加
						ServerDataTable.Rows.Add(serverRow);
					}

				}
				else
				{
					//ファイルが無いのなら処理終了
					lock(this)	
					{
						log.Debug("サイト情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					}
					// Returning here skips Insert; the finally block still runs with sr null.
					return;
				}
			}
			catch(System.IO.IOException e)
			{
				lock(this)
				{
					log.Error("サーバ設定情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("サーバ設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch(System.ArgumentException e)
			{
				lock(this)
				{
					log.Error("サーバ設定情報データファイル読み込み処理でエラー(引数例外)");
					// sBuf holds the last line read, the one whose parsing failed.
					log.Debug("読み込みデータ：" + sBuf);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("サーバ設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch(System.FormatException e)
			{
				lock(this)
				{
					log.Error("サーバ設定情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + sBuf);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("サーバ設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch(System.OverflowException e)
			{
				lock(this)
				{
					log.Error("サーバ設定情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + sBuf);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("サーバ設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
			finally
			{
				if(sr != null)
				{
					sr.Close();
				}
			}

			//サーバ情報データテーブル書き込み部分のメソッド呼び出し
			Insert();

		}

		/// <summary>
		/// サーバ情報データテーブル書き込み部分
		/// </summary>
		public void Insert()
		{
			// DBとのアクセス
			AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();

			// DT_SERVERテーブルに対する Update文 (サーバ情報データテーブルの更新)
			string sqlDataUpdate = "" +
				"UPDATE DT_SERVER " +
				" SET " +
				"SSL_USE = ?  " +			// SSL利用の有無
				", MAIL_ADDRESS = ?  " +	// メール受信アドレス
				"WHERE " +
				"SITE_ID = ? ";

			// Same chunking as for the order form: for one row the quotient is 0 and the remainder
			// 1, giving one transaction.
			int updateCount		= ServerDataTable.Rows.Count % LIMIT_RECODE_NUMBER;	// トランザクション数
			int transactionCount = ServerDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if(updateCount > 0)
			{
				transactionCount++;
			}

			int recordCount = 0;

			// 更新処理
			for(int j = 0; j < transactionCount;j++)
			{
				// トランザクション開始
				util.BeginTrans();
				for(int i = 0; (i < LIMIT_RECODE_NUMBER); i++)
				{
					// 読込済みのデータ件数が総件数と等しくなったらループを抜ける
					if(j*LIMIT_RECODE_NUMBER+i >= ServerDataTable.Rows.Count)
					{
						break;
					}

					recordCount = j*LIMIT_RECODE_NUMBER+i;

					// DataAccessUtilDBの値を取得
					DataRow row = ServerDataTable.Rows[recordCount];

					// OleDBcommandの値をセット。
					OleDbCommand command = new System.Data.OleDb.OleDbCommand(sqlDataUpdate);

					// OleDBcommandに値を格納。
					// DataRowのサイトID とサーバ設定情報データファイルから読みんだ値を抽出し格納。
					command.Parameters.Add(new OleDbParameter("SSL_USE", row[COLUMN_SSL_USE]));
					// Positional OLE DB binding: the two SET values come first and SITE_ID last,
					// matching the order of "?" in the UPDATE text.
					command.Parameters.Add(new OleDbParameter("MAIL_ADDRESS", row[COLUMN_MAIL_ADDRESS]));
					command.Parameters.Add(new OleDbParameter("SITE_ID", row[COLUMN_SITE_ID]));
  
					// sql文をセットする。
					// コマンドを実行して結果行数を格納。
					try
					{
						util.Update(command);
					}
						// SQl文でエラーがあった場合
					catch(AdvanceException e)
					{
						// ロールバック
						util.Rollback();

						// The rollback affects only the current chunk; earlier chunks are already
						// committed.
						lock(this)
						{
							log.Error("カート機能初期設定情報データDB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}
						throw new System.SystemException("カート機能初期設定情報データDB書き込み処理でエラーが発生しました(更新エラー)。", e);
					}
								
				}
	
				// The commit closes the current chunk's transaction, and a failure here is
				// rethrown as SystemException with the original error inside.
				try
				{
					// DBに値を書き込む
					util.Commit();
				}
				catch(AdvanceException e)
				{
					lock(this)
					{
						log.Error("カート機能初期設定情報データDB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new System.SystemException("カート機能初期設定情報データDB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}
			}
		}
	}
}
