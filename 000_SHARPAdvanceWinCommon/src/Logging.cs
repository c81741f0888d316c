using System;
using System.IO;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// ログ出力クラスです。実行ファイルと同じフォルダの SHARP.Advance.Win.log に追記します。
    /// </summary>
    public class Logging
    {
        /// <summary>ログファイルへの書き込みを直列化するロック</summary>
        private static readonly object fileLock = new object();

        /// <summary>ログファイルのパス</summary>
        private static readonly string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SHARP.Advance.Win.log");

        /// <summary>出力元のクラス名</summary>
        private readonly string name;

        public Logging(Type type)
        {
            name = type == null ? "" : type.FullName;
        }

        public void Debug(object message) { Write("DEBUG", message); }

        public void Info(object message) { Write("INFO", message); }

        public void Warn(object message) { Write("WARN", message); }

        public void Error(object message) { Write("ERROR", message); }

        private void Write(string level, object message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + System.Threading.Thread.CurrentThread.ManagedThreadId + "] "
                + level + " " + name + " - " + message + Environment.NewLine;
            lock (fileLock)
            {
                try
                {
                    File.AppendAllText(logPath, line);
                }
                catch (IOException)
                {
                    // ログが書けなくても処理は止めない。
                }
            }
        }
    }
}
