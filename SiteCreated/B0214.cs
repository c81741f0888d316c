/*
 * Loads a tab-separated settlement-agent list for one site from a .cgi file under the site's
 * temporary folder and writes it into the DT_CART_SETTLE_AGENT table. Run builds the path, picks
 * the reader encoding by checking for a UTF-8.dat marker file, creates the in-memory table's
 * columns, and turns each line into one row tagged with the site id. It calls PartInsert only
 * after the whole file has parsed, and PartInsert sends the buffered rows in transactions of up to
 * LIMIT_RECODE_NUMBER rows each. The DataTable field carries the rows from Run to PartInsert, and
 * a missing source file ends Run with no database write.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;


namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	/// カート機能・決済代行グリッドマスタ作成を行うクラスです。
	/// </summary>
	class B0214 : B0102
	{

		#region 定数

		/// <summary>UTF-8判定ファイル名</summary>
		private const string UTF8_FILEPASS = "UTF-8.dat";
		/// <summary>読み込みファイルパス</summary>
		public static string SITE_PASS = @"..\site\";
		/// <summary>ファイルパス（DT部以降）</summary>
		public static string FILE_PASS_PARTS_INQUIRY = @"\search\";
		/// <summary>読み込みファイル名</summary>
		public static string FILE_PASS_PARTS_INQUIRY_NAME = "item_agent";
		/// <summary>拡張子（部品問合せ）</summary>
		public static string PARTS_INQUIRY_EXTENSION = ".cgi";
		/// <summary>DB書き込みレコード上限</summary>
		protected static int LIMIT_RECODE_NUMBER = 10000;
		/// <summary>カラム数</summary>
		protected static int COLUMNS_NUMBER = 12;

		///// <summary>データテーブルのカラム</summary>
		public static string COLUMN_SITE_ID = "SITE_ID";
		/// <summary>
		/// These names key both the DataTable columns and the OleDbParameter names in PartInsert;
		/// because the INSERT uses positional ? placeholders, the parameter names bind nothing, so
		/// a new column must be added to the INSERT text and the parameter list at the same
		/// position.
		/// </summary>
		public static string COLUMN_SETTLE_AGENCY_ID = "SETTLE_AGENCY_ID";
		public static string COLUMN_SETTLE_AGENCY_NAME = "SETTLE_AGENCY_NAME";
		public static string COLUMN_DISP = "DISP";
		public static string COLUMN_ORDER_DISP = "ORDER_DISP";
		public static string COLUMN_MEMBER_STORE_IP = "MEMBER_STORE_IP";
		public static string COLUMN_SETTLEMENT_PAGE_URL = "SETTLEMENT_PAGE_URL";
		public static string COLUMN_EXPLANATION = "EXPLANATION";
		public static string COLUMN_VISA_DISP = "VISA_DISP";
		public static string COLUMN_MASTER_DISP = "MASTER_DISP";
		public static string COLUMN_JCB_DISP = "JCB_DISP";
		public static string COLUMN_AMEX_DISP = "AMEX_DISP";
		public static string COLUMN_DINERS_DISP = "DINERS_DISP";
		#endregion

		#region プロパティ
		/// <summary>サイト名</summary>
		public string SiteFolderName
		{
			get { return _siteFolderName; }
			set { _siteFolderName = value; }
		}
		/// <summary>CGIパス名</summary>
		public string CgiPass
		{
			get { return _cgiPass; }
			set { _cgiPass = value; }
		}
		#endregion


		#region フィールド

		/// <summary>サイト名</summary>
		private string _siteFolderName = string.Empty;
		/// <summary>CGIパス名</summary>
		private string _cgiPass = string.Empty;

		/// <summary>テキストコンバーター</summary>
		protected B0213 textConverter = null;
		/// <summary>決済代行データテーブル</summary>
		private DataTable CartSetleAgentDataTable = new DataTable();
		#endregion

		#region コンストラクション

		/// <summary>
		/// 決済代行グリッドマスタ作成クラスの初期化を行います。
		/// </summary>
		/// <param name="executablePath">実行パス</param>
		/// <param name="siteId">サイト番号</param>
		/// <param name="siteCreateMode">サイト作成モード</param>
		public B0214(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter)
			: base(executablePath, siteId, siteCreateMode)
		{
			SiteFolderName = siteFolderName;
			SiteId = siteId;
			CgiPass = cgiPass;
			this.textConverter = textConverter;
			ExecutablePath = executablePath;
		}
		#endregion

		///<summary>
		/// 決済代行グリッドデータテーブル初期化処理
		///</summary>
		public void SetUpTabDataTable()
		{
			// Columns are added on every call, so this must run once per instance: a second Run
			// would add names that already exist, and DataColumnCollection.Add throws. SITE_ID is
			// filled from SiteId, not from the file, which is why the table has 13 columns while
			// each line carries COLUMNS_NUMBER = 12 fields.
			CartSetleAgentDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
			CartSetleAgentDataTable.Columns.Add(COLUMN_SETTLE_AGENCY_ID, typeof(int));
			CartSetleAgentDataTable.Columns.Add(COLUMN_SETTLE_AGENCY_NAME, typeof(string));
			CartSetleAgentDataTable.Columns.Add(COLUMN_DISP, typeof(bool));
			CartSetleAgentDataTable.Columns.Add(COLUMN_ORDER_DISP, typeof(int));
			CartSetleAgentDataTable.Columns.Add(COLUMN_MEMBER_STORE_IP, typeof(string));
			CartSetleAgentDataTable.Columns.Add(COLUMN_SETTLEMENT_PAGE_URL, typeof(string));
			CartSetleAgentDataTable.Columns.Add(COLUMN_EXPLANATION, typeof(string));
			CartSetleAgentDataTable.Columns.Add(COLUMN_VISA_DISP, typeof(bool));
			CartSetleAgentDataTable.Columns.Add(COLUMN_MASTER_DISP, typeof(bool));
			CartSetleAgentDataTable.Columns.Add(COLUMN_JCB_DISP, typeof(bool));
			CartSetleAgentDataTable.Columns.Add(COLUMN_AMEX_DISP, typeof(bool));
			CartSetleAgentDataTable.Columns.Add(COLUMN_DINERS_DISP, typeof(bool));
		}

		/// <summary>
		/// カート機能・決済代行グリッドマスタ作成処理の実行
		/// </summary>
		public override void Run()
		{

			// These locals are declared outside the try so the finally block can close the reader
			// and the catch blocks can log readData, the last line read, which shows the offending
			// line on a parse failure.
			FileStream fsIn = null;
			String readData = string.Empty;
			string[] readDataColumns;

			StreamReader sr = null;
			try
			{
				// The parts are concatenated with no separators added, so each part must carry its
				// own backslashes, as SITE_PASS and FILE_PASS_PARTS_INQUIRY do.
				string[] filePath = { SITE_PASS, SiteFolderName, TMP_PASS, WWW_PASS, CgiPass, FILE_PASS_PARTS_INQUIRY, FILE_PASS_PARTS_INQUIRY_NAME, PARTS_INQUIRY_EXTENSION };
				if (File.Exists(string.Join("", filePath)))
				{
					filePath = new string[] { SITE_PASS, SiteFolderName, TMP_PASS, WWW_PASS, CgiPass, FILE_PASS_PARTS_INQUIRY, FILE_PASS_PARTS_INQUIRY_NAME, PARTS_INQUIRY_EXTENSION };
					fsIn = new FileStream(string.Join("", filePath), FileMode.Open);
					string fileName = SITE_PASS + SiteFolderName + TMP_PASS + @"\" + UTF8_FILEPASS;
					// Only the marker's existence matters, and it is looked up directly under the
					// site's temporary folder; with it the StreamReader(Stream) overload decodes
					// UTF-8 and honours a byte order mark, otherwise code page 932 is used.
					if (File.Exists(fileName))
					{
						sr = new StreamReader(fsIn);
					}
					else
					{
						sr = new StreamReader(fsIn, Encoding.GetEncoding(932));
					}

					// 決済代行データテーブル初期化処理
					SetUpTabDataTable();

					// １行分ずつ読んで行く
					while ((readData = sr.ReadLine()) != null)
					{

						// Split keeps empty fields, so "5\t\t1" yields three fields; a blank line
						// yields one field and fails the check below.
						readDataColumns = readData.Split('\t');

						if (readDataColumns.Length != COLUMNS_NUMBER)
						{
							lock (this)
							{
								log.Error("カート機能職設定情報（決済代行グリッド）読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + readData);
							}
							log.Error("カート機能職設定情報（決済代行グリッド）読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							// The throw ends the read before this row is added; PartInsert is not
							// reached, so nothing from the file is written.
							throw new AdvanceException("カート機能職設定情報（決済代行グリッド）読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						// データテーブルに行追加
						DataRow newCartSetleAgentRow = CartSetleAgentDataTable.NewRow();
						// Every row gets the constructor's site id; the file's first field is the
						// agency id.
						newCartSetleAgentRow[COLUMN_SITE_ID] = SiteId;
						// Numeric and flag fields follow one rule: an empty field becomes DBNull
						// and anything else is parsed; int.Parse throws FormatException for text
						// such as "a" or " " and OverflowException beyond the int range, both
						// caught below and rethrown as AdvanceException.
						if (readDataColumns[0].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_SETTLE_AGENCY_ID] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_SETTLE_AGENCY_ID] = int.Parse(readDataColumns[0]);
						}
						// Text fields are never set to DBNull; an empty field goes through
						// TextConvert like any other value.
						newCartSetleAgentRow[COLUMN_SETTLE_AGENCY_NAME] = textConverter.TextConvert(readDataColumns[1]);
						if (readDataColumns[2].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_DISP] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_DISP] = textConverter.ConvBoolean(readDataColumns[2]);
						}

						if (readDataColumns[3].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_ORDER_DISP] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_ORDER_DISP] = int.Parse(readDataColumns[3]);
						}

						newCartSetleAgentRow[COLUMN_MEMBER_STORE_IP] = textConverter.TextConvert(readDataColumns[4]);
						newCartSetleAgentRow[COLUMN_SETTLEMENT_PAGE_URL] = textConverter.TextConvert(readDataColumns[5]);
						newCartSetleAgentRow[COLUMN_EXPLANATION] = textConverter.TextConvert(readDataColumns[6]);
						// Fields 7 to 11 map, in order, to the five *_DISP flag columns declared
						// after EXPLANATION.
						if (readDataColumns[7].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_VISA_DISP] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_VISA_DISP] = textConverter.ConvBoolean(readDataColumns[7]);
						}

						if (readDataColumns[8].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_MASTER_DISP] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_MASTER_DISP] = textConverter.ConvBoolean(readDataColumns[8]);
						}

						if (readDataColumns[9].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_JCB_DISP] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_JCB_DISP] = textConverter.ConvBoolean(readDataColumns[9]);
						}

						if (readDataColumns[10].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_AMEX_DISP] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_AMEX_DISP] = textConverter.ConvBoolean(readDataColumns[10]);
						}

						if (readDataColumns[11].Equals(""))
						{
							newCartSetleAgentRow[COLUMN_DINERS_DISP] = DBNull.Value;
						}
						else
						{
							newCartSetleAgentRow[COLUMN_DINERS_DISP] = textConverter.ConvBoolean(readDataColumns[11]);
						}

						// Rows stay in memory only; the database sees nothing until every line has
						// been read.
						CartSetleAgentDataTable.Rows.Add(newCartSetleAgentRow);
					}
				}
				else
				{
					log.Debug("カート機能職設定情報（決済代行グリッド）マスタファイルが在りませんでした。");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_PARTS_INQUIRY + FILE_PASS_PARTS_INQUIRY_NAME + PARTS_INQUIRY_EXTENSION);
					// A missing file is not an error: Run returns before PartInsert, so no
					// transaction is started.
					return;
				}
			}
			catch (IOException excep)
			{
				lock (this)
				{
					log.Error("カート機能職設定情報（決済代行グリッド）読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_PARTS_INQUIRY + FILE_PASS_PARTS_INQUIRY_NAME + PARTS_INQUIRY_EXTENSION);
					log.Debug(excep.ToString());
				}
				// I/O failures, including those from opening the stream, are logged with the path
				// rather than the line and rethrown with the original as the inner exception.
				throw new AdvanceException("カート機能職設定情報（決済代行グリッド）読み込み処理でエラーが発生しました(I/Oエラー)。", excep);
			}
			catch (ArgumentException excep)
			{

				lock (this)
				{
					log.Error("カート機能職設定情報（決済代行グリッド）読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + readData);
					log.Debug(excep.ToString());
				}
				throw new AdvanceException("カート機能職設定情報（決済代行グリッド）読み込み処理でエラーが発生しました(引数例外)。", excep);
			}
			catch (FormatException excep)
			{

				lock (this)
				{
					log.Error("カート機能職設定情報（決済代行グリッド）読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + readData);
					log.Debug(excep.ToString());
				}
				throw new AdvanceException("カート機能職設定情報（決済代行グリッド）読み込み処理でエラーが発生しました(不正な文字)。", excep);
			}
			catch (OverflowException excep)
			{

				lock (this)
				{
					log.Error("カート機能職設定情報（決済代行グリッド）読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + readData);
					log.Debug(excep.ToString());
				}
				throw new AdvanceException("カート機能職設定情報（決済代行グリッド）読み込み処理でエラーが発生しました(オーバーフロー)。", excep);
			}
			finally
			{
				if (sr != null)
				{
					// Closing the reader also closes the underlying fsIn.
					sr.Close();
				}
			}

			// データベース書き込み処理
			PartInsert();

		}

		/// <summary>
		/// 決済代行グリッドのDB登録処理
		/// </summary>
		public void PartInsert()
		{

			AdvanceDataAcccessUtil advanceDataAcccessUtil = new AdvanceDataAcccessUtil();

			string insertString = "INSERT INTO DT_CART_SETTLE_AGENT " +
				" ( SITE_ID, SETTLE_AGENCY_ID, SETTLE_AGENCY_NAME, DISP, ORDER_DISP " +
				" , MEMBER_STORE_IP, SETTLEMENT_PAGE_URL, EXPLANATION, VISA_DISP " +
				" , MASTER_DISP, JCB_DISP, AMEX_DISP, DINERS_DISP ) " +
				" VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

			log.Debug("B0214 CartSetleAgentDataTable.Rows.Coun:" + CartSetleAgentDataTable.Rows.Count);

			// The batch count is the row count divided by LIMIT_RECODE_NUMBER, rounded up: 25,000
			// rows give 2 full batches plus a remainder of 5,000, so maxNumber becomes 3; exactly
			// 10,000 rows give one batch, and zero rows give none, so no transaction is begun.
			int remainder = CartSetleAgentDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int maxNumber = CartSetleAgentDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
			int backupDRidx;

			if (remainder > 0)
			{
				maxNumber++;
			}

			backupDRidx = 0;

			// 指定数ずつコミット 
			for (int j = 0; j < maxNumber; j++)
			{

				advanceDataAcccessUtil.BeginTrans();

				for (int i = 0; i < LIMIT_RECODE_NUMBER; i++)
				{

					// This stops the last, partial batch early: with 25,000 rows, batch j = 2
					// stops at i = 5,000.
					if ((j * LIMIT_RECODE_NUMBER + i) >= CartSetleAgentDataTable.Rows.Count)
					{
						break;
					}

					backupDRidx = j * LIMIT_RECODE_NUMBER + i;
					DataRow tabDr = CartSetleAgentDataTable.Rows[backupDRidx];

					// There is one command per row, with values taken straight from the DataRow,
					// so DBNull cells reach the database as NULL.
					OleDbCommand insertcommand = new OleDbCommand(insertString);
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, tabDr[COLUMN_SITE_ID]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_SETTLE_AGENCY_ID, tabDr[COLUMN_SETTLE_AGENCY_ID]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_SETTLE_AGENCY_NAME, tabDr[COLUMN_SETTLE_AGENCY_NAME]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_DISP, tabDr[COLUMN_DISP]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_ORDER_DISP, tabDr[COLUMN_ORDER_DISP]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_MEMBER_STORE_IP, tabDr[COLUMN_MEMBER_STORE_IP]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_SETTLEMENT_PAGE_URL, tabDr[COLUMN_SETTLEMENT_PAGE_URL]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_EXPLANATION, tabDr[COLUMN_EXPLANATION]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_VISA_DISP, tabDr[COLUMN_VISA_DISP]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_MASTER_DISP, tabDr[COLUMN_MASTER_DISP]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_JCB_DISP, tabDr[COLUMN_JCB_DISP]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_AMEX_DISP, tabDr[COLUMN_AMEX_DISP]));
					insertcommand.Parameters.Add(new OleDbParameter(COLUMN_DINERS_DISP, tabDr[COLUMN_DINERS_DISP]));

					try
					{
						advanceDataAcccessUtil.Update(insertcommand);
					}
					catch (AdvanceException excep)
					{
						// A failed insert rolls back only the current batch and ends the method;
						// batches whose Commit already returned are not revisited, and the caller
						// gets a SystemException wrapping the AdvanceException.
						advanceDataAcccessUtil.Rollback();
						lock (this)
						{
							log.Error("カート機能職設定情報（決済代行グリッド）DB書き込み処理でエラー(更新エラー)");
							log.Debug(excep.ToString());
						}
						throw new SystemException("カート機能職設定情報（決済代行グリッド）DB書き込み処理でエラーが発生しました(更新エラー)。", excep);
					}
				}

				try
				{
					// Each batch is committed once, after its last row; a commit failure is logged
					// and rethrown as SystemException.
					advanceDataAcccessUtil.Commit();
				}
				catch (AdvanceException excep)
				{
					lock (this)
					{
						log.Error("カート機能職設定情報（決済代行グリッド）DB書き込み処理でエラー(コミットエラー)");
						log.Debug(excep.ToString());
					}
					throw new SystemException("カート機能職設定情報（決済代行グリッド）DB書き込み処理でエラーが発生しました(コミットエラー)。", excep);
				}
			}
		}
	}
}
