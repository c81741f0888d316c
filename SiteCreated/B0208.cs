/*
 * Reads a tab-separated order form master file from a site's working folder, turns each line into
 * a typed row, and inserts the rows into DT_CART_ORDER. Run defines the table columns, picks the
 * text encoding, and checks that each line has 11 fields. It fills each field through the
 * converter or int.Parse, and logs and rethrows read or parse failures as AdvanceException. Only
 * after the whole file is read does Run call PartInsert, which writes the rows in transactions of
 * up to LIMIT_RECODE_NUMBER rows each. The row table is instance state filled by Run and read by
 * PartInsert, and a missing file ends Run without touching the database.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;

using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated;
using SHARP.Advance.Win.SiteCreated.DAO;

namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	/// 注文フォームマスタを取得するスレッドです。注文フォームマスタ情報はDBに書き込む。
	/// </summary>
	class B0208 : B0102
	{
		/// <summary>UTF-8設定ファイル名</summary>
		private const string UTF8_FILEPASS = "UTF-8.dat";

		// 読み込む注文フォームマスタのファイル情報
		/// <summary>注文フォームマスタファイル格納フォルダパス</summary>
		public  static string SITE_PASS = @"..\site\";
		/// <summary>注文フォームマスタ設定情報格納フォルダ名</summary>
		public  static string FILE_PASS_CART_ORDER = @"\search\";
		/// <summary>注文フォームマスタファイル名</summary>
		public  static string FILE_PASS_CART_ORDER_NAME = "item_order_form";
		/// <summary>注文フォームマスタデータファイルの拡張子</summary>
		public  static string CART_ORDER_EXTENSION = ".cgi";

		// 注文フォームマスタファイルカラム数
		protected static int LIMIT_RECODE_NUMBER = 10000;		// 書き込み時の１回の処理での最大レコード数
		/// <summary>
		/// Each line must split on tabs into exactly this many fields; the table has one column
		/// more because SITE_ID comes from the instance, not the file.
		/// </summary>
		protected static int COLUMNS_NUMBER = 11;				// カラム数

		// 注文フォームマスタデータテーブルのカラム情報
		public  static string COLUMN_SITE_ID = "SITE_ID";									// サイトID 
		public  static string COLUMN_ITEM_ID ="ITEM_ID";									// 商品ID
		public  static string COLUMN_ITEM_NAME ="ITEM_NAME";								// 商品名
		public  static string COLUMN_PURCHASER_DISP ="PURCHASER_DISP";						// 購入者情報 表示切替
		public  static string COLUMN_PURCHASER ="PURCHASER";								// 購入者情報
		public  static string COLUMN_ADDR_DISP_SEPARATELY ="ADDR_DISP_SEPARATELY";			// お届け先 別途表示切替
		public  static string COLUMN_ADDR_INDISP_SEPARATELY ="ADDR_INDISP_SEPARATELY";		// お届け先 別途非表示切替
		public  static string COLUMN_ORDER_DISP ="ORDER_DISP";								// 注文フォーム表示順
		public  static string COLUMN_ARBITRARY_FLG ="ARBITRARY_FLG";						// 任意項目 扱い
		public  static string COLUMN_ITEM_EXPLANATION ="ITEM_EXPLANATION";					// 項目説明
		public  static string COLUMN_DISP_FORM ="DISP_FORM";								// 表示形式
		public  static string COLUMN_CHOICES ="CHOICES";									// 選択肢

		/// <summary>
		/// Inserted right after SITE_PASS in every path this class builds: the order form file, the
		/// UTF-8 marker file and the logged paths.
		/// </summary>
		private string _siteFolderName	= string.Empty;	// サイト格納フォルダ名
		/// <summary>サイトフォルダ名</summary>
		public string SiteFolderName
		{
			set{_siteFolderName = value;}
			get{return _siteFolderName;}
		}

		/// <summary>
		/// Inserted verbatim between WWW_PASS and FILE_PASS_CART_ORDER; the latter already begins
		/// with a backslash, so no separator is needed after this value.
		/// </summary>
		private string _cgiPass			= string.Empty;	// cgiパス
		/// <summary>cgiパス</summary>
		public string CgiPass
		{
			set{_cgiPass = value;}
			get{return _cgiPass;}
		}

		// プロジェクトのインスタンス生成
		/// <summary>注文フォームマスタコンバータクラス共通</summary>
		protected B0213 textConverter = null;
		/// <summary>注文フォームマスタデータテーブル</summary>
		private System.Data.DataTable cartOrderTable = new System.Data.DataTable(); 

		/// <summary>
		/// コンストラクタ 
		/// </summary>
		/// <param name="executablePath">サーバアップロードツール実行ディレクトリのパス</param>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteCreateMode">サイト作成モード</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">cgiパス</param>
		/// <param name="textConverter">注文フォームマスタコンバータクラス共通</param>
		public B0208(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter ) : base(executablePath, siteId, siteCreateMode)
		{
			// フィールドに初期値をセット
			this.SiteFolderName	= siteFolderName;
			// This value becomes SITE_ID on every row Run builds.
			this.SiteId			= siteId;  
 			this.CgiPass		= cgiPass;  
			// Run uses the converter for every text field, every boolean flag and the display
			// format check, so it must be set before a non-empty file is read.
			this.textConverter	= textConverter;  
			this.ExecutablePath = executablePath;
		}
		
		/// <summary>
		/// 注文フォームマスタデータテーブルのカラムを定義する
		/// </summary>
		public void SetUpTabDataTable()
		{
			//DataTableにカラム定義
			cartOrderTable.Columns.Add(COLUMN_SITE_ID, typeof(int));					// サイトID 
			// Column names must be unique, so a second call on the same instance throws; Run calls
			// this each time it finds the file. Storing a value a column type cannot hold makes
			// the row assignment throw ArgumentException, which Run's handler logs with the
			// current line.
			cartOrderTable.Columns.Add(COLUMN_ITEM_ID, typeof(int));					// 商品ID
			cartOrderTable.Columns.Add(COLUMN_ITEM_NAME, typeof(string));				// 商品名
			cartOrderTable.Columns.Add(COLUMN_PURCHASER_DISP, typeof(bool));			// 購入者情報 表示切替
			cartOrderTable.Columns.Add(COLUMN_PURCHASER, typeof(bool));					// 購入者情報
			cartOrderTable.Columns.Add(COLUMN_ADDR_DISP_SEPARATELY, typeof(bool));		// お届け先 別途表示切替
			cartOrderTable.Columns.Add(COLUMN_ADDR_INDISP_SEPARATELY, typeof(bool));	// お届け先 別途非表示切替
			cartOrderTable.Columns.Add(COLUMN_ORDER_DISP, typeof(int));					// 注文フォーム表示順
			cartOrderTable.Columns.Add(COLUMN_ARBITRARY_FLG, typeof(bool));				// 任意項目 扱い
			cartOrderTable.Columns.Add(COLUMN_ITEM_EXPLANATION, typeof(string));		// 項目説明
			cartOrderTable.Columns.Add(COLUMN_DISP_FORM, typeof(string));				// 表示形式
			cartOrderTable.Columns.Add(COLUMN_CHOICES, typeof(string));					// 選択肢
		}

		/// <summary>
		/// スレッドの実行メソッド。
		/// </summary>
		public override void Run()
		{
			// Takes and releases this instance's monitor at once, so execution waits here while
			// other code holds lock(this) on the same object.
			lock(this)
			{
			}

			// Closing sr in the finally block also closes the FileStream it wraps.
			FileStream fs					= null;
			string sBuf						= string.Empty;
			string[] arrBuf					= null;
			StreamReader sr					= null;

			// The file path is the same concatenation each time, e.g. SiteFolderName "shop1" and
			// CgiPass "cgi" give "..\site\shop1" + TMP_PASS + WWW_PASS +
			// "cgi\search\item_order_form.cgi".
			try
			{
				//注文フォームマスタファイルパス
				if(File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_ORDER + FILE_PASS_CART_ORDER_NAME + CART_ORDER_EXTENSION))
				{
					// 注文フォームマスタデータテーブルの初期化
					SetUpTabDataTable();

					// 注文フォームマスタファイルオープン
					fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_ORDER + FILE_PASS_CART_ORDER_NAME + CART_ORDER_EXTENSION, FileMode.Open);

					//エンコードが"UTF-8"ならstreamReaderを新規作成
					string charSeeting = SITE_PASS + this.SiteFolderName + TMP_PASS + @"\UTF-8.dat";
					// The marker file is looked up under the site's TMP_PASS folder, not beside
					// the order form. If it is present, the reader uses StreamReader's default
					// UTF-8 decoding with BOM detection. If not, it uses code page 932
					// (Shift_JIS).
					if(File.Exists(charSeeting))
					{
						sr = new StreamReader(fs);
					}
					else
					{
						sr = new StreamReader(fs, System.Text.Encoding.GetEncoding(932));
					}
				   
					// An empty line splits into a single field, so it fails the field count check
					// and aborts the read.
					while ((sBuf = sr.ReadLine())!= null) 
					{
						// Same immediate monitor acquire as at the method start, repeated for
						// every line.
						lock(this)
						{
						}

						// データをとる
						arrBuf = sBuf.Split('\t');

						// カラム数のチェックを行う
						if(arrBuf.Length != COLUMNS_NUMBER)
						{
							// The first bad line stops the whole read; since PartInsert runs only
							// after the loop, none of the rows read so far reach the database.
							lock(this)	
							{
								log.Error("注文フォームマスタ読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + sBuf);
							}
							log.Error("注文フォームマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("注文フォームマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}
							
						// サイトID、商品IDのセット
						// 注文フォームマスタのデータを生成
						System.Data.DataRow cartOrderRow = cartOrderTable.NewRow();
						// SITE_ID is never read from the file; every row gets the instance's site
						// ID.
						cartOrderRow[COLUMN_SITE_ID] = SiteId;

						// 商品ID
						if(arrBuf[0].Equals(""))
						{
							// An empty field becomes DBNull rather than 0, so the database column
							// receives NULL.
							cartOrderRow[COLUMN_ITEM_ID] = System.DBNull.Value;
						}
						else
						{
							// "abc" raises FormatException and "99999999999" raises
							// OverflowException; both are caught below and rethrown with the raw
							// line logged.
							cartOrderRow[COLUMN_ITEM_ID] = int.Parse(arrBuf[0]);
						}

						// 商品名
						cartOrderRow[COLUMN_ITEM_NAME] = textConverter.TextConvert(arrBuf[1]);

						// 購入者情報 表示切替
						if(arrBuf[2].Equals(""))
						{
							cartOrderRow[COLUMN_PURCHASER_DISP] = System.DBNull.Value;
						}
						else
						{
							// Empty flags stay DBNull; any other text is handed to ConvBoolean,
							// and the same pattern repeats for the other boolean columns.
							cartOrderRow[COLUMN_PURCHASER_DISP] = textConverter.ConvBoolean(arrBuf[2]);
						}

						// 購入者情報
						if(arrBuf[3].Equals(""))
						{
							cartOrderRow[COLUMN_PURCHASER] = System.DBNull.Value;
						}
						else
						{
							cartOrderRow[COLUMN_PURCHASER] = textConverter.ConvBoolean(arrBuf[3]);
						}

						// お届け先 別途表示切替
						if(arrBuf[4].Equals(""))
						{
							cartOrderRow[COLUMN_ADDR_DISP_SEPARATELY] = System.DBNull.Value;
						}
						else
						{
							cartOrderRow[COLUMN_ADDR_DISP_SEPARATELY] = textConverter.ConvBoolean(arrBuf[4]);
						}

						// お届け先 別途非表示切替
						if(arrBuf[5].Equals(""))
						{
							cartOrderRow[COLUMN_ADDR_INDISP_SEPARATELY] = System.DBNull.Value;
						}
						else
						{
							cartOrderRow[COLUMN_ADDR_INDISP_SEPARATELY] = textConverter.ConvBoolean(arrBuf[5]);
						}

						// 注文フォーム表示順
						if(arrBuf[6].Equals(""))
						{
							cartOrderRow[COLUMN_ORDER_DISP] = System.DBNull.Value;
						}
						else
						{
							// Same parsing rules as the item ID: empty gives NULL, and non-numeric
							// or out-of-range text aborts the read.
							cartOrderRow[COLUMN_ORDER_DISP] = int.Parse(arrBuf[6]);
						}
						
						// 任意項目 扱い
						if(arrBuf[7].Equals(""))
						{
							cartOrderRow[COLUMN_ARBITRARY_FLG] = System.DBNull.Value;
						}
						else
						{
							cartOrderRow[COLUMN_ARBITRARY_FLG] = textConverter.ConvBoolean(arrBuf[7]);
						}

						// 項目説明
						cartOrderRow[COLUMN_ITEM_EXPLANATION] = textConverter.TextConvert(arrBuf[8]);

						// 表示形式
						if(textConverter.ResolutionInputTypeCheck(textConverter.TextConvert(arrBuf[9])))
						{
							// The display format is stored only when ResolutionInputTypeCheck
							// returns true; a false result stops the read with an input check
							// error.
							cartOrderRow[COLUMN_DISP_FORM] = textConverter.TextConvert(arrBuf[9]);
						}
						else
						{
							lock(this)	
							{
								// Logs the full file path and the raw display format text before
								// the conversion, so the rejected input can be found in the file.
								log.Error("注文フォームマスタファイル入力チェック処理でエラー");
								log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_ORDER + FILE_PASS_CART_ORDER_NAME + CART_ORDER_EXTENSION );
								log.Debug("カラム:表示形式 入力値:[" + arrBuf[9] + "]");
							}
							throw new AdvanceException("注文フォームマスタファイル入力チェック処理でエラーが発生しました。");
						}
						
						// 選択肢
						string choices = textConverter.TextConvert(arrBuf[10]).Replace("\\n", Environment.NewLine);
						// The file stores line breaks as the two characters backslash and n, e.g.
						// "Red\nBlue" becomes "Red" and "Blue" on separate lines joined by
						// Environment.NewLine.
						cartOrderRow[COLUMN_CHOICES] = choices;

						//作成したレコードをテーブルへ追加
						cartOrderTable.Rows.Add(cartOrderRow);
					}
				}
				else
				{
					//ファイルが無いのなら処理終了
					log.Debug("注文フォームマスタファイルが在りませんでした。");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_ORDER + FILE_PASS_CART_ORDER_NAME + CART_ORDER_EXTENSION );
					// Returning here skips PartInsert entirely; the finally block still runs with
					// sr null.
					return;
				}
			}
			catch(System.IO.IOException e)
			{
				lock(this)
				{
					log.Error("注文フォームマスタ読み込み処理でエラー(I/Oエラー)");
					// I/O failures log the file path, while the handlers below log sBuf, the last
					// line read, which is the offending line for parse errors.
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_CART_ORDER + FILE_PASS_CART_ORDER_NAME + CART_ORDER_EXTENSION );
					log.Debug(e.ToString());
				}
				throw new AdvanceException("注文フォームマスタ読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch(System.ArgumentException e)
			{
				lock(this)
				{
					log.Error("注文フォームマスタ読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + sBuf);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("注文フォームマスタ読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch(System.FormatException e)
			{
				lock(this)
				{
					log.Error("注文フォームマスタ読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + sBuf);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("注文フォームマスタ読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch(System.OverflowException e)
			{
				lock(this)
				{
					log.Error("注文フォームマスタ読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + sBuf);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("注文フォームマスタ読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
			finally
			{
				// Runs on success, on the early return and on every rethrow.
				if(sr != null)
				{
					sr.Close();
				}
			}

			//注文フォームマスタDB書き込み部分のメソッド呼び出し
			PartInsert();
		}

		/// <summary>
		///注文フォームマスタDB書き込み部分 
		/// </summary>
		public void PartInsert()
		{
			// DBとのアクセス
			AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();

			// DT_CART_ORDERテーブルに対するInsert文
			string sqlDataUpdate = "INSERT INTO " +
				"DT_CART_ORDER " +
				" ( SITE_ID" +
				", ITEM_ID" +
				", ITEM_NAME" +
				", PURCHASER_DISP" +
				", PURCHASER" +
				", ADDR_DISP_SEPARATELY  " +	
				", ADDR_INDISP_SEPARATELY" +
				", ORDER_DISP" +
				", ARBITRARY_FLG" +
				", ITEM_EXPLANATION" +
				", DISP_FORM" +
				", CHOICES" +
				" ) " +
				" VALUES" +
				" ( ?" +	//サイトID
				", ?" +		//商品ID
				", ?" +		//商品名
				", ?" +		//購入者情報 表示切替
				", ?" +		//購入者情報
				", ?" +		//お届け先 別途表示切替
				", ?" +		//お届け先 別途非表示切替
				", ?" +		//注文フォーム表示順
				", ?" +		//任意項目 扱い
				", ?" +		//項目説明
				", ?" +		//表示形式
				", ?" +		//選択肢
				" ) ";

			// Rows are split into chunks of LIMIT_RECODE_NUMBER. For 25000 rows the remainder is
			// 5000 and the quotient is 2, which the remainder bumps to 3 transactions. With 0 rows
			// no transaction is begun at all.
			int updateCount		= cartOrderTable.Rows.Count % LIMIT_RECODE_NUMBER;	// トランザクション数
			int transactionCount = cartOrderTable.Rows.Count / LIMIT_RECODE_NUMBER;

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
				// Every chunk but the last fills all LIMIT_RECODE_NUMBER slots; the last chunk
				// leaves through the break once the absolute index reaches the row count.
				for(int i = 0; (i < LIMIT_RECODE_NUMBER); i++)
				{
					lock(this)
					{
					}

					// 読込済みのデータ件数が総件数と等しくなったらループを抜ける
					if(j*LIMIT_RECODE_NUMBER+i >= cartOrderTable.Rows.Count)
					{
						break;
					}

					// Absolute row index, e.g. chunk 2, slot 5 gives 20005.
					recordCount = j*LIMIT_RECODE_NUMBER+i;

					// DataAccessUtilDBの値を取得
					DataRow row = cartOrderTable.Rows[recordCount];

					// OleDBcommandの値をセット。
					OleDbCommand command = new System.Data.OleDb.OleDbCommand(sqlDataUpdate);

					// OleDBcommandに値を格納。
					command.Parameters.Add(new OleDbParameter("SITE_ID", row[COLUMN_SITE_ID]));
					// OLE DB binds "?" placeholders by position, not by name, so the order of
					// these Add calls must match the column list in the INSERT text.
					command.Parameters.Add(new OleDbParameter("ITEM_ID", row[COLUMN_ITEM_ID]));
					command.Parameters.Add(new OleDbParameter("ITEM_NAME", row[COLUMN_ITEM_NAME]));
					command.Parameters.Add(new OleDbParameter("PURCHASER_DISP", row[COLUMN_PURCHASER_DISP]));
					command.Parameters.Add(new OleDbParameter("PURCHASER", row[COLUMN_PURCHASER]));
					command.Parameters.Add(new OleDbParameter("ADDR_DISP_SEPARATELY", row[COLUMN_ADDR_DISP_SEPARATELY]));
					command.Parameters.Add(new OleDbParameter("ADDR_INDISP_SEPARATELY", row[COLUMN_ADDR_INDISP_SEPARATELY]));
					command.Parameters.Add(new OleDbParameter("ORDER_DISP", row[COLUMN_ORDER_DISP]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_FLG", row[COLUMN_ARBITRARY_FLG]));
					command.Parameters.Add(new OleDbParameter("ITEM_EXPLANATION", row[COLUMN_ITEM_EXPLANATION]));
					command.Parameters.Add(new OleDbParameter("DISP_FORM", row[COLUMN_DISP_FORM]));
					command.Parameters.Add(new OleDbParameter("CHOICES", row[COLUMN_CHOICES]));

					// Every field of every row is written to the debug log before the statement
					// runs.
					log.Debug("SITE_ID:" + row[COLUMN_SITE_ID]);
					log.Debug("ITEM_ID:" + row[COLUMN_ITEM_ID]);
					log.Debug("ITEM_NAME:" + row[COLUMN_ITEM_NAME]);
					log.Debug("PURCHASER_DISP:" + row[COLUMN_PURCHASER_DISP]);
					log.Debug("PURCHASER:" + row[COLUMN_PURCHASER]);
					log.Debug("ADDR_DISP_SEPARATELY:" + row[COLUMN_ADDR_DISP_SEPARATELY]);
					log.Debug("ADDR_INDISP_SEPARATELY:" + row[COLUMN_ADDR_INDISP_SEPARATELY]);
					log.Debug("ORDER_DISP:" + row[COLUMN_ORDER_DISP]);
					log.Debug("ARBITRARY_FLG:" + row[COLUMN_ARBITRARY_FLG]);
					log.Debug("ITEM_EXPLANATION:" + row[COLUMN_ITEM_EXPLANATION]);
					log.Debug("DISP_FORM:" + row[COLUMN_DISP_FORM]);
					log.Debug("CHOICES:" + row[COLUMN_CHOICES]);
  
					// sql文をセットする。
					// コマンドを実行して結果行数を格納。
					try
					{
						// The statement runs inside the transaction begun for the current chunk.
						util.Update(command);
					}
						// SQl文でエラーがあった場合
					catch(AdvanceException ex)
					{
						// ロールバック
						util.Rollback();

						// The rollback covers only the current chunk; chunks committed earlier
						// stay in DT_CART_ORDER.
						lock(this)
						{
							log.Error("注文フォームマスタDB書き込み処理でエラー(更新エラー)");
							log.Debug(ex.ToString());
						}
						// Callers receive a SystemException, not an AdvanceException, with the
						// original error as the inner exception.
						throw new System.SystemException("注文フォームマスタDB書き込み処理でエラーが発生しました(更新エラー)。", ex);
					}
								
				}
	
				// Each chunk is committed on its own before the next transaction begins.
				try
				{
					// DBに値を書き込む
					util.Commit();
				}
				catch(AdvanceException e)
				{
					lock(this)
					{
						log.Error("注文フォームマスタDB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new System.SystemException("注文フォームマスタDB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}
			}
		}
	}
}
