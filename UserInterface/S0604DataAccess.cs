/*
 * Reads the current site's layout row from DT_LAYOUT. The query selects every layout column for
 * the site id held in AdvanceProperties, and the shared search helper returns the first table of
 * the result.
 */
using System.Data;
using System.Data.OleDb;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.UserInterface
{
	/// <summary>
	/// 『Web表示レイアウト』のデータアクセスです。
	/// </summary>
	internal class S0604DataAccess
	{
		/// <summary>
		/// 現在のサイトの DT_LAYOUT を S0604Logic が読む列の順に返します。
		/// </summary>
		internal static DataTable ReadLayoutInfo()
		{
			OleDbCommand command = new OleDbCommand(
				"SELECT WHOLE_DISP_POSI, PAGE_BLANK_LEFT, PAGE_BLANK_TOP, WHOLE_WIDTH_VALUE, WHOLE_WIDTH_UNIT,"
				+ " BASIC_FONT_KIND, SIZE_KIND, BKCOLOR, BKGRND_IMG_PATH, BKGRND_IMG_PROCESS, EDIT_BKCOLOR,"
				+ " EDIT_BKGRND_IMG, EDIT_BKGRND_IMG_PROCESS, CHAR_COLOR, CHAR_CLR_LINK_UNVISIT, CHAR_CLR_LINK_SELECT,"
				+ " CHAR_CLR_LINK_VISIT, LINK_CHAR_UNDER_LINE, LINK_CHAR_BKCOLOR"
				+ " FROM DT_LAYOUT WHERE SITE_ID = ?");
			// The one ? placeholder binds by position, so this is the only parameter. SiteId is
			// read when the method runs, so it must be set before the call.
			command.Parameters.Add(new OleDbParameter("SITE_ID", AdvanceProperties.SiteId));
			return new AdvanceDataAcccessUtil().Search(command).Tables[0];
		}
	}
}
