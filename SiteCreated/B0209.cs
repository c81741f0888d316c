/*
 * Loads one site's login user records from a tab-separated text file into an in-memory DataTable,
 * then inserts them into the DT_USER table. Run builds the file path from the site folder, the CGI
 * folder and fixed path pieces. It chooses the text encoding by checking for a marker file,
 * defines the table columns, turns each line into a row and finally calls PartInsert. PartInsert
 * reads the same userDataTable and writes it in transactions of at most LIMIT_RECODE_NUMBER rows.
 * Read failures are logged and rethrown as AdvanceException, and write failures as
 * SystemException.
 */
using System;
using System.IO;
using System.Text;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated.DAO;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace SHARP.Advance.Win.SiteCreated
{
    /// <summary>
    /// ログインマスタ(ユーザ情報)ファイルデータ
    /// </summary>
    class B0209 : B0102
    {
        /// <summary>UTF-8指定ファイル名</summary>
        private const string UTF8_FILEPASS = "UTF-8.dat";

        /// <summary>
        /// Folder under SITE_PASS that Run uses as the second piece of every path it builds, for
        /// both the user file and the encoding marker file.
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
        /// <summary>
        /// Path piece placed between WWW_PASS and FILE_PASS_USER_DATA in the user file path; the
        /// marker file path does not use it.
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

        #region メンバ変数

        /// <summary>PARAM: サイト作成のフォルダ</summary>
        private string _siteFolderName = string.Empty;

        /// <summary>PARAM: CGIのフォルダ</summary>
        private string _cgiPass = string.Empty;
        
        /// <summary>PARAM: テキスト変換</summary>
        protected B0213 textConverter = null;
        #endregion

        #region 定数

        /// <summary>FILE_PASS: ユーザデータ情報ファイルパス</summary>
        public static string FILE_PASS_USER_DATA = @"\member\";

        /// <summary>FILE_PASS: ユーザデータ情報ファイル名</summary>
        public static string FILE_PASS_USER_DATA_NAME = @"login_data";

        /// <summary>FILE_EX: ユーザデータ情報ファイル拡張子</summary>
        public static string USER_DATA_EXTENSION = @".cgi";

        /// <summary>FILE_PASS: サイトパス</summary>
        public static string SITE_PASS = @"..\site\";

        /// <summary>1トランザクションで登録する件数</summary>
        protected static int LIMIT_RECODE_NUMBER = 10000;

        /// <summary>カラム数</summary>
        protected static int COLUMNS_NUMBER = 5;


        /// <summary>ユーザ情報データテーブルカラム名称</summary>
        /// <summary>ＳＩＴＥＩＤ</summary>
        public static string COLUMN_SITE_ID = "SITE_ID";

        /// <summary>USER_ID</summary>
        public static string COLUMN_USER_ID = "USER_ID";

        /// <summary>USER_PASSWORD</summary>
        public static string COLUMN_USER_PASSWORD = "USER_PASSWORD";

        /// <summary>USER_NAME</summary>
        public static string COLUMN_USER_NAME = "USER_NAME";

        /// <summary>登録日</summary>
        public static string COLUMN_INSERT_DAY = "INSERT_DAY";

        /// <summary>備考</summary>
        public static string COLUMN_REMARKS = "REMARKS";
        
        #endregion

        #region コンストラクタ

        /// <summary>
        /// <para>機能：コンストラクタ</para>
        /// <para>備考：</para>
        /// </summary>
        public B0209(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter)
            : base(executablePath, siteId, siteCreateMode)
        {
            // Stores the path pieces and the converter that Run needs. The table columns are not
            // defined here; Run defines them only after it finds the user file.
            this.SiteFolderName = siteFolderName;
            this.SiteId = siteId;
            this.CgiPass = cgiPass;
            this.textConverter = textConverter;
        }
        #endregion

        /// <summary>
        /// Run fills this with rows and PartInsert consumes them. It has no columns until
        /// SetUpTabDataTable runs, so PartInsert called on its own sees zero rows and does nothing.
        /// </summary>
        private DataTable userDataTable = new DataTable();

        /// <summary>
        /// <para>機能：データテーブル定義設定する</para>
        /// <para>備考：</para>
        /// </summary>
        public void SetUpTabDataTable()
        {

                // Adds the six columns whose names PartInsert later uses as parameter names.
                // DataTable rejects a second column with the same name, so calling this twice on
                // one instance fails; Run therefore must not reach it twice on the same instance.
                userDataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
                userDataTable.Columns.Add(COLUMN_USER_ID, typeof(String));
                userDataTable.Columns.Add(COLUMN_USER_PASSWORD, typeof(String));
                userDataTable.Columns.Add(COLUMN_USER_NAME, typeof(String));
                userDataTable.Columns.Add(COLUMN_INSERT_DAY, typeof(DateTime));
                userDataTable.Columns.Add(COLUMN_REMARKS, typeof(String));
            }
        
        /// <summary>
        /// <para>機能：テキストファイルを読み込み、DTへ書き込む</para>
        /// <para>備考：</para>
        /// </summary>

        public override void Run()
        {
            // The reader is declared outside the try so the finally block can close it, which also
            // closes the FileStream it wraps.
            FileStream fs = null;
            StreamReader sr = null;
            string str = String.Empty;
            string[] data;

            try
            {
                // The path is SITE_PASS + SiteFolderName + TMP_PASS + WWW_PASS + CgiPass +
                // \member\ + login_data + .cgi. A missing file is not an error: the else branch
                // returns before PartInsert, so nothing is inserted.
                if (File.Exists(SITE_PASS + SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_USER_DATA + FILE_PASS_USER_DATA_NAME + USER_DATA_EXTENSION))
                {
                    fs = new FileStream(SITE_PASS + SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_USER_DATA + FILE_PASS_USER_DATA_NAME + USER_DATA_EXTENSION, FileMode.Open);
                    
                    // テキスト変換方法取得
                    string definition_file_name = SITE_PASS + SiteFolderName + B0102.TMP_PASS + "\\" + UTF8_FILEPASS;
                    // With the marker file present, the reader uses its default UTF-8 decoding;
                    // without it, the file is decoded as code page 932, the Japanese Shift_JIS
                    // page.
                    if (File.Exists(definition_file_name)){
                        sr = new StreamReader(fs);
                    }
                    else
                    {
                        sr = new StreamReader(fs, Encoding.GetEncoding(932));
                    }
              
                    // The columns must exist before NewRow below, because NewRow builds the row
                    // from the table's current schema.
                    SetUpTabDataTable();

                    // Each line is one user record. An empty file leaves the table with no rows,
                    // but an empty line splits into a single field and fails the column check.
                    while ((str = sr.ReadLine()) != null)
                    {
                        // 行をTABで分割
                        data = str.Split('\t');

                        // The file holds five fields per line while the table has six columns,
                        // because SITE_ID comes from SiteId, not from the file. Any other count
                        // stops the whole load, and rows read so far are never inserted, since
                        // PartInsert is reached only after the loop. For example, a line with a
                        // trailing tab splits into six fields and is rejected.
                        if (data.Length != COLUMNS_NUMBER)
                        {
                            lock (this)
                            {
                                log.Error("ログインマスタ(ユーザ情報)読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                            }
                            log.Error("ログインマスタ(ユーザ情報)読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("ログインマスタ(ユーザ情報)読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        DataRow dataRow = userDataTable.NewRow();


                        // DataRowに取り込んだデータをセットする
                        dataRow[(COLUMN_SITE_ID)] = SiteId;
                        // The field order is fixed: 0 user id, 1 password, 2 name, 3 registration
                        // date, 4 remarks. Text fields pass through textConverter; the date does
                        // not.
                        dataRow[(COLUMN_USER_ID)] = textConverter.TextConvert(data[(0)]);
                        dataRow[(COLUMN_USER_PASSWORD)] = textConverter.TextConvert(data[(1)]);
                        dataRow[(COLUMN_USER_NAME)] = textConverter.TextConvert(data[(2)]);
                        // DateTime.Parse uses the current culture. Text it cannot parse throws
                        // FormatException, which the handler below wraps.
                        dataRow[(COLUMN_INSERT_DAY)] = DateTime.Parse(data[(3)]);
                        dataRow[(COLUMN_REMARKS)] = textConverter.TextConvert(data[(4)]);


                        userDataTable.Rows.Add(dataRow);
                    }
                }
                else
                {
                    log.Debug("ログインマスタファイルが在りませんでした。");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_USER_DATA + FILE_PASS_USER_DATA_NAME + USER_DATA_EXTENSION);
                    return;
                }
            }
            catch (IOException ioe)
            {
                // Each handler writes its error and debug lines while holding this instance's
                // monitor. It then rethrows an AdvanceException with the original exception as the
                // inner exception, so callers see one exception type for read failures.
                lock (this)
                {
                    log.Error("ログインマスタ(ユーザ情報)読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + B0102.TMP_PASS + B0102.WWW_PASS + CgiPass + FILE_PASS_USER_DATA + FILE_PASS_USER_DATA_NAME + USER_DATA_EXTENSION);
                    log.Debug(ioe.ToString());
                }
                throw new AdvanceException("ログインマスタ(ユーザ情報)読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
            }
            catch (ArgumentException ae)
            {
                lock (this)
                {
                    log.Error("ログインマスタ(ユーザ情報)読み込み処理でエラー(引数例外)");
                    log.Debug(ae.ToString());
                }
                throw new AdvanceException("ログインマスタ(ユーザ情報)読み込み処理でエラーが発生しました(引数例外)。", ae);
            }
            catch (FormatException fe)
            {
                lock (this)
                {
                    log.Error("ログインマスタ(ユーザ情報)読み込み処理でエラー(不正な文字)");
                    log.Debug(fe.ToString());
                }
                throw new AdvanceException("ログインマスタ(ユーザ情報)読み込み処理でエラーが発生しました(不正な文字)。", fe);
            }
            catch (OverflowException ofe)
            {
                lock (this)
                {
                    log.Error("ログインマスタ(ユーザ情報)読み込み処理でエラー(オーバーフロー)");
                    log.Debug(ofe.ToString());
                }
                throw new AdvanceException("ログインマスタ(ユーザ情報)読み込み処理でエラーが発生しました(オーバーフロー)。", ofe);
            }
            finally
            {
                // This also runs on the early return for a missing file, where sr is still null
                // and nothing is closed.
                if (sr != null)
                {
                    sr.Close();
                }
            }

            // 取得したデータをデータベースに挿入する
            PartInsert();
        }

        /// <summary>
        /// <para>機能：テーブルの書き込みをする</para>
        /// <para>備考：更新は、明細単位にデータベースで</para>
        /// </summary>
        public void PartInsert()
        {
            // Each batch of rows shares one transaction on util. Rows are inserted one command at
            // a time, and each batch is committed before the next begins, so batches already
            // committed stay in the database when a later batch fails.
            AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();

            // ===== INSERT文の実行 =====
            const string INSERT_SQL = "INSERT INTO DT_USER "
                                    + " ( SITE_ID, USER_ID, USER_PASSWORD, USER_NAME, INSERT_DAY, REMARKS ) "
                                    + " VALUES (?, ?, ?, ?, ?, ?) ";

            // hercisu is the remainder and loopCnt the quotient; together they round up. With a
            // limit of 10000, 25000 rows give a quotient of 2 and a remainder of 5000, so loopCnt
            // becomes 3. Exactly 20000 rows give 2, and zero rows give 0, so no transaction is
            // started.
            int hercisu = userDataTable.Rows.Count % LIMIT_RECODE_NUMBER;

            int loopCnt = userDataTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if (hercisu > 0)
            {
                loopCnt = loopCnt + 1;
            }

            int x = 0;

            // N件データループする
            for (int j = 0; j < loopCnt; j++)
            {
                util.BeginTrans();

                // Each pass allows a full batch but breaks once the absolute index reaches the row
                // count. That happens only in the last batch, and only when there is a remainder.
                for (int i = 0; i < LIMIT_RECODE_NUMBER; i++)
                {
                    if (((j * LIMIT_RECODE_NUMBER) + i) >= userDataTable.Rows.Count)
                    {
                        break;
                    }

                    //　取り込んだデータ（テーブルのデータ）の番目を取る
                    x = ((j * LIMIT_RECODE_NUMBER) + i);

                    // x is the row's absolute index. For j = 2 and i = 4999 it is 24999, the last
                    // of 25000 rows.
                    DataRow rowBuf = userDataTable.Rows[x];


                    // OleDb binds ? markers by position, not by name, so the six parameters must
                    // be added in the same order as the column list in INSERT_SQL; the names only
                    // label them.
                    OleDbCommand cmd = new OleDbCommand(INSERT_SQL);

                    cmd.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, rowBuf[(COLUMN_SITE_ID)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_USER_ID, rowBuf[(COLUMN_USER_ID)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_USER_PASSWORD, rowBuf[(COLUMN_USER_PASSWORD)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_USER_NAME, rowBuf[(COLUMN_USER_NAME)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_INSERT_DAY, rowBuf[(COLUMN_INSERT_DAY)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_REMARKS, rowBuf[(COLUMN_REMARKS)]));

                    try
                    {
                        util.Update(cmd);
                    }
                    catch (AdvanceException ae)
                    {
                        // A failed insert rolls back the open batch and throws a SystemException
                        // that ends the whole run. Batches committed in earlier passes are not
                        // undone.
                        util.Rollback();

                        lock (this)
                        {
                            log.Error("ログインマスタ(ユーザ情報)DB書き込み処理でエラー(更新エラー)");
                            log.Debug(ae.ToString());
                        }
                        throw new SystemException("ログインマスタ(ユーザ情報)DB書き込み処理でエラーが発生しました(更新エラー)。", ae);
                    }
                }

                try
                {
                    // A commit failure is rethrown as SystemException without calling Rollback.
                    util.Commit();
                }
                catch (AdvanceException ae)
                {
                    lock (this)
                    {
                        log.Error("ログインマスタ(ユーザ情報)DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ae.ToString());
                    }
                    throw new SystemException("ログインマスタ(ユーザ情報)DB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
                }
            }
        }
    }
}
