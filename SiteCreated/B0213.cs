/*
 * Collects text-conversion and input-validation helpers. ReadTextCinvert loads tab-separated
 * replacement rules from a settings file under the server path into textConvertList, and
 * TextConvert or TextEditConvert apply them; with no rules loaded, neither changes the text. Each
 * Init...IdCheck method fills a table through a data-access object, and the matching
 * Resolution...IdCheck method looks ids up in it, so the Init call must come first. The remaining
 * methods are self-contained converters and value checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated
{
    /// <summary>
    /// サイト作成処理クラスの親クラス
    /// </summary>
    class B0213
    {
        /// <summary>
        /// 登録するカラム数
        /// </summary>
        protected static int COLUMNS_NUMBER = 3;

        /// <summary>
        /// テキスト置換リスト読み込み設定ファイル
        /// </summary>
        protected static string TEXT_CONVERT_PASS = @"make\common\textConvert.dat";

        /// <summary>
        /// 更新可能を表すDBのテータ
        /// </summary>
        public const int DB_TRUE = -1;

        /// <summary>
        /// 更新不可を表すDBのデータ
        /// </summary>
        public const int DB_FALSE = 0;

        /// <summary>
        /// 入力タイプ コントロール:TEXT
        /// </summary>
        public const string INPUT_TYPE_TEXT = "T";

        /// <summary>
        /// 入力タイプ コントロール:TEXT AREA
        /// </summary>
        public const string INPUT_TYPE_AREA = "A";

        /// <summary>
        /// 入力タイプ コントロール:RADIO
        /// </summary>
        public const string INPUT_TYPE_RADIO = "R";

        /// <summary>
        /// 入力タイプ コントロール:CHEKBOX
        /// </summary>
        public const string INPUT_TYPE_CHEKBOX = "C";

        /// <summary>
        /// 入力タイプ コントロール:SELECT
        /// </summary>
        public const string INPUT_TYPE_SELECT = "S";

        /// <summary>
        /// 入力タイプ コントロール:MAIL
        /// </summary>
        public const string INPUT_TYPE_MAIL = "M";

        /// <summary>
        /// 入力タイプ コントロール:ADDRESS
        /// </summary>
        public const string INPUT_TYPE_ADDRESS = "J";

        /// <summary>
        /// 入力タイプ コントロール:DATE
        /// </summary>
        public const string INPUT_TYPE_DATE = "B";

        /// <summary>
        /// 入力タイプ コントロール:NUMERIC
        /// </summary>
        public const string INPUT_TYPE_NUMERIC = "N";

        /// <summary>
        /// ログ出力インスタンス
        /// </summary>
        protected Logging log = null;

        /// <summary>
        /// 商品カテゴリデータテーブル
        /// </summary>
        protected DataTable itemCategoryDataTable = null;

        /// <summary>
        /// スレッド処理中のロックオブジェクト：itemCategoryDataTable
        /// </summary>
        private Object itemCategoryDataTableLock = new Object();

        /// <summary>
        /// 商品カテゴリデータテーブル
        /// </summary>
        public DataTable ItemCategoryDataTable
        {
            // The lock guards only reading or replacing the table reference; work done on the
            // returned table itself is not covered.
            get { lock (this.itemCategoryDataTableLock) { return this.itemCategoryDataTable; } }
            set { lock (this.itemCategoryDataTableLock) { this.itemCategoryDataTable = value; } }
        }

        /// <summary>
        /// 商品データテーブル
        /// </summary>
        protected DataTable itemDataTable = null;

        /// <summary>
        /// スレッド処理中のロックオブジェクト：itemDataTable
        /// </summary>
        private Object itemDataTableLock = new Object();

        /// <summary>
        /// 商品データテーブル
        /// </summary>
        public DataTable ItemDataTable
        {
            // Same pattern as ItemCategoryDataTable, with its own lock object so the two tables
            // never block each other.
            get { lock (this.itemDataTableLock) { return this.itemDataTable; } }
            set { lock (this.itemDataTableLock) { this.itemDataTable = value; } }
        }

        /// <summary>
        /// テキスト置換リスト
        /// </summary>
        protected List<TextConvert> textConvertList = new List<TextConvert>();

        /// <summary>
        /// サーバーパス
        /// </summary>
        protected string pass = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public B0213(string pass)
        {
            // Used as a prefix: ReadTextCinvert joins it directly with the relative settings path,
            // so it must end with its own separator.
            this.pass = pass;

            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// 文字変換を行います。
        /// </summary>
        public String CRConvert(String targetText)
        {
            // Turns the sequences \n\r\n and then \r\n\r into a single \r\n; for example
            // "a\n\r\nb" becomes "a\r\nb" and "a\r\n\rb" becomes "a\r\nb".
            String conText = targetText.Replace("\n\r\n", "\r\n");
            conText = conText.Replace("\r\n\r", "\r\n");

            return conText;
        }

        /// <summary>
        /// SJISにエンコードされた文字列を戻します。
        /// </summary>
        /// <param name="bstr">エンコードされているbyte型文字列</param>
        public String EncodingsSiftJis(byte[] bstr)
        {
            System.Text.Encoding sjisEnc = System.Text.Encoding.GetEncoding("shift-jis");

            // The whole array is decoded in one call; a null array makes GetString throw.
            String str = sjisEnc.GetString(bstr);

            // 文字化け対象文字を変換する
            str = str.Replace("～", "〜");
            // Each Replace swaps one character produced by the decode for another code point, in
            // this order, over the whole string; the last one turns every yen sign into a
            // backslash.
            str = str.Replace("∥", "‖");
            str = str.Replace("－", "−");
            str = str.Replace("￠", "¢");
            str = str.Replace("￡", "£");
            str = str.Replace("￢", "¬");
            str = str.Replace("¥", @"\");

            return str;
        }

        /// <summary>
        /// 改行変換を行います。
        /// </summary>
        public string ReturnConvert(string targetText)
        {
            // One left-to-right pass replaces each pair of newlines with one, so three in a row
            // become two: "a\r\n\r\n\r\nb" becomes "a\r\n\r\nb".
            return targetText.Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine);
        }

        /// <summary>
        /// 置換リストを読み込みます。
        /// </summary>
        public void ReadTextCinvert()
        {
            FileStream fs = null;

            // まだファイルから読み出してない文字列
            System.String line = String.Empty;

            // 読み込んだ文字列を登録する配列
            System.String[] data;

            // たくさんのデータを読みだすにはStreamReaderよりも、1つのデータずつ処理になるBinaryReaderの
            // 方が処理速度が速い。BinaryReaderでは１行ごとの読み出しが出来ないのでこのプログラムではこれを使うidは出来ない。
            // そのため、iniファイルでなくtxtファイルに変更
            StreamReader sr = null;

            // lockのために使用するオブジェクト
            lock (this)
            {
            }

            // Every line becomes one TextConvert entry appended in file order; the list is not
            // cleared first, so a second call adds every entry again.
            try
            {
                // 置換リストを文字列型で全量読み込み
                fs = new FileStream(pass + @TEXT_CONVERT_PASS, FileMode.Open, FileAccess.Read, FileShare.Read);
                // No encoding is given, so the reader uses UTF-8 unless the file starts with a
                // byte-order mark.
                sr = new StreamReader(fs);

                while ((line = sr.ReadLine()) != null)
                {
                    TextConvert TextConvert = new TextConvert();

                    lock (this)
                    {
                    }

                    // タブをdelimiterにします。配列dataにidに必要な文字列を渡す。
                    data = line.Split('\t');
                    // Exactly three tab-separated columns are required: id, search text and
                    // replacement. A blank line splits into one element and also stops the load
                    // here.
                    if (data.Length != COLUMNS_NUMBER)
                    {
                        lock (this)
                        {
                            log.Error("置換リスト読み込み処理でエラー");
                            log.Debug("カラム数が正しくありません。");
                            log.Debug("読み込みデータ：" + line);
                        }
                        log.Error("置換リスト読み込み処理でエラーが発生しました。カラム数が正しくありません。");

                        // Entries added before the bad line stay in textConvertList.
                        throw new AdvanceException("置換リスト読み込み処理でエラーが発生しました。カラム数が正しくありません。");
                    }

                    // datからTEXT_CONVERTの各フィールドに登録
                    TextConvert.Id = data[0];
                    // HitString must not be empty, because TextConvert passes it to
                    // String.Replace, which rejects an empty search string.
                    TextConvert.HitString = data[1];
                    TextConvert.SubstitutionString = data[2];

                    // 改行および、タブが対象置換文字列の場合、制御文字に置き換える。
                    if (data[2].Equals(@"\r\n"))
                    {
                        // The file writes newline and tab as the literal text \r\n and \t; only a
                        // third column that is exactly one of those becomes a control character,
                        // and the same text inside a longer value stays literal.
                        TextConvert.SubstitutionString = Environment.NewLine;
                    }
                    if (data[2].Equals(@"\t"))
                    {
                        TextConvert.SubstitutionString = "\t";
                    }

                    // Position matters: TextConvert applies entries in this order and
                    // TextEditConvert picks them by index.
                    textConvertList.Add(TextConvert);
                }
            }
            catch (IOException ioe)
            {
                lock (this)
                {
                    log.Error("置換リスト読み込み処理でエラー(I/Oエラー)");
                    log.Debug("読み込みファイル：" + TEXT_CONVERT_PASS);
                    log.Debug(ioe.ToString());
                }
                // A missing settings file raises FileNotFoundException, an IOException, and so
                // lands here; each catch rethrows as AdvanceException with the original as inner
                // exception.
                throw new AdvanceException("置換リスト読み込み処理でエラーが発生しました(I/Oエラー)。", ioe);
            }
            catch (ArgumentException ae)
            {
                lock (this)
                {
                    log.Error("置換リスト読み込み処理でエラー(引数例外)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(ae.ToString());
                }
                throw new AdvanceException("置換リスト読み込み処理でエラーが発生しました(引数例外)。", ae);
            }
            catch (FormatException fe)
            {
                lock (this)
                {
                    log.Error("置換リスト読み込み処理でエラー(不正な文字)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(fe.ToString());
                }
                throw new AdvanceException("置換リスト読み込み処理でエラーが発生しました(不正な文字)。", fe);
            }
            catch (OverflowException oe)
            {

                lock (this)
                {
                    log.Error("置換リスト読み込み処理でエラー(オーバーフロー)");
                    log.Debug("読み込みデータ：" + line);
                    log.Debug(oe.ToString());
                }
                throw new AdvanceException("置換リスト読み込み処理でエラーが発生しました(オーバーフロー)。", oe);

            }
            finally
            {
                if (sr != null)
                {
                    // Closing the reader also closes the FileStream it wraps.
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// テキストファイルの置換処理を行います。
        /// </summary>
        public string TextConvert(string targetText)
        {
            String conText = targetText;

            // HitStringを含むテキストをSubstitutionStringで置換処理する。
            for (int i = 0; i < this.textConvertList.Count; i++)
            {
                // Each rule works on the result of the previous ones, so rules a→b then b→c turn
                // "a" into "c".
                conText = conText.Replace(this.textConvertList[i].HitString, this.textConvertList[i].SubstitutionString);
            }
         
            return conText;
        }

        /// <summary>
        /// テキストファイルの置換処理を行います。(編集サイト用)
        /// </summary>
        public string TextEditConvert(string targetText)
        {
            string conText = targetText;
            // HitStringを含むテキストをSubstitutionStringで置換処理する。
            for (int i = 0; i < this.textConvertList.Count; i++)
            {
                // Only entries at positions 7, 8 and 9, the eighth to tenth lines of the file, are
                // applied; with fewer than eight entries the text is returned unchanged.
                if (7 <= i && i <= 9)
                {
                    conText = conText.Replace(this.textConvertList[i].HitString, this.textConvertList[i].SubstitutionString);
                }
            }

            return conText;
        }

        /// <summary>
        /// 数値の文字列をboolean型に変換します。
        /// </summary>
        public Boolean ConvBoolean(string stringData)
        {
            try
            {
                // Convert.ToInt32 returns 0 for null, so null gives false; any non-zero number,
                // such as DB_TRUE (-1) or 1, gives true. Non-numeric text raises FormatException,
                // logged and rethrown here, while an out-of-range number raises OverflowException,
                // which is not caught.
                Int32 Int32 = Convert.ToInt32(stringData);

                if (Int32 == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (FormatException e)
            {
                log.Debug(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 解像度データが正しいか判定します。
        /// </summary>
        public bool ResolutionDecimalCheck(decimal inputData)
        {
            //入力データが負でない場合のみ
            if (inputData >= 0)
            {
                // Zero counts as valid; only negative values are rejected.
                return true;
            }

            return false;
        }

        /// <summary>
        /// カテゴリID存在チェックに使用するデータを取得します。
        /// </summary>
        public void InitResolutionCategoryIdCheck(string executablePath, int siteId, string siteCreateMode, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // The same converter instance is passed on; only the analysed category table is kept
            // after this call.
            B0205 itemCategoryDataAccess = new B0205(executablePath, siteId, siteCreateMode, siteFolderName, cgiPass, textConverter);

            // カテゴリテーブルの解析
            itemCategoryDataAccess.MasterAnalysis();

            ItemCategoryDataTable = itemCategoryDataAccess.ItemCategoryDataTable;
        }

        /// <summary>
        /// カテゴリIDが正しいか判定します。
        /// </summary>
        public bool ResolutionCategoryIdCheck(int categoryId)
        {
            // Filter compares the category-id column with the number in quotes, e.g. <column> =
            // '12'; ItemCategoryDataTable must already be set by InitResolutionCategoryIdCheck.
            string dataTablepassString = B0205.COLUMN_CMD_CATEGORY_ID + " = '" + categoryId + "'";
            DataRow[] itemCategoryDataRow = ItemCategoryDataTable.Select(dataTablepassString);

            log.Debug("ResolutionCategoryIdCheck ヒット数:" + itemCategoryDataRow.Length);
            // Exactly one match is valid; no match and duplicate ids both give false.
            if (itemCategoryDataRow.Length == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 商品存在チェックに使用するデータを取得します。
        /// </summary>
        public void InitResolutionItemIdCheck(int siteId, string siteFolderName, string cgiPass, B0213 textConverter)
        {
            // Same pattern as InitResolutionCategoryIdCheck, keeping only the analysed item table.
            DAO.B0201ItemDataAccess itemDataAccess = new DAO.B0201ItemDataAccess(siteId, siteFolderName, cgiPass, textConverter);

            // 商品データの解析
            itemDataAccess.MasterAnalysis();

            ItemDataTable = itemDataAccess.ItemDataTable;
        }

        /// <summary>
        /// 商品IDが正しいか判定します。
        /// </summary>
        public bool ResolutionItemIdCheck(string itemId)
        {
            // Null becomes empty, and each single quote is doubled so it stays inside the quoted
            // literal: A'B becomes 'A''B'. Requires ItemDataTable from InitResolutionItemIdCheck.
            string dataTablepassString = DAO.B0201ItemDataAccess.COLUMN_CMD_BASIC_ID + " = '" + (itemId ?? string.Empty).Replace("'", "''") + "'";
            DataRow[] itemCategoryDataRow = ItemDataTable.Select(dataTablepassString);

            log.Debug("ResolutionItemIdCheck ヒット数:" + itemCategoryDataRow.Length);
            if (itemCategoryDataRow.Length == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 商品表示入力タイプが正しいか判定します。
        /// </summary>
        public bool ResolutionInputTypeCheck(string inputType)
        {
            //入力タイプに A、R、C、S 以外が指定されたとき。
            if (inputType.Equals(INPUT_TYPE_AREA) || inputType.Equals(INPUT_TYPE_RADIO) || inputType.Equals(INPUT_TYPE_CHEKBOX) || 
                inputType.Equals(INPUT_TYPE_SELECT) || inputType.Equals(string.Empty))
            {
                // Reached for area, radio, checkbox, select or an empty string; text and the other
                // types accepted by ResolutionInputTypeAllCheck fail, and a null inputType throws
                // at the first Equals.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 全入力タイプが正しいか判定します。(編集サイト用)
        /// </summary>
        public bool ResolutionInputTypeAllCheck(string inputType)
        {
            //入力タイプに A、R、C、S 以外が指定されたとき。
            if (inputType.Equals(INPUT_TYPE_TEXT) || inputType.Equals(INPUT_TYPE_AREA) || inputType.Equals(INPUT_TYPE_RADIO) || 
                inputType.Equals(INPUT_TYPE_CHEKBOX) || inputType.Equals(INPUT_TYPE_SELECT) || inputType.Equals(INPUT_TYPE_MAIL) || 
                inputType.Equals(INPUT_TYPE_ADDRESS) || inputType.Equals(INPUT_TYPE_DATE) || inputType.Equals(INPUT_TYPE_NUMERIC))
            {
                // Reached for each of the nine INPUT_TYPE constants; unlike
                // ResolutionInputTypeCheck, an empty string fails.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 商品表示、在庫切り替え表示が正しいか判定します。
        /// </summary>
        public bool ResolutionInputDispCheck(int stockDisp, int mainDisp)
        {
            //商品表示するとき、在庫切り替え表示する時、あるいはその逆の時。
            if ( ( stockDisp > 0 && mainDisp == 0 ) || ( stockDisp == 0 && mainDisp > 0 ) )
            {
                // True only when exactly one value is positive and the other is zero: (1,0) and
                // (0,3) pass, while (0,0), (2,2) and any negative value fail.
                return true;
            }

            return false;
        }
    }
}
