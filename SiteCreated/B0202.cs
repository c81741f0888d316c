/*
 * Sets up a site-creation object derived from B0102. The constructor hands all five arguments to
 * the base constructor and stores folder name, site id and executable path again. It then derives
 * siteCreatedName by stripping a trailing SYS\ or sys\ from the executable path: C:\App\SYS\
 * becomes C:\App\, while Sys\ or a path without the trailing backslash is left unchanged. Finally
 * it logs each argument at debug level.
 */
using System;
using System.Collections.Generic;
using SHARP.Advance.Win.Common;
using System.Text.RegularExpressions;

namespace SHARP.Advance.Win.SiteCreated
{
    /// <summary>
    /// サイト作成処理クラスの親クラス
    /// </summary>
    class B0202 : B0102
    {
  
        /// <summary>
        /// サイトフォルダ名
        /// </summary>
        private string _siteFolderName = "";

        /// <summary>
        /// サイトフォルダ名
        /// </summary>
        public string SiteFolderName
        {
            get { return this._siteFolderName; }
            set { this._siteFolderName = value; }
        }

        /// <summary>
        /// 処理プロセスのリスト
        /// </summary>
        protected List<B0102> taskList = new List<B0102>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public B0202(string executablePath, int siteId, string siteCreateMode, string siteFolderName, bool sslUse) : 
            base(executablePath, siteId, siteCreateMode, siteFolderName, sslUse )
        {
            // These are set after the base constructor has run, so these values are the ones that
            // remain.
            this.SiteFolderName = siteFolderName;
            this.SiteId = siteId;
            this.ExecutablePath = executablePath;

            // 作成サイトフォルダ名
            siteCreatedName = Regex.Replace(executablePath, @"SYS\\$|sys\\$", "");
            
            log = new Logging(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            log.Debug("B0202 siteId:" + siteId);
            log.Debug("B0202 executablePath:" + executablePath);
            log.Debug("B0202 siteCreateMode:" + siteCreateMode);
            log.Debug("B0202 siteFolderName:" + siteFolderName);
            log.Debug("B0202 sslUse:" + sslUse);
        }
    }
}
