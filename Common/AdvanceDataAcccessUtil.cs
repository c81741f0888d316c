/*
 * Wraps OLE DB access so callers either run each command on its own short-lived connection or
 * group several commands into one transaction. BeginTrans opens a connection and a transaction and
 * keeps both in fields. Update and Search pass their commands to Execute, which reuses those
 * fields while a transaction is open. Commit or Rollback ends the transaction, and Close clears
 * both fields, which returns the instance to standalone mode. Every failure is rethrown as
 * AdvanceException with the cause attached.
 */
using System;
using System.Data;
using System.Data.OleDb;
using SHARP.Advance.Win.Common.Properties;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// データベースアクセスの共通クラスです。BeginTrans から Commit / Rollback までは一つの接続とトランザクションで実行します。
    /// </summary>
    public class AdvanceDataAcccessUtil
    {
        /// <summary>トランザクション中の接続</summary>
        private OleDbConnection connection;

        /// <summary>実行中のトランザクション</summary>
        private OleDbTransaction transaction;

        /// <summary>
        /// トランザクションを開始します。
        /// </summary>
        public void BeginTrans()
        {
            try
            {
                connection = Open();
                transaction = connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                // Close disposes of a connection that opened but could not begin a transaction,
                // and leaves both fields null.
                Close();
                throw new AdvanceException("トランザクションを開始できませんでした。", ex);
            }
        }

        /// <summary>
        /// トランザクションを確定します。
        /// </summary>
        public void Commit()
        {
            try
            {
                // Needs a prior BeginTrans; with transaction null this call throws, and the error
                // surfaces as AdvanceException.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                throw new AdvanceException("コミットに失敗しました。", ex);
            }
            finally
            {
                // Close runs whether or not the commit succeeded, so a Rollback after a failed
                // Commit finds transaction null and only closes.
                Close();
            }
        }

        /// <summary>
        /// トランザクションを取り消します。
        /// </summary>
        public void Rollback()
        {
            try
            {
                // The null check lets Rollback be called after Commit or after a failed BeginTrans
                // without a second error.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
            }
            catch (Exception ex)
            {
                throw new AdvanceException("ロールバックに失敗しました。", ex);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// 更新系の SQL を実行します。トランザクション中はその中で、それ以外は単独で実行します。
        /// </summary>
        public int Update(OleDbCommand command)
        {
            return Execute(command, delegate { return command.ExecuteNonQuery(); });
        }

        /// <summary>
        /// 検索系の SQL を実行し、結果を DataSet で返します。
        /// </summary>
        public DataSet Search(OleDbCommand command)
        {
            return Execute(command, delegate
            {
                DataSet ds = new DataSet();
                // The adapter fills through the connection that Execute assigned; Execute closes a
                // standalone connection only after this returns.
                new OleDbDataAdapter(command).Fill(ds);
                return ds;
            });
        }

        private T Execute<T>(OleDbCommand command, Func<T> run)
        {
            OleDbConnection own = null;
            try
            {
                // A non-null transaction means BeginTrans ran with no Commit or Rollback since, so
                // the command must carry both the shared connection and the transaction.
                if (transaction != null)
                {
                    command.Connection = connection;
                    command.Transaction = transaction;
                }
                else
                {
                    own = Open();
                    command.Connection = own;
                }
                return run();
            }
            catch (Exception ex)
            {
                // The SQL text is appended to the message so the failing statement is visible;
                // parameter values are not included.
                throw new AdvanceException("SQL の実行に失敗しました。" + command.CommandText, ex);
            }
            finally
            {
                // Only a connection opened here is closed; the transaction's connection stays open
                // until Commit or Rollback.
                if (own != null)
                {
                    own.Close();
                }
            }
        }

        private static OleDbConnection Open()
        {
            OleDbConnection con = new OleDbConnection(Settings.Default.ConnectionString);
            con.Open();
            return con;
        }

        private void Close()
        {
            if (connection != null)
            {
                connection.Close();
            }
            // Both fields are cleared even when connection was already null, so the next Execute
            // runs standalone.
            connection = null;
            transaction = null;
        }
    }
}
