/*
 * Loads consumption-tax settings for a site from a tab-separated data file, one record per line,
 * and inserts them into the DT_TAX table. The constructor stores the site context and defines a
 * DataTable schema. Run parses and validates each line into a row, including a decimal tax rate
 * check, and then calls Insert. Insert writes the rows in transaction batches. The first invalid
 * line aborts the whole run before anything is written.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Data;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
	/// <summary>
	/// B0201TaxDataAccess の概要の説明です。
	/// </summary>
	internal class B0201TaxDataAccess : B0201BaseClass
    {
        /// <summary>
        /// Number of tab-separated fields expected per line. SITE_ID is added from the constructor,
        /// so the table has 7 columns.
        /// </summary>
        protected static int COLUMNS_NUMBER = 6;

        public static string FILE_NAME = "\\dt_tax";                    // ファイル名
		public static string COLUMN_SITE_ID = "SITE_ID";				// SITE_ID
		public static string COLUMN_TAX = "TAX";	                    // TAX
		public static string COLUMN_TAX_RATE = "TAX_RATE";	            // TAX_RATE
		public static string COLUMN_FRACTION_COMPU_METHOD = "FRACTION_COMPU_METHOD";  // FRACTION_COMPU_METHOD
		public static string COLUMN_DISP_PRICE = "DISP_PRICE";			// DISP_PRICE
		public static string COLUMN_MARK_TAX = "MARK_TAX";	            // MARK_TAX
		public static string COLUMN_CHAR_COLOR = "CHAR_COLOR";	        // CHAR_COLOR

        /// <summary>
        /// Filled by Run and read by Insert. The table is not cleared between calls.
        /// </summary>
        private DataTable TaxDataTable = new DataTable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public B0201TaxDataAccess(int siteId,string siteFolderName,string cgiPass,B0213 textConverter)
		{
			this.SiteId = siteId;
			this.SiteFolderName = siteFolderName;
			this.CgiPass = cgiPass;
			this.textConverter = textConverter;
			this.log = new SHARP.Advance.Win.Common.Logging(MethodBase.GetCurrentMethod().DeclaringType);

			// テーブル定義
			this.SetUpTabDataTable();
		}

		/// <summary>
		/// テーブル定義
		/// </summary>
		public void SetUpTabDataTable()
		{
			this.TaxDataTable.Columns.Add(COLUMN_SITE_ID,typeof(int));   
			this.TaxDataTable.Columns.Add(COLUMN_TAX,typeof(string));
			// TAX_RATE is the only decimal column, and it takes DBNull when the file field is
			// empty.
			this.TaxDataTable.Columns.Add(COLUMN_TAX_RATE,typeof(decimal)); 
			this.TaxDataTable.Columns.Add(COLUMN_FRACTION_COMPU_METHOD,typeof(String));
			this.TaxDataTable.Columns.Add(COLUMN_DISP_PRICE,typeof(string));
			this.TaxDataTable.Columns.Add(COLUMN_MARK_TAX,typeof(string));
            this.TaxDataTable.Columns.Add(COLUMN_CHAR_COLOR,typeof(string));
		}


		/// <summary>
		/// 実行メソッド
		/// </summary>
		public void Run()
		{
			FileStream fs = null;
			String line = String.Empty;

			string[] temp;
            // The reader is declared outside the try so the finally block can close it, which also
            // closes the underlying stream.
            StreamReader sr = null;
            
			try
			{
                // Same path construction as in the log lines below. A missing file makes Run
                // return without inserting anything.
                if(File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION,FileMode.Open);

                    // Lines are decoded as Windows code page 932 (Shift_JIS).
                    sr = new StreamReader(fs,Encoding.GetEncoding(932));

                    // Each line becomes one row, and the loop ends at end of file.
                    while ((line = sr.ReadLine()) != null)
                    {
                        temp = line.Split('\t');
                        // A line with the wrong field count aborts the whole file. Rows from
                        // earlier lines stay in the table but are not inserted, because Insert is
                        // skipped.
                        if(temp.Length != COLUMNS_NUMBER)
                        {
                            // エラーログ出力
                            lock(this)
                            {
                                log.Error("消費税情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ："+line);
                            }

                            log.Error("消費税情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("消費税情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        DataRow newRow = TaxDataTable.NewRow();

                        // SITE_ID comes from the constructor, not from the line.
                        newRow[COLUMN_SITE_ID] = SiteId;
                        newRow[COLUMN_TAX] = textConverter.TextConvert(temp[0]);

                        // An empty rate becomes DBNull. For example, "8" passes through
                        // Decimal.Parse to 8m, and "abc" raises FormatException before the check.
                        if(temp[1].Equals(""))
                        {
                            newRow[COLUMN_TAX_RATE] = System.DBNull.Value;
                        }
                        else
                        {
                            // The parsed rate is passed to the converter's ResolutionDecimalCheck.
                            // A false result stops the run with an AdvanceException.
                            if(textConverter.ResolutionDecimalCheck(Decimal.Parse(temp[1])))
                            {
                                // The field is parsed again here, which gives the same value that
                                // was checked.
                                newRow[COLUMN_TAX_RATE] = Decimal.Parse(temp[1]);
                            }
                            else
                            {
                                lock(this)
                                {
                                    log.Error("消費税情報データファイル入力チェック処理でエラー");
                                    log.Debug("読み込みファイル："+SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                                }

                                throw new AdvanceException("消費税情報データファイル入力チェック処理でエラーが発生しました。");
                            }
                        }

                        // The remaining four fields are stored as converted text, in file order.
                        newRow[COLUMN_FRACTION_COMPU_METHOD] = textConverter.TextConvert(temp[2]);
                        newRow[COLUMN_DISP_PRICE] = textConverter.TextConvert(temp[3]);
                        newRow[COLUMN_MARK_TAX] = textConverter.TextConvert(temp[4]);
                        newRow[COLUMN_CHAR_COLOR] = textConverter.TextConvert(temp[5]);

                        //　行追加
                        TaxDataTable.Rows.Add(newRow);
                    }
                }
                else
                {
                    lock(this)
                    {
                        log.Debug("消費税情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル："+SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }

                    // Returning here skips Insert.
                    return;
                }
            }
            catch(IOException e)
            {
                // I/O failures are logged with the path and rethrown as AdvanceException wrapping
                // the original exception.
                lock(this)
                {
                    log.Error("消費税情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル："+SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(e.ToString());
                }

                throw new AdvanceException("消費税情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。",e);
            }
            catch(ArgumentException e)
            {
                // The last line read is logged to show which record failed.
                lock(this)
                {
                    log.Error("消費税情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ："+line);
                    log.Debug(e.ToString());
                }

                throw new AdvanceException("消費税情報データファイル読み込み処理でエラーが発生しました(引数例外)。",e);
            }
            catch(FormatException e)
            {
                // Raised by Decimal.Parse for a non-numeric rate.
                lock(this)
                {
                    log.Error("消費税情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ："+line);
                    log.Debug(e.ToString());
                }

                throw new AdvanceException("消費税情報データファイル読み込み処理でエラーが発生しました(不正な文字)。",e);
            }
            catch(OverflowException e)
            {
                lock(this)
                {
                    log.Error("消費税情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ："+line);
                    log.Debug(e.ToString());
                }

                throw new AdvanceException("消費税情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。",e);
            }
            finally
            {
                // Closing the reader releases the file after success or failure.
                if(sr != null)
                {
                    sr.Close();
                }
            }

			// データベースは　登録処理
            this.Insert();
		}

		/// <summary>
		/// 登録メソッド
		/// </summary>
		public void Insert()
		{
			// A single client is shared by all the batch transactions below.
			AdvanceDataAcccessUtil aclient = new AdvanceDataAcccessUtil();
			
			// The seven placeholders bind by position to the parameters added below.
			string sql = "INSERT INTO DT_TAX " + 
				" ( SITE_ID, TAX, TAX_RATE, FRACTION_COMPU_METHOD, DISP_PRICE, MARK_TAX, CHAR_COLOR ) " + 
				" VALUES ( ?, ?, ?, ?, ?, ?, ?) ";

			// This is the batch count by ceiling division. For example, with a limit of 100, 101
			// rows gives 1 remainder 1, so 2 batches.
			int odd = TaxDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
			int i = TaxDataTable.Rows.Count / LIMIT_RECODE_NUMBER;

			if(odd > 0)
				i = i + 1;

			int row = 0;
			
			// Each batch is committed separately, so a later failure leaves earlier batches in
			// place.
			for(int j = 0; j < i; j++)
			{
				// トラザクションの開始
				aclient.BeginTrans();
				
				for(int k = 0; (k < LIMIT_RECODE_NUMBER) && ((j*LIMIT_RECODE_NUMBER) + k) < TaxDataTable.Rows.Count; k++)
				{
					row = (j*LIMIT_RECODE_NUMBER) + k;
					DataRow wRow = TaxDataTable.Rows[row];
					// A fresh command is created for each row.
					OleDbCommand cmd = new OleDbCommand(sql);
					
					// The order of these Add calls must match the column list in the SQL.
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_SITE_ID, wRow[COLUMN_SITE_ID]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_TAX, wRow[COLUMN_TAX]));
                    cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_TAX_RATE, wRow[COLUMN_TAX_RATE]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_FRACTION_COMPU_METHOD, wRow[COLUMN_FRACTION_COMPU_METHOD]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_DISP_PRICE, wRow[COLUMN_DISP_PRICE]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_MARK_TAX, wRow[COLUMN_MARK_TAX]));
					cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(COLUMN_CHAR_COLOR, wRow[COLUMN_CHAR_COLOR]));

					// データベースの更新
					try
					{
						aclient.Update(cmd);


					}
					catch (AdvanceException e)
					{
						// The uncommitted rows of the current batch are discarded before the
						// wrapped exception is thrown.
						aclient.Rollback();
						
						// エラーログ出力
						lock(this)
						{
							log.Error("消費税情報DB書き込み処理でエラー(更新エラー)");
							log.Debug(e.ToString());
						}

						throw new System.SystemException("消費税情報DB書き込み処理でエラーが発生しました(更新エラー)。",e);
					}
				}
				
				// A commit failure is logged and rethrown as SystemException without a rollback
				// call.
				try
				{
					// データベースのコミット
					aclient.Commit();
					
				}
				catch(AdvanceException e)
				{
					// エラーログ出力
					lock(this)
					{
						log.Error("消費税情報DB書き込み処理でエラー(コミットエラー)");
						log.Debug(e.ToString());
					}
					
					throw new System.SystemException("消費税情報DB書き込み処理でエラーが発生しました(コミットエラー)。",e);
				}
			}

		}
	}
}
