/*
 * Loads one site's module master file into memory, loads the HTML stock file of each free-type
 * module, and then inserts both sets of rows into the database. Run reads the tab-separated master
 * file into moduleDataTable. It then walks those rows and reads a stock file for each module of
 * type "F" into moduleFreeDataTable. Last, it calls PartInsert, which writes the two tables to
 * DT_MODULE and DT_MODULE_FREE in committed batches. Both tables are instance fields shared by Run
 * and PartInsert. Their columns exist only after SetUpTabDataTable has run.
 */
using System;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated;
using System.Runtime;
using System.Runtime.Remoting;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.IO;

namespace SHARP.Advance.Win.SiteCreated
{
    /// <summary> モジュールマスタ読み込み部品【B0201】 </summary>
    internal class B0212 : B0102
    {
        private const string UTF8_FILEPASS = "UTF-8.dat";
        /// <summary>
        /// Paths are built by plain string concatenation from this root, e.g. SITE_PASS +
        /// SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + "/module_data" + ".cgi"
        /// gives the master file.
        /// </summary>
        public static string SITE_PASS = "..\\site\\";
        public static string FILE_PASS_MODULE_STOCK = "\\module_stock\\";
        public static string FILE_PASS_MODULE_DATA_NAME = "/module_data";
        public static string FILE_PASS_MODULE_STOCK_NAME = "module_";
        public static string MODULE_DATA_EXTENSION = ".cgi";
        public static string MODULE_STOCK_EXTENSION = ".stk";
        /// <summary>
        /// Rows per transaction in PartInsert, e.g. 25,000 rows are written as batches of 10,000,
        /// 10,000 and 5,000.
        /// </summary>
        protected static int LIMIT_RECODE_NUMBER = 10000;
        /// <summary>
        /// Each master line must split into exactly this many tab-separated fields, or Run throws.
        /// </summary>
        protected static int COLUMNS_NUMBER = 6;
        /// <summary>
        /// Stock files are read only for modules whose converted type value equals this.
        /// </summary>
        public static string MODULE_TYPE_FREE = "F";
        public static string MODULE_TYPE_DEFAULT = "D";
        /// <summary>
        /// These names are used both as DataTable columns and to fetch values for the insert
        /// parameters.
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_MODULE_ID = "MODULE_ID";
        public static string COLUMN_MODULE_NAME = "MODULE_NAME";
        public static string COLUMN_MODULE_TYPE = "MODULE_TYPE";
        public static string COLUMN_MODULE_STOCK_DISP = "MODULE_STOCK_DISP";
        public static string COLUMN_SIDEBAR_DISP = "SIDEBAR_DISP";
        public static string COLUMN_SIDE_KBN = "SIDE_KBN";
        public static string MODULE_FREE_COLUMN_SITE_ID = "SITE_ID";
        public static string MODULE_FREE_COLUMN_MODULE_ID = "MODULE_ID";
        public static string MODULE_FREE_COLUMN_HTML = "HTML";
        /// <summary>
        /// If module_&lt;id&gt;_Shift_JIS.stk exists, it is read instead of module_&lt;id&gt;.stk
        /// and always as code page 932.
        /// </summary>
        public static string FILE_PASS_MODULE_STOCK_SHIFT_JIS = "_Shift_JIS";

	#region プロパティ

		#region Cgi置き場のフォルダ名

		/// <summary>
		/// <para>Cgi置き場のフォルダ名を取得・設定します。</para>
		/// </summary>
		public string SiteFolderName
		{
			get
			{
				return this._siteFolderName;
			}
			set
			{
				this._siteFolderName = value;
			}
		}

		#endregion Cgi置き場のフォルダ名

		#region Cgi置き場のパス

		/// <summary>
		/// <para>Cgi置き場のパスを取得・設定します。</para>
		/// </summary>
		public string CgiPass
		{
			get
			{
				return this._cgiPass;
			}
			set
			{
				this._cgiPass = value;
			}
		}

		#endregion Cgi置き場のパス

	#endregion プロパティ
	
		#region メンバ変数		
			
		/// <summary>
		/// Both default to empty, so an unset value contributes an empty segment to every built
		/// path.
		/// </summary>
		private string _siteFolderName = string.Empty;
		private string _cgiPass = string.Empty;

		#endregion メンバ変数

		/// <summary>
		/// Used on every text field and on the stock HTML without a null check, so it must be set
		/// before Run reads any row.
		/// </summary>
		protected B0213 textConverter = null;
		/// <summary>
		/// Filled by Run with one row per master line, then read by PartInsert.
		/// </summary>
		private DataTable moduleDataTable = new DataTable();
		/// <summary>
		/// Filled with one row per free-type module, holding its stock file text as HTML.
		/// </summary>
		private DataTable moduleFreeDataTable = new DataTable();
	/// <summary>
	/// コンストラクタ(実行パスのセット・サイトID・サイト公開モードのセット)
	/// </summary>
	/// <param name="executablePath">実行パス</param>
	/// <param name="siteId">サイトID</param>
			public B0212(string executablePath, int siteId, String siteCreateMode, String siteFolderName, String cgiPass, B0213 textConverter)
		: base(executablePath, siteId, siteCreateMode)
	{
			this.SiteFolderName = siteFolderName;

			base.SiteId = siteId;

			this.CgiPass = cgiPass;

			this.textConverter = textConverter;

			// The logger is created from the declaring type found by reflection, which here is
			// B0212.
			this.log = new SHARP.Advance.Win.Common.Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	}
	/// <summary>
	/// DataTableをセットアップする
	/// </summary>
			public void SetUpTabDataTable()
	{

		// Module ID and the two display flags are Int32 columns, so empty fields can be stored as
		// DBNull. Adding a column whose name already exists is rejected by DataTable, so this
		// setup can succeed only once per instance.
		moduleDataTable.Columns.Add(COLUMN_SITE_ID, Type.GetType("System.Int32"));
                      moduleDataTable.Columns.Add(COLUMN_MODULE_ID, Type.GetType("System.Int32"));
                      moduleDataTable.Columns.Add(COLUMN_MODULE_NAME, Type.GetType("System.String"));
                      moduleDataTable.Columns.Add(COLUMN_MODULE_TYPE, Type.GetType("System.String"));
                      moduleDataTable.Columns.Add(COLUMN_MODULE_STOCK_DISP, Type.GetType("System.Int32"));
                      moduleDataTable.Columns.Add(COLUMN_SIDEBAR_DISP, Type.GetType("System.Int32"));
                      moduleDataTable.Columns.Add(COLUMN_SIDE_KBN, Type.GetType("System.String"));

		// Holds one row per free module: site, module and the stock file content.
		moduleFreeDataTable.Columns.Add(MODULE_FREE_COLUMN_SITE_ID, Type.GetType("System.Int32"));
		                      moduleFreeDataTable.Columns.Add(MODULE_FREE_COLUMN_MODULE_ID, Type.GetType("System.Int32"));
		                      moduleFreeDataTable.Columns.Add(MODULE_FREE_COLUMN_HTML, Type.GetType("System.String"));

	}
	
		/// <summary>
		/// <para>モジュールマスタ情報読み込み処理を実行します。</para>
		/// <br></br>
		/// <para>処理に失敗した場合、AdvanceExceptionをスローします。</para>
		/// </summary>
		public override void Run()
    {
			#region モジュールマスタ情報ファイルの読み込み
			
			lock(this)
			{
				
			}
			
			// These are declared outside the try so finally can close the reader and the catch
			// blocks can log the line being parsed.
			FileStream inFile = null;
			System.IO.StreamReader sr = null;
			string line = string.Empty;	// データを読み込んで格納する変数
			
			try 
			{	// 読み込み処理を試す

				// If the master file is missing, only debug lines are logged and Run returns
				// before PartInsert, so nothing is written to the database.
				if(File.Exists(SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + this.CgiPass + FILE_PASS_MODULE_DATA_NAME + MODULE_DATA_EXTENSION))
				{
				// ファイルストリーム生成

					inFile = new FileStream(SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + this.CgiPass + FILE_PASS_MODULE_DATA_NAME + MODULE_DATA_EXTENSION, FileMode.Open);
				
				// ストリームリーダ生成
				string filePath = SITE_PASS + this.SiteFolderName + B0102.TMP_PASS +"\\"+"UTF-8.dat";
				    	// A UTF-8.dat marker under the site's tmp folder selects the StreamReader
				    	// default (UTF-8). Without it, the file is decoded as code page 932.
				    	if (File.Exists(filePath))
		    			{
												sr = new System.IO.StreamReader( inFile);
							}else{
										sr = new System.IO.StreamReader( inFile, System.Text.Encoding.GetEncoding(932));
							}

			// ---カラム追加処理---

				this.SetUpTabDataTable();

				// Reads to end of stream. A blank line splits into one field and fails the column
				// count check.
				while((line = sr.ReadLine()) != null)
				{	// ストリームの終端まで行う

					lock(this)
					{
						
					}
					
					// For example, "12\tNews\tF\t1\t0\tL" gives six fields: ID, name, type, stock
					// display, sidebar display, side kbn.
					string[] data = line.Split('\t');	// 読み込んだ一行のデータを'\t'毎に分割し配列に格納する

					if(data.Length != COLUMNS_NUMBER)
					{
						lock(this)
						{
							log.Error("モジュールマスタ情報読み込み処理でエラー");
							log.Error("カラム数が正しくありません。");
							log.Error("読み込みデータ：" + line);
						}
						log.Error("モジュールマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						throw new AdvanceException("モジュールマスタ情報読み込み処理でエラーが発生しました。カラム数が正しくありません。");
					}
					
					System.Data.DataRow moduleRow =  moduleDataTable.NewRow();

						// The site ID comes from the instance, not from the file.
						moduleRow[COLUMN_SITE_ID] = int.Parse(this.SiteId.ToString());

						// Empty numeric fields become DBNull. Non-empty ones go through int.Parse,
						// so "abc" raises FormatException and "99999999999" raises
						// OverflowException, both caught below.
						if(data[0].Equals(""))
					{//モジュールID

							moduleRow[COLUMN_MODULE_ID] = System.DBNull.Value;
					}else{
							moduleRow[COLUMN_MODULE_ID] = int.Parse(data[0]);
					}

						// The text fields are stored after conversion, so the later check for "F"
						// compares the converted type value.
						moduleRow[COLUMN_MODULE_NAME] = textConverter.TextConvert(data[1]);

						moduleRow[COLUMN_MODULE_TYPE] = textConverter.TextConvert(data[2]);

						if(data[3].Equals(""))
					{//モジュール一覧表示

							moduleRow[COLUMN_MODULE_STOCK_DISP] = System.DBNull.Value;
					}else{
							moduleRow[COLUMN_MODULE_STOCK_DISP] = int.Parse(data[3]);
					}
						
						if(data[4].Equals(""))
					{//サイドバー表示
							
							moduleRow[COLUMN_SIDEBAR_DISP] = System.DBNull.Value;
					}else{
							moduleRow[COLUMN_SIDEBAR_DISP] = int.Parse(data[4]);
					}
						
					moduleRow[COLUMN_SIDE_KBN] = textConverter.TextConvert(data[5]);
					
					moduleDataTable.Rows.Add(moduleRow);
			

				}
					}else{
			log.Debug("モジュールマスタファイルが在りませんでした。");
			log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName + this.CgiPass + FILE_PASS_MODULE_DATA_NAME + MODULE_DATA_EXTENSION);

			return;
					}
			}
			catch(IOException ioe)
			{	
				lock(this)
				{
				log.Error("モジュールマスタ情報読み込み処理でエラー(I/Oエラー)");
				log.Error("読み込みファイル：" + SITE_PASS + this.SiteFolderName + this.CgiPass + FILE_PASS_MODULE_DATA_NAME + MODULE_DATA_EXTENSION);
				log.Error(ioe.ToString());
				}
				// Every read failure is logged with the file or line and rethrown as
				// AdvanceException with the original exception inside.
				throw new AdvanceException("モジュールマスタ情報読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
			}
			catch(ArgumentException ae)
			{
				lock(this)
				{
					log.Error("モジュールマスタ情報読み込み処理でエラー(引数例外)");
					log.Error("読み込みデータ：" + line);
					log.Error(ae.ToString());
				}
				throw new AdvanceException("モジュールマスタ情報読み込み処理でエラーが発生しました(引数例外)。", ae);
			}
			catch(FormatException fe)
			{
				lock(this)
				{
					log.Error("モジュールマスタ情報読み込み処理でエラー(不正な文字)");
					log.Error("読み込みデータ：" + line);
					log.Error(fe.ToString());
				}
				throw new AdvanceException("モジュールマスタ情報読み込み処理でエラーが発生しました(不正な文字)。", fe);

			}
			catch(OverflowException oe)
			{
				lock(this)
				{
					log.Error("モジュールマスタ情報読み込み処理でエラー(オーバーフロー)");
					log.Error("読み込みデータ：" + line);
					log.Error(oe.ToString());
				}
				throw new AdvanceException("モジュールマスタ情報読み込み処理でエラーが発生しました(オーバーフロー)。", oe);
			}
			finally
			{	// デストラクタの様な役割(必ず実行される処理)

				// ファイルをクローズする
				if(sr != null)
				{
					sr.Close();
				}
			}

			#endregion モジュールマスタ情報ファイルの読み込み
			
			#region モジュールストックファイルの読み込み

			// This second stage reuses inFile, sr and line from the first.
			try
			{	// ファイルの読み込み

				StringBuilder data = null;

				// Visits master rows in file order, but only free-type rows produce a stock row.
				for(int i=0; i<moduleDataTable.Rows.Count; i++)
				{//モジュールデータを走査する

					DataRow module = moduleDataTable.Rows[i];
					string fileName = string.Empty;
					bool isShiftJIS = false;

					// object.Equals on the stored string compares by value, so only an exact "F"
					// matches.
					if(module[COLUMN_MODULE_TYPE].Equals(MODULE_TYPE_FREE))
					{
						//モジュールID_Shift_JIS.stkが在れば、それを使用する。
						fileName = SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + FILE_PASS_MODULE_STOCK + FILE_PASS_MODULE_STOCK_NAME + module[COLUMN_MODULE_ID] + FILE_PASS_MODULE_STOCK_SHIFT_JIS + MODULE_STOCK_EXTENSION;
						// The Shift_JIS variant is checked first and takes precedence over the
						// plain stock file.
						if(File.Exists(fileName))
						{//Shift-JISのファイルが在れば

							isShiftJIS = true;
						}else{

							isShiftJIS = false;

							//モジュールストックファイル
							fileName = SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + FILE_PASS_MODULE_STOCK + FILE_PASS_MODULE_STOCK_NAME + module[COLUMN_MODULE_ID] + MODULE_STOCK_EXTENSION;
						}
						// FileMode.Open throws FileNotFoundException, an IOException, when the
						// chosen stock file is absent. That aborts Run before any database insert.
						inFile = new FileStream(fileName, FileMode.Open);

						if(isShiftJIS)
						{
							sr = new StreamReader(inFile, System.Text.Encoding.GetEncoding(932));
						}else{
										// The plain stock file follows the same marker-file
										// encoding rule as the master file.
										string filePath = SITE_PASS + this.SiteFolderName + B0102.TMP_PASS +"\\"+"UTF-8.dat";
												if (File.Exists(filePath))
				    			{
																sr = new System.IO.StreamReader(inFile);
									}else{
												sr = new System.IO.StreamReader(inFile, System.Text.Encoding.GetEncoding(932));
									}
										
						}
						
						lock(this)
						{
							log.Debug("モジュールストック読み込み処理");
							if(isShiftJIS)
							{
								log.Debug("読み込みデータ：" + SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + FILE_PASS_MODULE_STOCK + FILE_PASS_MODULE_STOCK_NAME + module[COLUMN_MODULE_ID] + FILE_PASS_MODULE_STOCK_SHIFT_JIS + MODULE_STOCK_EXTENSION);
							}else{
								log.Debug("読み込みデータ：" + SITE_PASS + this.SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + FILE_PASS_MODULE_STOCK + FILE_PASS_MODULE_STOCK_NAME + module[COLUMN_MODULE_ID] + MODULE_STOCK_EXTENSION);
							}
						}

						// The text is rebuilt line by line with Environment.NewLine after each
						// line, so every line, including the last, ends with that separator.
						data = new StringBuilder();
						while((line = sr.ReadLine()) != null)
						{	// ストリームの終端まで行う
					
							data.Append(line + System.Environment.NewLine);
						}
						// Each module's reader and stream are closed before the next file is
						// opened.
						sr.Close();
				
						inFile.Close();

						DataRow moduleFreeRow =  moduleFreeDataTable.NewRow();

						moduleFreeRow[MODULE_FREE_COLUMN_SITE_ID] = SiteId;

						moduleFreeRow[MODULE_FREE_COLUMN_MODULE_ID] = module[COLUMN_MODULE_ID];

						// The joined text passes through CRConvert before it is stored as the HTML
						// value.
						moduleFreeRow[MODULE_FREE_COLUMN_HTML] = textConverter.CRConvert(data.ToString());
					
						moduleFreeDataTable.Rows.Add(moduleFreeRow);
					}
			}
			}
			catch(IOException ioe)
			{	
				lock(this)
				{
					log.Error("モジュールマスタ情報読み込み処理でエラー(I/Oエラー)");
					log.Error("読み込みファイル：" + SITE_PASS + this.SiteFolderName + this.CgiPass + FILE_PASS_MODULE_DATA_NAME + MODULE_DATA_EXTENSION);
					log.Error(ioe.ToString());
				}
				throw new AdvanceException("モジュールマスタ情報読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
			}
			catch(ArgumentException ae)
			{
				lock(this)
				{
					log.Error("モジュールストック読み込み処理でエラー(引数例外)");
					log.Error("読み込みデータ：" + line);
					log.Error(ae.ToString());
				}
				// Failures in the stock stage other than I/O are rethrown as SystemException, not
				// AdvanceException.
				throw new SystemException("モジュールストック読み込み処理でエラーが発生しました(引数例外)。", ae);
			}
			catch(FormatException fe)
			{
				lock(this)
				{
					log.Error("モジュールストック読み込み処理でエラー(不正な文字)");
					log.Error("読み込みデータ：" + line);
					log.Error(fe.ToString());
				}
				throw new SystemException("モジュールストック読み込み処理でエラーが発生しました(不正な文字)。", fe);

			}
			catch(OverflowException oe)
			{
				lock(this)
				{
					log.Error("モジュールストック読み込み処理でエラー(オーバーフロー)");
					log.Error("読み込みデータ：" + line);
					log.Error(oe.ToString());
				}
				throw new SystemException("モジュールストック読み込み処理でエラーが発生しました(オーバーフロー)。", oe);
			}
			finally
			{	// デストラクタの様な役割(必ず実行される処理)

				// ファイルをクローズする
				if(sr != null)
				{
					sr.Close();
				}
			}
			#endregion モジュールストックファイルの読み込み

			#region SQL処理
			// Reached only when the master file existed and both reading stages finished without
			// an exception.
			PartInsert();
			
			#endregion SQL処理
		}
		#region SQLインサート処理
		/// <summary>
		/// DTモジュールおよびDT_MODULE_FREEに登録処理を行う。
		/// </summary>
		public void PartInsert()
		{
			// One data access object serves both tables, so their transactions run one after
			// another on it.
			AdvanceDataAcccessUtil AdvanceDataAcccessUtil = new AdvanceDataAcccessUtil();
			string sqlkCommand = "INSERT INTO DT_MODULE " +
					" ( SITE_ID, MODULE_ID, MODULE_NAME, MODULE_TYPE, " +
					"MODULE_STOCK_DISP, SIDEBAR_DISP, SIDE_KBN ) " + 
					" VALUES (?, ?, ?, ?, ?, ?, ? ) ";

			// Ceiling division for the batch count: 10,001 rows give mod 1 and opeNum 1 + 1 = 2,
			// while 10,000 rows give exactly 1. With no rows, no transaction is begun.
			int mod = moduleDataTable.Rows.Count % LIMIT_RECODE_NUMBER;

			int opeNum = moduleDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if(mod > 0)
			{opeNum += 1;}
			
			int cnt = 0;
			
			for(int j=0;j<opeNum;j++)
			{
				// Each batch is its own transaction, so batches committed earlier stay in the
				// database if a later batch fails.
				AdvanceDataAcccessUtil.BeginTrans();
							
				// The second condition stops the last, partial batch at the final row.
				for(int k=0;k<LIMIT_RECODE_NUMBER && j * LIMIT_RECODE_NUMBER + k < moduleDataTable.Rows.Count;k++)
				{
					cnt = j * LIMIT_RECODE_NUMBER + k;
					System.Data.DataRow moduleRow = moduleDataTable.Rows[cnt];
					// OleDb binds "?" placeholders by position, so the Add order below must match
					// the column list in the INSERT.
					OleDbCommand ODC = new OleDbCommand(sqlkCommand);
					//DTモジュール
					ODC.Parameters.Add(new OleDbParameter("SITE_ID", moduleRow[COLUMN_SITE_ID]));
					// DBNull values stored for empty fields are passed as database NULL.
					ODC.Parameters.Add(new OleDbParameter("MODULE_ID", moduleRow[COLUMN_MODULE_ID]));
					ODC.Parameters.Add(new OleDbParameter("MODULE_NAME", moduleRow[COLUMN_MODULE_NAME]));
					ODC.Parameters.Add(new OleDbParameter("MODULE_TYPE", moduleRow[COLUMN_MODULE_TYPE]));
					ODC.Parameters.Add(new OleDbParameter("MODULE_STOCK_DISP", moduleRow[COLUMN_MODULE_STOCK_DISP]));
					ODC.Parameters.Add(new OleDbParameter("SIDEBAR_DISP", moduleRow[COLUMN_SIDEBAR_DISP]));
					ODC.Parameters.Add(new OleDbParameter("SIDE_KBN", moduleRow[COLUMN_SIDE_KBN]));
					try
					{
						// On a failed insert, the current batch is rolled back and a
						// SystemException ends PartInsert, so no later batch or free-module insert
						// runs.
						AdvanceDataAcccessUtil.Update(ODC);
					}
					catch(AdvanceException ae)
					{					
						AdvanceDataAcccessUtil.Rollback();
						lock(this)
						{
							log.Error("モジュールマスタDB書き込み処理でエラー(更新エラー)");

							log.Error(ae.ToString());
						}
						throw new System.SystemException("モジュールマスタDB書き込み処理でエラーが発生しました(更新エラー)。", ae);
					}
				}
				try
				{
					// A failed commit is wrapped in SystemException without an explicit rollback
					// call here.
					AdvanceDataAcccessUtil.Commit();
				}
				catch(AdvanceException ae)
				{
					lock(this)
					{
						log.Error("モジュールマスタDB書き込み処理でエラー(コミットエラー)");
						log.Error(ae.ToString());
					}
					throw new System.SystemException("モジュールマスタDB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
				}
			}
			// The same batching is repeated for the free-module rows, and starts only after every
			// DT_MODULE batch has committed.
			mod = moduleFreeDataTable.Rows.Count % LIMIT_RECODE_NUMBER;

			opeNum = moduleFreeDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if(mod > 0)
			{opeNum += 1;}
			
			cnt = 0;
			sqlkCommand = "INSERT INTO DT_MODULE_FREE " +
				" ( SITE_ID, MODULE_ID, HTML ) " + 
				" VALUES (?, ?, ? ) ";

			
			for(int j=0;j<opeNum;j++)
			{
				AdvanceDataAcccessUtil.BeginTrans();
							
				for(int k=0;k<LIMIT_RECODE_NUMBER && j * LIMIT_RECODE_NUMBER + k < moduleFreeDataTable.Rows.Count;k++)
				{
					cnt = j * LIMIT_RECODE_NUMBER + k;
					System.Data.DataRow moduleRow = moduleFreeDataTable.Rows[cnt];
					
					OleDbCommand ODC = new OleDbCommand(sqlkCommand);
					// These parameters are positional as well, in the order SITE_ID, MODULE_ID,
					// HTML.
					ODC.Parameters.Add(new OleDbParameter("SITE_ID", moduleRow[MODULE_FREE_COLUMN_SITE_ID]));
					ODC.Parameters.Add(new OleDbParameter("MODULE_ID", moduleRow[MODULE_FREE_COLUMN_MODULE_ID]));
					ODC.Parameters.Add(new OleDbParameter("HTML", moduleRow[MODULE_FREE_COLUMN_HTML]));
					try
					{
						AdvanceDataAcccessUtil.Update(ODC);
					}
					catch(AdvanceException ae)
					{
						AdvanceDataAcccessUtil.Rollback();
						lock(this)
						{
							log.Error("モジュールストックDB書き込み処理でエラー(更新エラー)");
							log.Error(ae.ToString());
						}
						throw new System.SystemException("モジュールストックDB書き込み処理でエラーが発生しました(更新エラー)。", ae);
					}
				}
				try
				{
					AdvanceDataAcccessUtil.Commit();
				}
				catch(AdvanceException ae)
				{
					lock(this)
					{
						log.Error("モジュールストックDB書き込み処理でエラー(コミットエラー)");
						log.Error(ae.ToString());
					}
					throw new System.SystemException("モジュールストックDB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
				}
			}
		}
		#endregion SQLインサート処理			


	}
}
