/*
 * Reads a tab-separated group master file from the site's working folder into an in-memory
 * DataTable, inserts its rows into DT_ITEM_GROUP, and also offers a query of group-to-category
 * pairs for a site. Run drives the whole flow: it checks that the file exists, picks the text
 * encoding from a marker file, builds the table columns and prepares the category check on
 * textConverter. It then parses and validates each line, and only after the whole file has been
 * read does it call PartInsert, which writes the rows in transactions of at most
 * LIMIT_RECODE_NUMBER rows. Parse and I/O failures are logged and rethrown as AdvanceException,
 * database failures as SystemException.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;

using SHARP.Advance.Win;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	///.NAME(B0206)
	/// <summary>
	/// <remarks>
	/// グループマスタをDTに書き込むクラス
	/// </remarks>
	/// </summary>
	///.END
	internal class B0206 : B0102
	{
		/// <summary>
		/// Pieces of the input path, joined in Run as SITE_PASS + SiteFolderName + TMP_PASS +
		/// WWW_PASS + CgiPass + FILE_PASS_GROUP + FILE_PASS_GROUP_NAME + GROUP_EXTENSION, so the
		/// file read is item_group.cgi inside a search folder below the CGI folder.
		/// </summary>
		public static string SITE_PASS 			     = @"..\site\";
		public static string FILE_PASS_GROUP		 = @"\search\";
		public static string FILE_PASS_GROUP_NAME 	 = @"item_group";
		public static string GROUP_EXTENSION         = @".cgi";
		/// <summary>
		/// Maximum rows per transaction in PartInsert; each block of this many rows is committed
		/// before the next block begins.
		/// </summary>
		protected static int LIMIT_RECODE_NUMBER     = 10000;
		/// <summary>
		/// Fields expected per input line: group ID, group name and category ID. The table has a
		/// fourth column, SITE_ID, which is filled from the SiteId property rather than from the
		/// file.
		/// </summary>
		protected static int COLUMNS_NUMBER 		 = 3;
		public static string COLUMN_SITE_ID          = "SITE_ID";
		public static string COLUMN_PRODUCT_GRP_ID   = "PRODUCT_GRP_ID";
		public static string COLUMN_PRODUCT_GRP_NAME = "PRODUCT_GRP_NAME";
		public static string COLUMN_CMD_CATEGORY_ID  = "CMD_CATEGORY_ID";
		/// <summary>
		/// Marker file in the site's working folder; when it exists, Run decodes the group file
		/// with StreamReader's default UTF-8 instead of code page 932.
		/// </summary>
		private const string UTF8_FILEPASS = "UTF-8.dat";

		/// <summary>
		/// Folder name under SITE_PASS and CGI folder name used to build every path in Run; both
		/// stay empty until the constructor sets them.
		/// </summary>
		public string SiteFolderName { get { return _siteFolderName; } set { _siteFolderName = value; } }
		public string CgiPass        { get { return _cgiPass       ; } set { _cgiPass        = value; } }
		private string _siteFolderName = string.Empty;
		private string _cgiPass        = string.Empty;

		/// <summary>
		///.NAME(データ列の変換用変数)
		/// <summary>
		/// <remarks>
		/// データ列の変換用変数。
		/// </remarks>
		/// </summary>
		///.END
		protected B0213          textConverter = null;

		/// <summary>
		///.NAME(グループテーブル)
		/// <summary>
		/// <remarks>
		/// グループテーブル。
		/// </remarks>
		/// </summary>
		///.END
		private DataTable   groupDataTable  = new DataTable();

		/// <summary>
		///.NAME(コンストラクタ)
		/// <summary>
		/// <remarks>
		/// グループマスタのテーブル準備、エラーログを出力するクラスのコンストラクタ
		/// </remarks>
		///<param name="executablePath">実行ファイルのパス</param>
		///<param name="siteId">サイトID</param>
		///<param name="siteCreateMode">サイト作成（両）モード or サイト作成（サイトのみ）モードフラグ</param>
		///<param name="siteFolderName">PUBディレクトリ</param>
		///<param name="cgiPass">サイトのCGIディレクトリ</param>
		///<param name="textConverter">文字列変換クラス</param>
		/// </summary>
		///.END
		public B0206(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter)
			: base(executablePath, siteId, siteCreateMode)
		{
			this.SiteFolderName = siteFolderName;
			this.SiteId         = siteId;
			this.CgiPass        = cgiPass;
			this.textConverter  = textConverter;

			// Stored for the later InitResolutionCategoryIdCheck call in Run, which passes it on
			// together with the other constructor values.
			this.executablePath = executablePath;
		}


		/// <summary>
		///.NAME(グループマスタのカラム定義)
		/// <summary>
		/// <remarks>
		/// グループマスタのカラム定義を設定する。
		/// 変更履歴：　SiteID追加2007/02/08
		/// </remarks>
		///.END
		public void SetUpTabDataTable()
		{
			// Adds the four columns on every call; because Run calls it, Run can be used only once
			// per instance, since a second call would add columns whose names already exist and
			// DataTable would throw DuplicateNameException.
			groupDataTable.Columns.Add(COLUMN_SITE_ID         , typeof(int));
			groupDataTable.Columns.Add(COLUMN_PRODUCT_GRP_ID  , typeof(int));
			groupDataTable.Columns.Add(COLUMN_PRODUCT_GRP_NAME, typeof(string));
			groupDataTable.Columns.Add(COLUMN_CMD_CATEGORY_ID , typeof(int));
		}

		/// <summary>
		///.NAME(実行処理)
		/// <summary>
		/// <remarks>
		/// ファイルを開き、読み取ったデータをグループテーブルに保存する。
		/// </remarks>
		///.END
		public override void Run()
		{

			FileStream   fileStream  = null;
			string       data        = string.Empty;
			string[]     groupArray;
			StreamReader fileReader  = null;

			lock (this)
			{
			}


			// Only IOException, ArgumentException, FormatException and OverflowException are
			// caught and rewrapped below; the finally block runs on every path, including the
			// early return when the file is missing.
			try
			{
				//グループマスタ設定情報データの存在チェック
				if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_GROUP + FILE_PASS_GROUP_NAME + GROUP_EXTENSION))
				{
					//グループマスタ設定情報データファイルをオープン
					fileStream  = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_GROUP + FILE_PASS_GROUP_NAME + GROUP_EXTENSION, FileMode.Open);
					//ファイルリーダーのインスタンス生成
					string UTF8_PASS = SITE_PASS + SiteFolderName + TMP_PASS + @"\" + UTF8_FILEPASS;
					// StreamReader without an encoding decodes as UTF-8 and honours a byte order
					// mark; otherwise the file is decoded as code page 932 (Shift_JIS).
					if(File.Exists(UTF8_PASS)){
						fileReader  = new StreamReader(fileStream);
					}else{
						fileReader  = new StreamReader(fileStream, Encoding.GetEncoding(932));
					}
					// Columns are created only once the input file is known to exist, so a missing
					// file leaves the table without columns.
					SetUpTabDataTable();
					// Prepared once before the loop, so the ResolutionCategoryIdCheck calls made
					// for each line below come after it.
					textConverter.InitResolutionCategoryIdCheck(executablePath, SiteId, siteCreateMode, SiteFolderName, CgiPass, textConverter);
					
					//読取るデータがなくなるまで繰り返し
					while ((data = fileReader.ReadLine()) != null)
					{
						lock (this)
						{
						}
						// The split keeps empty fields: "5\tName\t" yields three fields with an
						// empty category, while "5\tName" yields two and fails the count check.
						groupArray = data.Split(new char[] { '\t' });

						//グループマスタ行変換
						if (groupArray.Length != COLUMNS_NUMBER)
						{
							lock (this)
							{
								log.Error("グループマスタ読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + data);
							}
							log.Error("グループマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							throw new AdvanceException("グループマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}

						DataRow row = groupDataTable.NewRow();
						row[COLUMN_SITE_ID]          = SiteId;
						// Non-numeric text such as "abc" throws FormatException and values beyond
						// Int32 throw OverflowException; both are caught below, logged with the
						// offending line and rethrown as AdvanceException.
						row[COLUMN_PRODUCT_GRP_ID]   = int.Parse(groupArray[0]);
						row[COLUMN_PRODUCT_GRP_NAME] = textConverter.TextConvert(groupArray[1]);

						#region 基幹部署未対応
						// An empty category field is stored as DBNull, so the row is inserted with
						// a NULL CMD_CATEGORY_ID and skips the category check.
						if (groupArray[2].Equals(""))
						{
							row[COLUMN_CMD_CATEGORY_ID] = System.DBNull.Value;
						}
						else
						{
							// A category ID is kept only if textConverter accepts it; a rejected
							// ID throws, so one bad category stops the whole import.
							if (textConverter.ResolutionCategoryIdCheck(int.Parse(groupArray[2])))
							{
								row[COLUMN_CMD_CATEGORY_ID] = int.Parse(groupArray[2]);
							}
							else
							{
								log.Error("グループマスタ入力チェック処理でエラー");
								log.Debug("カテゴリIDが正しくありません。");
								log.Debug("読み込みデータ：" + data);
								throw new AdvanceException("グループマスタ入力チェック処理でエラーが発生しました。");
							}
						}
						#endregion 基幹部署未対応

						groupDataTable.Rows.Add(row);
					}
				}
				else
				{
					log.Debug("グループマスタファイルが在りませんでした。");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_GROUP + FILE_PASS_GROUP_NAME + GROUP_EXTENSION);
					return;
				}
			}
			catch (IOException e)
			{
				lock (this)
				{
					log.Error("グループマスタ読み込み処理でエラー(I/Oエラー)");
					log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass + FILE_PASS_GROUP + FILE_PASS_GROUP_NAME + GROUP_EXTENSION);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("グループマスタ読み込み処理でエラーが発生しました(I/Oエラー)。", e);
			}
			catch (ArgumentException e)
			{
				lock (this)
				{
					log.Error("グループマスタ読み込み処理でエラー(引数例外)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("グループマスタ読み込み処理でエラーが発生しました(引数例外)。", e);
			}
			catch (FormatException e)
			{
				lock (this)
				{
					log.Error("グループマスタ読み込み処理でエラー(不正な文字)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("グループマスタ読み込み処理でエラーが発生しました(不正な文字)。", e);
			}
			catch (OverflowException e)
			{
				lock (this)
				{
					log.Error("グループマスタ読み込み処理でエラー(オーバーフロー)");
					log.Debug("読み込みデータ：" + data);
					log.Debug(e.ToString());
				}
				throw new AdvanceException("グループマスタ読み込み処理でエラーが発生しました(オーバーフロー)。", e);
			}
			finally
			{
				//ファイルをクローズ
				if (fileReader != null)
				{
					fileReader.Close();
				}
			}

			lock (this)
			{
			}
			int index = 0;
			while (index < groupDataTable.Rows.Count)
			{
				DataRow row = groupDataTable.Rows[index];
				lock (this)
				{
				}

				index++;
			}


			// Reached only after every line parsed without error; a missing file returns earlier
			// and an exception skips this call, so the database never receives part of a file.
			PartInsert();
		}

		/// <summary>
		///.NAME(グループマスタテーブル アクセス処理)
		/// <summary>
		/// <remarks>
		/// グループマスタテーブルにグループマスタテーブルデータを書き込む。
		/// </remarks>
		///.END
		public void PartInsert()
		{
			AdvanceDataAcccessUtil db = new AdvanceDataAcccessUtil();
			// OleDb binds ? placeholders by position, so the four parameters added below must
			// follow this column order; their names play no part in matching.
			string sql = @"INSERT INTO DT_ITEM_GROUP " +
				" ( SITE_ID, PRODUCT_GRP_ID, PRODUCT_GRP_NAME, CMD_CATEGORY_ID ) " +
				" VALUES (?, ?, ?, ?)";

			// INSERTする個数を計算（残りがある場合はカウントアップ）
			int execCnt      = (groupDataTable.Rows.Count % LIMIT_RECODE_NUMBER);
			// Batch count, rounded up: for 25,000 rows, 25,000 / 10,000 = 2 and the remainder
			// 5,000 adds one, giving 3 batches covering rows 0–9,999, 10,000–19,999 and
			// 20,000–24,999. Zero rows gives zero batches, so no transaction is opened.
			int selectCnt    = (groupDataTable.Rows.Count / LIMIT_RECODE_NUMBER);
			if( execCnt > 0 )
			{
				selectCnt++;
			}

			// INSERTの実行
			int rowIndex = 0;
			int roopCnt1 = 0;
			int roopCnt2 = 0;
			while( roopCnt2 < selectCnt )
			{
				db.BeginTrans();
				roopCnt1 = 0;
				// Stops at the batch size or at the end of the table, whichever comes first, so
				// the last batch can be shorter.
				while( ( roopCnt1 < LIMIT_RECODE_NUMBER ) && ( ( roopCnt2 * LIMIT_RECODE_NUMBER + roopCnt1 ) < groupDataTable.Rows.Count ) )
				{
					rowIndex = (roopCnt2 * LIMIT_RECODE_NUMBER + roopCnt1);
					DataRow row = groupDataTable.Rows[ rowIndex ] ;
					OleDbCommand update = new OleDbCommand(sql);
					update.Parameters.Add(new OleDbParameter("SITE_ID", row[ COLUMN_SITE_ID ]));
					update.Parameters.Add(new OleDbParameter("PRODUCT_GRP_ID", row[ COLUMN_PRODUCT_GRP_ID ]));
					update.Parameters.Add(new OleDbParameter("PRODUCT_GRP_NAME", row[ COLUMN_PRODUCT_GRP_NAME ]));
					update.Parameters.Add(new OleDbParameter("CMD_CATEGORY_ID", row[ COLUMN_CMD_CATEGORY_ID ]));
					// アップデートを実行
					try
					{
						// When an insert fails, the current batch is rolled back and the method
						// stops; batches committed earlier stay in the table.
						db.Update(update);
					}
					catch (AdvanceException e)
					{
						db.Rollback();
						lock (this)
						{
							log.Error("グループマスタDB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}
						throw new SystemException("グループマスタDB書き込み処理でエラーが発生しました(更新エラー)。", e);
					}
					// データ列の取得位置変更
					roopCnt1++;
				}
				// Commit
				try
				{
					// Each batch is committed separately; a commit failure is logged and rethrown
					// as SystemException, and no further batches are processed.
					db.Commit();
				}
				catch (AdvanceException e)
				{
					lock (this)
					{
						log.Error("グループマスタDB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new SystemException("グループマスタDB書き込み処理でエラーが発生しました(コミットエラー)。", e);
				}
				roopCnt2++;
			}



		}

		/// <summary>
		///.NAME(カテゴリIDとグループを取得)
		/// <summary>
		/// <remarks>
		/// グループマスタに登録されているカテゴリIDとグループを取得する処理
		/// </remarks>
		/// <param name="siteId">サイトID</param>
		/// <returns>カテゴリIDとグループの取得内容</returns>
		#region SearchCategoryGroupMaster
		public DataTable selectCategoryGroup(int siteId)
		{
			// The inner join on site and category ID returns only groups whose CMD_CATEGORY_ID
			// matches a category of the same site in DT_ITEM_CATEGORY; groups stored with a NULL
			// category never satisfy the equality and are left out.
			AdvanceDataAcccessUtil db = new AdvanceDataAcccessUtil();
			string strSQL =string.Empty;
			strSQL +="select DT_ITEM_GROUP.CMD_CATEGORY_ID, ";
			strSQL +="       PRODUCT_GRP_ID ";
			strSQL +="from   DT_ITEM_GROUP, ";
			strSQL +="       DT_ITEM_CATEGORY ";
			strSQL +="where  DT_ITEM_GROUP.SITE_ID = ? ";
			strSQL +="and    DT_ITEM_GROUP.SITE_ID = DT_ITEM_CATEGORY.SITE_ID ";
			strSQL +="and    DT_ITEM_GROUP.CMD_CATEGORY_ID = DT_ITEM_CATEGORY.CMD_CATEGORY_ID ";
			log.Debug("strSQL生成");
			DataSet ds = null;
			OleDbCommand selectCommand = new OleDbCommand(strSQL);
			// パラメータのクリア
			selectCommand.Parameters.Clear();
			selectCommand.Parameters.Add(new OleDbParameter("SITE_ID"    , siteId));
			try
			{
				log.Debug("SQL実行");
				ds = db.Search(selectCommand);
				log.Debug("SQL実行完了");
				// A null DataSet becomes an AdvanceException inside the try, so the catch below
				// logs it and the caller receives a SystemException, the same as for a failed
				// query.
				if (ds != null)
				{
					return ds.Tables[0];
				}
				else
				{
					log.Debug("selectCategoryGroup missing. : " + this.GetType().FullName);
					throw new AdvanceException("selectCategoryGroup missing. : " + this.GetType().FullName);
				}
			}
			catch (AdvanceException e)
			{
				lock (this)
				{
					log.Error("カテゴリIDとグループID取得処理でエラー");
					log.Debug(e.ToString());
				}
				throw new SystemException("カテゴリIDとグループID取得処理でエラーが発生しました。", e);
			}
		}
		#endregion SearchCategoryGroupMaster

	}

	/// <summary>
	/// Holds one replacement pair: an identifier, the text to look for and the text put in its
	/// place.
	/// </summary>
	public struct TextConvert{
		public string Id;				// ID
		public string HitString;		// 置換対象文字列
		public string SubstitutionString;	// 置換文字列
	}

}
