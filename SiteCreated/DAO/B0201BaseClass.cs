/*
 * Holds the site folder, the CGI path and the site ID for subclasses, plus file-name and path
 * constants.
 */
using System;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO
{
    /// <summary>
    /// このクラスは B0201 の基本クラスです。
    /// 作成日: 2004/08/17
    /// </summary>
    internal class B0201BaseClass
    {
        protected Logging log;

        /// <summary>
        /// DAT Extension
        /// </summary>
        public static String DAT_EXTENSION = ".dat";

        /// <summary>
        /// site パス
        /// </summary>
        public static String SITE_PASS = "..\\site\\";

        public static String TMP_PASS = "\\tmp";

        /// <summary>
        /// Starts empty rather than null, as _cgiPass does.
        /// </summary>
        private String _siteFolderName = String.Empty;

        protected B0213 textConverter = null;

        private String _cgiPass = String.Empty;

        /// <summary>
        /// Stays -1 until a site ID is assigned.
        /// </summary>
        private int _siteId = -1;

        protected static int LIMIT_RECODE_NUMBER = 10000;
	
        public string SiteFolderName
        {
            get { return _siteFolderName; }
            set { _siteFolderName = value; }
        }

        public string CgiPass
        {
            get { return _cgiPass; }
            set { _cgiPass = value; }
        }

        public int SiteId
        {
            // Only SiteId locks on the instance; the other properties are plain field access.
            get { lock (this){ return _siteId; } }
            set { lock (this){ this._siteId = value; } }
        }
    }
}
