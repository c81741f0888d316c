/*
 * Reads a single tab-separated record of layout settings from a file in the site's temporary
 * folder, keeps it as one row of LayoutHMenu1DataTable and inserts it into DT_LAYOUT_HMENU1. The
 * constructor defines the table columns. Run reads and validates the file content, then calls
 * Insert, which writes the table's rows in transactions of up to LIMIT_RECODE_NUMBER rows. Read
 * failures are logged and rethrown as AdvanceException, and write failures as SystemException.
 */
using System;
using System.IO;
using System.Text;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.SiteCreated.DAO;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// レイアウトパーツパーツ縦メニュー１ファイルデータ
    /// </summary>
    class B0201LayoutHMenu1DataAccess : B0201BaseClass
    {
        /// <summary>
        /// Appended directly after TMP_PASS, so it carries its own leading backslash; the extension
        /// comes from DAT_EXTENSION.
        /// </summary>
        public static string FILE_NAME = "\\dt_layout_hmenu1";

        /// <summary>レイアウトパーツパーツ縦メニュー１ファイルデータ</summary>
        private DataTable LayoutHMenu1DataTable = new DataTable();

        /// <summary>カラム数</summary>
         protected static int COLUMNS_NUMBER = 7;

        /// <summary>カラム定義</summary>
        /// <summary>ＳＩＴＥＩＤ</summary>
        public static string COLUMN_SITE_ID = "SITE_ID";
        /// <summary>
        /// These names serve both as keys into the row Run builds and as the OleDb parameter names
        /// in Insert.
        /// </summary>
        public static string COLUMN_SET_MODE = "SET_MODE";
        public static string COLUMN_DISP_POSITION = "DISP_POSITION";
        public static string COLUMN_MODULE_INTERVAL = "MODULE_INTERVAL";
        public static string COLUMN_MENU_WIDTH = "MENU_WIDTH";
        public static string COLUMN_MENU_WIDTH_UNIT = "MENU_WIDTH_UNIT";
        public static string COLUMN_BKCOLOR = "BKCOLOR";
        public static string COLUMN_FREE_SET_CONTENT = "FREE_SET_CONTENT";

        /// <summary>
        /// <para>機能：コンストラクタ</para>
        /// <para>備考：</para>
        /// </summary>
         public B0201LayoutHMenu1DataAccess(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // The columns are defined here, so every instance has its schema before Run is called.
            // The logger is created for this class's type.
            this.SiteId = siteId;
            this.SiteFolderName = siteFolderName;
            this.CgiPass = cgiPass;
            this.textConverter = textConverter;
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            this.SetUpTabDataTable();
        }

        /// <summary>
        /// <para>機能：データテーブル定義設定する</para>
        /// <para>備考：</para>
        /// </summary>
        public void SetUpTabDataTable()
        {
            // Eight columns: SITE_ID, filled from SiteId, plus seven taken from the file; the two
            // Int32 columns also hold DBNull. The constructor already calls this method, so
            // calling it again would add duplicate column names, which DataTable rejects.
            LayoutHMenu1DataTable.Columns.Add(COLUMN_SITE_ID, typeof(Int32));
            LayoutHMenu1DataTable.Columns.Add(COLUMN_SET_MODE, typeof(String));
            LayoutHMenu1DataTable.Columns.Add(COLUMN_DISP_POSITION, typeof(String));
            LayoutHMenu1DataTable.Columns.Add(COLUMN_MODULE_INTERVAL, typeof(Int32));
            LayoutHMenu1DataTable.Columns.Add(COLUMN_MENU_WIDTH, typeof(Int32));
            LayoutHMenu1DataTable.Columns.Add(COLUMN_MENU_WIDTH_UNIT, typeof(String));
            LayoutHMenu1DataTable.Columns.Add(COLUMN_BKCOLOR, typeof(String));
            LayoutHMenu1DataTable.Columns.Add(COLUMN_FREE_SET_CONTENT, typeof(String));
         }

        /// <summary>
        /// <para>機能：テキストファイルを読み込み、DTへ書き込む</para>
        /// <para>備考：</para>
        /// </summary>

        public new void Run()
        {
            // Run is declared with new, so it hides the base member instead of overriding it. A
            // call through a B0201BaseClass reference does not reach this method.
            FileStream fs = null;
            StreamReader sr = null;
            string str = String.Empty;
            string[] data;
                try
                {
                    if (File.Exists(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION))
                    {
                        fs = new FileStream(SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION, FileMode.Open);

                        // This file is always decoded as code page 932; there is no UTF-8 marker
                        // check here.
                        sr = new StreamReader(fs, Encoding.GetEncoding(932));

                        // The whole file is read at once and split on tabs, not on lines, so it is
                        // expected to hold one record. A trailing newline stays inside the last
                        // field, and a second seven-field line would make thirteen fields.
                        str = sr.ReadToEnd();

                        // 行をTABで分割
                        data = str.Split('\t');

                        // Seven fields are required, since SITE_ID is not in the file. A record
                        // whose last field is empty still splits into seven, while a missing tab
                        // gives six and throws.
                        if (data.Length != COLUMNS_NUMBER)
                        {
                            lock (this)
                            {
                                log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラー");
                                log.Debug("カラム数が正しくありません。");
                                log.Debug("読み込みデータ：" + str);
                            }
                            log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                            throw new AdvanceException("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                        }

                        DataRow dataRow = LayoutHMenu1DataTable.NewRow();

                        // DataRowに取り込んだデータをセットする
                        dataRow[COLUMN_SITE_ID] = SiteId;
                        dataRow[COLUMN_SET_MODE] = textConverter.TextConvert(data[0]);
                        dataRow[COLUMN_DISP_POSITION] = textConverter.TextConvert(data[1]);

                        // An empty interval or width field becomes DBNull instead of going to
                        // int.Parse. Other non-numeric text throws FormatException, and values
                        // beyond the Int32 range throw OverflowException; both are handled below.
                        if(data[2].Equals("")){
                            dataRow[COLUMN_MODULE_INTERVAL] = System.DBNull.Value;
                        }
                        else{
                            dataRow[COLUMN_MODULE_INTERVAL] = int.Parse(data[2]);
                        }

                        if(data[3].Equals("")){
                            dataRow[COLUMN_MENU_WIDTH] = System.DBNull.Value;
                        }
                        else{
                            dataRow[COLUMN_MENU_WIDTH] = int.Parse(data[3]);
                        }

                        dataRow[COLUMN_MENU_WIDTH_UNIT] = textConverter.TextConvert(data[4]);
                        dataRow[COLUMN_BKCOLOR] = textConverter.TextConvert(data[5]);
                        // The last field goes through TextEditConvert, while the other text fields
                        // use TextConvert.
                        dataRow[COLUMN_FREE_SET_CONTENT] = textConverter.TextEditConvert(data[6]);

                        LayoutHMenu1DataTable.Rows.Add(dataRow);

                    }
                    else
                    {
                        // A missing file is logged at debug level, and Run returns before Insert,
                        // so nothing is written for this site.
                        lock (this)
                        {
                            log.Debug("レイアウトパーツパーツ縦メニュー１ファイル情報データファイルがありませんでした。");
                            log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                        }
                        return;
                    }
                }
                catch (IOException ioe)
                {
                    lock (this)
                    {
                        log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラー(I/Oエラー)");
                        log.Debug("読み込みファイル：" + SITE_PASS + SiteFolderName + TMP_PASS + FILE_NAME + DAT_EXTENSION);
                        log.Debug(ioe.ToString());
                    }
                    throw new AdvanceException("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
                }
                catch (ArgumentException ae)
                {
                    // These handlers also log str, which after ReadToEnd holds the whole file
                    // text. They then rethrow an AdvanceException with the cause as the inner
                    // exception.
                    lock (this)
                    {
                        log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラー(引数例外)");
                        log.Debug("読み込みデータ：" + str);
                        log.Debug(ae.ToString());
                    }
                    throw new AdvanceException("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラーが発生しました(引数例外)。", ae);
                }
                catch (FormatException fe)
                {
                    lock (this)
                    {
                        log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラー(不正な文字)");
                        log.Debug("読み込みデータ：" + str);
                        log.Debug(fe.ToString());
                    }
                    throw new AdvanceException("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラーが発生しました(不正な文字)。", fe);
                }
                catch (OverflowException ofe)
                {
                    lock (this)
                    {
                        log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラー(オーバーフロー)");
                        log.Debug("読み込みデータ：" + str);
                        log.Debug(ofe.ToString());
                    }
                    throw new AdvanceException("レイアウトパーツパーツ縦メニュー１ファイル情報データファイル読み込み処理でエラーが発生しました(オーバーフロー)。", ofe);
                }
                finally
                {
                    // On the missing-file return, fs is still null and nothing is closed.
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }

            // 取得したデータをデータベースに挿入する
            Insert();
        }
        
        /// <summary>
        /// <para>機能：テーブルの書き込みをする</para>
        /// <para>備考：更新は、明細単位にデータベースで</para>
        /// </summary>
        public void Insert()
        {
            AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();

            // ===== INSERT文の実行 =====
            const string INSERT_SQL = "INSERT INTO DT_LAYOUT_HMENU1 " +
                                    " ( SITE_ID, SET_MODE, DISP_POSITION, MODULE_INTERVAL " +
                                    " , MENU_WIDTH, MENU_WIDTH_UNIT, BKCOLOR, FREE_SET_CONTENT ) "
                                    + " VALUES ( ? " +
                                    " , ? " +
                                    " , ? " +
                                    " , ? " +
                                    " , ? " +
                                    " , ? " +
                                    " , ? " +
                                    " , ? ) ";

            // After one Run the table holds a single row. With any positive limit, hercisu is 1
            // and loopCnt becomes 1, so exactly one transaction is opened.
            int hercisu = LayoutHMenu1DataTable.Rows.Count % LIMIT_RECODE_NUMBER;

            int loopCnt = LayoutHMenu1DataTable.Rows.Count / LIMIT_RECODE_NUMBER;
            if (hercisu > 0)
            {
                loopCnt = loopCnt + 1;
            }

            int x = 0;
            
            // N件データループする
            for (int j = 0; j < loopCnt; j++)
            {
                util.BeginTrans();

                // The loop breaks when j * LIMIT_RECODE_NUMBER + i reaches the row count. With one
                // row it inserts row 0 and breaks at i = 1.
                for(int i=0;i<LIMIT_RECODE_NUMBER;i++){
                
                  if(((j*LIMIT_RECODE_NUMBER)+i) >=  LayoutHMenu1DataTable.Rows.Count){
                        break;
                  }
                    //　取り込んだデータ（テーブルのデータ）の番目を取る
                    x = ((j*LIMIT_RECODE_NUMBER)+i);
                 
                    DataRow rowBuf = LayoutHMenu1DataTable.Rows[x];

                    // OleDb matches ? markers by position, so the eight parameters must follow the
                    // column order in INSERT_SQL. Empty interval and width values reach the
                    // database as the DBNull stored in the row.
                    OleDbCommand cmd = new OleDbCommand(INSERT_SQL);
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_SITE_ID, rowBuf[(COLUMN_SITE_ID)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_SET_MODE, rowBuf[(COLUMN_SET_MODE)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_DISP_POSITION, rowBuf[(COLUMN_DISP_POSITION)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_MODULE_INTERVAL, rowBuf[(COLUMN_MODULE_INTERVAL)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_MENU_WIDTH, rowBuf[(COLUMN_MENU_WIDTH)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_MENU_WIDTH_UNIT, rowBuf[(COLUMN_MENU_WIDTH_UNIT)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_BKCOLOR, rowBuf[(COLUMN_BKCOLOR)]));
                    cmd.Parameters.Add(new OleDbParameter(COLUMN_FREE_SET_CONTENT, rowBuf[(COLUMN_FREE_SET_CONTENT)]));
                    try
                    {
                        util.Update(cmd);
                    }
                    catch (AdvanceException ae)
                    {
                        // The open transaction is rolled back before a SystemException ends the
                        // write. Any earlier committed batch stays in place.
                        util.Rollback();

                        lock (this)
                        {
                            log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報DB書き込み処理でエラー(更新エラー)");
                            log.Debug(ae.ToString());
                        }
                        throw new SystemException("レイアウトパーツパーツ縦メニュー１ファイル情報DB書き込み処理でエラーが発生しました(更新エラー)。", ae);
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
                        log.Error("レイアウトパーツパーツ縦メニュー１ファイル情報DB書き込み処理でエラー(コミットエラー)");
                        log.Debug(ae.ToString());
                    }
                    throw new SystemException("レイアウトパーツパーツ縦メニュー１ファイル情報DB書き込み処理でエラーが発生しました(コミットエラー)。", ae);
                }
            }
        }
    }
}
