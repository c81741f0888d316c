/*
 * Loads a site's layout footer settings from a tab-separated data file under the site's folder
 * into an in-memory DataTable, then inserts the rows into the DT_LAYOUT_FOOTER database table. The
 * constructor stores the site ID, folder name, server-side path and converter, creates the logger
 * and builds the table columns through SetUpTabDataTable, so the table is ready before Run is
 * called. Run reads and checks the file, converts each field through the B0213 converter, adds one
 * row and finishes by calling Insert. Insert walks the table in batches of LIMIT_RECODE_NUMBER
 * rows, each batch in its own transaction. A missing file ends Run quietly, while format, I/O and
 * database failures are logged and rethrown as wrapped exceptions.
 */
using System;
using System.IO;
using System.Data;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// レイアウトパーツフッター情報のテーブルに対するデータアクセスクラスです。
    /// </summary>
    internal class B0201LayoutFooterDataAccess
        : B0201BaseClass
    {
        #region フィールド

        /// <summary>
        ///　読み込みファイル定義です。
        /// </summary>
        public  static string FILE_NAME = "\\dt_layout_footer";
        /// <summary>
        ///　カラム:SITE_ID文字列です。
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        /// <summary>
        ///　カラム:SET_MODE文字列です。
        /// </summary>
        public static string COLUMN_SET_MODE = "SET_MODE";
        /// <summary>
        ///　カラム:FOOTER_TEXTです。
        /// </summary>
        public static string COLUMN_FOOTER_TEXT = "FOOTER_TEXT";
        /// <summary>
        ///　カラム:FONT_KINDです。
        /// </summary>
        public static string COLUMN_FONT_KIND = "FONT_KIND";
        /// <summary>
        ///　カラム:SIZE_KINDです。
        /// </summary>
        public static string COLUMN_SIZE_KIND = "SIZE_KIND";

        /// <summary>
        ///　カラム:DISP_POSITIONです。
        /// </summary>
        public static string COLUMN_DISP_POSITION = "DISP_POSITION";

        /// <summary>
        ///　カラム:CHAR_COLORです。
        /// </summary>
        public static string COLUMN_CHAR_COLOR = "CHAR_COLOR";

        /// <summary>
        ///　カラム:BKCOLORです。
        /// </summary>
        public static string COLUMN_BKCOLOR = "BKCOLOR";

        /// <summary>
        ///　カラム:FREE_SET_CONTENTです。
        /// </summary>
        public static string COLUMN_FREE_SET_CONTENT = "FREE_SET_CONTENT";

        /// <summary>
        ///　カラム数です。
        /// </summary>
        protected static int COLUMNS_NUMBER = 8;

        /// <summary>
        /// Shared between Run, which adds one row per successful read, and Insert, which writes
        /// every row the table holds at that moment.
        /// </summary>
        private DataTable LayoutFooterDataTable = new DataTable();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// クラスの初期化を行います。
        /// </summary>
        /// <param name="siteId">サイトID</param>
        /// <param name="siteFolderName">サイトフォルダ名</param>
        /// <param name="cgiPass">サーバ側パス</param>
        /// <param name="textConverter">変換クラス</param>
        public B0201LayoutFooterDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // サイトID格納
            SiteId = siteId;
            // サイトフォルダ名格納
            SiteFolderName = siteFolderName;
            // サーバ側パス格納
            CgiPass = cgiPass;
            // 変換クラス格納
            this.textConverter = textConverter;
            // ログ生成
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            // テーブル生成
			SetUpTabDataTable();
		}
        #endregion

        #region Public メソッド
        /// <summary>
        /// DT_LAYOUT_FOOTERテーブル用のDataTableの生成を行います。
        /// </summary>
        public void SetUpTabDataTable()
        {
            // 項目用の列の作成を行います。
            LayoutFooterDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
            // These eight columns follow the order of the tab-separated file fields, data[0] to
            // data[7] in Run, while SITE_ID comes from the constructor; the constructor calls this
            // method once, and since a DataTable rejects a second column with the same name it
            // must not be called again on the same instance.
            LayoutFooterDataTable.Columns.Add(COLUMN_SET_MODE, typeof(string));
            LayoutFooterDataTable.Columns.Add(COLUMN_FOOTER_TEXT, typeof(string));
            LayoutFooterDataTable.Columns.Add(COLUMN_FONT_KIND, typeof(string));
            LayoutFooterDataTable.Columns.Add(COLUMN_SIZE_KIND, typeof(string));
            LayoutFooterDataTable.Columns.Add(COLUMN_DISP_POSITION, typeof(string));
            LayoutFooterDataTable.Columns.Add(COLUMN_CHAR_COLOR, typeof(string));
            LayoutFooterDataTable.Columns.Add(COLUMN_BKCOLOR, typeof(string));
            LayoutFooterDataTable.Columns.Add(COLUMN_FREE_SET_CONTENT, typeof(string));
        }
        /// <summary>
        /// レイアウトパーツフッター情報のファイル読み込み処理を行います。
        /// </summary>
        public void Run()
        {
            // Opened only when the file exists; the finally block closes it on every exit path,
            // including the column-count throw.
            FileStream fs = null;
            // 単位データ
            string buff = string.Empty;
            string[] data;

            // テーブルへのセット
            DataRow row;
            // The path is built from base-class constants plus the site folder name, and the same
            // expression is repeated for the existence check, the open and the log lines, so a
            // change to it must be made in all of them.
            try
            {
                // データファイルがあるかを確認
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    // ファイルを開ける
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);
                    // ファイルの読み込み
                    StreamReader streamReader = new StreamReader(fs, System.Text.Encoding.GetEncoding(932));
                    // ストリームの内容をすべて読み込む
                    buff = streamReader.ReadToEnd();
                    // TABで分ける
                    data = buff.Split('\t');
                    // カラム数が崩れているかをチェック
                    if (data.Length != COLUMNS_NUMBER)
                    {
                        // 処理中止
                        lock (this)
                        {
                            // The lock keeps these log lines together against other code locking
                            // this instance, and the raw text is logged so the bad field count can
                            // be inspected.
                            log.Error("レイアウトパーツフッター情報データファイル読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + buff);
                        }
                        log.Error("レイアウトパーツフッター情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        // Thrown for any count other than COLUMNS_NUMBER; because the whole file
                        // is split only on tabs, it must hold exactly one record of eight fields,
                        // e.g. seven tabs give eight parts and pass, while a second line of data
                        // adds more tabs and fails.
                        throw new AdvanceException("レイアウトパーツフッター情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                    }
                    // 行を追加
                    row = LayoutFooterDataTable.NewRow();
                    // 代入する
                    row[COLUMN_SITE_ID] = SiteId;
                    // Fields are taken by position, data[0] as SET_MODE through data[6] as
                    // BKCOLOR; line breaks are not separators, so a newline at the end of the file
                    // stays in the last field.
                    row[COLUMN_SET_MODE] = textConverter.TextConvert(data[0]);
                    row[COLUMN_FOOTER_TEXT] = textConverter.TextConvert(data[1]);
                    row[COLUMN_FONT_KIND] = textConverter.TextConvert(data[2]);
                    row[COLUMN_SIZE_KIND] = textConverter.TextConvert(data[3]);
                    row[COLUMN_DISP_POSITION] = textConverter.TextConvert(data[4]);
                    row[COLUMN_CHAR_COLOR] = textConverter.TextConvert(data[5]);
                    row[COLUMN_BKCOLOR] = textConverter.TextConvert(data[6]);
                    // Only the free content field goes through TextEditConvert instead of
                    // TextConvert.
                    row[COLUMN_FREE_SET_CONTENT] = textConverter.TextEditConvert(data[7]);
                    
                    // 生成したRowをDataTableに格納
                    LayoutFooterDataTable.Rows.Add(row);
                }
                else
                {
                    // ファイルがなかった場合の処理
                    lock (this)
                    {
                        // A missing file is logged at debug level only, and the return below skips
                        // Insert, so nothing is written for this site.
                        log.Debug("レイアウトパーツフッター情報データファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    // このクラスの処理を終了
                    return;
                }
                
            }
            catch (System.IO.IOException ioe)
            {
                // I/O errors from opening or reading the file land here; the original exception is
                // kept as the inner exception of the rethrown AdvanceException.
                lock (this)
                {
                    log.Error("レイアウトパーツフッター情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(ioe.ToString());
                }

                throw new AdvanceException("レイアウトパーツフッター情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
            }
            catch (System.ArgumentException ae)
            {
                // Logs the buffered file text rather than the path, since this case points at the
                // content or at filling the row.
                lock (this)
                {
                    log.Error("レイアウトパーツフッター情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + buff);
                    log.Debug(ae.ToString());
                }
                
                throw new AdvanceException("レイアウトパーツフッター情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ae);
            }
            catch (System.FormatException fe)
            {
                // The format and overflow cases follow the same pattern: log the text read so far,
                // then wrap the exception so callers receive an AdvanceException.
                lock (this)
                {
                    log.Error("レイアウトパーツフッター情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + buff);
                    log.Debug(fe.ToString());
                }

                throw new AdvanceException("レイアウトパーツフッター情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", fe);
            }
            catch (System.OverflowException oe)
            {
                lock (this)
                {
                    log.Error("レイアウトパーツフッター情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + buff);
                    log.Debug(oe.ToString());
                }

                throw new AdvanceException("レイアウトパーツフッター情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", oe);
            }
            finally
            {
                // 開いていたファイルを閉じる
                if ( !(fs == null) )
                {
                    // Closing the FileStream here runs whether the read succeeded, threw or
                    // returned early for a missing file.
                    fs.Close();
                }
            }

            // インサート処理
            Insert();
        }
        /// <summary>
        ///  DataTableの情報をもとに
        /// レイアウトパーツフッター情報DB読み込みInsert文発行処理を行います。
        /// </summary>
        public void Insert()
        {
            AdvanceDataAcccessUtil advUtil = new AdvanceDataAcccessUtil();

            // OleDb placeholders are positional, so the parameters added below must keep this
            // column order; their names play no part in matching.
            String insertSQL =
                "INSERT INTO DT_LAYOUT_FOOTER " +
                " ( SITE_ID, SET_MODE, FOOTER_TEXT, FONT_KIND, SIZE_KIND, DISP_POSITION, CHAR_COLOR, BKCOLOR, FREE_SET_CONTENT ) " +
                " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";

            // divide is the number of batches, rounded up: with a limit of 100 and 250 rows,
            // divide starts at 2 and rem is 50, so a third batch holds the last 50 rows; with no
            // rows divide is 0 and no transaction starts.
            int rem = LayoutFooterDataTable.Rows.Count % LIMIT_RECODE_NUMBER;
            int divide = LayoutFooterDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if (rem > 0)
            {
                divide++;
            }
            for (int j = 0; j < divide; j++)
            {
                // Each batch has its own transaction, so batches already committed stay written if
                // a later batch fails.
                advUtil.BeginTrans();
                for (int i = 0; i < LIMIT_RECODE_NUMBER; i++)
                {
                    // 上限越えたら終わる
                    if (j* LIMIT_RECODE_NUMBER +i >= LayoutFooterDataTable.Rows.Count)
                    {
                        break;
                    }

                    // j * LIMIT_RECODE_NUMBER + i is the row index across batches; with a limit of
                    // 100, batch 2 at position 49 reads row 249, and the check above ends the
                    // last, shorter batch at the table's end.
                    DataRow row = LayoutFooterDataTable.Rows[j* LIMIT_RECODE_NUMBER +i];

                    // A fresh command is built for every row and handed to advUtil.Update to run.
                    System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(insertSQL);

                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("SITE_ID", row[COLUMN_SITE_ID]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("SET_MODE", row[COLUMN_SET_MODE]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("FOOTER_TEXT", row[COLUMN_FOOTER_TEXT]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("FONT_KIND", row[COLUMN_FONT_KIND]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("SIZE_KIND", row[COLUMN_SIZE_KIND]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("DISP_POSITION", row[COLUMN_DISP_POSITION]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("CHAR_COLOR", row[COLUMN_CHAR_COLOR]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("BKCOLOR", row[COLUMN_BKCOLOR]));
                    command.Parameters.Add(new System.Data.OleDb.OleDbParameter("FREE_SET_CONTENT", row[COLUMN_FREE_SET_CONTENT]));

                    //コマンドの実行
                    try
                    {
                        // On failure only the current batch is rolled back, and the error is
                        // rethrown as SystemException, so the remaining rows and batches are not
                        // written.
                        advUtil.Update(command);
                    }
                    catch (AdvanceException ae)
                    {
                        // 更新でエラーが起きた場合
                        advUtil.Rollback();

                        lock (this)
                        {
                            log.Error("レイアウトパーツフッター情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(ae.ToString());
                        }

                        throw new SystemException("レイアウトパーツフッター情報DB書き込み処理でエラーが発生しました(更新エラー)。", ae);
                    }
                }
                try
                {
                    // A commit failure is logged and rethrown as SystemException without a
                    // rollback call.
                    advUtil.Commit();
                }
                catch (AdvanceException ae)
                {
                    // Commitでエラーが起きた場合
                    lock (this)
                    {
                        log.Error("レイアウトパーツフッター情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ae.ToString());
                    }

                    throw new SystemException("レイアウトパーツフッター情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
                }
            }
        }
        #endregion
    }
}
