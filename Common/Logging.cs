/*
 * Appends timestamped lines with a level to one log file next to the executable. Every instance
 * shares the file path and a static lock, so writes from different threads and loggers do not
 * interleave.
 */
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

        /// <summary>出力元のクラスを指定してログ出力を作ります。</summary>
        public Logging(Type type)
        {
            // A null type gives an empty source name instead of throwing.
            name = type == null ? "" : type.FullName;
        }

        /// <summary>デバッグ情報を出力します。</summary>
        public void Debug(object message) { Write("DEBUG", message); }

        /// <summary>情報を出力します。</summary>
        public void Info(object message) { Write("INFO", message); }

        /// <summary>警告を出力します。</summary>
        public void Warn(object message) { Write("WARN", message); }

        /// <summary>エラーを出力します。</summary>
        public void Error(object message) { Write("ERROR", message); }

        private void Write(string level, object message)
        {
            // Each line holds the time to the millisecond, the managed thread id in brackets, the
            // level, the source type name and the message; a null message prints as nothing.
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + System.Threading.Thread.CurrentThread.ManagedThreadId + "] "
                + level + " " + name + " - " + message + Environment.NewLine;
            lock (fileLock)
            {
                try
                {
                    // The file is opened and closed for each line, so it can be read or moved
                    // between writes.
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
