/*
 * Reads one site's tab-separated inquiry-parts master temp file, checks and converts each line
 * into a row of an in-memory DataTable, then inserts those rows into DT_PARTS_INQUIRY over OLE DB.
 * Run is the entry point: it builds the file path from the shown constants, the base-class path
 * parts and the two folder properties. It picks UTF-8 or code page 932 by whether a UTF-8.dat
 * marker exists, and fills partsInquiryTable using SetUpTabDataTable and the B0213 check and
 * convert methods. Only after the whole file is read does it call PartInsert, which writes the
 * rows in transactions of at most LIMIT_RECODE_NUMBER rows.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;
using Microsoft.Win32;
using SHARP.Advance.Win.Common;
using AdvanceLogger = SHARP.Advance.Win.Common.Logging;

namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	/// 「B0210 アドバンスサイトデータ作成クラス（オプションパーツ）」の処理を実装し、バックグラウンド処理するバックグラウンドスレッドクラスです。<br />
	/// </summary>
	internal class B0210 : B0102 {

		#region 定数定義

		// UTF-8判定用ファイル名を示す定数
		private const string UTF8_FILEPASS = "UTF-8.dat";
		// サイトデータ作成用テンポラリファイルが保存されているフォルダへのパスを示す定数
		public static string SITE_PASS = "..\\site\\";
		// テンポラリファイルが保存されているフォルダへのパスを示す定数
		public static string FILE_PASS_PARTS_INQUIRY = "\\ask\\";
		// お問い合わせパーツマスタファイル名(基盤部分)を示す定数
		public static string FILE_PASS_PARTS_INQUIRY_NAME = "ask_parts";
		// お問い合わせパーツマスタファイル名(拡張子)を示す定数
		public static string PARTS_INQUIRY_EXTENSION = ".cgi";
		// 一時テーブル格納最大行数数を示す定数
		protected static int LIMIT_RECODE_NUMBER = 10000;
		// テンポラリファイルから読み出すカラム数
		protected static int COLUMNS_NUMBER = 12;
		// サイトID項目名を示す定数
		public static string COLUMN_SITE_ID = "SITE_ID";
		// パーツID項目名を示す定数
		public static string COLUMN_PARTS_ID = "PARTS_ID";
		// ページID項目名を示す定数
		public static string COLUMN_PAGE_ID = "PAGE_ID";
		// 在庫表示項目名を示す定数
		public static string COLUMN_PARTS_STOCK_DISP = "PARTS_STOCK_DISP";
		// 社告表示項目名を示す定数
		public static string COLUMN_MAIN_ARTICLE_DISP = "MAIN_ARTICLE_DISP";
		// アイテム名項目名を示す定数
		public static string COLUMN_ITEM_NAME = "ITEM_NAME";
		// アイコンパス項目名を示す定数
		public static string COLUMN_ICON_PATH = "ICON_PATH";
		// 入力タイプ項目名を示す定数
		public static string COLUMN_INPUT_TYPE = "INPUT_TYPE";
		// 入力文字長項目名を示す定数
		public static string COLUMN_NUM_CHAR = "NUM_CHAR";
		// 入力行数項目名を示す定数
		public static string COLUMN_NUMBER_LINES = "NUMBER_LINES";
		// 選択肢項目名を示す定数
		public static string COLUMN_CHOICES = "CHOICES";
		// 必須フラグ項目名を示す定数
		public static string COLUMN_INDISPENSABLE_FLG = "INDISPENSABLE_FLG";
		// 入力スペース有無フラグ項目名を示す定数
		public static string COLUMN_OPENING_FLG = "OPENING_FLG";

		#endregion

		#region プライベート属性

		/// <summary>
		/// サイトフォルダ名
		/// </summary>
		private string _siteFolderName = string.Empty;

		/// <summary>
		/// Sits in the temp file path between SITE_PASS and the base-class TMP_PASS, so it must
		/// carry any separator the path needs.
		/// </summary>
		public string SiteFolderName {
			get {
				return this._siteFolderName;
			}
			set {
				this._siteFolderName = value;
			}
		}

		/// <summary>
		/// CGIフォルダ名
		/// </summary>
		private string _cgiPass = string.Empty;

		/// <summary>
		/// Sits in the path between WWW_PASS and FILE_PASS_PARTS_INQUIRY, with no separator added
		/// around it.
		/// </summary>
		public string CgiPass {
			get {
				return this._cgiPass;
			}
			set {
				this._cgiPass = value;
			}
		}
		/// <summary>
		/// 文字変換メソッドを格納しているクラスへの参照
		/// </summary>
		protected B0213 textConverter = null;

		/// <summary>
		/// お問い合わせパーツマスタ格納用テーブル
		/// </summary>
		private DataTable partsInquiryTable = new DataTable();

		#endregion

		#region コンストラクタ
        
		/// <summary>
		/// アドバンスサイトのデータ作成処理の初期化を行うコンストラクタです。
		/// </summary>
		/// <param name="executablePath">呼び出し実行形式ファイルへのパス</param>
		/// <param name="siteId">作成サイトID</param>
		/// <param name="siteCreateMode">サイト新規作成か修復作成かのモードを表す文字列 "create" 新規作成 "repair" 修復作成</param>
		/// <param name="siteFolderName">サイトフォルダへのパス</param>
		/// <param name="cgiPass">CGIフォルダへのパス</param>
		/// <param name="textConverter">文字変換メソッドを格納しているクラスへの参照</param>
		public B0210(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter)
			: base (executablePath, siteId, siteCreateMode) {

			// Run reads these properties to build both the temp file path and the UTF-8 marker
			// path. It joins SiteFolderName and CgiPass straight into the string and adds no
			// separators of its own.
			this.SiteFolderName = siteFolderName;
			this.SiteId = siteId;
			this.CgiPass = cgiPass;
			this.textConverter = textConverter;
			this.ExecutablePath = executablePath;
		}

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// パーツマスタ格納用テーブルの初期化メソッド
		/// </summary>
		public void SetUpTabDataTable() {

			// The column order and types follow the field order of a temp file line. Run calls
			// this once before reading, and adding the same column names again to this table would
			// be rejected by DataTable.
			this.partsInquiryTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
			this.partsInquiryTable.Columns.Add(COLUMN_PARTS_ID, typeof(int));
			this.partsInquiryTable.Columns.Add(COLUMN_PAGE_ID, typeof(int));
			this.partsInquiryTable.Columns.Add(COLUMN_PARTS_STOCK_DISP, typeof(int));
			this.partsInquiryTable.Columns.Add(COLUMN_MAIN_ARTICLE_DISP, typeof(int));
			this.partsInquiryTable.Columns.Add(COLUMN_ITEM_NAME, typeof(string));
			this.partsInquiryTable.Columns.Add(COLUMN_ICON_PATH, typeof(string));
			this.partsInquiryTable.Columns.Add(COLUMN_INPUT_TYPE, typeof(string));
			this.partsInquiryTable.Columns.Add(COLUMN_NUM_CHAR, typeof(int));
			this.partsInquiryTable.Columns.Add(COLUMN_NUMBER_LINES, typeof(int));
			this.partsInquiryTable.Columns.Add(COLUMN_CHOICES, typeof(string));
			this.partsInquiryTable.Columns.Add(COLUMN_INDISPENSABLE_FLG, typeof(Boolean));
			this.partsInquiryTable.Columns.Add(COLUMN_OPENING_FLG, typeof(Boolean));
		}

		/// <summary>
		/// サイトデータ作成テンポラリファイル（オプションパーツマスタ）を読み込み、該当ディレクトリへオプションパーツマスタを作成するためのメソッド
		/// </summary>
		public override void Run() {

			// サイトデータ作成テンポラリファイル（オプションパーツマスタ）を読み込むためのストリーム
			FileStream fsMst = null;
			// Declared outside the try so the catch blocks can log the line being parsed when the
			// failure happened.
			string mstData = string.Empty;
			string[] mstDatas = null;
			StreamReader srdMst = null;
			string utf8Chek = string.Empty;

			try {

				#region テンポラリファイル読み込み処理

				// テンポラリファイル存在チェック
				if( File.Exists(SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + this.CgiPass + FILE_PASS_PARTS_INQUIRY + FILE_PASS_PARTS_INQUIRY_NAME + PARTS_INQUIRY_EXTENSION) ){

					// テンポラリアイルを開く
					fsMst = new FileStream(SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + this.CgiPass + FILE_PASS_PARTS_INQUIRY + FILE_PASS_PARTS_INQUIRY_NAME + PARTS_INQUIRY_EXTENSION , FileMode.Open);

					// エンコードの判定
					utf8Chek = SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + "\\UTF-8.dat";
					// If the marker exists, the reader uses StreamReader's default UTF-8 decoding,
					// and a byte order mark still takes precedence. Otherwise the file is decoded
					// as code page 932.
					if( File.Exists( utf8Chek ) ){

						// ストリーム・リーダを生成
						srdMst = new StreamReader(fsMst);
					}
					else{

						// ストリーム・リーダを生成（shift-jisを指定する）
						srdMst = new StreamReader(fsMst, Encoding.GetEncoding(932));
					}

					#region パーツテンポラリファイル読み込み処理

					// パーツマスタ読み込み格納用テーブル初期化
					this.SetUpTabDataTable();

					// テンポラリファイル読み込み
					while( (mstData = srdMst.ReadLine()) != null ) {

						// タブで区切られたテンポラリファイルの文字列を、一時テーブルの列に格納する配列に格納
						mstDatas = mstData.Split( '\t' );
                                
						// カラム数チェック
						if ( mstDatas.Length != COLUMNS_NUMBER ) {

							// Locking this instance keeps these three log lines together relative
							// to the other lock(this) log blocks of the same object.
							lock(this) {
								log.Error("お問い合わせパーツマスタ読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + mstData);
							}
							log.Error("お問い合わせパーツマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("お問い合わせパーツマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						// 在庫表示・社告表示の入力チェック
						if( ! this.textConverter.ResolutionInputDispCheck(mstDatas[2].Equals("") ? 0 : Int32.Parse(mstDatas[2]), mstDatas[3].Equals("") ? 0 : Int32.Parse(mstDatas[3])) ){
							// An empty stock or notice field counts as 0 (not shown) here and is
							// stored as NULL by the branches further down.
							log.Error("お問い合わせパーツマスタファイル入力チェック処理でエラー");
							log.Error("入力タイプが正しくありません。");
							log.Debug("読み込みデータ：" + mstData);
							throw new AdvanceException("お問い合わせパーツマスタファイル入力チェック処理でエラーが発生しました。");
						}

						// パーツマスタ読み込み格納用テーブルを新規に作成
						DataRow newRow = this.partsInquiryTable.NewRow();

						// サイトID
						newRow[COLUMN_SITE_ID] = this.SiteId;

						// パーツID
						newRow[COLUMN_PARTS_ID] = Int32.Parse(mstDatas[0]);

						// ページID
						// 常設の場合
						if( mstDatas[1].Equals("") ){
							newRow[COLUMN_PAGE_ID] = DBNull.Value;
						}
						// 個別の場合
						else{
							// A non-empty field must parse as Int32. Text such as "a" raises
							// FormatException, and too large a number raises OverflowException.
							// Both are caught below and wrapped in AdvanceException, and the read
							// stops.
							newRow[COLUMN_PAGE_ID] = Int32.Parse(mstDatas[1]);
						}

						// 在庫表示
						// 在庫なしの場合
						if( mstDatas[2].Equals("") ){
							newRow[COLUMN_PARTS_STOCK_DISP] = DBNull.Value;
						}
						// 在庫ありの場合
						else{
							// Fields 2 and 3 have already been parsed once for
							// ResolutionInputDispCheck, so a bad number there fails before this
							// row is built.
							newRow[COLUMN_PARTS_STOCK_DISP] = Int32.Parse(mstDatas[2]);
						}

						// 社告表示
						// 社告なしの場合
						if( mstDatas[3].Equals("") ){
							newRow[COLUMN_MAIN_ARTICLE_DISP] = DBNull.Value;
						}
						// 社告ありの場合
						else{
							newRow[COLUMN_MAIN_ARTICLE_DISP] = Int32.Parse(mstDatas[3]);
						}

						// アイテム名
						newRow[COLUMN_ITEM_NAME] = this.textConverter.TextConvert(mstDatas[4]);

						// アイコンパス
						newRow[COLUMN_ICON_PATH] = this.textConverter.TextConvert(mstDatas[5]);

						// 入力タイプ
						// 入力タイプが正しい場合
						if( this.textConverter.ResolutionInputTypeAllCheck(this.textConverter.TextConvert(mstDatas[6])) ){
							// The converted value is stored, and it is the same value that was
							// checked, so validation and storage see identical text.
							newRow[COLUMN_INPUT_TYPE] = this.textConverter.TextConvert(mstDatas[6]);
						}
						else{
							log.Error("お問い合わせパーツマスタファイル入力チェック処理でエラー");
							log.Error("入力タイプが正しくありません。");
							log.Debug("読み込みデータ：" + mstData);
							throw new AdvanceException("お問い合わせパーツマスタファイル入力チェック処理でエラーが発生しました。");
						}

						// 入力文字長
						// 入力文字長がなしの場合
						if( mstDatas[7].Equals("") ){
							newRow[COLUMN_NUM_CHAR] = DBNull.Value;
						}
						// 入力文字長ありの場合
						else{
							newRow[COLUMN_NUM_CHAR] = Int32.Parse(mstDatas[7]);
						}

						// 入力行数
						// 入力行数がなしの場合
						if( mstDatas[8].Equals("") ){
							newRow[COLUMN_NUMBER_LINES] = DBNull.Value;
						}
						// 入力行数ありの場合
						else{
							newRow[COLUMN_NUMBER_LINES] = Int32.Parse(mstDatas[8]);
						}

						// 選択肢
						newRow[COLUMN_CHOICES] = this.textConverter.TextConvert(mstDatas[9]);

						// 必須フラグ
						// 必須指定なしの場合
						if( mstDatas[10].Equals("") ){
							newRow[COLUMN_INDISPENSABLE_FLG] = DBNull.Value;
						}
						else{
							// ConvBoolean's result goes into a Boolean column. An empty field
							// gives NULL instead, so these flags have three states in the
							// database.
							newRow[COLUMN_INDISPENSABLE_FLG] = this.textConverter.ConvBoolean(mstDatas[10]);
						}

						// 入力スペース有無フラグ
						// 入力スペース有無フラグ指定なしの場合
						if( mstDatas[11].Equals("") ){
							newRow[COLUMN_OPENING_FLG] = DBNull.Value;
						}
						else{
							newRow[COLUMN_OPENING_FLG] = this.textConverter.ConvBoolean(mstDatas[11]);
						}

						// パーツマスタ読み込み格納用テーブルに作成したdatarowを格納
						this.partsInquiryTable.Rows.Add(newRow);
					}

					#endregion
				}
				else {
					log.Debug("お問い合わせパーツマスタファイルが在りませんでした。");
					log.Debug("読み込みファイル："
						+ SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + this.CgiPass + FILE_PASS_PARTS_INQUIRY + FILE_PASS_PARTS_INQUIRY_NAME + PARTS_INQUIRY_EXTENSION);
					// Returning here skips PartInsert, so a site without this temp file inserts
					// nothing and raises no error.
					return;
				}

				#endregion
			}
				#region 例外処理
			catch (System.IO.IOException e) {
				lock(this) {
					log.Error("お問い合わせパーツマスタ読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル："
						+ SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + this.CgiPass + FILE_PASS_PARTS_INQUIRY + FILE_PASS_PARTS_INQUIRY_NAME + PARTS_INQUIRY_EXTENSION);
					log.Debug(e.ToString());
				}
				// The path is logged because I/O failures come from opening or reading the file,
				// not from a particular line.
				throw new AdvanceException("お問い合わせパーツマスタ読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (System.ArgumentException e) {
				lock(this) {
					log.Error("お問い合わせパーツマスタ読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + mstData);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("お問い合わせパーツマスタ読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (System.FormatException e) {
				lock(this) {
					log.Error("お問い合わせパーツマスタ読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + mstData);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("お問い合わせパーツマスタ読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (System.OverflowException e) {
				lock(this) {
					log.Error("お問い合わせパーツマスタ読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + mstData);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("お問い合わせパーツマスタ読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
				#endregion
			finally {
				// テンポラリファイル読み込み処理で使用したストリーム・リーダ、ファイルの開放
				if(srdMst != null) {
					// Closing the reader also closes the FileStream it wraps. On the early return
					// for a missing file, srdMst is still null and nothing is closed.
					srdMst.Close();
				}
			}

			// パーツマスタ登録メソッド呼出し
			this.PartInsert();
		}

		/// <summary>
		/// パーツマスタ登録
		/// </summary>
		public void PartInsert() {

			// データアクセスユーティリティ・インスタンス化
			AdvanceDataAcccessUtil dao = new AdvanceDataAcccessUtil();

			//	■   INSERT文
			string sql = "INSERT INTO DT_PARTS_INQUIRY ";
			// OLE DB binds "?" markers by position, not by name. The parameters below must
			// therefore be added in exactly this column order.
			sql += " ( SITE_ID, PARTS_ID, PAGE_ID, PARTS_STOCK_DISP, ";
			sql += " MAIN_ARTICLE_DISP, ITEM_NAME, ICON_PATH, INPUT_TYPE, ";
			sql += " NUM_CHAR, NUMBER_LINES, CHOICES, INDISPENSABLE_FLG, ";
			sql += " OPENING_FLG ) " ;
			sql += " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) ";

			// 取得数を最大行数で割った余り
			int tabmod = this.partsInquiryTable.Rows.Count % LIMIT_RECODE_NUMBER;
			// 取得数を最大行数で割る
			int tabdiv = this.partsInquiryTable.Rows.Count / LIMIT_RECODE_NUMBER;
			// The number of batches is the row count rounded up to whole LIMIT_RECODE_NUMBER
			// blocks. With 25000 rows, 25000 / 10000 = 2 with remainder 5000, so there are 3
			// batches. With 0 rows there are 0 batches and no transaction is opened.
			if ( tabmod > 0 ) {
				// 余りがある場合、処理回数を1加える
				tabdiv++;
			}
			// 一時テーブル格納行数
			int recordCnt = 0;

			// 繰り返し回数[テーブル格納行数]
			for(int int_i = 0; int_i < tabdiv; int_i++){

				// トランザクションの開始指定
				dao.BeginTrans();

				// 登録処理
				for(int int_j = 0; int_j < LIMIT_RECODE_NUMBER; int_j++){
					// 一時テーブル格納行数
					recordCnt = int_i * LIMIT_RECODE_NUMBER + int_j;
					// In the 25000-row example, the third batch runs int_j from 0 and stops when
					// recordCnt reaches 25000, after inserting rows 20000 to 24999.
					if( recordCnt >= this.partsInquiryTable.Rows.Count ) {
						// 一時テーブル格納行数が一時テーブル行数以上の場合、抜ける。
						break;
					}

					//	■一時テーブルからデータ取得

					// パーツマスタ読み込み格納用テーブルより読み込みパーツマスタデータを1行格納
					DataRow partInquiryData = this.partsInquiryTable.Rows[recordCnt];

					// A new command is built for every row, so parameters never carry over from
					// one row to the next.
					OleDbCommand cmd = new OleDbCommand(sql);

					// DBNull values placed in the table by Run pass through as SQL NULL for the
					// nullable columns.
					cmd.Parameters.Add( new OleDbParameter("SITE_ID", partInquiryData[COLUMN_SITE_ID]) );
					cmd.Parameters.Add( new OleDbParameter("PARTS_ID", partInquiryData[COLUMN_PARTS_ID]) );
					cmd.Parameters.Add( new OleDbParameter("PAGE_ID", partInquiryData[COLUMN_PAGE_ID]) );
					cmd.Parameters.Add( new OleDbParameter("PARTS_STOCK_DISP", partInquiryData[COLUMN_PARTS_STOCK_DISP]) );

					cmd.Parameters.Add( new OleDbParameter("MAIN_ARTICLE_DISP", partInquiryData[COLUMN_MAIN_ARTICLE_DISP]) );
					cmd.Parameters.Add( new OleDbParameter("ITEM_NAME", partInquiryData[COLUMN_ITEM_NAME]) );
					cmd.Parameters.Add( new OleDbParameter("ICON_PATH", partInquiryData[COLUMN_ICON_PATH]) );
					cmd.Parameters.Add( new OleDbParameter("INPUT_TYPE", partInquiryData[COLUMN_INPUT_TYPE]) );

					cmd.Parameters.Add( new OleDbParameter("NUM_CHAR", partInquiryData[COLUMN_NUM_CHAR]) );
					cmd.Parameters.Add( new OleDbParameter("NUMBER_LINES", partInquiryData[COLUMN_NUMBER_LINES]) );
					cmd.Parameters.Add( new OleDbParameter("CHOICES", partInquiryData[COLUMN_CHOICES]) );
					cmd.Parameters.Add( new OleDbParameter("INDISPENSABLE_FLG", partInquiryData[COLUMN_INDISPENSABLE_FLG]) );

					cmd.Parameters.Add( new OleDbParameter("OPENING_FLG", partInquiryData[COLUMN_OPENING_FLG]) );

					try {
						dao.Update(cmd);
					}
					catch (AdvanceException e) {
						// The rollback undoes only the current batch. Batches committed in earlier
						// passes of the outer loop stay in the table.
						dao.Rollback();

						lock(this) {
							log.Error("お問い合わせパーツマスタDB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}
						throw new SystemException("お問い合わせパーツマスタDB書き込み処理でエラーが発生しました(更新エラー)。",e);
					}
				}

				// Each batch is committed on its own, so a large file is written in several
				// independent transactions rather than one.
				try {
					// トランザクションの確定指定
					dao.Commit();
				}
				catch (AdvanceException e) {
					lock(this) {
						log.Error("お問い合わせパーツマスタDB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new SystemException("お問い合わせパーツマスタDB書き込み処理でエラーが発生しました(コミットエラー)。",e);
				}
			}
		}
		#endregion

	}
}
