/*
 * Loads the pickup-item module settings for one site from a tab-separated data file into an
 * in-memory DataTable, then writes those rows to DT_MODULE_PICKUP_ITEM. The constructor stores the
 * site context and builds the four table columns. Run parses the file and then calls Insert, which
 * commits the rows in batches of B0201BaseClass.LIMIT_RECODE_NUMBER, one transaction per batch. A
 * missing file ends Run quietly with nothing written. A malformed line or a read error aborts Run
 * before Insert, so no row from that file reaches the database.
 */
using System.Data;
using System.Data.OleDb;
using System.IO;
using System;
using System.Text;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// ピックアップ商品モジュールモジュール設定情報データアクセスクラス
	/// </summary>
	internal class B0201ModulePickupItemDataAccess : B0201BaseClass
	{
		//=== Fields ===

		// カラム数
		protected static int COLUMNS_NUMBER = 3;
		
		// ピックアップ商品モジュールモジュール設定情報データファイル名
		public static string FILE_NAME = "\\dt_module_pickup_item";
		
		// ピックアップ商品モジュールモジュール設定情報データテーブルカラム名
		public static string COLUMN_SITE_ID = "SITE_ID";
		/// <summary>
		/// The file carries only three fields per line (module ID, CMD_BASIC_ID, DISP_FORM).
		/// SITE_ID comes from the constructor instead, which is why COLUMNS_NUMBER is 3 while the
		/// table has four columns.
		/// </summary>
		public static string COLUMN_MODULE_ID = "MODULE_ID";
		public static string COLUMN_CMD_BASIC_ID = "CMD_BASIC_ID";
		public static string COLUMN_DISP_FORM = "DISP_FORM";
		
		// ピックアップ商品モジュールモジュール設定情報データベースを格納するDataTable
		private DataTable ModulePickupItemDataTable = new DataTable();

		//=== Constructor ===

		/// <summary>
		/// ピックアップ商品モジュールモジュール設定情報データアクセスクラスコンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">CGIへのパス</param>
		/// <param name="textConverter">テキスト変換クラス</param>
		public B0201ModulePickupItemDataAccess( int siteId, string siteFolderName, string cgiPass, B0213 textConverter ) 
		{
			// 各メンバに値をセットする
			SiteId			= siteId;
			// These members are not declared here, so they come from B0201BaseClass; Run uses
			// SiteFolderName for the file path, SiteId for every row and textConverter for the
			// text fields.
			SiteFolderName	= siteFolderName;
			CgiPass			= cgiPass;
			this.textConverter		= textConverter;
			
			// ログの設定
			log = new Logging( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

			// データテーブルをセットアップする
			SetUpTabDataTable();
		}

		//=== Method ===

		
		/// <summary>
		/// ピックアップ商品モジュールモジュール設定情報データベースのテーブルのカラムを定義する
		/// </summary>
		public void SetUpTabDataTable(){
			
			// Run fills these columns and Insert reads them by name; calling this method a second
			// time on the same instance would throw, because a DataTable rejects duplicate column
			// names.
			ModulePickupItemDataTable.Columns.Add( COLUMN_SITE_ID, typeof(int) );
			ModulePickupItemDataTable.Columns.Add( COLUMN_MODULE_ID, typeof(int) );
			ModulePickupItemDataTable.Columns.Add( COLUMN_CMD_BASIC_ID, typeof(string) );
			ModulePickupItemDataTable.Columns.Add( COLUMN_DISP_FORM, typeof(string) );

		}

		
		/// <summary>
		/// ピックアップ商品モジュールモジュール設定情報設定情報ファイルのデータを取得し、ピックアップ商品モジュールモジュール設定情報データベースに書き込む
		/// </summary>
		public void Run(){
			
			StreamReader sr = null;
			FileStream	 fs = null;
			// Declared outside the loop so the catch blocks can log the line that was being parsed
			// when the error occurred.
			string data = string.Empty;

			try{
				// ピックアップ商品モジュールモジュール設定情報テーブルのデータファイルを読み込む
				if( File.Exists( B0201BaseClass.SITE_PASS + SiteFolderName + B0201BaseClass.TMP_PASS
					+ FILE_NAME + B0201BaseClass.DAT_EXTENSION ) ){

					// The path is SITE_PASS, the site folder, TMP_PASS, FILE_NAME and
					// DAT_EXTENSION joined; FILE_NAME starts with a backslash that serves as the
					// separator.
					fs = new FileStream(
						B0201BaseClass.SITE_PASS + SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION , 
						FileMode.Open );
					// Code page 932 is the Windows Japanese (Shift_JIS) encoding, so the file's
					// text fields must be written in it to decode correctly.
					sr = new StreamReader( fs, Encoding.GetEncoding(932) );
					// A blank line splits into a single field, fails the count check and aborts
					// the whole load instead of being skipped.
					while( ( data = sr.ReadLine() ) != null ){
						
						// タブ区切りの各項目はテーブルのカラムに対応しているので
						// カラム数だけ文字列分解する
						string[] fields = data.Split( '\t' );

						// カラム数で文字列の要素数が確認して処理切替
						if( fields.Length == COLUMNS_NUMBER ){
							// レコードを作成しデータテーブルに挿入する
							DataRow r = ModulePickupItemDataTable.NewRow();

							r[COLUMN_SITE_ID] = SiteId;
							
							// An empty module ID is stored as DBNull, so the INSERT sends NULL.
							// Any other value must parse as an int: "12" gives 12, "1a" throws
							// FormatException and "99999999999" throws OverflowException, both
							// caught below.
							if( fields[0].Equals("") ){

								r[COLUMN_MODULE_ID] = DBNull.Value;

							} else {
	 							r[COLUMN_MODULE_ID] = int.Parse(fields[0]);
							}
							
							// Text fields go through the converter and are kept even when empty;
							// only the module ID is mapped to NULL.
							r[COLUMN_CMD_BASIC_ID] = textConverter.TextConvert(fields[1]);
							r[COLUMN_DISP_FORM] = textConverter.TextConvert(fields[2]);
							
							ModulePickupItemDataTable.Rows.Add( r );
							
						} else {

							lock( this ){
								log.Error("ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + data);
							}
							
							// Whatever catch handles this exception, Run leaves before Insert, so
							// rows already parsed are never written.
							log.Error("ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException( "ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。" );						

						}
						
					} // while

				} else{ // ピックアップ商品モジュールモジュール設定情報データファイルがない場合
				
					lock( this ){
						log.Debug("ピックアップ商品モジュールモジュール設定情報データファイルがありませんでした。");
						log.Debug("読み込みファイル："
								  + B0201BaseClass.SITE_PASS
								  + SiteFolderName
								  + B0201BaseClass.TMP_PASS
								  + FILE_NAME
								  + B0201BaseClass.DAT_EXTENSION );
					}
					// Returning here skips Insert, so a site without this file adds nothing to the
					// table.
					return;

				} // else

			} catch ( IOException e ){ // 読み込み時のエラー処理
			
				// Locking on the instance keeps this group of log lines together when other code
				// locks the same object.
				lock( this ){ 
					log.Error("ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル："
							  + B0201BaseClass.SITE_PASS
							  + SiteFolderName
							  + B0201BaseClass.TMP_PASS
							  + FILE_NAME
							  + B0201BaseClass.DAT_EXTENSION );
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e );
			
			} catch ( System.ArgumentException e ){ // 読み込み時のエラー処理
			
				lock( this ){ 
					log.Error("ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + data);
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e );
			
			} catch ( System.FormatException e ){ // 読み込み時のエラー処理
			
				lock( this ){ 
					log.Error("ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + data);
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e );
			
			} catch ( System.OverflowException e ){ // 読み込み時のエラー処理
			
				lock( this ){ 
					log.Error("ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + data);
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "ピックアップ商品モジュールモジュール設定情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e );
			
			} finally {

				// StreamReader をClose
				if( sr != null ){                      
					// Closing the reader also closes the FileStream it wraps.
					sr.Close();
				}
			
			} // try

			// データベースに書き込む
			Insert();
		
		
		}// Run
		
		
		/// <summary>
		/// ピックアップ商品モジュールモジュール設定情報テーブルに読み込んだデータを書き込む
		/// </summary>
		public void Insert(){
			
			// Each batch of LIMIT_RECODE_NUMBER rows runs in its own transaction, so a failure
			// rolls back only the current batch while earlier batches stay committed.
			AdvanceDataAcccessUtil dataUtil = new AdvanceDataAcccessUtil();
			// SQLを作成
			string sql = 
				"INSERT INTO DT_MODULE_PICKUP_ITEM "
				+ " ( SITE_ID, MODULE_ID, CMD_BASIC_ID, DISP_FORM ) "
				+ " VALUES ( ?, ?, ?, ? ) ";

			// テーブルレコード数をB0201BaseClass.LIMIT_RECODE_NUMBER で区切った余り
			int mod = ModulePickupItemDataTable.Rows.Count % B0201BaseClass.LIMIT_RECODE_NUMBER;
			
			// Insertループを回す回数を算出
			int loopCount = ModulePickupItemDataTable.Rows.Count / B0201BaseClass.LIMIT_RECODE_NUMBER;
			// This is ceiling division. With a limit of 100 and 250 rows, mod is 50 and loopCount
			// becomes 2 + 1 = 3. Zero rows give loopCount 0 and no transaction is begun.
			// LIMIT_RECODE_NUMBER must be positive, or the modulo throws.
			if ( mod > 0 ) { loopCount++; }

			int i=0;
			int idx=0;
			for( int j = 0; j < loopCount; j++ ){
				dataUtil.BeginTrans();
				for( i=0; i < B0201BaseClass.LIMIT_RECODE_NUMBER; i++ ){
					// This ends the last, partial batch; in the 250-row example the third pass
					// stops at i = 50 after rows 200 to 249.
					if( j * B0201BaseClass.LIMIT_RECODE_NUMBER + i >= ModulePickupItemDataTable.Rows.Count ) {
						break;
					}
					idx = j * B0201BaseClass.LIMIT_RECODE_NUMBER + i;

					DataRow row = ModulePickupItemDataTable.Rows[idx];
					
					// Parameters must be added in the INSERT's column order, because OLE DB binds
					// the ? placeholders by position, not by name.
					OleDbCommand cmd = new OleDbCommand( sql );
					cmd.Parameters.Add( new OleDbParameter( "SITE_ID", row[COLUMN_SITE_ID] ) );
					cmd.Parameters.Add( new OleDbParameter( "MODULE_ID", row[COLUMN_MODULE_ID] ) );
					cmd.Parameters.Add( new OleDbParameter( "CMD_BASIC_ID", row[COLUMN_CMD_BASIC_ID] ) );
					cmd.Parameters.Add( new OleDbParameter( "DISP_FORM", row[COLUMN_DISP_FORM] ) );

					try{
						// 該当レコードのINSERT処理
						dataUtil.Update( cmd );

					} catch( AdvanceException e ) {

						// The rollback undoes only the batch now open before the error is
						// rethrown.
						dataUtil.Rollback();

						lock( this ){
							log.Error("ピックアップ商品モジュールモジュール設定情報DB書き込み処理でエラー(更新エラー)");
							log.Debug( e.ToString() );

						}

						// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
						throw new System.SystemException( "ピックアップ商品モジュールモジュール設定情報DB書き込み処理でエラーが発生しました(更新エラー)。", e );
					
					}
				} // schema record for loop

				// A commit failure is rethrown without a rollback call.
				try{
					
					// コミット
					dataUtil.Commit();

				} catch( AdvanceException e ) {

					lock( this ){
						log.Error("ピックアップ商品モジュールモジュール設定情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug( e.ToString() );
					}

					// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
					throw new System.SystemException( "ピックアップ商品モジュールモジュール設定情報DB書き込み処理でエラーが発生しました(コミットエラー)。", e );
				
				}
				
			} // looptime for loop
			
			
		}// Insert
		
	}  // B0201ModulePickupItemDataAccess
	
}
