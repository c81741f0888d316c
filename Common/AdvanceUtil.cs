/*
 * Converts loosely typed values, such as database fields, to integers with a fallback, and checks
 * input text for forbidden characters.
 */
using System;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// 共通ユーティリティクラスです。
    /// </summary>
    public static class AdvanceUtil
    {
        /// <summary>
        /// 値を整数に変換します。変換できない値(null、DBNull、数値でない文字列)は 0 を返します。
        /// </summary>
        public static int ConvInt(object value)
        {
            return ConvInt(value, 0);
        }

        /// <summary>
        /// 値を整数に変換します。変換できない値(null、DBNull、数値でない文字列)は defaultValue を返します。
        /// </summary>
        public static int ConvInt(object value, int defaultValue)
        {
            int result;
            // Parsing goes through the string form, so 12 and "12" give 12, while 12.5, "1e3" or a
            // number beyond int range give defaultValue.
            if (value == null || value == DBNull.Value || !int.TryParse(Convert.ToString(value), out result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 制御文字を含まないときに true を返します。singleLine が false(複数行の入力欄)のときは改行(CR、LF)を許します。
        /// </summary>
        public static bool IsValidMasterData(string text, bool singleLine)
        {
            // null is treated as empty and passes; tab is a control character and is rejected even
            // when singleLine is false.
            foreach (char c in text ?? string.Empty)
            {
                if (char.IsControl(c) && (singleLine || (c != '\r' && c != '\n')))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 半角カンマを含まないときに true を返します。
        /// </summary>
        public static bool IsValidDocumentaryForm(string text)
        {
            return (text ?? string.Empty).IndexOf(',') < 0;
        }
    }
}
