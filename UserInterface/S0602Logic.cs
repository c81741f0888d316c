/*
 * Reads and writes the page-settings columns of the current page's DT_PAGE row, keyed by SiteId
 * and PageId from AdvanceProperties. COLUMNS fixes the column order that both SQL statements and
 * their parameter lists use.
 */
using System.Data;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.UserInterface
{
    /// <summary>
    /// 『ページ設定』ロジック クラスです。
    /// </summary>
    internal class S0602Logic
    {
        /// <summary>画面の項目の列(S0602_Load が読む順)</summary>
        private static readonly string[] COLUMNS = {
            S0602.COLUMN_SITE_INFO_INHERIT_FLG, S0602.COLUMN_TITLE, S0602.COLUMN_OUTLINE_OF_PAGE,
            S0602.COLUMN_KEYWORD1, S0602.COLUMN_KEYWORD2, S0602.COLUMN_KEYWORD3, S0602.COLUMN_KEYWORD4, S0602.COLUMN_KEYWORD5,
            S0602.COLUMN_KEYWORD6, S0602.COLUMN_KEYWORD7, S0602.COLUMN_KEYWORD8, S0602.COLUMN_KEYWORD9, S0602.COLUMN_KEYWORD10 };

        /// <summary>
        /// 現在のページの DT_PAGE の行を返します。
        /// </summary>
        internal static DataTable GetPageData()
        {
            // Runs on its own connection, because the new util has no transaction; if no row
            // matches, the returned table is empty.
            OleDbCommand command = new OleDbCommand("SELECT " + string.Join(", ", COLUMNS) + " FROM DT_PAGE WHERE SITE_ID = ? AND PAGE_ID = ?");
            AddPageKey(command);
            return new AdvanceDataAcccessUtil().Search(command).Tables[0];
        }

        /// <summary>
        /// 画面の項目を入れる空のテーブルを返します。
        /// </summary>
        internal static DataTable GetPageDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(S0602.COLUMN_SITE_INFO_INHERIT_FLG, typeof(bool));
            // Starts at 1 because COLUMNS[0] is the flag column added above as bool; the remaining
            // columns are strings.
            for (int i = 1; i < COLUMNS.Length; i++)
            {
                dt.Columns.Add(COLUMNS[i], typeof(string));
            }
            return dt;
        }

        /// <summary>
        /// テーブルの行を現在のページに、呼び出し元のトランザクションで書き込みます。
        /// </summary>
        internal static void SavePageData(DataTable dt, AdvanceDataAcccessUtil util)
        {
            // Joining with " = ?, " and appending a final " = ?" gives "SET A = ?, B = ? WHERE
            // ..." for columns A and B.
            OleDbCommand command = new OleDbCommand("UPDATE DT_PAGE SET " + string.Join(" = ?, ", COLUMNS) + " = ? WHERE SITE_ID = ? AND PAGE_ID = ?");
            foreach (string column in COLUMNS)
            {
                // Values are added in COLUMNS order, and AddPageKey then adds the keys, which
                // matches the positional ? order. Only the first row of dt is written.
                command.Parameters.Add(new OleDbParameter(column, dt.Rows[0][column]));
            }
            AddPageKey(command);
            util.Update(command);
        }

        private static void AddPageKey(OleDbCommand command)
        {
            command.Parameters.Add(new OleDbParameter("SITE_ID", AdvanceProperties.SiteId));
            command.Parameters.Add(new OleDbParameter("PAGE_ID", AdvanceProperties.PageId));
        }
    }
}
