using System;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// アプリケーション例外クラスです。
    /// </summary>
    public class AdvanceException : Exception
    {
        public AdvanceException(string message) : base(message)
        {
        }

        public AdvanceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
