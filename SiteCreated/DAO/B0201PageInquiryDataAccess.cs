/*
 * Loads one site folder's inquiry data file into an in-memory DataTable and writes its rows into
 * DT_PAGE_INQUIRY. The constructor stores site id, folder, CGI path and the shared converter in
 * the base class and defines twelve columns. Run reads the tab-separated Shift_JIS file, passes
 * every text field through the converter's TextConvert, then calls Insert. Insert writes the rows
 * in fixed-size batches, one transaction per batch. The site id comes from the constructor, not
 * the file, so each line holds eleven fields for twelve columns.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.IO;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// お問い合わせ情報データアクセスクラス
    /// </summary>
    class B0201PageInquiryDataAccess : B0201BaseClass
    {
        /// <summary>
        /// データファイルのカラム数
        /// </summary>
        protected static int COLUMNS_NUMBER = 11;

        /// <summary>
        /// ファイル名
        /// </summary>
        public static string FILE_NAME = @"\dt_page_inquiry";

        /// <summary>
        /// カラム名
        /// </summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        public static string COLUMN_PAGE_ID = "PAGE_ID";
        public static string COLUMN_BKCOLOR = "BKCOLOR";
        public static string COLUMN_BKGRND_IMG_PATH = "BKGRND_IMG_PATH";
        public static string COLUMN_INQUIRY = "INQUIRY";
        public static string COLUMN_INQUIRY_ACKNOWLEDGE = "INQUIRY_ACKNOWLEDGE";
        public static string COLUMN_INQUIRY_CANCEL = "INQUIRY_CANCEL";
        public static string COLUMN_RECIEVE_MAIL = "RECIEVE_MAIL";
        public static string COLUMN_MAIL_SUBJECT = "MAIL_SUBJECT";
        public static string COLUMN_MAIL_HEADER = "MAIL_HEADER";
        public static string COLUMN_MAIL_FOOTER = "MAIL_FOOTER";
        public static string COLUMN_COMMENT1 = "COMMENT1";

        private DataTable PageInquiryDataTable = new DataTable();

        /// <summary>
        /// データアクセスのコンストラクタ。
        /// サイト作成後のCGIやDBのパスを扱います。
        /// </summary>
        public B0201PageInquiryDataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // The base class combines SiteFolderName with SITE_PASS and TMP_PASS to locate the
            // data file in Run.
            base.SiteId = siteId;
            base.SiteFolderName = siteFolderName;
            base.CgiPass = cgiPass;
            base.textConverter = textConverter;

            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            // Columns are added once here; calling SetUpTabDataTable again throws
            // DuplicateNameException, since a DataTable refuses a repeated column name.
            SetUpTabDataTable();
        }

        /// <summary>
        /// お問い合わせ情報 テーブルデータを登録するデータテーブルのカラム設定を行う。
        /// </summary>
        public void SetUpTabDataTable()
        {
            // Column order here need not match the file, because Run fills each value by column
            // name.
            PageInquiryDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
            PageInquiryDataTable.Columns.Add(COLUMN_PAGE_ID, typeof(Int32));
            PageInquiryDataTable.Columns.Add(COLUMN_BKCOLOR, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_BKGRND_IMG_PATH, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_INQUIRY, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_INQUIRY_ACKNOWLEDGE, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_INQUIRY_CANCEL, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_RECIEVE_MAIL, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_MAIL_SUBJECT, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_MAIL_HEADER, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_MAIL_FOOTER, typeof(String));
            PageInquiryDataTable.Columns.Add(COLUMN_COMMENT1, typeof(String));
        }

   
        /// <summary>
        /// Reads the file, then inserts. Any read error throws before Insert, so nothing is written
        /// for a file with a bad line; rows read before it stay only in the in-memory table.
        /// </summary>
        public void Run()
        {
            FileStream fs = null;

            // まだファイルから読み出してない文字列
            System.String line = String.Empty;

            // 読み込んだ文字列を登録する配列
            System.String[] fields;

            // たくさんのデータを読みだすにはStreamReaderよりも、1つのデータずつ処理になるBinaryReaderの
            // 方が処理速度が速い。BinaryReaderでは１行ごとの読み出しが出来ないのでこのプログラムでは
            // これを使うidは出来ない。そのため、iniファイルでなくtxtファイルに変更
            StreamReader sr = null;

            try
            {
                // お問い合わせ情報データファイルを文字列型で全量読み込み
                if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                {
                    // FileMode.Open without an access argument opens the file for reading and
                    // writing, so a read-only file cannot be opened here.
                    fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

                    // Code page 932 is the Windows Japanese Shift_JIS encoding, unlike the
                    // replacement file, which uses the reader's default.
                    sr = new StreamReader(fs, System.Text.Encoding.GetEncoding(932));

                    while ((line = sr.ReadLine()) != null)
                    {
                        lock (this)
                        {
                        }

                        // タブをdelimiterにします。配列dataにidに必要な文字列を渡す。
                        fields = line.Split('\t');
                        // Eleven fields per line: the page id, then the ten text columns from
                        // BKCOLOR to COMMENT1.
                        if (fields.Length != COLUMNS_NUMBER)
                        {
                            lock (this)
                            {
                                log.Error("お問い合わせ情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + line);
                            }
    
                            log.Error("お問い合わせ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("お問い合わせ情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        // データテーブルの各フィールドに登録
                        DataRow data = PageInquiryDataTable.NewRow();
                        // Every row gets the site id given to the constructor.
                        data[COLUMN_SITE_ID] = SiteId;
                        // An empty first field is stored as DBNull, so PAGE_ID is inserted as
                        // NULL. Otherwise int.Parse throws FormatException for text such as "1a"
                        // and OverflowException beyond Int32 range; both are caught below.
                        if (fields[0].Equals(""))
                        {
                            data[COLUMN_PAGE_ID] = DBNull.Value;
                        }
                        else
                        {
                            data[COLUMN_PAGE_ID] = int.Parse(fields[0]);
                        }
                        // Each text field goes through the shared replacement rules, which change
                        // nothing unless ReadTextCinvert has loaded them.
                        data[COLUMN_BKCOLOR] = textConverter.TextConvert(fields[1]);
                        data[COLUMN_BKGRND_IMG_PATH] = textConverter.TextConvert(fields[2]);
                        data[COLUMN_INQUIRY] = textConverter.TextConvert(fields[3]);
                        data[COLUMN_INQUIRY_ACKNOWLEDGE] = textConverter.TextConvert(fields[4]);
                        data[COLUMN_INQUIRY_CANCEL] = textConverter.TextConvert(fields[5]);
                        data[COLUMN_RECIEVE_MAIL] = textConverter.TextConvert(fields[6]);
                        data[COLUMN_MAIL_SUBJECT] = textConverter.TextConvert(fields[7]);
                        data[COLUMN_MAIL_HEADER] = textConverter.TextConvert(fields[8]);
                        data[COLUMN_MAIL_FOOTER] = textConverter.TextConvert(fields[9]);
                        data[COLUMN_COMMENT1] = textConverter.TextConvert(fields[10]);

                        PageInquiryDataTable.Rows.Add(data);
                    }
                }
                else
                {
                    lock (this)
                    {
                        log.Debug("お問い合わせ情報データファイルデータファイルがありませんでした。");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    }
                    // A missing file is not an error: Run returns without calling Insert.
                    return;
                }

            }
            catch (IOException ioe)
            {
                lock (this)
                {
                    log.Error("お問い合わせ情報データファイル読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                    log.Debug(ioe.ToString());
                }
                // Every catch logs, then wraps the exception as AdvanceException with the original
                // as inner exception.
                throw new AdvanceException("お問い合わせ情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
            }
            catch (ArgumentException ae)
            {
                lock (this)
                {
                    log.Error("お問い合わせ情報データファイル読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(ae.ToString());
                }
                throw new AdvanceException("お問い合わせ情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ae);
            }
            catch (FormatException fe)
            {
                lock (this)
                {
                    log.Error("お問い合わせ情報データファイル読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(fe.ToString());
                }
                throw new AdvanceException("お問い合わせ情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", fe);
            }
            catch (OverflowException oe)
            {
                lock (this)
                {
                    log.Error("お問い合わせ情報データファイル読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(oe.ToString());
                }
                throw new AdvanceException("お問い合わせ情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", oe);

            }
            finally
            {
                if (sr != null)
                {
                    // Closing the reader also closes the FileStream underneath.
                    sr.Close();
                }
            }

            // Reached only after the whole file was read without an exception.
            Insert();
        }

        /// <summary>
        /// お問い合わせ情報のデータをサイトのデータベースにInsertします。
        /// </summary>
        public void Insert()
        {
            AdvanceDataAcccessUtil advanceDataAcccessUtil = new AdvanceDataAcccessUtil();
            // OleDb binds ? placeholders by position, not by name, so the parameters below must be
            // added in exactly this column order.
            string commandStr =
                        "INSERT INTO DT_PAGE_INQUIRY ("
                        + " SITE_ID,"
                        + " PAGE_ID,"
                        + " BKCOLOR,"
                        + " BKGRND_IMG_PATH,"
                        + " INQUIRY,"
                        + " INQUIRY_ACKNOWLEDGE,"
                        + " INQUIRY_CANCEL,"
                        + " RECIEVE_MAIL,"
                        + " MAIL_SUBJECT,"
                        + " MAIL_HEADER,"
                        + " MAIL_FOOTER,"
                        + " COMMENT1"
                        + " )"
                        + " VALUES"
                        + " ("
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?,"
                        + " ?"
                        + " )";

            // レコードの総数を求める
            int frameCountMod = PageInquiryDataTable.Rows.Count % B0201PageInquiryDataAccess.LIMIT_RECODE_NUMBER;
            // The batch count is rows divided by LIMIT_RECODE_NUMBER, rounded up. With a limit of
            // 100, 250 rows give 2 remainder 50, so 3 batches; 0 rows give 0 batches and no
            // transaction.
            int frameCountDiv = PageInquiryDataTable.Rows.Count / B0201PageInquiryDataAccess.LIMIT_RECODE_NUMBER;

            if (frameCountMod > 0)
            {
                frameCountDiv++;
            }

            int j = 0;

            // Each batch has its own transaction, so a failure leaves earlier committed batches in
            // the database.
            for (int i = 0; i < frameCountDiv; i++)
            {
                advanceDataAcccessUtil.BeginTrans();

                for (int k = 0; k < B0201PageInquiryDataAccess.LIMIT_RECODE_NUMBER; k++)
                {
                    // Ends the last, partial batch at the final row: with 250 rows and a limit of
                    // 100, batch 2 stops once k reaches 50.
                    if (i * B0201PageInquiryDataAccess.LIMIT_RECODE_NUMBER + k >= PageInquiryDataTable.Rows.Count)
                    {
                        break;
                    }
                    // j is the absolute row index: batch number times limit plus position in the
                    // batch.
                    j = i * B0201PageInquiryDataAccess.LIMIT_RECODE_NUMBER + k;
                    DataRow data = PageInquiryDataTable.Rows[j];

                    OleDbCommand insertCommand = new OleDbCommand(commandStr);
                    // Values are taken from the row by column name; a DBNull PAGE_ID goes in as a
                    // NULL parameter.
                    insertCommand.Parameters.Add(new OleDbParameter("SITE_ID", data[B0201PageInquiryDataAccess.COLUMN_SITE_ID]));
                    insertCommand.Parameters.Add(new OleDbParameter("PAGE_ID", data[B0201PageInquiryDataAccess.COLUMN_PAGE_ID]));
                    insertCommand.Parameters.Add(new OleDbParameter("BKCOLOR", data[B0201PageInquiryDataAccess.COLUMN_BKCOLOR]));
                    insertCommand.Parameters.Add(new OleDbParameter("BKGRND_IMG_PATH", data[B0201PageInquiryDataAccess.COLUMN_BKGRND_IMG_PATH]));
                    insertCommand.Parameters.Add(new OleDbParameter("INQUIRY", data[B0201PageInquiryDataAccess.COLUMN_INQUIRY]));
                    insertCommand.Parameters.Add(new OleDbParameter("INQUIRY_ACKNOWLEDGE", data[B0201PageInquiryDataAccess.COLUMN_INQUIRY_ACKNOWLEDGE]));
                    insertCommand.Parameters.Add(new OleDbParameter("INQUIRY_CANCEL", data[B0201PageInquiryDataAccess.COLUMN_INQUIRY_CANCEL]));
                    insertCommand.Parameters.Add(new OleDbParameter("RECIEVE_MAIL", data[B0201PageInquiryDataAccess.COLUMN_RECIEVE_MAIL]));
                    insertCommand.Parameters.Add(new OleDbParameter("MAIL_SUBJECT", data[B0201PageInquiryDataAccess.COLUMN_MAIL_SUBJECT]));
                    insertCommand.Parameters.Add(new OleDbParameter("MAIL_HEADER", data[B0201PageInquiryDataAccess.COLUMN_MAIL_HEADER]));
                    insertCommand.Parameters.Add(new OleDbParameter("MAIL_FOOTER", data[B0201PageInquiryDataAccess.COLUMN_MAIL_FOOTER]));
                    insertCommand.Parameters.Add(new OleDbParameter("COMMENT1", data[B0201PageInquiryDataAccess.COLUMN_COMMENT1]));

                    try
                    {
                        advanceDataAcccessUtil.Update(insertCommand);
                    }
                    catch (AdvanceException ae)
                    {
                        // A failed insert rolls back the current batch only and is rethrown as
                        // SystemException, ending Insert.
                        advanceDataAcccessUtil.Rollback();
                        lock (this)
                        {
                            log.Error("お問い合わせ情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(ae.ToString());
                        }
                        throw new SystemException("お問い合わせ情報DB書き込み処理でエラーが発生しました(更新エラー)。", ae);

                    }
                }
                try
                {
                    // Committed once per batch, after all its rows were sent.
                    advanceDataAcccessUtil.Commit();
                }
                catch (AdvanceException ae)
                {
                    lock (this)
                    {
                        log.Error("お問い合わせ情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ae.ToString());
                    }
                    // A commit failure is logged and rethrown as SystemException, so later batches
                    // are not attempted.
                    throw new SystemException("お問い合わせ報DB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
                }
            }
        }
    }
}
