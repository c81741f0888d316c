/*
 * Loads a site's item master from a tab-separated data file into an in-memory DataTable, then
 * writes every row into the DT_ITEM table through OLE DB. The constructor stores the site context
 * and builds a 78-column schema. MasterAnalysis reads the file line by line, requires exactly 77
 * fields per line, converts each field to its column type (empty numeric, date and most flag
 * fields become DBNull) and appends a row stamped with the site id. Insert then sends the rows in
 * batches of B0201BaseClass.LIMIT_RECODE_NUMBER, one transaction per batch. Run calls the two
 * steps in the order they need, with ItemDataTable as the state they share.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.IO;
using System.Text;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated.DAO;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// B0201ItemDataAccess の概要の説明です。
	/// </summary>
	internal class B0201ItemDataAccess : B0201BaseClass
	{
		/// <summary>
		/// 商品情報リスト
		/// </summary>
		public DataTable ItemDataTable
		{
			get
			{
				// Only reading the reference is guarded here; anything a caller then does with the
				// returned table, such as adding rows or reading columns, runs outside this lock.
				lock (this.itemDataTableLook)
				{
					return itemDataTable;
				}
			}
			set
			{
				// A table assigned here replaces the one built by the constructor, so it must
				// carry the same column names and types, because MasterAnalysis and Insert address
				// every value by those names.
				lock (this.itemDataTableLook)
				{
					this.itemDataTable = value;
				}
			}
		}

		/// <summary>
		/// Private lock object used only by the ItemDataTable accessors, so replacing the table and
		/// reading its reference do not interleave.
		/// </summary>
		private object itemDataTableLook = new object();

		/// <summary>
		/// Starts with no columns; the constructor calls SetUpTabDataTable to give it the schema
		/// before any row is parsed.
		/// </summary>
		protected DataTable itemDataTable = new DataTable();

		#region データベース テーブル名＋フィールド名

		// テーブル名
		public static string FILE_NAME = @"\dt_item";

		// 商品情報テーブル
		public static string COLUMN_SITE_ID = "SITE_ID";
		/// <summary>
		/// Each constant is a DataTable column name used by MasterAnalysis and Insert; the INSERT
		/// statement in Insert spells the database column names out literally, so renaming a
		/// constant does not change the SQL.
		/// </summary>
		public static string COLUMN_CMD_BASIC_ID = "CMD_BASIC_ID";
		public static string COLUMN_CMD_INSERT_DAY = "CMD_INSERT_DAY";
		public static string COLUMN_CMD_CATEGORY_ID = "CMD_CATEGORY_ID";
		public static string COLUMN_PRODUCT_GRP_ID = "PRODUCT_GRP_ID";
		public static string COLUMN_NAME_ARTICLES = "NAME_ARTICLES";
		public static string COLUMN_NAME_KANA = "NAME_KANA";
		public static string COLUMN_CMD_FINDING = "CMD_FINDING";
		public static string COLUMN_EXPLANATION = "EXPLANATION";
		public static string COLUMN_CMD_KEYWORD = "CMD_KEYWORD";
		public static string COLUMN_PRICE = "PRICE";
		public static string COLUMN_INCLUDING_TAX_PRICE = "INCLUDING_TAX_PRICE";
		public static string COLUMN_VARI_DISP = "VARI_DISP";
		public static string COLUMN_VARI_H_NAME = "VARI_H_NAME";
		public static string COLUMN_VARI_H_CLM1 = "VARI_H_CLM1";
		public static string COLUMN_VARI_H_CLM2 = "VARI_H_CLM2";
		public static string COLUMN_VARI_H_CLM3 = "VARI_H_CLM3";
		public static string COLUMN_VARI_H_CLM4 = "VARI_H_CLM4";
		public static string COLUMN_VARI_H_CLM5 = "VARI_H_CLM5";
		public static string COLUMN_VARI_H_CLM6 = "VARI_H_CLM6";
		public static string COLUMN_VARI_H_CLM7 = "VARI_H_CLM7";
		public static string COLUMN_VARI_H_CLM8 = "VARI_H_CLM8";
		public static string COLUMN_VARI_H_CLM9 = "VARI_H_CLM9";
		public static string COLUMN_VARI_H_CLM10 = "VARI_H_CLM10";
		public static string COLUMN_VARI_V_NAME = "VARI_V_NAME";
		public static string COLUMN_VARI_V_CLM1 = "VARI_V_CLM1";
		public static string COLUMN_VARI_V_CLM2 = "VARI_V_CLM2";
		public static string COLUMN_VARI_V_CLM3 = "VARI_V_CLM3";
		public static string COLUMN_VARI_V_CLM4 = "VARI_V_CLM4";
		public static string COLUMN_VARI_V_CLM5 = "VARI_V_CLM5";
		public static string COLUMN_VARI_V_CLM6 = "VARI_V_CLM6";
		public static string COLUMN_VARI_V_CLM7 = "VARI_V_CLM7";
		public static string COLUMN_VARI_V_CLM8 = "VARI_V_CLM8";
		public static string COLUMN_VARI_V_CLM9 = "VARI_V_CLM9";
		public static string COLUMN_VARI_V_CLM10 = "VARI_V_CLM10";
		public static string COLUMN_STOCK_SETTING_FLG = "STOCK_SETTING_FLG";
		public static string COLUMN_STOCK_AMOUNT_DISP = "STOCK_AMOUNT_DISP";
		public static string COLUMN_STOCK_TOTAL = "STOCK_TOTAL";
		public static string COLUMN_STOCK_NUMBER_ALERT = "STOCK_NUMBER_ALERT";
		public static string COLUMN_PROCESS_OUT_STOCK = "PROCESS_OUT_STOCK";
		public static string COLUMN_COMMENT_OUT_STOCK = "COMMENT_OUT_STOCK";
		public static string COLUMN_NEW_ARRIVED_FLG = "NEW_ARRIVED_FLG";
		public static string COLUMN_DELI_TYPE_ID = "DELI_TYPE_ID";
		public static string COLUMN_SP_PRICE_FLAG = "SP_PRICE_FLAG";
		public static string COLUMN_MONEY_SP_PRICE = "MONEY_SP_PRICE";
		public static string COLUMN_MONEY_SP_PRICE_TAX = "MONEY_SP_PRICE_TAX";
		public static string COLUMN_MAX_ORDER_RECEIPTS = "MAX_ORDER_RECEIPTS";
		public static string COLUMN_SALES_BEGINNING = "SALES_BEGINNING";
		public static string COLUMN_SALES_TERM = "SALES_TERM";
		public static string COLUMN_PUBLISHING_BEGINNING = "PUBLISHING_BEGINNING";
		public static string COLUMN_PUBLISHING_END = "PUBLISHING_END";
		public static string COLUMN_ARBITRARY_ITEM1 = "ARBITRARY_ITEM1";
		public static string COLUMN_ARBITRARY_ITEM2 = "ARBITRARY_ITEM2";
		public static string COLUMN_ARBITRARY_ITEM3 = "ARBITRARY_ITEM3";
		public static string COLUMN_ARBITRARY_ITEM4 = "ARBITRARY_ITEM4";
		public static string COLUMN_ARBITRARY_ITEM5 = "ARBITRARY_ITEM5";
		public static string COLUMN_ARBITRARY_ITEM6 = "ARBITRARY_ITEM6";
		public static string COLUMN_ARBITRARY_ITEM7 = "ARBITRARY_ITEM7";
		public static string COLUMN_ARBITRARY_ITEM8 = "ARBITRARY_ITEM8";
		public static string COLUMN_CMD_IMAGE_URI_MAIN = "CMD_IMAGE_URI_MAIN";
		public static string COLUMN_CMD_IMAGE_SIZE_MAIN = "CMD_IMAGE_SIZE_MAIN";
		public static string COLUMN_CMD_IMAGE_UNIT_MAIN = "CMD_IMAGE_UNIT_MAIN";
		public static string COLUMN_CMD_IMAGE_URI_SUB1 = "CMD_IMAGE_URI_SUB1";
		public static string COLUMN_CMD_IMAGE_SIZE_SUB1 = "CMD_IMAGE_SIZE_SUB1";
		public static string COLUMN_CMD_IMAGE_UNIT_SUB1 = "CMD_IMAGE_UNIT_SUB1";
		public static string COLUMN_CMD_IMAGE_URI_SUB2 = "CMD_IMAGE_URI_SUB2";
		public static string COLUMN_CMD_IMAGE_SIZE_SUB2 = "CMD_IMAGE_SIZE_SUB2";
		public static string COLUMN_CMD_IMAGE_UNIT_SUB2 = "CMD_IMAGE_UNIT_SUB2";
		public static string COLUMN_CMD_IMAGE_URI_NAIL = "CMD_IMAGE_URI_NAIL";
		public static string COLUMN_CMD_IMAGE_SIZE_NAIL = "CMD_IMAGE_SIZE_NAIL";
		public static string COLUMN_CMD_IMAGE_UNIT_NAIL = "CMD_IMAGE_UNIT_NAIL";
		public static string COLUMN_RECOM_CMD_ID1 = "RECOM_CMD_ID1";
		public static string COLUMN_RECOM_CMD_ID2 = "RECOM_CMD_ID2";
		public static string COLUMN_RECOM_CMD_ID3 = "RECOM_CMD_ID3";
		public static string COLUMN_RECOM_FLG = "RECOM_FLG";
		public static string COLUMN_RECOM_DEGREE = "RECOM_DEGREE";
		public static string COLUMN_REVIEW_DISP = "REVIEW_DISP";
		public static string COLUMN_OPENING_TO_PUBLIC = "OPENING_TO_PUBLIC";

		#endregion

		// 商品情報テーブルカラム数
		protected static int COLUMNS_NUMBER = 77;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public B0201ItemDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
		{
			// SiteId is written into the SITE_ID column of every parsed row, and SiteFolderName is
			// one segment of the data file path built in MasterAnalysis.
			this.SiteId = siteId;
			this.SiteFolderName = siteFolderName;
			this.CgiPass = cgiPass;
			// Every field conversion in MasterAnalysis calls this converter, so it must be
			// non-null before MasterAnalysis runs.
			this.textConverter = textConverter;
			// GetCurrentMethod here is the constructor, so its DeclaringType is
			// B0201ItemDataAccess and log entries carry that type even when a subclass is
			// constructed.
			this.log = new Logging(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

			// The schema has to exist before MasterAnalysis assigns values by column name; calling
			// SetUpTabDataTable a second time on the same table throws DuplicateNameException,
			// because the names are already present.
			this.SetUpTabDataTable();
		}

		/// <summary>
		/// テーブルの設定(列の設定)
		/// </summary>
		public void SetUpTabDataTable()
		{
			// Seventy-eight columns in total: SITE_ID, which comes from the constructor rather
			// than the file, followed by the 77 file fields in file order, from CMD_BASIC_ID
			// (field 0) to OPENING_TO_PUBLIC (field 76). The types set here decide what
			// MasterAnalysis may store, since a value the column cannot convert to its type makes
			// the row assignment throw ArgumentException.
			this.ItemDataTable.Columns.Add(COLUMN_SITE_ID, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_BASIC_ID, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_INSERT_DAY, typeof(System.DateTime));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_CATEGORY_ID, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_PRODUCT_GRP_ID, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_NAME_ARTICLES, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_NAME_KANA, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_FINDING, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_EXPLANATION, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_KEYWORD, typeof(System.String));
			// Prices are Decimal columns, so amounts parsed with decimal.Parse are stored with
			// their exact digits.
			this.ItemDataTable.Columns.Add(COLUMN_PRICE, typeof(System.Decimal));
			this.ItemDataTable.Columns.Add(COLUMN_INCLUDING_TAX_PRICE, typeof(System.Decimal));
			// Boolean flag columns receive whatever textConverter.ConvBoolean returns, or DBNull
			// where the parser checks for an empty field first.
			this.ItemDataTable.Columns.Add(COLUMN_VARI_DISP, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_NAME, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM1, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM2, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM3, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM4, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM5, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM6, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM7, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM8, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM9, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_H_CLM10, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_NAME, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM1, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM2, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM3, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM4, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM5, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM6, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM7, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM8, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM9, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_VARI_V_CLM10, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_STOCK_SETTING_FLG, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_STOCK_AMOUNT_DISP, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_STOCK_TOTAL, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_STOCK_NUMBER_ALERT, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_PROCESS_OUT_STOCK, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_COMMENT_OUT_STOCK, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_NEW_ARRIVED_FLG, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_DELI_TYPE_ID, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_SP_PRICE_FLAG, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_MONEY_SP_PRICE, typeof(System.Decimal));
			this.ItemDataTable.Columns.Add(COLUMN_MONEY_SP_PRICE_TAX, typeof(System.Decimal));
			this.ItemDataTable.Columns.Add(COLUMN_MAX_ORDER_RECEIPTS, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_SALES_BEGINNING, typeof(System.DateTime));
			this.ItemDataTable.Columns.Add(COLUMN_SALES_TERM, typeof(System.DateTime));
			this.ItemDataTable.Columns.Add(COLUMN_PUBLISHING_BEGINNING, typeof(System.DateTime));
			this.ItemDataTable.Columns.Add(COLUMN_PUBLISHING_END, typeof(System.DateTime));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM1, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM2, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM3, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM4, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM5, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM6, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM7, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_ARBITRARY_ITEM8, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_URI_MAIN, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_SIZE_MAIN, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_UNIT_MAIN, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_URI_SUB1, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_SIZE_SUB1, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_UNIT_SUB1, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_URI_SUB2, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_SIZE_SUB2, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_UNIT_SUB2, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_URI_NAIL, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_SIZE_NAIL, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_CMD_IMAGE_UNIT_NAIL, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_RECOM_CMD_ID1, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_RECOM_CMD_ID2, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_RECOM_CMD_ID3, typeof(System.String));
			this.ItemDataTable.Columns.Add(COLUMN_RECOM_FLG, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_RECOM_DEGREE, typeof(System.Int32));
			this.ItemDataTable.Columns.Add(COLUMN_REVIEW_DISP, typeof(System.Boolean));
			this.ItemDataTable.Columns.Add(COLUMN_OPENING_TO_PUBLIC, typeof(System.Boolean));
		}

		/// <summary>
		/// 商品情報データファイル解析処理
		/// </summary>
		public void MasterAnalysis()
		{
			// Declared outside the try so the finally block can close the reader, and so the catch
			// blocks can log the line that was being parsed when the failure happened.
			FileStream fs = null;
			string dataLine = String.Empty;

			string[] datas;

			StreamReader sr = null;

			DataRow row;

			try
			{
				// 対象のファイルが存在するかを確認
				if (File.Exists(B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION))
				{
					// I/Oクラスを使い、ファイルオープン
					fs = new FileStream(B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION, FileMode.Open);
					// Text is decoded with code page 932 rather than the platform default. Closing
					// sr in the finally block also closes fs underneath it, so fs is not closed
					// separately.
					sr = new StreamReader(fs, Encoding.GetEncoding(932));

					// ReadLine strips the line ending and returns null at end of file, so a
					// trailing newline adds no extra line; a blank line inside the file, however,
					// splits into one field and fails the count check below.
					while ((dataLine = sr.ReadLine()) != null)
					{
						// タブ区切りのテキストを配列に格納
						datas = dataLine.Split('\t');

						// 列数の判定
						if (datas.Length != COLUMNS_NUMBER)
						{
							// Locking this instance keeps these three log calls from interleaving
							// with the other locked log blocks of the same object.
							lock (this)
							{
								log.Error("商品情報データファイル読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + dataLine);
							}
							log.Error("商品情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							// One bad line stops the whole load: rows appended from earlier lines
							// stay in ItemDataTable and no later line is read. A text value
							// containing a tab also ends up here, because it shifts every
							// following field and changes the count.
							throw new AdvanceException("商品情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}


						// データの各項目をDataTableに格納する
						row = ItemDataTable.NewRow();
						// 区切った値を格納

						// サイトＩＤ
						row[COLUMN_SITE_ID] = this.SiteId;
						// 商品コード
						row[COLUMN_CMD_BASIC_ID] = textConverter.TextConvert(datas[0]);
						// 商品登録日
						if (datas[1].Equals(""))
						{
							// An empty date field is stored as DBNull, so Insert passes NULL for
							// it.
							row[COLUMN_CMD_INSERT_DAY] = System.DBNull.Value;
						}
						else
						{
							// DateTime.Parse reads the text with the current thread culture; text
							// it cannot read throws FormatException, which the handler below logs
							// together with the whole line.
							row[COLUMN_CMD_INSERT_DAY] = System.DateTime.Parse(datas[1]);
						}
						// 商品カテゴリＩＤ
						if (datas[2].Equals(""))
						{
							row[COLUMN_CMD_CATEGORY_ID] = System.DBNull.Value;
						}
						else
						{
							// int.Parse rejects text or a decimal point with FormatException and
							// values outside Int32 with OverflowException; for example
							// "3000000000" fails with OverflowException.
							row[COLUMN_CMD_CATEGORY_ID] = int.Parse(datas[2]);
						}
						// 個別カテゴリＩＤ
						if (datas[3].Equals(""))
						{
							row[COLUMN_PRODUCT_GRP_ID] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_PRODUCT_GRP_ID] = int.Parse(datas[3]);
						}
						// 商品名
						row[COLUMN_NAME_ARTICLES] = textConverter.TextConvert(datas[4]);
						// 商品名フリガナ
						row[COLUMN_NAME_KANA] = textConverter.TextConvert(datas[5]);
						// キャッチコメント
						row[COLUMN_CMD_FINDING] = textConverter.TextConvert(datas[6]);
						// 商品説明文
						row[COLUMN_EXPLANATION] = textConverter.TextConvert(datas[7]);
						// 商品検索キーワード
						row[COLUMN_CMD_KEYWORD] = textConverter.TextConvert(datas[8]);
						// 通常価格
						if (datas[9].Equals(""))
						{
							row[COLUMN_PRICE] = System.DBNull.Value;
						}
						else
						{
							// The field is parsed once for the check and again to store it, with
							// the same culture, so both parses give the same value. When
							// ResolutionDecimalCheck rejects the amount the load stops with
							// AdvanceException, and the log names the file but not the line,
							// unlike the parse-failure handlers at the end.
							if (textConverter.ResolutionDecimalCheck(decimal.Parse(datas[9])))
							{
								row[COLUMN_PRICE] = decimal.Parse(datas[9]);
							}
							else
							{
								lock (this)
								{
									log.Error("商品情報データファイル入力チェック処理でエラー");
									log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
								}
								throw new AdvanceException("商品情報データファイル入力チェック処理でエラーが発生しました。");
							}
						}
						// 通常税込価格
						if (datas[10].Equals(""))
						{
							row[COLUMN_INCLUDING_TAX_PRICE] = System.DBNull.Value;
						}
						else
						{
							if (textConverter.ResolutionDecimalCheck(decimal.Parse(datas[10])))
							{
								row[COLUMN_INCLUDING_TAX_PRICE] = decimal.Parse(datas[10]);
							}
							else
							{
								lock (this)
								{
									log.Error("商品情報データファイル入力チェック処理でエラー");
									log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
								}
								throw new AdvanceException("商品情報データファイル入力チェック処理でエラーが発生しました。");
							}
						}
						// バリエーション表示有無
						if (datas[11].Equals(""))
						{
							row[COLUMN_VARI_DISP] = System.DBNull.Value;
						}
						else
						{
							// Non-empty flags go through ConvBoolean. The fields for
							// PROCESS_OUT_STOCK, NEW_ARRIVED_FLG, SP_PRICE_FLAG and RECOM_FLG skip
							// the empty check and go to ConvBoolean as they are, so for them an
							// empty field stores whatever ConvBoolean returns.
							row[COLUMN_VARI_DISP] = textConverter.ConvBoolean(datas[11]);
						}
						// 横軸種別名
						row[COLUMN_VARI_H_NAME] = textConverter.TextConvert(datas[12]);
						// 横軸列1
						row[COLUMN_VARI_H_CLM1] = textConverter.TextConvert(datas[13]);
						// 横軸列2
						row[COLUMN_VARI_H_CLM2] = textConverter.TextConvert(datas[14]);
						// 横軸列3
						row[COLUMN_VARI_H_CLM3] = textConverter.TextConvert(datas[15]);
						// 横軸列4
						row[COLUMN_VARI_H_CLM4] = textConverter.TextConvert(datas[16]);
						// 横軸列5
						row[COLUMN_VARI_H_CLM5] = textConverter.TextConvert(datas[17]);
						// 横軸列6
						row[COLUMN_VARI_H_CLM6] = textConverter.TextConvert(datas[18]);
						// 横軸列7
						row[COLUMN_VARI_H_CLM7] = textConverter.TextConvert(datas[19]);
						// 横軸列8
						row[COLUMN_VARI_H_CLM8] = textConverter.TextConvert(datas[20]);
						// 横軸列9
						row[COLUMN_VARI_H_CLM9] = textConverter.TextConvert(datas[21]);
						// 横軸列10
						row[COLUMN_VARI_H_CLM10] = textConverter.TextConvert(datas[22]);
						// 縦軸種別名
						row[COLUMN_VARI_V_NAME] = textConverter.TextConvert(datas[23]);
						// 縦軸列1
						row[COLUMN_VARI_V_CLM1] = textConverter.TextConvert(datas[24]);
						// 縦軸列2
						row[COLUMN_VARI_V_CLM2] = textConverter.TextConvert(datas[25]);
						// 縦軸列3
						row[COLUMN_VARI_V_CLM3] = textConverter.TextConvert(datas[26]);
						// 縦軸列4
						row[COLUMN_VARI_V_CLM4] = textConverter.TextConvert(datas[27]);
						// 縦軸列5
						row[COLUMN_VARI_V_CLM5] = textConverter.TextConvert(datas[28]);
						// 縦軸列6
						row[COLUMN_VARI_V_CLM6] = textConverter.TextConvert(datas[29]);
						// 縦軸列7
						row[COLUMN_VARI_V_CLM7] = textConverter.TextConvert(datas[30]);
						// 縦軸列8
						row[COLUMN_VARI_V_CLM8] = textConverter.TextConvert(datas[31]);
						// 縦軸列9
						row[COLUMN_VARI_V_CLM9] = textConverter.TextConvert(datas[32]);
						// 縦軸列10
						row[COLUMN_VARI_V_CLM10] = textConverter.TextConvert(datas[33]);
						// 在庫数設定有無
						if (datas[34].Equals(""))
						{
							row[COLUMN_STOCK_SETTING_FLG] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_STOCK_SETTING_FLG] = textConverter.ConvBoolean(datas[34]);
						}
						// 在庫数表示有無
						if (datas[35].Equals(""))
						{
							row[COLUMN_STOCK_AMOUNT_DISP] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_STOCK_AMOUNT_DISP] = textConverter.ConvBoolean(datas[35]);
						}
						// 在庫数
						if (datas[36].Equals(""))
						{
							row[COLUMN_STOCK_TOTAL] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_STOCK_TOTAL] = int.Parse(datas[36]);
						}
						// 在庫残りわずか表示数
						if (datas[37].Equals(""))
						{
							row[COLUMN_STOCK_NUMBER_ALERT] = System.DBNull.Value;
						}
						else
						{
							// Any Int32 is accepted for the alert count; no relation to the stock
							// total is checked here.
							row[COLUMN_STOCK_NUMBER_ALERT] = int.Parse(datas[37]);
						}
						// 在庫ゼロ購入処理
						row[COLUMN_PROCESS_OUT_STOCK] = textConverter.ConvBoolean(datas[38]);
						// 在庫ゼロ時コメント
						row[COLUMN_COMMENT_OUT_STOCK] = textConverter.TextConvert(datas[39]);
						// 新着区分
						row[COLUMN_NEW_ARRIVED_FLG] = textConverter.ConvBoolean(datas[40]);
						// 送料種別ID
						if (datas[41].Equals(""))
						{
							row[COLUMN_DELI_TYPE_ID] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_DELI_TYPE_ID] = int.Parse(datas[41]);
						}
						// セールスフラグ
						row[COLUMN_SP_PRICE_FLAG] = textConverter.ConvBoolean(datas[42]);
						// セール価格
						if (datas[43].Equals(""))
						{
							row[COLUMN_MONEY_SP_PRICE] = System.DBNull.Value;
						}
						else
						{
							// The sale prices use the same rule as the regular prices: empty
							// becomes DBNull, a parsed amount must pass ResolutionDecimalCheck,
							// and a rejected one ends the load.
							if (textConverter.ResolutionDecimalCheck(decimal.Parse(datas[43])))
							{
								row[COLUMN_MONEY_SP_PRICE] = decimal.Parse(datas[43]);
							}
							else
							{
								lock (this)
								{
									log.Error("商品情報データファイル入力チェック処理でエラー");
									log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
								}
								throw new AdvanceException("商品情報データファイル入力チェック処理でエラーが発生しました。");
							}
						}
						// セール時税込金額
						if (datas[44].Equals(""))
						{
							row[COLUMN_MONEY_SP_PRICE_TAX] = System.DBNull.Value;
						}
						else
						{
							if (textConverter.ResolutionDecimalCheck(decimal.Parse(datas[44])))
							{
								row[COLUMN_MONEY_SP_PRICE_TAX] = decimal.Parse(datas[44]);
							}
							else
							{
								lock (this)
								{
									log.Error("商品情報データファイル入力チェック処理でエラー");
									log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
								}
								throw new AdvanceException("商品情報データファイル入力チェック処理でエラーが発生しました。");
							}
						}
						// 最大注文件数
						if (datas[45].Equals(""))
						{
							row[COLUMN_MAX_ORDER_RECEIPTS] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_MAX_ORDER_RECEIPTS] = int.Parse(datas[45]);
						}
						// 発売開始日
						if (datas[46].Equals(""))
						{
							row[COLUMN_SALES_BEGINNING] = System.DBNull.Value;
						}
						else
						{
							// The sales and publishing dates are parsed independently; no ordering
							// between a start date and its end date is enforced.
							row[COLUMN_SALES_BEGINNING] = System.DateTime.Parse(datas[46]);
						}
						// 発売終了日
						if (datas[47].Equals(""))
						{
							row[COLUMN_SALES_TERM] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_SALES_TERM] = System.DateTime.Parse(datas[47]);
						}
						// 販売開始日
						if (datas[48].Equals(""))
						{
							row[COLUMN_PUBLISHING_BEGINNING] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_PUBLISHING_BEGINNING] = System.DateTime.Parse(datas[48]);
						}
						// 販売終了日
						if (datas[49].Equals(""))
						{
							row[COLUMN_PUBLISHING_END] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_PUBLISHING_END] = System.DateTime.Parse(datas[49]);
						}
						// 任意項目１
						row[COLUMN_ARBITRARY_ITEM1] = textConverter.TextConvert(datas[50]);
						// 任意項目２
						row[COLUMN_ARBITRARY_ITEM2] = textConverter.TextConvert(datas[51]);
						// 任意項目３
						row[COLUMN_ARBITRARY_ITEM3] = textConverter.TextConvert(datas[52]);
						// 任意項目４
						row[COLUMN_ARBITRARY_ITEM4] = textConverter.TextConvert(datas[53]);
						// 任意項目５
						row[COLUMN_ARBITRARY_ITEM5] = textConverter.TextConvert(datas[54]);
						// 任意項目６
						row[COLUMN_ARBITRARY_ITEM6] = textConverter.TextConvert(datas[55]);
						// 任意項目７
						row[COLUMN_ARBITRARY_ITEM7] = textConverter.TextConvert(datas[56]);
						// 任意項目８
						row[COLUMN_ARBITRARY_ITEM8] = textConverter.TextConvert(datas[57]);
						// メイン画像ファイル名
						row[COLUMN_CMD_IMAGE_URI_MAIN] = textConverter.TextConvert(datas[58]);
						// メイン画像サイズ
						if (datas[59].Equals(""))
						{
							row[COLUMN_CMD_IMAGE_SIZE_MAIN] = System.DBNull.Value;
						}
						else
						{
							// Each image size is parsed as Int32, while the unit next to it stays
							// text, so the size column holds only the number.
							row[COLUMN_CMD_IMAGE_SIZE_MAIN] = int.Parse(datas[59]);
						}
						// メイン画像単位
						row[COLUMN_CMD_IMAGE_UNIT_MAIN] = textConverter.TextConvert(datas[60]);
						// サブ１画像ファイル名
						row[COLUMN_CMD_IMAGE_URI_SUB1] = textConverter.TextConvert(datas[61]);
						// サブ１画像サイズ
						if (datas[62].Equals(""))
						{
							row[COLUMN_CMD_IMAGE_SIZE_SUB1] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_CMD_IMAGE_SIZE_SUB1] = int.Parse(datas[62]);
						}
						// サブ１画像単位
						row[COLUMN_CMD_IMAGE_UNIT_SUB1] = textConverter.TextConvert(datas[63]);
						// サブ２画像ファイル名
						row[COLUMN_CMD_IMAGE_URI_SUB2] = textConverter.TextConvert(datas[64]);
						// サブ２画像サイズ
						if (datas[65].Equals(""))
						{
							row[COLUMN_CMD_IMAGE_SIZE_SUB2] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_CMD_IMAGE_SIZE_SUB2] = int.Parse(datas[65]);
						}
						// サブ２画像単位
						row[COLUMN_CMD_IMAGE_UNIT_SUB2] = textConverter.TextConvert(datas[66]);
						// ネイル画像ファイル名
						row[COLUMN_CMD_IMAGE_URI_NAIL] = textConverter.TextConvert(datas[67]);
						// ネイル画像サイズ
						if (datas[68].Equals(""))
						{
							row[COLUMN_CMD_IMAGE_SIZE_NAIL] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_CMD_IMAGE_SIZE_NAIL] = int.Parse(datas[68]);
						}
						// ネイル画像単位
						row[COLUMN_CMD_IMAGE_UNIT_NAIL] = textConverter.TextConvert(datas[69]);
						// 推奨商品ID
						row[COLUMN_RECOM_CMD_ID1] = textConverter.TextConvert(datas[70]);
						// Text columns, these recommended ids included, go through TextConvert
						// even when empty, so they never receive DBNull here; whatever TextConvert
						// returns for an empty string is stored.
						row[COLUMN_RECOM_CMD_ID2] = textConverter.TextConvert(datas[71]);
						row[COLUMN_RECOM_CMD_ID3] = textConverter.TextConvert(datas[72]);
						// おすすめアイコン表示有無
						row[COLUMN_RECOM_FLG] = textConverter.ConvBoolean(datas[73]);
						// おすすめ順位
						if (datas[74].Equals(""))
						{
							row[COLUMN_RECOM_DEGREE] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_RECOM_DEGREE] = int.Parse(datas[74]);
						}
						// 外部評価表示有無
						if (datas[75].Equals(""))
						{
							row[COLUMN_REVIEW_DISP] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_REVIEW_DISP] = textConverter.ConvBoolean(datas[75]);
						}
						// 公開度合い
						if (datas[76].Equals(""))
						{
							row[COLUMN_OPENING_TO_PUBLIC] = System.DBNull.Value;
						}
						else
						{
							row[COLUMN_OPENING_TO_PUBLIC] = textConverter.ConvBoolean(datas[76]);
						}

						// The row joins the table only after all 77 fields have converted, so a
						// line that fails partway never leaves a half-filled row behind.
						ItemDataTable.Rows.Add(row);

					}
				}
				else
				{
					// A missing file is not treated as an error: the method logs at Debug and
					// returns with ItemDataTable unchanged, so Insert afterwards writes only rows
					// already in it, none on a fresh instance.
					lock (this)
					{
						log.Debug("商品情報データファイルがありませんでした。");
						log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
					}
					return;
				}
			}
			catch (IOException e)
			{
				lock (this)
				{
					// IOException covers failures to open or read, including the file disappearing
					// between File.Exists and the FileStream constructor, since
					// FileNotFoundException derives from IOException.
					log.Error("商品情報データファイル読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + B0201BaseClass.SITE_PASS + this.SiteFolderName + B0201BaseClass.TMP_PASS + FILE_NAME + B0201BaseClass.DAT_EXTENSION);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("商品情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (ArgumentException e)
			{
				lock (this)
				{
					// ArgumentException arises when a converted value cannot be stored in its
					// column's type, and Encoding.GetEncoding also throws it for a code page the
					// runtime does not support.
					log.Error("商品情報データファイル読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + dataLine);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("商品情報データファイル読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (FormatException e)
			{
				lock (this)
				{
					// FormatException comes from int.Parse, decimal.Parse or DateTime.Parse on a
					// non-empty field whose text does not match the expected form.
					log.Error("商品情報データファイル読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + dataLine);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("商品情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (OverflowException e)
			{
				lock (this)
				{
					// OverflowException comes from a number outside the range of its target type,
					// Int32 or Decimal.
					log.Error("商品情報データファイル読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + dataLine);
					log.Debug(e.ToString());
				}
				// Each handler wraps the original exception as the inner exception of an
				// AdvanceException, so callers catch a single type for these load failures and
				// still reach the root cause.
				throw new AdvanceException("商品情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
			finally
			{
				// ファイルを閉じる
				if (sr != null)
				{
					// Runs on every exit path, including the early return for a missing file and
					// each throw; sr is null when the file was missing or opening it failed.
					sr.Close();
				}
			}
		}

		public void Run()
		{
			// Parsing has to come first: Insert reads only what is already in ItemDataTable. The
			// table is not cleared here, so running twice on one instance appends the file's rows
			// again and Insert then sends every row in the table.
			this.MasterAnalysis();
			this.Insert();
		}

		public void Insert()
		{
			// The same dbUtil serves every BeginTrans, Update, Commit and Rollback within this
			// call.
			AdvanceDataAcccessUtil dbUtil = new AdvanceDataAcccessUtil();

			// OLE DB binds ? markers by position, not by name, so the column list here, the
			// markers and the order of the Parameters.Add calls below must all line up; the names
			// given to the parameters do not steer the binding.
			string insertQuery = "INSERT INTO DT_ITEM  ( SITE_ID, CMD_BASIC_ID, CMD_INSERT_DAY, CMD_CATEGORY_ID  , PRODUCT_GRP_ID, NAME_ARTICLES, NAME_KANA, CMD_FINDING  , EXPLANATION, CMD_KEYWORD, PRICE, INCLUDING_TAX_PRICE  , VARI_DISP, VARI_H_NAME, VARI_H_CLM1, VARI_H_CLM2, VARI_H_CLM3  , VARI_H_CLM4, VARI_H_CLM5, VARI_H_CLM6, VARI_H_CLM7, VARI_H_CLM8  , VARI_H_CLM9, VARI_H_CLM10, VARI_V_NAME, VARI_V_CLM1, VARI_V_CLM2  , VARI_V_CLM3, VARI_V_CLM4, VARI_V_CLM5, VARI_V_CLM6, VARI_V_CLM7  , VARI_V_CLM8, VARI_V_CLM9, VARI_V_CLM10, STOCK_SETTING_FLG  , STOCK_AMOUNT_DISP, STOCK_TOTAL, STOCK_NUMBER_ALERT, PROCESS_OUT_STOCK  , COMMENT_OUT_STOCK, NEW_ARRIVED_FLG, DELI_TYPE_ID, SP_PRICE_FLAG  , MONEY_SP_PRICE, MONEY_SP_PRICE_TAX, MAX_ORDER_RECEIPTS, SALES_BEGINNING  , SALES_TERM, PUBLISHING_BEGINNING, PUBLISHING_END, ARBITRARY_ITEM1  , ARBITRARY_ITEM2, ARBITRARY_ITEM3, ARBITRARY_ITEM4, ARBITRARY_ITEM5  , ARBITRARY_ITEM6, ARBITRARY_ITEM7, ARBITRARY_ITEM8, CMD_IMAGE_URI_MAIN  , CMD_IMAGE_SIZE_MAIN, CMD_IMAGE_UNIT_MAIN, CMD_IMAGE_URI_SUB1  , CMD_IMAGE_SIZE_SUB1, CMD_IMAGE_UNIT_SUB1, CMD_IMAGE_URI_SUB2  , CMD_IMAGE_SIZE_SUB2, CMD_IMAGE_UNIT_SUB2, CMD_IMAGE_URI_NAIL  , CMD_IMAGE_SIZE_NAIL, CMD_IMAGE_UNIT_NAIL, RECOM_CMD_ID1, RECOM_CMD_ID2  , RECOM_CMD_ID3, RECOM_FLG, RECOM_DEGREE, REVIEW_DISP, OPENING_TO_PUBLIC )  VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?  , ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?  , ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?  , ?, ?, ?, ?, ?, ?, ?, ? ) ";

			// 個数
			int indexLimitNumber = ItemDataTable.Rows.Count % B0201BaseClass.LIMIT_RECODE_NUMBER;
			// 分割回数
			int counter = ItemDataTable.Rows.Count / B0201BaseClass.LIMIT_RECODE_NUMBER;
			// With LIMIT_RECODE_NUMBER at 100 and 250 rows, indexLimitNumber is 50 and counter
			// becomes 2 + 1 = 3 batches; with exactly 200 rows the remainder is 0 and counter
			// stays 2. With no rows counter is 0 and no transaction is begun. The limit must be
			// positive, since both lines divide by it.
			if(indexLimitNumber > 0)
			{
				counter = counter + 1;
			}
			int index = 0;

			// Each pass is its own transaction, so a failure in one batch undoes only that batch,
			// while batches committed before it stay in the database.
			for(int j = 0; j < counter; j++)
			{
				// トランザクション開始
				dbUtil.BeginTrans();

				for(int i = 0; i < B0201BaseClass.LIMIT_RECODE_NUMBER; i++)
				{
					// Ends the last, partial batch at the table's end; in the 250-row example the
					// third batch breaks at i = 50 after inserting rows 200 to 249.
					if(((j * B0201BaseClass.LIMIT_RECODE_NUMBER) + i) >= ItemDataTable.Rows.Count)
					{
						break;
					}
					// テーブルの1行分を取り出す
					index = (j * B0201BaseClass.LIMIT_RECODE_NUMBER) + i;
					// Rows are taken in table order, which is file order, so row index j * limit +
					// i belongs to batch j.
					DataRow aRow = ItemDataTable.Rows[index];

					// コマンドにパラメータを設定
					OleDbCommand command = new OleDbCommand(insertQuery);
					// A new command is built for each row with every value taken from the DataRow
					// unchanged; DBNull stored by MasterAnalysis is sent to the database as NULL.
					command.Parameters.Add(new OleDbParameter("SITE_ID", aRow[COLUMN_SITE_ID]));
					command.Parameters.Add(new OleDbParameter("CMD_BASIC_ID", aRow[COLUMN_CMD_BASIC_ID]));
					command.Parameters.Add(new OleDbParameter("CMD_INSERT_DAY", aRow[COLUMN_CMD_INSERT_DAY]));
					command.Parameters.Add(new OleDbParameter("CMD_CATEGORY_ID", aRow[COLUMN_CMD_CATEGORY_ID]));
					command.Parameters.Add(new OleDbParameter("PRODUCT_GRP_ID", aRow[COLUMN_PRODUCT_GRP_ID]));
					command.Parameters.Add(new OleDbParameter("NAME_ARTICLES", aRow[COLUMN_NAME_ARTICLES]));
					command.Parameters.Add(new OleDbParameter("NAME_KANA", aRow[COLUMN_NAME_KANA]));
					command.Parameters.Add(new OleDbParameter("CMD_FINDING", aRow[COLUMN_CMD_FINDING]));
					command.Parameters.Add(new OleDbParameter("EXPLANATION", aRow[COLUMN_EXPLANATION]));
					command.Parameters.Add(new OleDbParameter("CMD_KEYWORD", aRow[COLUMN_CMD_KEYWORD]));
					command.Parameters.Add(new OleDbParameter("PRICE", aRow[COLUMN_PRICE]));
					command.Parameters.Add(new OleDbParameter("INCLUDING_TAX_PRICE", aRow[COLUMN_INCLUDING_TAX_PRICE]));
					command.Parameters.Add(new OleDbParameter("VARI_DISP", aRow[COLUMN_VARI_DISP]));
					command.Parameters.Add(new OleDbParameter("VARI_H_NAME", aRow[COLUMN_VARI_H_NAME]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM1", aRow[COLUMN_VARI_H_CLM1]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM2", aRow[COLUMN_VARI_H_CLM2]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM3", aRow[COLUMN_VARI_H_CLM3]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM4", aRow[COLUMN_VARI_H_CLM4]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM5", aRow[COLUMN_VARI_H_CLM5]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM6", aRow[COLUMN_VARI_H_CLM6]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM7", aRow[COLUMN_VARI_H_CLM7]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM8", aRow[COLUMN_VARI_H_CLM8]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM9", aRow[COLUMN_VARI_H_CLM9]));
					command.Parameters.Add(new OleDbParameter("VARI_H_CLM10", aRow[COLUMN_VARI_H_CLM10]));
					command.Parameters.Add(new OleDbParameter("VARI_V_NAME", aRow[COLUMN_VARI_V_NAME]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM1", aRow[COLUMN_VARI_V_CLM1]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM2", aRow[COLUMN_VARI_V_CLM2]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM3", aRow[COLUMN_VARI_V_CLM3]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM4", aRow[COLUMN_VARI_V_CLM4]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM5", aRow[COLUMN_VARI_V_CLM5]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM6", aRow[COLUMN_VARI_V_CLM6]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM7", aRow[COLUMN_VARI_V_CLM7]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM8", aRow[COLUMN_VARI_V_CLM8]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM9", aRow[COLUMN_VARI_V_CLM9]));
					command.Parameters.Add(new OleDbParameter("VARI_V_CLM10", aRow[COLUMN_VARI_V_CLM10]));
					command.Parameters.Add(new OleDbParameter("STOCK_SETTING_FLG", aRow[COLUMN_STOCK_SETTING_FLG]));
					command.Parameters.Add(new OleDbParameter("STOCK_AMOUNT_DISP", aRow[COLUMN_STOCK_AMOUNT_DISP]));
					command.Parameters.Add(new OleDbParameter("STOCK_TOTAL", aRow[COLUMN_STOCK_TOTAL]));
					command.Parameters.Add(new OleDbParameter("STOCK_NUMBER_ALERT", aRow[COLUMN_STOCK_NUMBER_ALERT]));
					command.Parameters.Add(new OleDbParameter("PROCESS_OUT_STOCK", aRow[COLUMN_PROCESS_OUT_STOCK]));
					command.Parameters.Add(new OleDbParameter("COMMENT_OUT_STOCK", aRow[COLUMN_COMMENT_OUT_STOCK]));
					command.Parameters.Add(new OleDbParameter("NEW_ARRIVED_FLG", aRow[COLUMN_NEW_ARRIVED_FLG]));
					command.Parameters.Add(new OleDbParameter("DELI_TYPE_ID", aRow[COLUMN_DELI_TYPE_ID]));
					command.Parameters.Add(new OleDbParameter("SP_PRICE_FLAG", aRow[COLUMN_SP_PRICE_FLAG]));
					command.Parameters.Add(new OleDbParameter("MONEY_SP_PRICE", aRow[COLUMN_MONEY_SP_PRICE]));
					command.Parameters.Add(new OleDbParameter("MONEY_SP_PRICE_TAX", aRow[COLUMN_MONEY_SP_PRICE_TAX]));
					command.Parameters.Add(new OleDbParameter("MAX_ORDER_RECEIPTS", aRow[COLUMN_MAX_ORDER_RECEIPTS]));
					command.Parameters.Add(new OleDbParameter("SALES_BEGINNING", aRow[COLUMN_SALES_BEGINNING]));
					command.Parameters.Add(new OleDbParameter("SALES_TERM", aRow[COLUMN_SALES_TERM]));
					command.Parameters.Add(new OleDbParameter("PUBLISHING_BEGINNING", aRow[COLUMN_PUBLISHING_BEGINNING]));
					command.Parameters.Add(new OleDbParameter("PUBLISHING_END", aRow[COLUMN_PUBLISHING_END]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM1", aRow[COLUMN_ARBITRARY_ITEM1]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM2", aRow[COLUMN_ARBITRARY_ITEM2]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM3", aRow[COLUMN_ARBITRARY_ITEM3]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM4", aRow[COLUMN_ARBITRARY_ITEM4]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM5", aRow[COLUMN_ARBITRARY_ITEM5]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM6", aRow[COLUMN_ARBITRARY_ITEM6]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM7", aRow[COLUMN_ARBITRARY_ITEM7]));
					command.Parameters.Add(new OleDbParameter("ARBITRARY_ITEM8", aRow[COLUMN_ARBITRARY_ITEM8]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_URI_MAIN", aRow[COLUMN_CMD_IMAGE_URI_MAIN]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_SIZE_MAIN", aRow[COLUMN_CMD_IMAGE_SIZE_MAIN]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_UNIT_MAIN", aRow[COLUMN_CMD_IMAGE_UNIT_MAIN]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_URI_SUB1", aRow[COLUMN_CMD_IMAGE_URI_SUB1]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_SIZE_SUB1", aRow[COLUMN_CMD_IMAGE_SIZE_SUB1]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_UNIT_SUB1", aRow[COLUMN_CMD_IMAGE_UNIT_SUB1]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_URI_SUB2", aRow[COLUMN_CMD_IMAGE_URI_SUB2]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_SIZE_SUB2", aRow[COLUMN_CMD_IMAGE_SIZE_SUB2]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_UNIT_SUB2", aRow[COLUMN_CMD_IMAGE_UNIT_SUB2]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_URI_NAIL", aRow[COLUMN_CMD_IMAGE_URI_NAIL]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_SIZE_NAIL", aRow[COLUMN_CMD_IMAGE_SIZE_NAIL]));
					command.Parameters.Add(new OleDbParameter("CMD_IMAGE_UNIT_NAIL", aRow[COLUMN_CMD_IMAGE_UNIT_NAIL]));
					command.Parameters.Add(new OleDbParameter("RECOM_CMD_ID1", aRow[COLUMN_RECOM_CMD_ID1]));
					command.Parameters.Add(new OleDbParameter("RECOM_CMD_ID2", aRow[COLUMN_RECOM_CMD_ID2]));
					command.Parameters.Add(new OleDbParameter("RECOM_CMD_ID3", aRow[COLUMN_RECOM_CMD_ID3]));
					command.Parameters.Add(new OleDbParameter("RECOM_FLG", aRow[COLUMN_RECOM_FLG]));
					command.Parameters.Add(new OleDbParameter("RECOM_DEGREE", aRow[COLUMN_RECOM_DEGREE]));
					command.Parameters.Add(new OleDbParameter("REVIEW_DISP", aRow[COLUMN_REVIEW_DISP]));
					command.Parameters.Add(new OleDbParameter("OPENING_TO_PUBLIC", aRow[COLUMN_OPENING_TO_PUBLIC]));

					try
					{
						// 実行
						dbUtil.Update(command);
					}
					catch (AdvanceException ex)
					{
						// The open batch is rolled back before rethrowing, so none of its rows
						// persist, and the rows after it in the table are not attempted.
						dbUtil.Rollback();
						lock (this)
						{
							log.Error("商品情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(ex.ToString());
						}
						// Write failures leave as SystemException rather than AdvanceException, so
						// a caller of Run can tell load errors (AdvanceException) from write
						// errors by type.
						throw new SystemException("商品情報DB書き込み処理でエラーが発生しました(更新エラー)。", ex);
					}
				}

				try
				{
					// Commit closes the batch; if it fails, the exception leaves as
					// SystemException and no later batch is started.
					dbUtil.Commit();
				}
				catch (AdvanceException ex)
				{
					lock (this)
					{
						log.Error("商品情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(ex.ToString());
					}
					throw new SystemException("商品情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ex);
				}

			}

		}
	}

}
