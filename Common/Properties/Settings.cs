/*
 * Exposes read-only application-scoped settings through one synchronized shared instance; built-in
 * defaults apply when App.config supplies no value.
 */
using System.Configuration;

namespace SHARP.Advance.Win.Common.Properties
{
    /// <summary>
    /// アプリケーション設定です(App.config の applicationSettings)。
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized lets the shared instance be read from the Perl task threads as well as the
        /// UI thread.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>既定の設定</summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>データベースの接続文字列</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|DataDirectory|\Advance.db")]
        public string ConnectionString
        {
            get { return (string)this["ConnectionString"]; }
        }

        /// <summary>分解スクリプトを実行する Perl</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("perl")]
        public string PerlPath
        {
            // The default "perl" is passed unchanged to Process.Start, so it must be found on the
            // PATH.
            get { return (string)this["PerlPath"]; }
        }
    }
}
