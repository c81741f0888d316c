/*
 * Marks a form of the current site as needing republication by replacing its DT_JOB_SCHEDULE row,
 * then commits the caller's open transaction.
 */
using System;
using System.Data.OleDb;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// 設定が変わり、再公開が必要な画面を記録します(DT_JOB_SCHEDULE)。
    /// </summary>
    public class JobSchedule
    {
        /// <summary>
        /// 現在のサイトの formId の設定が変わったことを呼び出し元のトランザクションで記録し、そのトランザクションを確定します。
        /// 失敗したときはロールバックして例外を投げ直します。
        /// </summary>
        public void Schedule(string formId, AdvanceDataAcccessUtil util)
        {
            try
            {
                // Deleting before inserting leaves exactly one row for this SITE_ID and FORM_ID,
                // however often the form is scheduled.
                foreach (string sql in new string[] {
                    "DELETE FROM DT_JOB_SCHEDULE WHERE SITE_ID = ? AND FORM_ID = ?",
                    "INSERT INTO DT_JOB_SCHEDULE (SITE_ID, FORM_ID) VALUES (?, ?)" })
                {
                    OleDbCommand command = new OleDbCommand(sql);
                    // OLE DB binds ? by position, so the parameters must be added in SITE_ID,
                    // FORM_ID order; their names are not used for binding.
                    command.Parameters.Add(new OleDbParameter("SITE_ID", AdvanceProperties.SiteId));
                    command.Parameters.Add(new OleDbParameter("FORM_ID", formId));
                    util.Update(command);
                }
                util.Commit();
            }
            catch (Exception)
            {
                // Rollback also closes the connection, so the caller's transaction is over when
                // the exception reaches it.
                util.Rollback();
                throw;
            }
        }
    }
}
