/*
 * Reads a tab-separated file of shipping-cost and commercial-disclosure settings from a site's
 * temporary folder, decoded with code page 932. Each line becomes a row of an in-memory DataTable,
 * and the rows are then inserted into DT_CARRIAGE through OLE DB. The constructor stores the site
 * identity and text converter, then builds the table schema. Run fills the table and calls Insert
 * only when the file exists and every line parses. Rows stay in the private DataTable shared by
 * Run and Insert, and Insert writes them in batches of LIMIT_RECODE_NUMBER rows, each batch in its
 * own transaction.
 */
using System;
using System.Data;
using System.Reflection;
using System.IO;
using SHARP.Advance.Win.Common;
using System.Data.OleDb;
using System.Windows.Forms;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// 送料・特商法情報アクセスクラス
	/// </summary>
	///	クラス名：B0201CarriageDataAccess
	/// <remarks>
	/// 機能：送料・特商法情報データをDBに入力する。クラス<br></br>
	/// </remarks>
	internal class B0201CarriageDataAccess : B0201BaseClass
	{
		/// <summary>
		/// 要素の数
		/// </summary>
		protected static int COLUMNS_NUMBER = 22;

		/// <summary>
		/// 送料・特商法情報データのファイル名
		/// </summary>
		public static string FILE_NAME = "\\dt_carriage";

		/// <summary>
		/// データーテーブールのフィールド名
		/// </summary>
		public static string COLUMN_SITE_ID					= "SITE_ID";					// サイトID
		/// <summary>
		/// The file carries 22 fields in the order of these constants, from CARRIAGE_DISP to
		/// OTH_OTHERS. SITE_ID is not read from the file but comes from the constructor, so the
		/// table has 23 columns while COLUMNS_NUMBER is 22.
		/// </summary>
		public static string COLUMN_CARRIAGE_DISP			= "CARRIAGE_DISP";				// 送料・特商法情報の表示設定
		public static string COLUMN_COMPU_METHOD			= "COMPU_METHOD";				// 送料の計算方法
		public static string COLUMN_FREE_SHIPPING_SET		= "FREE_SHIPPING_SET";			// 無料配送の設定		
		public static string COLUMN_DISTRIBUTOR				= "DISTRIBUTOR";				// 販売業者			
		public static string COLUMN_PERSON_CHARGE			= "PERSON_CHARGE";				// 担当者			
		public static string COLUMN_ADDR					= "ADDR";				// 住所			
		public static string COLUMN_CONTACT				= "CONTACT";				// 連絡先			
		public static string COLUMN_OTH_SALES_SUB	= "OTH_SALES_SUB";	// 販売に関する補足			
		public static string COLUMN_APPLI_METHOD			= "APPLI_METHOD";				// 申し込み方法			
		public static string COLUMN_SALES_PRICE			= "SALES_PRICE";				// 販売価格			
		public static string COLUMN_MANNER_PAYMENT			= "MANNER_PAYMENT";				// 支払
		public static string COLUMN_DELIVERY_TIME			= "DELIVERY_TIME";				// 引き渡し時期	
		public static string COLUMN_APPLI_EXP_DATE			= "APPLI_EXP_DATE";				// 申込期限 			
		public static string COLUMN_LIMIT_QUANTITY			= "LIMIT_QUANTITY";				// 販売数量の制限			
		public static string COLUMN_OTH_SALES_TERMS			= "OTH_SALES_TERMS";				// 販売条件に関する補足			
		public static string COLUMN_RTN_GOODS_EXCHANGE	= "RTN_GOODS_EXCHANGE";			// 返品・交換について			
		public static string COLUMN_INCIDENTAL_EXPENSES	= "INCIDENTAL_EXPENSES";		// 運送費			
		public static string COLUMN_DOC_REQUEST			= "DOC_REQUEST";				// 書類請求等について
		public static string COLUMN_TREATMENT_TAX			= "TREATMENT_TAX";				// 消費税の扱い			
		public static string COLUMN_CMD_GUARANTEE		= "CMD_GUARANTEE";				// 商品の保証
		public static string COLUMN_INQUIRY_WINDOW= "INQUIRY_WINDOW";			// 受付窓口
		public static string COLUMN_OTH_OTHERS= "OTH_OTHERS";				// その他

		/// <summary>
		/// Holds every row parsed by Run until Insert writes it; its columns are added once by the
		/// constructor, and adding them again would throw DuplicateNameException for the existing
		/// names.
		/// </summary>
		private DataTable CarriageDataTable  = new DataTable();			// 送料・特商法情報DataTable

		// コンストラクタ
		public B0201CarriageDataAccess( int siteId, string siteFolderName, string cgiPass, B0213 textConverter )
		{
			// Run uses SiteFolderName to build the file path and copies SiteId into every row.
			SiteId			= siteId;
			SiteFolderName	= siteFolderName;
			CgiPass			= cgiPass;
			// Used by Run for the boolean field and every text field.
			this.textConverter= textConverter;

			// ログ用の初期化
			log = new Logging( MethodBase.GetCurrentMethod().DeclaringType );

			// DataTableのセットアップ
			SetUpTabDataTable();
		}

		/// <summary>
		/// 送料・特商法情報テーブルに取り込むテータテーブール
		/// </summary>
		public void SetUpTabDataTable()
		{
			// SITE_ID and FREE_SHIPPING_SET are int and CARRIAGE_DISP is Boolean; the last two
			// receive DBNull when their file field is empty, while every remaining column is a
			// string.
			CarriageDataTable.Columns.Add( COLUMN_SITE_ID,							typeof(int) );		
			CarriageDataTable.Columns.Add( COLUMN_CARRIAGE_DISP,					typeof(Boolean) );		
			CarriageDataTable.Columns.Add( COLUMN_COMPU_METHOD,						typeof(string) );		
			CarriageDataTable.Columns.Add( COLUMN_FREE_SHIPPING_SET,				typeof(int) );		
			CarriageDataTable.Columns.Add( COLUMN_DISTRIBUTOR,						typeof(string) );		
			CarriageDataTable.Columns.Add( COLUMN_PERSON_CHARGE,					typeof(string) );		
			CarriageDataTable.Columns.Add( COLUMN_ADDR,								typeof(string) );		
			CarriageDataTable.Columns.Add( COLUMN_CONTACT,							typeof(string) );	
			CarriageDataTable.Columns.Add( COLUMN_OTH_SALES_SUB,					typeof(string) );	
			CarriageDataTable.Columns.Add( COLUMN_APPLI_METHOD,						typeof(string) );		
			CarriageDataTable.Columns.Add( COLUMN_SALES_PRICE,						typeof(string) );		
			CarriageDataTable.Columns.Add( COLUMN_MANNER_PAYMENT,					typeof(string) );
			CarriageDataTable.Columns.Add( COLUMN_DELIVERY_TIME,					typeof(string) );
			CarriageDataTable.Columns.Add( COLUMN_APPLI_EXP_DATE,					typeof(string) );
			CarriageDataTable.Columns.Add( COLUMN_LIMIT_QUANTITY,					typeof(string) );
			CarriageDataTable.Columns.Add( COLUMN_OTH_SALES_TERMS,					typeof(string) );		
			CarriageDataTable.Columns.Add( COLUMN_RTN_GOODS_EXCHANGE,				typeof(string) );
			CarriageDataTable.Columns.Add( COLUMN_INCIDENTAL_EXPENSES,				typeof(string) );	
			CarriageDataTable.Columns.Add( COLUMN_DOC_REQUEST,						typeof(string) );	
			CarriageDataTable.Columns.Add( COLUMN_TREATMENT_TAX,					typeof(string) );	
			CarriageDataTable.Columns.Add( COLUMN_CMD_GUARANTEE,					typeof(string) );	
			CarriageDataTable.Columns.Add( COLUMN_INQUIRY_WINDOW,					typeof(string) );
			CarriageDataTable.Columns.Add( COLUMN_OTH_OTHERS,						typeof(string) );
		}


		/// <summary>
		/// データ変換を行いDBを更新を行います。
		/// 送料・特商法情報データファイルからデータを取り込みます。
		/// </summary>
		/// <exception cref="AdvanceException">
		/// ファイルの読み込みまたはデータの変換に失敗したことを通知する場合に throw されます。
		/// </exception>
		public void Run()
		{
			// The stream and reader start as null so the finally block can tell whether the reader
			// was ever opened.
			FileStream 			fs 				= null;
			// Declared outside the try so the catch blocks can log the line that was being parsed
			// when the error occurred.
			string				line 			= String.Empty;
			string[]			splitLine;
			StreamReader		sr 				= null;
			DataRow				row;

			// Insert is called after the finally block, so database errors are not wrapped by the
			// file-reading catch blocks below.
			try
			{
				// 送料・特商法情報データファイルが存在するかを取得する
				if ( File.Exists( SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION ) )
				{
					// ファイルストリームを開く
					fs = new FileStream( SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open );

					// ストリームリーダを生成する
					sr = new StreamReader( fs, System.Text.Encoding.GetEncoding(932) );

					// 行を読み込む
					while ( (line = sr.ReadLine()) != null ) 
					{
						// 行を項目で分割する
						splitLine = line.Split( '\t' );

						// 要素数チェック
						if ( splitLine.Length != COLUMNS_NUMBER )
						{
							// One bad line rejects the whole file: a line with 21 tabs splits into
							// 22 parts and passes, one with 20 tabs gives 21 parts and throws, and
							// an empty line splits into a single element and also throws. Leaving
							// Run here skips Insert.
							lock( this )
							{
								log.Error( "送料・特商法情報データファイル読み込み処理でエラー" );
								log.Debug( "カラム数が正しくありません。" );	
								log.Debug( "読み込みデータ：" + line );	
								log.Debug( "splitLine.Length：" + splitLine.Length );	
								log.Debug( "COLUMNS_NUMBER：" + COLUMNS_NUMBER );
							}
							log.Error( "送料・特商法情報データファイル読み込み処理でエラーが発生しました。" +
								"カラム数が正しくありません。" );
							throw new AdvanceException( "送料・特商法情報データファイル読み込み処理でエラーが発生しました。" +
								"カラム数が正しくありません。" );
						}

						// 行を生成する
						row = CarriageDataTable.NewRow();
						
						// 行にデータをセットする
						row[COLUMN_SITE_ID]					= SiteId;

						// An empty first field is stored as DBNull instead of being passed to
						// ConvBoolean.
						if( splitLine[0].Equals("") )
						{
							row[COLUMN_CARRIAGE_DISP]		= DBNull.Value;
						}
						else
						{
							row[COLUMN_CARRIAGE_DISP]		= textConverter.ConvBoolean( splitLine[0] );
						}
						row[COLUMN_COMPU_METHOD]		= textConverter.TextConvert( splitLine[1] );

						// An empty third field becomes DBNull; otherwise it must be a whole
						// number.
						if( splitLine[2].Equals("") )
						{
							row[COLUMN_FREE_SHIPPING_SET]	= DBNull.Value;
						}
						else
						{
							// Int32.Parse throws FormatException for text such as "abc" and
							// OverflowException for values beyond int range such as "3000000000";
							// both are caught below and rethrown as AdvanceException.
							row[COLUMN_FREE_SHIPPING_SET]	= Int32.Parse( splitLine[2] );
						}

						// Fields 3 to 21 are copied by position, so their order must match the
						// file layout and the column constants.
						row[COLUMN_DISTRIBUTOR]			= textConverter.TextConvert( splitLine[3] );
						row[COLUMN_PERSON_CHARGE]		= textConverter.TextConvert( splitLine[4] );
						row[COLUMN_ADDR]				= textConverter.TextConvert( splitLine[5] );
						row[COLUMN_CONTACT]				= textConverter.TextConvert( splitLine[6] );
						row[COLUMN_OTH_SALES_SUB]		= textConverter.TextConvert( splitLine[7] );
						row[COLUMN_APPLI_METHOD]		= textConverter.TextConvert( splitLine[8] );
						row[COLUMN_SALES_PRICE]			= textConverter.TextConvert( splitLine[9] );
						row[COLUMN_MANNER_PAYMENT]		= textConverter.TextConvert( splitLine[10] );
						row[COLUMN_DELIVERY_TIME]		= textConverter.TextConvert( splitLine[11] );
						row[COLUMN_APPLI_EXP_DATE]		= textConverter.TextConvert( splitLine[12] );
						row[COLUMN_LIMIT_QUANTITY]		= textConverter.TextConvert( splitLine[13] );
						row[COLUMN_OTH_SALES_TERMS]		= textConverter.TextConvert( splitLine[14] );
						row[COLUMN_RTN_GOODS_EXCHANGE]	= textConverter.TextConvert( splitLine[15] );
						row[COLUMN_INCIDENTAL_EXPENSES]	= textConverter.TextConvert( splitLine[16] );
						row[COLUMN_DOC_REQUEST]			= textConverter.TextConvert( splitLine[17] );
						row[COLUMN_TREATMENT_TAX]		= textConverter.TextConvert( splitLine[18] );
						row[COLUMN_CMD_GUARANTEE]		= textConverter.TextConvert( splitLine[19] );
						row[COLUMN_INQUIRY_WINDOW]		= textConverter.TextConvert( splitLine[20] );
						row[COLUMN_OTH_OTHERS]			= textConverter.TextConvert( splitLine[21] );

						// テーブルに行を追加する
						CarriageDataTable.Rows.Add( row );
					}
				}
				else
				{
					// A missing file is not an error: it is only logged at debug level.
					lock( this )
					{
						log.Debug( "送料・特商法情報データファイルがありませんでした。" );
						log.Debug( "読み込みファイル：" + 
							SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION );
					}
					// Returning here skips Insert, so nothing is written for a site without this
					// file; the finally block still runs with the reader null.
					return;
				}
			}
			catch ( IOException ioex )
			{
				// Covers failures while opening or reading, including the file disappearing
				// between the existence check and FileMode.Open, which throws
				// FileNotFoundException, an IOException.
				lock( this )
				{
					log.Error( "送料・特商法情報データファイル読み込み処理でエラー(I/Oエラー)" );
					log.Debug( "読み込みファイル：" + 
						SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION );
					log.Debug( ioex.ToString() );
				}
				throw new AdvanceException( "送料・特商法情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。" , ioex );
			}
			catch ( ArgumentException argex )
			{
				// Can come, for example, from assigning a value to a row column that cannot store
				// it.
				lock( this )
				{
					log.Error( "送料・特商法情報データファイル読み込み処理でエラー(引数例外)" );
					log.Debug( "読み込みデータ：" + line );
					log.Debug( argex.ToString() );
				}
				throw new AdvanceException( "送料・特商法情報データファイル読み込み処理でエラーが発生しました(引数例外)。" , argex );
			}
			catch ( FormatException formatex )
			{
				// Raised by Int32.Parse when the free-shipping field is not numeric.
				lock( this )
				{
					log.Error( "送料・特商法情報データファイル読み込み処理でエラー(不正な文字)" );
					log.Debug( "読み込みデータ：" + line );
					log.Debug( formatex.ToString() );
				}
				throw new AdvanceException( "送料・特商法情報データファイル読み込み処理でエラーが発生しました(不正な文字)。" , formatex );
			}
			catch ( OverflowException overex )
			{
				// Raised by Int32.Parse when the free-shipping field is outside the int range.
				lock( this )
				{
					log.Error( "送料・特商法情報データファイル読み込み処理でエラー(オーバーフロー)" );
					log.Debug( "読み込みデータ：" + line );
					log.Debug( overex.ToString() );
				}
				throw new AdvanceException( "送料・特商法情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。" , overex );
			}
			finally
			{
				// ストリームリーダを閉じる
				if ( sr != null )
				{
					// Closing the StreamReader also closes the underlying FileStream, so the
					// stream needs no separate close.
					sr.Close();
				}
			}
			
			// DBにデータを書き込む
			Insert();
		}
	
		/// <summary>
		/// 送料・特商法情報テーブルにデータを入れます。
		/// </summary>
		/// <exception cref="System.SystemException">
		/// トランザクション処理においてエラーが発生しました。<br/>
		/// </exception>
		public void Insert()
		{
			// One helper instance carries the transactions for every batch of this call.
			AdvanceDataAcccessUtil	adu = new AdvanceDataAcccessUtil();

			// DBにインサートするクエリー
			string								query	=
				"INSERT INTO DT_CARRIAGE " +
				" ( SITE_ID, CARRIAGE_DISP, COMPU_METHOD, FREE_SHIPPING_SET " +
				"  , DISTRIBUTOR, PERSON_CHARGE, ADDR, CONTACT, OTH_SALES_SUB " +
				"  , APPLI_METHOD, SALES_PRICE, MANNER_PAYMENT, DELIVERY_TIME " +
				"  , APPLI_EXP_DATE, LIMIT_QUANTITY, OTH_SALES_TERMS " +
				"  , RTN_GOODS_EXCHANGE, INCIDENTAL_EXPENSES, DOC_REQUEST " +
				"  , TREATMENT_TAX, CMD_GUARANTEE, INQUIRY_WINDOW, OTH_OTHERS ) " +
				" VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) ";

			// Rows are split into batches of LIMIT_RECODE_NUMBER. If it were 100, 250 rows give
			// remainder 50 and count 2, then count becomes 3, covering rows 0-99, 100-199 and
			// 200-249.
			int		remainder = CarriageDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int		count	  = CarriageDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
			
			// The partial last batch needs its own pass; with zero rows count stays 0 and no
			// transaction is begun.
			if( remainder > 0 )
			{
				count ++;
			}
			// Holds the absolute row index, i times the batch size plus j.
			int		column	= 0;
			DataRow	row;

			// 最大処理数で回す
			for( int i = 0; i < count; i ++ )
			{
				// Each batch is its own transaction, so batches committed earlier stay in the
				// database if a later batch fails.
				adu.BeginTrans();

				// Stops at whichever comes first, the end of the batch or the end of the table.
				for( int j = 0; (( i * LIMIT_RECODE_NUMBER ) + j ) < CarriageDataTable.Rows.Count && j < LIMIT_RECODE_NUMBER; j ++ )
				{
					// データの取得
					column	= ( i * LIMIT_RECODE_NUMBER ) + j;
					row		= CarriageDataTable.Rows[column];

					// インサートクエリーにパラメーターを渡す
					OleDbCommand	dbCommand = new OleDbCommand( query );
					// OLE DB binds the ? placeholders by position, not by name, so parameters must
					// be added in the same order as the column list in the query.
					dbCommand.Parameters.Add( new OleDbParameter( "SITE_ID", row[COLUMN_SITE_ID] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "CARRIAGE_DISP", row[COLUMN_CARRIAGE_DISP] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "COMPU_METHOD", row[COLUMN_COMPU_METHOD] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "FREE_SHIPPING_SET", row[COLUMN_FREE_SHIPPING_SET] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "DISTRIBUTOR", row[COLUMN_DISTRIBUTOR] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "PERSON_CHARGE", row[COLUMN_PERSON_CHARGE] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "ADDR", row[COLUMN_ADDR] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "CONTACT", row[COLUMN_CONTACT] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "OTH_SALES_SUB", row[COLUMN_OTH_SALES_SUB] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "APPLI_METHOD", row[COLUMN_APPLI_METHOD] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "SALES_PRICE", row[COLUMN_SALES_PRICE] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "MANNER_PAYMENT", row[COLUMN_MANNER_PAYMENT] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "DELIVERY_TIME", row[COLUMN_DELIVERY_TIME] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "APPLI_EXP_DATE", row[COLUMN_APPLI_EXP_DATE] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "LIMIT_QUANTITY", row[COLUMN_LIMIT_QUANTITY] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "OTH_SALES_TERMS", row[COLUMN_OTH_SALES_TERMS] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "RTN_GOODS_EXCHANGE", row[COLUMN_RTN_GOODS_EXCHANGE] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "INCIDENTAL_EXPENSES", row[COLUMN_INCIDENTAL_EXPENSES] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "DOC_REQUEST", row[COLUMN_DOC_REQUEST] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "TREATMENT_TAX", row[COLUMN_TREATMENT_TAX] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "CMD_GUARANTEE", row[COLUMN_CMD_GUARANTEE] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "INQUIRY_WINDOW", row[COLUMN_INQUIRY_WINDOW] ) );
					dbCommand.Parameters.Add( new OleDbParameter( "OTH_OTHERS", row[COLUMN_OTH_OTHERS] ) );
					
					// クエリー（オブジェクト）を実行する
					try
					{
						// クエリー（オブジェクト）を実行する
						adu.Update( dbCommand ) ;
					}
					catch (AdvanceException aex)
					{
						// ロールバック
						adu.Rollback() ;
						// A failed insert rolls back the current batch and aborts all remaining
						// batches by throwing SystemException.
						lock( this )
						{
							log.Error( "送料・特商法情報DB書き込み処理でエラー(更新エラー)" );
							log.Debug( aex.ToString() );
						}
						// エラーログを出力する
						throw new SystemException( "送料・特商法情報DB書き込み処理でエラーが発生しました(更新エラー)。" , aex );
					}
				}
				try
				{
					// The batch is committed only after all of its rows are inserted.
					adu.Commit();
				}
				catch ( AdvanceException aex )
				{
					// A commit failure is logged and rethrown as SystemException, which ends the
					// loop before later batches run.
					lock( this )
					{
						log.Error( "送料・特商法情報DB書き込み処理でエラー(コミットエラー)" );
						log.Debug( aex.ToString() );
					}
					throw new SystemException( "送料・特商法情報DB書き込み処理でエラーが発生しました(コミットエラー)。" , aex );
				}
			}		
		}
	}
}
