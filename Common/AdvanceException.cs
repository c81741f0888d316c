using System;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// アプリケーション例外クラスです。
    /// </summary>
    public class AdvanceException : Exception
    {
        /// <summary>メッセージを指定して例外を作ります。</summary>
        public AdvanceException(string message) : base(message)
        {
        }

        /// <summary>メッセージと原因の例外を指定して例外を作ります。</summary>
        public AdvanceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
