/*
 * Adds to B0201 a task count, a relative site folder path, and GetMakeVersion, which returns the
 * DT_VERSION row queried for SITE_ORDER_ID through B0201VersionDataAccess.
 */
using System.Data;


using System.Windows.Forms;
using SHARP.Advance.Win.SiteCreated.DAO;

namespace SHARP.Advance.Win.SiteCreated {
	public partial class B0201 : B0101 {

		public static int ALL_TASK_NUMBER = 62;
        /// <summary>加工されたファイル格納先フォルダの相対パス追加文字列</summary>
        public static string SITE_PASS = @"..\site\";
        protected static DataSet GetMakeVersion() {

            B0201VersionDataAccess dataAccess = new B0201VersionDataAccess();

            return dataAccess.SelectSiteVersion(B0201VersionDataAccess.SITE_ORDER_ID);
        }

	}
}
