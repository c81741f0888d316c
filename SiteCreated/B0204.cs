/*
 * Reads one category and group's tab-separated product review file from the site's tmp web folder
 * into a DataTable, checks that no product has more than 50 reviews, and writes the rows to
 * DT_ITEM_REVIEW. The constructor sets the IDs whose padded strings build the file path. Run then
 * builds the table's columns, reads and checks every line, runs the 50-review check, and calls
 * PartInsert only if all of that passed. PartInsert sends the rows in batches of 10000, each batch
 * in its own transaction.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	/// 商品レビューマスタ作成
	/// </summary>
  internal class B0204:B0102
	{


    #region 定数
    /// <summary>
    /// UTF-8判定用ファイル名
    /// </summary>
    private const string UTF8_FILEPASS = "UTF-8.dat";

    /// <summary>
    /// checkentryとのマージ時後に'..\site\'に書き換える
    /// </summary>
    public static string SITE_PASS = "..\\site\\";

    /// <summary>
    /// 商品レビューマスタファイルが格納されたディレクトリ
    /// </summary>
    public static string FILE_PASS_ITEM_REVIEW = @"\search\";
    /// <summary>
    /// 商品レビューマスタのメインファイル名
    /// </summary>
    public static string FILE_PASS_ITEM_REVIEW_NAME = "_review";
		/// <summary>
    /// 商品レビューマスタ拡張子
		/// </summary>
    public static string ITEM_REVIEW_EXTENSION = ".cgi";
		/// <summary>
    /// 商品レビューマスタの最大レコード数
		/// </summary>
    protected static int LIMIT_RECODE_NUMBER = 10000;
		/// <summary>
    /// 商品レビューマスタのカラム数
		/// </summary>
    protected static int COLUMNS_NUMBER = 5;
		/// <summary>
		/// These names serve as the DataTable column names. PartInsert binds the SQL parameters by
		/// position, not by these names.
		/// </summary>
		public static string COLUMN_SITE_ID = "SITE_ID";
		public static string COLUMN_CMD_BASIC_ID = "CMD_BASIC_ID";
		public static string COLUMN_REVIEW_ID = "REVIEW_ID";
		public static string COLUMN_USER_NAME = "USER_NAME";
		public static string COLUMN_TITLE = "TITLE";
		public static string COLUMN_COMMENTS = "COMMENTS";
    #endregion


		#region プロパティ
		private string _siteFolderName = string.Empty;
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
		private int _categoryId;
		/// <summary>
		/// Setting the ID also fills CategoryIdStr, which the file path uses: any value under 10
		/// gets a leading "0" (7 gives "07", 12 stays "12").
		/// </summary>
		public int CategoryId
		{
			get
			{
				return this._categoryId;
			}
			set
			{
				this._categoryId = value;
				if(value >= 10)
					this.CategoryIdStr = value.ToString();
				else
					this.CategoryIdStr = "0" + value.ToString();
			}
		}
		private string _categoryIdStr = string.Empty;
		/// <summary>
		/// Setting CategoryId overwrites any value set here directly.
		/// </summary>
		public string CategoryIdStr
		{
			get
			{
				return this._categoryIdStr;
			}
			set
			{
				this._categoryIdStr = value;
			}
		}
		private int _groupId;
		/// <summary>
		/// Padded the same way as CategoryId into GroupIdStr (3 gives "03"), which becomes the file
		/// name prefix.
		/// </summary>
		public int GroupId
		{
			get
			{
				return this._groupId;
			}
			set
			{
				this._groupId = value;
				if(value >= 10)
					this.GroupIdStr = value.ToString();
				else
					this.GroupIdStr = "0" + value.ToString();
			}
		}
		private string _groupIdStr = string.Empty;
		public string GroupIdStr
		{
			get
			{
				return this._groupIdStr;
			}
			set
			{
				this._groupIdStr = value;
			}
		}
		private string _cgiPass = string.Empty;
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
    /// <summary>
    /// テキスト変換
    /// </summary>
    protected B0213 textConverter = null;
		/// <summary>
    /// 商品レビューマスタ
		/// </summary>
    protected DataTable itemReviewDataTable = new DataTable();
		#endregion

		#region コンストラクタ


		/// <summary>
    /// B0204コンストラクタ
		/// </summary>
		/// <param name="executablePath">親フォームのパス</param>
		/// <param name="siteId">サイトID</param>
		/// <param name="siteCreateMode">サイト作成モード</param>
		/// <param name="siteFolderName">サイトフォルダ名</param>
		/// <param name="cgiPass">CGIパス</param>
		/// <param name="textConverter">テキスト変換オブジェクト</param>
		/// <param name="categoryId">カテゴリID</param>
		/// <param name="groupId">グループID</param>
		public B0204(string executablePath,int siteId,string siteCreateMode, string siteFolderName, string cgiPass
			, B0213 textConverter, int categoryId, int groupId):
			base(executablePath, siteId, siteCreateMode)
		{
			// Assigning through the properties is what fills CategoryIdStr and GroupIdStr, so
			// these must be set before Run builds the path.
			this.SiteFolderName = siteFolderName;
			this.SiteId = siteId;
			this.CgiPass = cgiPass;
			this.CategoryId = categoryId;
			this.GroupId = groupId;
			this.textConverter = textConverter;
			this.executablePath = executablePath;
		}
		#endregion

		//--【SetUpTabDataTable】----------------------------------------------------
		public void SetUpTabDataTable()
		{
			// Adding a column name the table already has throws, and Run calls this each time, so
			// one instance can read only one file.
			itemReviewDataTable.Columns.Add(COLUMN_SITE_ID,typeof(int));
			itemReviewDataTable.Columns.Add(COLUMN_CMD_BASIC_ID,typeof(string));
			itemReviewDataTable.Columns.Add(COLUMN_REVIEW_ID,typeof(int));
			itemReviewDataTable.Columns.Add(COLUMN_USER_NAME,typeof(string));
			itemReviewDataTable.Columns.Add(COLUMN_TITLE,typeof(string));
			itemReviewDataTable.Columns.Add(COLUMN_COMMENTS,typeof(string));

		}


    #region メソッド
    /// <summary>
    /// 商品レビューマスタ読み込んでメモリ上に展開する。
    /// </summary>
		public override void Run()
		{
			// Declared outside the try so the catch blocks can log the last line read and the
			// finally can close the reader.
			FileStream fs = null;
			string line = string.Empty;
			string[] strSpl;
			StreamReader sr = null;
			string utf8Path = string.Empty;

			//-----商品レビューマスタを読み込んでDataTableに格納----------------------
			//======start===========================================
			if(File.Exists(SITE_PASS + this.SiteFolderName
				+ B0102.TMP_PASS + B0102.WWW_PASS
				+ this.CgiPass	+ FILE_PASS_ITEM_REVIEW + this.CategoryIdStr		//..\site\site5\tmp\www\cgi-bin\search\00\0_review.cgi
				+ "\\" + this.GroupIdStr + FILE_PASS_ITEM_REVIEW_NAME + ITEM_REVIEW_EXTENSION))
			{
				try
				{
					// The file can still disappear between the Exists check and this open; a
					// FileNotFoundException is an IOException and is handled below.
					fs = new FileStream(SITE_PASS + this.SiteFolderName
						+ B0102.TMP_PASS + B0102.WWW_PASS
						+ this.CgiPass	+ FILE_PASS_ITEM_REVIEW + this.CategoryIdStr		//..\site\site5\tmp\www\cgi-bin\search\00\0_review.cgi
						+ "\\" + this.GroupIdStr + FILE_PASS_ITEM_REVIEW_NAME + ITEM_REVIEW_EXTENSION
						, FileMode.Open);

          // The marker file in the site's tmp folder picks the decoding: if present,
          // StreamReader's default UTF-8 with BOM detection; if absent, code page 932.
          utf8Path = SITE_PASS + this.SiteFolderName
            + B0102.TMP_PASS + @"\" + UTF8_FILEPASS;
          //ファイルがあるか確認
          if (File.Exists(utf8Path))
          {
            // The reader wraps the FileStream, so closing the reader in the finally also closes
            // the stream.
            sr = new StreamReader(fs);
          }
          else
          {
            sr = new StreamReader(fs, Encoding.GetEncoding(932));
          }

					this.SetUpTabDataTable();

					while ((line = sr.ReadLine()) != null)
					{	//				<--while(2)
						//レコードを切り出してDataTableに格納する
						//--切断--
						strSpl = line.Split('\t');
						
						// Every line must split into exactly five tab fields (product ID, review
						// ID, user name, title, comments); an empty line gives one field and
						// fails. The site ID column is filled from SiteId, not from the file.
						if (strSpl.Length != COLUMNS_NUMBER )
						{
							lock(this){
								log.Error("商品レビューマスタ読み込み処理でエラー");
								log.Debug("カラム数が正しくありません。");
								log.Debug("読み込みデータ：" + line);
							}
							log.Error("商品レビューマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
							// This exception is caught by the AdvanceException handler below and
							// wrapped again with the last line read.
							throw new AdvanceException("商品レビューマスタ読み込み処理でエラーが発生しました。カラム数が正しくありません。");
						}
						DataRow newRow = itemReviewDataTable.NewRow();
						newRow[COLUMN_SITE_ID] = this.SiteId;
						newRow[COLUMN_CMD_BASIC_ID] = textConverter.TextConvert(strSpl[0]);
						// Text that is not a number raises FormatException, and a value beyond
						// Int32 raises OverflowException, both handled below. Zero is accepted; a
						// negative ID throws.
						int buff = Int32.Parse(strSpl[1]);
						if (buff >= 0)
							newRow[COLUMN_REVIEW_ID] = buff;
						else
							throw new AdvanceException("レビューIDが不正な値です。" + buff);
						newRow[COLUMN_USER_NAME] = textConverter.TextConvert(strSpl[2]);
						newRow[COLUMN_TITLE] = textConverter.TextConvert(strSpl[3]);
						newRow[COLUMN_COMMENTS] = textConverter.TextConvert(strSpl[4]);
						
						// Rows only accumulate in memory. A bad line aborts Run before PartInsert,
						// so no row of the file reaches the database.
						itemReviewDataTable.Rows.Add(newRow);

					}				//		-->while(2)  
				}		//-->try

				catch(IOException e)
				{
					// Each handler logs the file or the offending line, then rethrows as
					// AdvanceException with the original exception inside, so callers of Run see a
					// single exception type.
					lock(this){
						log.Error("商品レビューマスタ読み込み処理でエラー(I/Oエラー)");
						log.Debug("読み込みファイル：" + SITE_PASS
							+ this.SiteFolderName + B0102.TMP_PASS
							+ B0102.WWW_PASS + this.CgiPass + FILE_PASS_ITEM_REVIEW + this.CategoryIdStr
							+ @"\" + this.GroupIdStr + FILE_PASS_ITEM_REVIEW_NAME + ITEM_REVIEW_EXTENSION);
						log.Debug(e.ToString());
					}
					throw new AdvanceException("商品レビューマスタ読み込み処理でエラーが発生しました(I/Oエラー)。",e);
				}
				catch(ArgumentException e)
				{
					lock(this){
						log.Error("商品レビューマスタ読み込み処理でエラー(引数例外)");
						log.Debug("読み込みデータ：" + line);
						log.Debug(e.ToString());
					}
					throw new AdvanceException("商品レビューマスタ読み込み処理でエラーが発生しました(引数例外)。",e);
				}
				catch(FormatException e)
				{
					lock(this){
						log.Error("商品レビューマスタ読み込み処理でエラー(不正な文字)");
						log.Debug("読み込みデータ：" + line);
						log.Debug(e.ToString());
					}
					throw new AdvanceException("商品レビューマスタ読み込み処理でエラーが発生しました(不正な文字)。",e);
				}
				catch(OverflowException e)
				{
					lock(this){
						log.Error("商品レビューマスタ読み込み処理でエラー(オーバーフロー)");
						log.Debug("読み込みデータ：" + line);
						log.Debug(e.ToString());
					}
					throw new AdvanceException("商品レビューマスタ読み込み処理でエラーが発生しました(オーバーフロー)。",e);
				}
				catch(AdvanceException e)
				{
					// Also catches the column-count and negative-ID exceptions raised in the loop
					// above.
					lock(this){
						log.Error("商品レビューマスタ読み込み処理でエラー(不正な入力)");
						log.Debug("読み込みデータ：" + line);
						log.Debug(e.ToString());
					}
					throw new AdvanceException("商品レビューマスタ読み込み処理でエラーが発生しました(不正な入力)。",e);
				}
				finally
				{
					// Runs on success and on failure.
					if(sr != null)
						sr.Close();
				}
				//======end=============================================
				//-----商品レビューマスタ　50レコードチェック-------------------------
				//======start===========================================
				if(this.ResolutionReviewIdCheck())
				{
					lock(this){
						log.Debug("商品レビューマスタの50件チェック 成功");
					}
				}
				else
				{
					// Throwing here skips PartInsert, so a file that fails the check writes
					// nothing.
					log.Error("商品レビューマスタの50件チェックで失敗しました。");
					throw new AdvanceException("商品レビューマスタの50件チェックで失敗しました。");
				}
				//======end=============================================
				PartInsert();
			}
			//商品レビューマスタファイルが在りませんでした場合
			else
			{
				// A missing file is not an error: Run logs the path and returns without reading or
				// writing.
				log.Debug("商品レビューマスタファイルが在りませんでした。");
				log.Debug("読み込みファイル：" + SITE_PASS + this.SiteFolderName
						+ B0102.TMP_PASS
						+ B0102.WWW_PASS + this.CgiPass + FILE_PASS_ITEM_REVIEW + this.CategoryIdStr
						+ @"\" + this.GroupIdStr + FILE_PASS_ITEM_REVIEW_NAME + ITEM_REVIEW_EXTENSION);
			}

    }//***** Runメソッドここまで *****



    /// <summary>
    /// 更新部分を配列に分割してデータベースに送る処理
    /// </summary>
		public void PartInsert()
		{
			AdvanceDataAcccessUtil adu = new AdvanceDataAcccessUtil();

			string strSqlAdd = "INSERT INTO DT_ITEM_REVIEW  ( SITE_ID, CMD_BASIC_ID, REVIEW_ID, USER_NAME, TITLE, COMMENTS )  VALUES " +
							"(?, ?, ?, ?, ?, ?)" ;


			// The batch count is the row count divided by the limit, rounded up. For example,
			// 25000 rows give num 5000 and num2 2, which becomes 3 batches. 0 rows give no batch
			// and no transaction.
			int num = itemReviewDataTable.Rows.Count % B0204.LIMIT_RECODE_NUMBER;
			int num2 = itemReviewDataTable.Rows.Count / B0204.LIMIT_RECODE_NUMBER;

			if (num > 0)
				num2 ++;

			// Each batch commits on its own, so batches committed before a later failure stay in
			// the database.
			for (int i=0;i < num2; i++)
			{
				//トランザクション開始
				adu.BeginTrans();

				//				********************************************************<--for X
				for (int j=0; j < B0204.LIMIT_RECODE_NUMBER ;j++)
				{
					// j runs up to the limit, and the bounds check ends a short last batch early.
					// In the 25000-row example, batch 2 covers rows 20000 to 24999 and then
					// breaks.
					int main;
					//レコード数を超えないようにする
					if (i * B0204.LIMIT_RECODE_NUMBER + j < itemReviewDataTable.Rows.Count)
					{
						main = i * B0204.LIMIT_RECODE_NUMBER + j;
						DataRow dataRow = itemReviewDataTable.Rows[main];

						// OLE DB binds the ? placeholders by position, so these Add calls must
						// stay in the same order as the column list in the SQL.
						OleDbCommand odc = new OleDbCommand(strSqlAdd);
						odc.Parameters.Add(new OleDbParameter("SITE_ID", dataRow[COLUMN_SITE_ID]));
						odc.Parameters.Add(new OleDbParameter("CMD_BASIC_ID", dataRow[COLUMN_CMD_BASIC_ID]));
						odc.Parameters.Add(new OleDbParameter("REVIEW_ID", dataRow[COLUMN_REVIEW_ID]));
						odc.Parameters.Add(new OleDbParameter("USER_NAME", dataRow[COLUMN_USER_NAME]));
						odc.Parameters.Add(new OleDbParameter("TITLE", dataRow[COLUMN_TITLE]));
						odc.Parameters.Add(new OleDbParameter("COMMENTS", dataRow[COLUMN_COMMENTS]));

						//SQL発行
						try
						{
							adu.Update(odc);
						}
						//================================================================
						catch(AdvanceException e)
						{
							// Only the current batch is rolled back. The error is rethrown as
							// SystemException, not AdvanceException, so callers of Run see it as a
							// different type.
							adu.Rollback();
							lock(this){
								log.Error("商品レビューマスタDB書き込み処理でエラー(更新エラー)");
								log.Debug(e.ToString());
							}
							throw new SystemException("商品レビューマスタDB書き込み処理でエラーが発生しました(更新エラー)。",e);
						}
					}
					else
						break;

				}						//     ------>for X	
				//********************************************************
				//******* ループ抜けたとき コミット　*********************
				try
				{
					//******************** ★★★ コミット★★★***************
					adu.Commit();
				}
				catch(AdvanceException e)
				{
					// A failed commit is rethrown as SystemException and stops the remaining
					// batches.
					lock(this){
						log.Error("商品レビューマスタDB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					throw new SystemException("商品レビューマスタDB書き込み処理でエラーが発生しました(コミットエラー)。",e);
				}
				//*******************************************
			}						//       ------>for i
			//********************************************************
		}

		/// <summary>
		/// ReviewID 50レコードチェック
		/// </summary>
		/// <remarks>同一商品IDのレコードが50件を超えて続いたらエラー</remarks>
		/// <returns>エラーがなければtrue</returns>
		protected bool ResolutionReviewIdCheck()
		{
			// Holds the product ID of the current run; counter holds how many rows of that run
			// come after its first.
			string beCheck = string.Empty;
			string cmdBasicId = string.Empty;
			int counter = 0;
			bool returnVal = true;
			
			// The loop reads the rows through the sorted DefaultView, so all rows of one product
			// ID form one run wherever they stand in the file.
			itemReviewDataTable.DefaultView.Sort = COLUMN_CMD_BASIC_ID;

			// Sorting the DefaultView leaves the Rows collection in file order, so PartInsert
			// still inserts the rows in the order they were read.
			for (int i = 0; i < itemReviewDataTable.DefaultView.Count; i++)
			{
				cmdBasicId = itemReviewDataTable.DefaultView[i][COLUMN_CMD_BASIC_ID].ToString();

				if (beCheck.Equals(cmdBasicId))
				{
					counter ++;
				}
				else
				{
					// A new product ID starts a new run and resets the count.
					beCheck = cmdBasicId;
					counter = 0;
				}

				// The counter is 0 on the first row of a run, so a run fails on its 51st row. For
				// example, 50 rows for one product pass, and 51 fail.
				if (counter >= 50)
				{
					// The check stops at the first product that goes over the limit.
					returnVal = false;
					break;
				}
			}
			return returnVal;
		}
    #endregion

  }//***** クラスB0204ここまで *****
}
