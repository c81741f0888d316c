/*
 * Imports a site's parts master into the DT_PARTS table. Run reads the tab-separated
 * parts_data.cgi into an in-memory DataTable of seven columns, then attaches to each row the full
 * text of its parts_stock file, dropping rows whose stock file is absent, and finally calls
 * PartInsert. PartInsert writes the rows in transactions of up to 10,000. The presence of the
 * UTF-8.dat marker file under the site's temporary folder decides whether files are decoded with
 * StreamReader's default UTF-8 or with code page 932. If parts_data.cgi is missing, Run returns
 * without touching the database.
 */
using System;
using System.IO;
using System.Text;

using System.Data;
using System.Data.OleDb;

using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated
{
    //
    // サイト作成汎用常駐処理 - パーツマスタ取込処理
    //
    class B0203 : B0102
    {
        #region メンバ変数

        /// <summary>
        /// Marker file name. Only its existence is checked: when present, parts_data.cgi and
        /// unsuffixed stock files are decoded as UTF-8 instead of code page 932.
        /// </summary>
        private const string UTF8_FILEPASS                          = "UTF-8.dat";

        //
        // パーツマスタファイルパス
        //
        public static string SITE_PASS		   			            = @"..\site\";
        public static string FILE_PASS_PARTS_DATA			        = @"\parts_data.cgi";
        // パーツストックファイルパス
        public static string FOLDER_PASS_PARTS_STOCK		            = @"\parts_stock\";
        /// <summary>
        /// A stock file name is this prefix, the parts ID, an optional _Shift_JIS suffix and .stk.
        /// For ID 42, parts_stock_42_Shift_JIS.stk is tried first, then parts_stock_42.stk.
        /// </summary>
        public static string FILE_PASS_PARTS_STOCK			        = @"parts_stock_";
        public static string PARTS_STOCK_EXTENSION			        = @".stk";
        public static string PARTS_STOCK_SHIFT_JIS                  = @"_Shift_JIS";

        /// <summary>
        /// Rows per transaction in PartInsert, and also the divisor that gives the number of
        /// batches.
        /// </summary>
        protected static int LIMIT_RECODE_NUMBER			        = 10000;

        /// <summary>
        /// Exact number of tab-separated fields required on each parts_data.cgi line. Any other
        /// count aborts the whole import.
        /// </summary>
        protected static int COLUMNS_NUMBER					        = 5;

        /// <summary>
        /// Column names of partDataTable. SITE_ID and PART_DOC are not read from parts_data.cgi;
        /// they are filled from SiteId and from the stock file.
        /// </summary>
        public static string COLUMN_SITE_ID			                = "SITE_ID";
        public static string COLUMN_PARTS_ID			            = "PARTS_ID";
        public static string COLUMN_PAGE_ID			                = "PAGE_ID";
        public static string COLUMN_PARTS_NAME			            = "PARTS_NAME";
        public static string COLUMN_PARTS_STOCK_DISP			    = "PARTS_STOCK_DISP";
        public static string COLUMN_MAIN_ARTICLE_DISP			    = "MAIN_ARTICLE_DISP";
        public static string COLUMN_PART_DOC			            = "PART_DOC";

        private string _siteFolderName = "";

        //CGIのパスを公開
        private string _cgiPass = string.Empty; 


        protected B0213 textConverter						        = null;

        /// <summary>
        /// Filled by Run and read by PartInsert. It holds one row for each parts line that still
        /// has a stock file.
        /// </summary>
        protected DataTable partDataTable					        = new DataTable();

        /// <summary>
        /// Becomes true when Run drops at least one part because neither of its stock files exists.
        /// Run never resets it to false.
        /// </summary>
        private bool isCorrection							        = false;
        #endregion

        #region ゲッター・セッター
        public string SiteFolderName
        {
            get { return _siteFolderName; }
            set { _siteFolderName = value; }
        }

        public string CgiPass
        {
            get { return _cgiPass; }
            set { _cgiPass = value; }
        }

        public bool IsCorrection
		{
			get{ return isCorrection; }
			set{ isCorrection = value; }
		}
		#endregion

		#region 処理メソッド
		/// <summary>
		/// Stores the site folder and the CGI subfolder that Run joins into file paths, and the
		/// converter applied to part names and stock text.
		/// </summary>
		public B0203( string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter ) : base( executablePath, siteId, siteCreateMode )
		{
			this.SiteFolderName		= siteFolderName;
			base.SiteId				= siteId;
            this.CgiPass = cgiPass;
			this.textConverter		= textConverter;
			base.ExecutablePath		= executablePath;
		}

		//
		// パーツマスタ取込み - パーツマスタデータ テーブル
		//
		public void SetUpTabDataTable()
		{
			// Columns are added without a check, so calling Run a second time on the same instance
			// throws on the duplicate column name.
			this.partDataTable.Columns.Add( COLUMN_SITE_ID, typeof(int) );
			this.partDataTable.Columns.Add( COLUMN_PARTS_ID, typeof(int) );
			this.partDataTable.Columns.Add( COLUMN_PAGE_ID, typeof(int) );
			this.partDataTable.Columns.Add( COLUMN_PARTS_NAME, typeof(string) );
			this.partDataTable.Columns.Add( COLUMN_PARTS_STOCK_DISP, typeof(string) );
			this.partDataTable.Columns.Add( COLUMN_MAIN_ARTICLE_DISP, typeof(int) );
			this.partDataTable.Columns.Add( COLUMN_PART_DOC, typeof(string) );
		}

		//
		// 実行
		//
		public override void Run()
		{
			lock ( this )
			{

			}
			//
			// 変数の宣言
			//
			FileStream			fReader				= null;
			string				reader				= string.Empty;
			string[]			splits				= null;
			StreamReader		sr					= null;
			string				utf8Pass			= null;
			DataRow				partDataRow			= null;
			try
			{
				// A missing parts_data.cgi is only logged at debug level, and Run then ends with
				// no rows and no database write.
				if ( File.Exists( ( SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + @"\" + FILE_PASS_PARTS_DATA ) ) ) 
				{
					// parts_data.cgiを開き、読込みます
					fReader				= new FileStream( ( SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + @"\" + FILE_PASS_PARTS_DATA ), FileMode.Open );
					utf8Pass			= SITE_PASS + SiteFolderName + TMP_PASS + @"\" + UTF8_FILEPASS;
					// The marker file's presence selects UTF-8 decoding; without it, lines are
					// decoded as code page 932.
					if ( File.Exists( utf8Pass ) ) 
					{
						sr = new StreamReader( fReader );
					} 
					else 
					{
						sr = new StreamReader( fReader, Encoding.GetEncoding( 932 ) );
					}
					// データ取込みテーブルを作成する
					SetUpTabDataTable();
					//parts_data.cgiを読込む
					while ( ( reader = sr.ReadLine() ) != null )
					{
						lock ( this )
						{
						}
						//１ラインをSplitで分割する
						splits = reader.Split( '\t' );
						// A line such as "7\t3\tTop\t1" has four fields, so it stops the whole
						// import with an AdvanceException and nothing is written.
						if ( splits.Length != COLUMNS_NUMBER )
						{
							lock ( this )
							{
								log.Debug( "パーツマスタ読み込み処理でエラー" );
								log.Debug( "カラム数が正しくありません。" );
								log.Debug( "読み込みデータ：" + reader );
							}
							log.Error( "パーツマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。" );
							throw new AdvanceException( "パーツマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。" );
						}
						partDataRow = this.partDataTable.NewRow();
						partDataRow[ COLUMN_SITE_ID ]		= SiteId;
						partDataRow[ COLUMN_PARTS_ID ]		= int.Parse( splits[0] );
						// An empty page ID becomes DBNull, so the insert passes NULL. A
						// non-numeric value raises FormatException, which is caught below.
						if ( splits[1].Equals( "" ) ) 
						{
							partDataRow[ COLUMN_PAGE_ID ]	= DBNull.Value;
						} 
						else 
						{
							partDataRow[ COLUMN_PAGE_ID ]	= int.Parse( splits[1] );
						}
						partDataRow[ COLUMN_PARTS_NAME ]	= this.textConverter.TextConvert( splits[2] );
						if ( splits[3].Equals( "" ) ) 
						{
							partDataRow[ COLUMN_PARTS_STOCK_DISP ]	= DBNull.Value;
						} 
						else 
						{
							// The stock display value is parsed as an integer before it goes into
							// a string column, so non-numeric text is rejected here and not
							// stored.
							partDataRow[ COLUMN_PARTS_STOCK_DISP ]	= int.Parse( splits[3] );
						}
						if ( splits[4].Equals( "" ) ) 
						{
							partDataRow[ COLUMN_MAIN_ARTICLE_DISP ]	= DBNull.Value;
						} 
						else 
						{
							partDataRow[ COLUMN_MAIN_ARTICLE_DISP ]	= int.Parse( splits[4] );
						}
						this.partDataTable.Rows.Add( partDataRow );
					}
				} 
				else 
				{
					log.Debug( "パーツマスタファイルが在りませんでした。" );
					log.Debug( "読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + @"\" + FILE_PASS_PARTS_DATA );
					return;
				}
			}
			catch ( IOException ex ) 
			{
				// Each failure is logged together with the line being read and rethrown as
				// AdvanceException, so callers see one exception type for this phase.
				lock ( this )
				{
					log.Error( "パーツマスタ読み込み処理でエラー(I/Oエラー)" );
					log.Debug( "読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + @"\" + FILE_PASS_PARTS_DATA );
					log.Debug( ex.ToString() );
				}
				throw new AdvanceException( "パーツマスタ読み込み処理でエラーが発生しました(I/Oエラー)。", ex );
			}
			catch ( ArgumentException ex ) 
			{
				lock ( this )
				{
					log.Error( "パーツマスタ読み込み処理でエラー(引数例外)" );
					log.Debug( "読み込みデータ：" + reader );
					log.Debug( ex.ToString() );
				}
				throw new AdvanceException( "パーツマスタ読み込み処理でエラーが発生しました(引数例外)。", ex );
			}
			catch ( FormatException ex ) 
			{
				lock ( this )
				{
					log.Error( "パーツマスタ読み込み処理でエラー(不正な文字)" );
					log.Debug( "読み込みデータ：" + reader );
					log.Debug( ex.ToString() );
				}
				throw new AdvanceException( "パーツマスタ読み込み処理でエラーが発生しました(不正な文字)。", ex );
			}
			catch ( OverflowException ex ) 
			{
				lock ( this )
				{
					log.Error( "パーツマスタ読み込み処理でエラー(オーバーフロー)" );
					log.Debug( "読み込みデータ：" + reader );
					log.Debug( ex.ToString() );
				}
				throw new AdvanceException( "パーツマスタ読み込み処理でエラーが発生しました(オーバーフロー)。", ex );
			}
			finally 
			{
				if ( sr != null )
				{
					// Closing the reader also closes fReader, and the same variable is then reused
					// for each stock file below.
					sr.Close();
				}
			}
			try 
			{
				//parts_data.cgiから取得したパーツIDの在庫情報、パーツ情報をを取り込む
				int partsCount				= 0;
				for ( partsCount = 0 ; partsCount < partDataTable.Rows.Count ; partsCount++ ) 
				{
					DataRow row	  			= this.partDataTable.Rows[partsCount];
					string stockDocumentPath	= SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + FOLDER_PASS_PARTS_STOCK + FILE_PASS_PARTS_STOCK + row[ COLUMN_PARTS_ID ] + PARTS_STOCK_SHIFT_JIS + PARTS_STOCK_EXTENSION;
					bool shiftJisFlag			= false;
					// The _Shift_JIS variant wins when both files exist, and it is always read as
					// code page 932 whatever the marker file says.
					if (File.Exists(stockDocumentPath) == true )
					{
						shiftJisFlag				= true;
					}
					else 
					{
						stockDocumentPath			=  SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + FOLDER_PASS_PARTS_STOCK + FILE_PASS_PARTS_STOCK + row[ COLUMN_PARTS_ID ] + PARTS_STOCK_EXTENSION;
						if ( File.Exists( stockDocumentPath ) == false )
						{
							log.Warn( "パーツストック分解中に " + FILE_PASS_PARTS_STOCK + row[ COLUMN_PARTS_ID ] + PARTS_STOCK_EXTENSION + " または、 " + FILE_PASS_PARTS_STOCK + row[ COLUMN_PARTS_ID ] + PARTS_STOCK_SHIFT_JIS + PARTS_STOCK_EXTENSION + " が見つかりませんでした。スキップし処理を続行します。" );
							// Rows added here and never accepted are removed outright by Delete,
							// which shrinks Rows.Count. The decrement makes the loop revisit the
							// same index. Example: with IDs 10, 20 and 30 and no file for 20,
							// index 1 is removed, partsCount drops to 0 and then advances to 1,
							// which is now ID 30.
							this.partDataTable.Rows[ partsCount ].Delete();
							IsCorrection = true;
							partsCount--;
							continue;
						} 
						else 
						{
							shiftJisFlag				= false;
						}
					}
					fReader							= new FileStream( stockDocumentPath, FileMode.Open );
					lock( this )
					{
						if (shiftJisFlag == true )
						{
							log.Debug( "パーツストック読み込み処理" );
							log.Debug( "読み込みデータ：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + FOLDER_PASS_PARTS_STOCK + row[ COLUMN_PARTS_ID ] + PARTS_STOCK_SHIFT_JIS + PARTS_STOCK_EXTENSION );
						}
						else 
						{
							log.Debug( "パーツストック読み込み処理" );
							log.Debug( "読み込みデータ：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + FOLDER_PASS_PARTS_STOCK + row[ COLUMN_PARTS_ID ] + PARTS_STOCK_EXTENSION );
						}
					}
					StreamReader stockReader = null;
					if (shiftJisFlag == true )
					{
						stockReader				= new StreamReader( fReader, Encoding.GetEncoding( 932 ) );
					}
					else 
					{
						utf8Pass			= SITE_PASS + SiteFolderName + TMP_PASS + @"\" + UTF8_FILEPASS;
						if ( File.Exists( utf8Pass ) ) 
						{
							stockReader = new StreamReader( fReader );
						} 
						else 
						{
							stockReader = new StreamReader( fReader, Encoding.GetEncoding( 932 ) );
						}
					}

					StringBuilder sb = new StringBuilder();
					//パーツストックファイルの内容をコピーする
					while ( ( reader = stockReader.ReadLine() ) != null )
					{
						// Every line, the last one included, gets Environment.NewLine appended. A
						// two-line file with lines a and b therefore yields "a\r\nb\r\n" on
						// Windows.
						sb.Append( reader + Environment.NewLine );
					}
					sr.Close();
					// Closing stockReader also closes the FileStream it wraps.
					stockReader.Close();
					// The current index is still valid here because a row is deleted only on the
					// branch that ends in continue.
					this.partDataTable.Rows[ partsCount ][ COLUMN_PART_DOC ] = this.textConverter.ReturnConvert( sb.ToString() );
				}
			}
			catch ( IOException ex ) 
			{
				lock ( this )
				{
					log.Debug( "パーツストック読み込み処理でエラー(I/Oエラー)" );
					log.Debug( "読み込みデータ：" + reader );
					log.Debug( ex.ToString() );
				}
				// Unlike the first phase, stock read failures are rethrown as SystemException, not
				// AdvanceException.
				throw new SystemException( "パーツストック読み込み処理でエラーが発生しました(I/Oエラー)。", ex );
			}
			finally 
			{
				if ( sr != null )
				{
					sr.Close();
				}
				// The stock file opened last is still open when reading it failed.
				if ( fReader != null )
				{
					fReader.Close();
				}
			}
			lock ( this )
			{
			}
			//書込み処理に使うダミーデータ
			for ( int partsCount = 0 ; partsCount < partDataTable.Rows.Count ; partsCount++ ) 
			{
				DataRow row				= this.partDataTable.Rows[partsCount];
				lock ( this )
				{
				}
			}

			//パーツ情報と在庫情報をDBに書込む
			PartInsert();
		}

		//
		// パーツマスタ取込み - パーツマスタデータ DB書込み
		//
		public void PartInsert()
		{
			AdvanceDataAcccessUtil	db							= new AdvanceDataAcccessUtil();
			string			insertSql							= "INSERT INTO DT_PARTS "
				+ " (SITE_ID, PARTS_ID, PAGE_ID, PARTS_NAME, PARTS_STOCK_DISP, MAIN_ARTICLE_DISP, PART_DOC ) "
				+ " VALUES (?, ?, ?, ?, ?, ?, ?)";
			int partCount						= 0;
			int insertLimitNumber				= 0;
			int daneCount						= 0;
			// The batch count is rows divided by 10000, rounded up. With 25,000 rows the remainder
			// is 5000 and the quotient is 2, giving three transactions of 10000, 10000 and 5000
			// rows. With zero rows there are no transactions and nothing is written.
			int limitRecordNumber				= this.partDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int limitCommitNumber				= this.partDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
			if ( limitRecordNumber > 0 )
			{
				limitCommitNumber++;
			}
			//トランザクション開始
			for ( partCount = 0 ; partCount < limitCommitNumber ; partCount++ )
			{
				db.BeginTrans();
				//DBパーツ情報更新
				for ( insertLimitNumber = 0 ; insertLimitNumber < LIMIT_RECODE_NUMBER ; insertLimitNumber++ )
				{
					// Stops the last, partial batch after its final row.
					if ( ( partCount * LIMIT_RECODE_NUMBER + insertLimitNumber ) >= this.partDataTable.Rows.Count )
					{
						break;
					}
					daneCount					= partCount * LIMIT_RECODE_NUMBER + insertLimitNumber;
					DataRow row					= this.partDataTable.Rows[daneCount];
					// OleDb binds ? placeholders by position, so the parameters must be added in
					// the same order as the column list. Their names play no part in matching.
					OleDbCommand command		= new OleDbCommand( insertSql );
					command.Parameters.Add( new OleDbParameter( "SITE_ID", row[ COLUMN_SITE_ID ] ) );
					command.Parameters.Add( new OleDbParameter( "PARTS_ID", row[ COLUMN_PARTS_ID ] ) );
					command.Parameters.Add( new OleDbParameter( "PAGE_ID", row[ COLUMN_PAGE_ID ] ) );
					command.Parameters.Add( new OleDbParameter( "PARTS_NAME", row[ COLUMN_PARTS_NAME ] ) );
					command.Parameters.Add( new OleDbParameter( "PARTS_STOCK_DISP", row[ COLUMN_PARTS_STOCK_DISP ] ) );
					command.Parameters.Add( new OleDbParameter( "MAIN_ARTICLE_DISP", row[ COLUMN_MAIN_ARTICLE_DISP ] ) );
					command.Parameters.Add( new OleDbParameter( "PART_DOC", row[ COLUMN_PART_DOC ] ) );
					try 
					{
						db.Update( command );
					}
					catch ( AdvanceException ex ) 
					{
						// Only the current batch is rolled back; batches committed earlier stay in
						// DT_PARTS.
						db.Rollback();
						lock ( this )
						{
							log.Error( "パーツストックDB書き込み処理でエラー(更新エラー)" );
							log.Debug( ex.ToString() );
						}
						throw new SystemException( "パーツストックDB書き込み処理でエラーが発生しました(更新エラー)。", ex );
					}
				}
				try 
				{
					//DBパーツ情報 コミット
					db.Commit();
				}
				catch ( AdvanceException ex ) 
				{
					// A failed commit is logged and rethrown without an explicit rollback.
					lock ( this )
					{
						log.Error( "パーツストックDB書き込み処理でエラー(コミットエラー)" );
						log.Debug( ex.ToString() );
					}
					throw new SystemException( "パーツストックDB書き込み処理でエラーが発生しました(コミットエラー)。", ex );
				}
			}
		}
		#endregion
	}
}
