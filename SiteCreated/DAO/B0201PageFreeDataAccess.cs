/*
 * Reads a site's free-edit page settings from a tab-separated data file into a DataTable, then
 * inserts them into DT_PAGE_FREE. The constructor keeps the site context and defines seven
 * columns. Run turns each six-field line into a row, adding SITE_ID from the constructor, and
 * calls Insert only after the whole file has parsed. Insert writes the rows in transactions of at
 * most B0201BaseClass.LIMIT_RECODE_NUMBER rows each. A missing file makes Run return without
 * inserting anything. A bad line or read failure throws before any insert.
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
	/// 自由編集情報データアクセスクラス
	/// </summary>
	internal class B0201PageFreeDataAccess : B0201BaseClass
	{
		//=== Fields ===

		// カラム数
		protected static int COLUMNS_NUMBER = 6;
		
		// 自由編集情報データファイル名
		public static string FILE_NAME = "\\dt_page_free";
		
		// 自由編集情報データテーブルカラム名
		public static string COLUMN_SITE_ID = "SITE_ID";
		/// <summary>
		/// Six file fields map in order to PAGE_ID through PAGE_TURNING_LAST; SITE_ID is filled
		/// from the constructor, giving seven table columns from six fields.
		/// </summary>
		public static string COLUMN_PAGE_ID = "PAGE_ID";
		public static string COLUMN_BKCOLOR = "BKCOLOR";
		public static string COLUMN_BKGRND_IMG_PATH = "BKGRND_IMG_PATH";
		public static string COLUMN_DIS_NUM_PAGE = "DIS_NUM_PAGE";
		public static string COLUMN_PAGE_TURNING_NEXT = "PAGE_TURNING_NEXT";
		public static string COLUMN_PAGE_TURNING_LAST = "PAGE_TURNING_LAST";
		
		// 自由編集情報データベースを格納するDataTable
		private DataTable PageFreeDataTable = new DataTable();

		//=== Constructor ===

		/// <summary>
		/// 自由編集情報データアクセスクラスコンストラクタ
		/// </summary>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">CGIへのパス</param>
		/// <param name="textConverter">テキスト変換クラス</param>
		public B0201PageFreeDataAccess( int siteId, string siteFolderName, string cgiPass, B0213 textConverter ) 
		{
			// 各メンバに値をセットする
			SiteId			= siteId;
			// These are inherited from B0201BaseClass; Run reads SiteFolderName for the path,
			// SiteId for each row and textConverter for the string columns.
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
		/// 自由編集情報データベースのテーブルのカラムを定義する
		/// </summary>
		public void SetUpTabDataTable(){
			
			// PAGE_ID and DIS_NUM_PAGE are int columns that accept DBNull for empty fields. The
			// constructor already calls this method, and adding the same column names again would
			// throw.
			PageFreeDataTable.Columns.Add( COLUMN_SITE_ID, typeof(int) );
			PageFreeDataTable.Columns.Add( COLUMN_PAGE_ID, typeof(int) );
			PageFreeDataTable.Columns.Add( COLUMN_BKCOLOR, typeof(string) );
			PageFreeDataTable.Columns.Add( COLUMN_BKGRND_IMG_PATH, typeof(string) );
			PageFreeDataTable.Columns.Add( COLUMN_DIS_NUM_PAGE, typeof(int) );
			PageFreeDataTable.Columns.Add( COLUMN_PAGE_TURNING_NEXT, typeof(string) );
			PageFreeDataTable.Columns.Add( COLUMN_PAGE_TURNING_LAST, typeof(string) );

		}

		
		/// <summary>
		/// 自由編集情報設定情報ファイルのデータを取得し、自由編集情報データベースに書き込む
		/// </summary>
		public void Run(){
			
			StreamReader sr = null;
			FileStream	 fs = null;
			// Kept in scope so the argument, format and overflow handlers can log the offending
			// line.
			string data = string.Empty;

			try{
				// 自由編集情報テーブルのデータファイルを読み込む
				if( File.Exists( B0201BaseClass.SITE_PASS + SiteFolderName + B0201BaseClass.TMP_PASS
					+ FILE_NAME + B0201BaseClass.DAT_EXTENSION ) ){

					// FileMode.Open needs the file to exist. If it disappears after the Exists
					// check, the FileNotFoundException is an IOException and is handled below.
					fs = new FileStream(
						B0201BaseClass.SITE_PASS + SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION , 
						FileMode.Open );
					// The file is decoded as code page 932 (Windows Japanese Shift_JIS).
					sr = new StreamReader( fs, Encoding.GetEncoding(932) );
					// A line such as "5\tA\tB\t10\tC\tD" splits into six fields and is accepted.
					// An empty line yields one field and aborts the load.
					while( ( data = sr.ReadLine() ) != null ){
						
						// タブ区切りの各項目はテーブルのカラムに対応しているので
						// カラム数だけ文字列分解する
						string[] fields = data.Split( '\t' );

						// カラム数で文字列の要素数が確認して処理切替
						if( fields.Length == COLUMNS_NUMBER ){
							// レコードを作成しデータテーブルに挿入する
							DataRow r = PageFreeDataTable.NewRow();

							r[COLUMN_SITE_ID] = SiteId;
							
							// An empty page ID becomes DBNull (NULL in the database); otherwise
							// int.Parse must succeed, or a FormatException or OverflowException
							// ends the load.
							if( fields[0].Equals("") ){

								r[COLUMN_PAGE_ID] = DBNull.Value;

							} else {
	 							r[COLUMN_PAGE_ID] = int.Parse(fields[0]);
							}
							
							// String fields are passed through the converter as they are, and an
							// empty string stays an empty string.
							r[COLUMN_BKCOLOR] = textConverter.TextConvert(fields[1]);
							r[COLUMN_BKGRND_IMG_PATH] = textConverter.TextConvert(fields[2]);
							
							// DIS_NUM_PAGE follows the same rule as the page ID: "" gives NULL,
							// "10" gives 10, and "-3" also parses because int.Parse accepts a
							// sign.
							if( fields[3].Equals("") ){

								r[COLUMN_DIS_NUM_PAGE] = DBNull.Value;

							} else {
								r[COLUMN_DIS_NUM_PAGE] = int.Parse(fields[3]);
							}
							
							r[COLUMN_PAGE_TURNING_NEXT] = textConverter.TextConvert(fields[4]);
							r[COLUMN_PAGE_TURNING_LAST] = textConverter.TextConvert(fields[5]);
							
							PageFreeDataTable.Rows.Add( r );
							
						} else {

							lock( this ){
								log.Error("自由編集情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + data);
							}
							
							// Throwing here leaves Run before Insert, so no rows from this file
							// are written.
							log.Error("自由編集情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException( "自由編集情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。" );						

						}
						
					} // while

				} else{ // 自由編集情報データファイルがない場合
				
					lock( this ){
						log.Debug("自由編集情報データファイルデータファイルがありませんでした。");
						log.Debug("読み込みファイル："
								  + B0201BaseClass.SITE_PASS
								  + SiteFolderName
								  + B0201BaseClass.TMP_PASS
								  + FILE_NAME
								  + B0201BaseClass.DAT_EXTENSION );
					}
					// Insert is skipped, so a missing file leaves DT_PAGE_FREE unchanged.
					return;

				} // else

			} catch ( IOException e ){ // 読み込み時のエラー処理
			
				// Each handler locks the instance around its log lines so they stay grouped, then
				// wraps the cause in an AdvanceException.
				lock( this ){ 
					log.Error("自由編集情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル："
							  + B0201BaseClass.SITE_PASS
							  + SiteFolderName
							  + B0201BaseClass.TMP_PASS
							  + FILE_NAME
							  + B0201BaseClass.DAT_EXTENSION );
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "自由編集情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e );
			
			} catch ( System.ArgumentException e ){ // 読み込み時のエラー処理
			
				lock( this ){ 
					log.Error("自由編集情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + data);
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "自由編集情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e );
			
			} catch ( System.FormatException e ){ // 読み込み時のエラー処理
			
				lock( this ){ 
					log.Error("自由編集情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + data);
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "自由編集情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e );
			
			} catch ( System.OverflowException e ){ // 読み込み時のエラー処理
			
				lock( this ){ 
					log.Error("自由編集情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + data);
					log.Debug( e.ToString() );
				}
				
				// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
				throw new AdvanceException( "自由編集情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e );
			
			} finally {

				// StreamReader をClose
				if( sr != null ){                      
					// Closing the StreamReader also closes the FileStream beneath it.
					sr.Close();
				}
			
			} // try

			// データベースに書き込む
			Insert();
		
		
		}// Run
		
		
		/// <summary>
		/// 自由編集情報テーブルに読み込んだデータを書き込む
		/// </summary>
		public void Insert(){
			
			// Rows are inserted in batches, and each batch is committed separately; a failure
			// discards only the open batch, and earlier ones remain.
			AdvanceDataAcccessUtil dataUtil = new AdvanceDataAcccessUtil();

			// SQLを作成
			string sql = 
				"INSERT INTO DT_PAGE_FREE "
				+ " ( SITE_ID, PAGE_ID, BKCOLOR, BKGRND_IMG_PATH, DIS_NUM_PAGE, "
				+ " PAGE_TURNING_NEXT, PAGE_TURNING_LAST ) "
				+ " VALUES ( ?, ?, ?, ?, ?, ?, ? ) ";

			// テーブルレコード数をB0201BaseClass.LIMIT_RECODE_NUMBER で区切った余り
			int mod = PageFreeDataTable.Rows.Count % B0201BaseClass.LIMIT_RECODE_NUMBER;
			
			// Insertループを回す回数を算出
			int loopCount = PageFreeDataTable.Rows.Count / B0201BaseClass.LIMIT_RECODE_NUMBER;
			// Rounds the batch count up: with a limit of 50 and 120 rows, mod is 20 and loopCount
			// is 2 + 1 = 3. An empty table gives 0 passes and no transaction.
			if ( mod > 0 ) { loopCount++; }

			int i=0;
			int idx=0;
			for( int j = 0; j < loopCount; j++ ){
				dataUtil.BeginTrans();
				for( i=0; i < B0201BaseClass.LIMIT_RECODE_NUMBER; i++ ){
					// This stops the final partial batch; in the 120-row example the third pass
					// covers rows 100 to 119 and breaks at i = 20.
					if( j * B0201BaseClass.LIMIT_RECODE_NUMBER + i >= PageFreeDataTable.Rows.Count ) {
						break;
					}
					idx = j * B0201BaseClass.LIMIT_RECODE_NUMBER + i;

					DataRow row = PageFreeDataTable.Rows[idx];
					
					// The parameter order must match the INSERT's column list, since the ?
					// placeholders are bound by position.
					OleDbCommand cmd = new OleDbCommand( sql );
					cmd.Parameters.Add( new OleDbParameter( "SITE_ID", row[COLUMN_SITE_ID] ) );
					cmd.Parameters.Add( new OleDbParameter( "PAGE_ID", row[COLUMN_PAGE_ID] ) );
					cmd.Parameters.Add( new OleDbParameter( "BKCOLOR", row[COLUMN_BKCOLOR] ) );
					cmd.Parameters.Add( new OleDbParameter( "BKGRND_IMG_PATH", row[COLUMN_BKGRND_IMG_PATH] ) );
					cmd.Parameters.Add( new OleDbParameter( "DIS_NUM_PAGE", row[COLUMN_DIS_NUM_PAGE] ) );
					cmd.Parameters.Add( new OleDbParameter( "PAGE_TURNING_NEXT", row[COLUMN_PAGE_TURNING_NEXT] ) );
					cmd.Parameters.Add( new OleDbParameter( "PAGE_TURNING_LAST", row[COLUMN_PAGE_TURNING_LAST] ) );

					try{
						// 該当レコードのINSERT処理
						dataUtil.Update( cmd );

					} catch( AdvanceException e ) {

						// Undoes the uncommitted part of the current batch before the error is
						// rethrown as a SystemException.
						dataUtil.Rollback();

						lock( this ){
							log.Error("自由編集情報DB書き込み処理でエラー(更新エラー)");
							log.Debug( e.ToString() );

						}

						// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
						throw new System.SystemException( "自由編集情報DB書き込み処理でエラーが発生しました(更新エラー)。", e );
					
					}
				} // schema record for loop

				// A failed commit is rethrown without an explicit rollback.
				try{
					
					// コミット
					dataUtil.Commit();

				} catch( AdvanceException e ) {

					lock( this ){
						log.Error("自由編集情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug( e.ToString() );
					}

					// 想定された、もしくは未知の例外をキャッチした場合はシステム例外をスロー
					throw new System.SystemException( "自由編集報DB書き込み処理でエラーが発生しました(コミットエラー)。", e );
				
				}
				
			} // looptime for loop


		}// Insert
		
	}  // B0201PageFreeDataAccess
}
