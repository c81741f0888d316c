/*
 * Loads one site's outside-link records from a tab-separated data file into an in-memory
 * DataTable, then writes them to the DT_PAGE_OUTSIDE_LINK table. The constructor stores the site
 * values and builds the table's four columns, so Run can be called straight after construction.
 * Run reads and validates every line, wrapping read and parse failures in AdvanceException, and
 * only calls Insert once the whole file has loaded. Insert sends the rows in batches, each inside
 * its own transaction.
 */
using System;
using System.IO;
using System.Data;
using System.Reflection;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// 外部リンク情報テーブルのデータアクセスの実装クラス
    /// 作成日: 2004/08/17
    /// </summary>
    internal class B0201PageOutsideLinkDataAccess : B0201BaseClass
    {
        /// <summary>
        /// Holds the parsed rows between Run's read phase and Insert, which reads from it.
        /// </summary>
        private DataTable PageOutsideLinkDataTable = new DataTable();
        /// <summary>
        /// Number of tab-separated fields expected per file line; SITE_ID is not in the file and
        /// comes from the constructor instead.
        /// </summary>
        protected static int COLUMNS_NUMBER = 3;
		
        /// <summary>
        /// Begins with a backslash because it is joined straight onto the folder path, followed by
        /// DAT_EXTENSION.
        /// </summary>
        public static string FILE_NAME = "\\dt_page_outside_link";

        //列
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_PAGE_ID = "PAGE_ID";
        public static string COLUMN_LINK_AHEAD = "LINK_AHEAD";
        public static string COLUMN_WINDOW_OPR = "WINDOW_OPR";

        /// <summary>
        /// The folder name, together with the inherited SITE_PASS and TMP_PASS, decides which data
        /// file Run opens.
        /// </summary>
        public B0201PageOutsideLinkDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            this.SiteId = siteId;
            this.SiteFolderName = siteFolderName;
            this.CgiPass = cgiPass;
            this.textConverter = textConverter;
            this.log = new Logging(MethodInfo.GetCurrentMethod().DeclaringType);
            SetUpTabDataTable();
        }
			
        /// <summary>
        /// 外部リンク情報テーブルのデータテーブルを作成する
        /// </summary>
        public void SetUpTabDataTable()
        {
            // Must run only once per instance, since adding a column name that already exists
            // throws; the constructor already calls it.
            PageOutsideLinkDataTable.Columns.Add(COLUMN_SITE_ID, typeof(int));
            PageOutsideLinkDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(int));
            PageOutsideLinkDataTable.Columns.Add(COLUMN_LINK_AHEAD, typeof(string));
            PageOutsideLinkDataTable.Columns.Add(COLUMN_WINDOW_OPR, typeof(bool));
        }

        /// <summary>
        /// 外部リンク情報データファイルからデータベースへ取り込む。
        /// </summary>
        public void Run()
        {
            FileStream fileStream = null;
            string readText = string.Empty;
            string[] outsideLinkInformation;
            StreamReader sr = null;

            try
            {
                // 外部リンク情報データファイルのストリームを作成する。
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    // The path is built the same way as in the existence check, so the file that
                    // was checked is the one opened.
                    fileStream = new System.IO.FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, System.IO.FileMode.Open);
                    // The file is decoded with code page 932, not the default encoding.
                    sr = new StreamReader(fileStream, System.Text.Encoding.GetEncoding(932));
                }
                else
                {
                    lock (this)
                    {
                        log.Debug("外部リンク情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    // A missing file is not an error: nothing is read or inserted, and the finally
                    // block still runs with sr null.
                    return;
                }

                // データファイルから文字列を読み取る。
                while((readText = sr.ReadLine()) != null)
                {
                    lock (this) { }
                    // For example, "12<TAB>abc<TAB>1" gives three fields: the page id, the link
                    // text and the window flag.
                    outsideLinkInformation = readText.Split('\t');

                    // An empty line splits into a single field, so it also fails this check and
                    // stops the whole load.
                    if (outsideLinkInformation.Length != COLUMNS_NUMBER)
                    {
                        lock (this)
                        {
				            log.Error("外部リンク情報データファイル読み込み処理でエラー");
				            log.Debug("カラム数が正しくありません。");
				            log.Debug("読み込みデータ：" + readText);
                        }
                        log.Error("外部リンク情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        throw new AdvanceException("外部リンク情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                    }

                    DataRow pageOutsideLinkDataRow = PageOutsideLinkDataTable.NewRow();
                    pageOutsideLinkDataRow[COLUMN_SITE_ID] = this.SiteId;
                    // An empty first field stores DBNull, which Insert passes on as a NULL
                    // PAGE_ID.
                    if (outsideLinkInformation[0].Equals(""))
                    {
                        pageOutsideLinkDataRow[COLUMN_PAGE_ID] = DBNull.Value;
                    }
                    else
                    {
                        // Non-numeric text throws FormatException and values beyond the int range
                        // throw OverflowException; both are caught below.
                        pageOutsideLinkDataRow[COLUMN_PAGE_ID] = int.Parse(outsideLinkInformation[0]);
                    }
                    // The link and flag fields are not stored raw but pass through textConverter's
                    // TextConvert and ConvBoolean.
                    pageOutsideLinkDataRow[COLUMN_LINK_AHEAD] = textConverter.TextConvert(outsideLinkInformation[1]);
                    pageOutsideLinkDataRow[COLUMN_WINDOW_OPR] = textConverter.ConvBoolean(outsideLinkInformation[2]);

                    PageOutsideLinkDataTable.Rows.Add(pageOutsideLinkDataRow);
                }
            }
            catch (System.IO.IOException exIoException)
            {
                lock (this)
                {
                    log.Error("外部リンク情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
				    log.Debug(exIoException.ToString());
                }
				// Every catch logs and then rethrows as AdvanceException with the original
				// exception inside, so the caller sees one exception type for read failures.
				throw new AdvanceException("外部リンク情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", exIoException);
            }
            catch (System.ArgumentException exArgumentException)
            {
                lock (this)
                {
			        log.Error("外部リンク情報データファイル読み込み処理でエラー(引数例外)");
			        // readText still holds the last line read, which points to the line that
			        // failed.
			        log.Debug("読み込みデータ：" + readText);
                    log.Debug(exArgumentException.ToString());
                }
				throw new AdvanceException("外部リンク情報データファイル読み込み処理でエラーが発生しました(引数例外)。", exArgumentException);
            }
            catch (System.FormatException exFormatException)
            {
                lock (this)
                {
			        log.Error("外部リンク情報データファイル読み込み処理でエラー(不正な文字)");
			        log.Debug("読み込みデータ：" + readText);
                    log.Debug(exFormatException.ToString());
                }
				throw new AdvanceException("外部リンク情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", exFormatException);
            }
            catch (System.OverflowException exOverflowException)
            {
                lock (this)
                {
			        log.Error("外部リンク情報データファイル読み込み処理でエラー(オーバーフロー)");
			        log.Debug("読み込みデータ：" + readText);
                    log.Debug(exOverflowException.ToString());
                }
				throw new AdvanceException("外部リンク情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", exOverflowException);
            }
            finally
            {
                // Closing the reader ends the read on success, on failure and on the early return
                // alike.
                if (sr != null)
                {
                    sr.Close();
                }
            }
            // Reached only when the whole file was read without error, so a partly read file is
            // never written.
            Insert();
		}

        /// <summary>
        /// 外部リンク情報テーブルをインサートする
        /// </summary>
        public void Insert()
        {
            AdvanceDataAcccessUtil dtUt = new AdvanceDataAcccessUtil();
            // OleDb matches the ? placeholders by position, so the four parameters below must be
            // added in this column order.
            String comText = "INSERT INTO DT_PAGE_OUTSIDE_LINK "
                         + " ( "
                         + " SITE_ID, "
                         + " PAGE_ID, "
                         + " LINK_AHEAD, "
                         + " WINDOW_OPR "
                         + " ) "
                         + " VALUES "
                         + " ( "
                         + " ?, "
                         + " ?, "
                         + " ?, "
                         + " ? "
                         + " ) ";
					
            // Rounds the batch count up: if LIMIT_RECODE_NUMBER were 100 and there were 250 rows,
            // rest is 50 and loopCnt becomes 3, giving batches of 100, 100 and 50. With no rows,
            // loopCnt stays 0 and no transaction is opened.
            int rest = (PageOutsideLinkDataTable.Rows.Count) % LIMIT_RECODE_NUMBER;
            int loopCnt = (PageOutsideLinkDataTable.Rows.Count) / LIMIT_RECODE_NUMBER;
            if (rest > 0)
            {
                loopCnt++;
            }

            for (int rowCnt = 0, loopCntCnt = 0; loopCntCnt < loopCnt; loopCntCnt++)
            {
                // Each batch gets its own transaction, so batches committed earlier stay in the
                // database if a later batch fails.
                dtUt.BeginTrans();
                for (int cnt = 0; cnt < LIMIT_RECODE_NUMBER; cnt++)
                {
                    // Stops the last, shorter batch once it passes the final row.
                    if ((loopCntCnt * LIMIT_RECODE_NUMBER + cnt) >= PageOutsideLinkDataTable.Rows.Count)
                    {
                        break;
                    }
                    // This is the absolute row index: batch number times batch size plus the
                    // position within the batch.
                    rowCnt = loopCntCnt * LIMIT_RECODE_NUMBER + cnt;

                    DataRow pageOutsideLinkDataRow = PageOutsideLinkDataTable.Rows[rowCnt];
                    OleDbCommand comInsert = new OleDbCommand(comText);

                    // パラメータ指定
                    comInsert.Parameters.Add(new OleDbParameter("SITE_ID", pageOutsideLinkDataRow[COLUMN_SITE_ID]));
                    comInsert.Parameters.Add(new OleDbParameter("PAGE_ID", pageOutsideLinkDataRow[COLUMN_PAGE_ID]));
                    comInsert.Parameters.Add(new OleDbParameter("LINK_AHEAD", pageOutsideLinkDataRow[COLUMN_LINK_AHEAD]));
                    comInsert.Parameters.Add(new OleDbParameter("WINDOW_OPR", pageOutsideLinkDataRow[COLUMN_WINDOW_OPR]));

                    //更新実行
                    try
                    {
                        dtUt.Update(comInsert);
                    }
                    catch (AdvanceException exSystemException)
                    {
                        // Rolls back only the current batch before the error is rethrown as
                        // SystemException.
                        dtUt.Rollback();
                        lock (this)
                        {
                            log.Error("外部リンク情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(exSystemException.ToString());
                        }
                        throw new SystemException("外部リンク情報DB書き込み処理でエラーが発生しました(更新エラー)。", exSystemException);
                    }
                }

                //コミット
                try
                {
                    // A failed commit is logged and rethrown, which stops the batches that follow.
                    dtUt.Commit();
                }
                catch (AdvanceException exSystemException)
                {
                    lock (this)
                    {
                        log.Error("外部リンク情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(exSystemException.ToString());
                    }
                    throw new SystemException("外部リンク情報DB書き込み処理でエラーが発生しました(コミットエラー)。", exSystemException);
                }
            }
        }
	}
}
