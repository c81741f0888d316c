/*
 * Loads the web display layout settings: S0604DataAccess.ReadLayoutInfo returns a DataTable, and
 * LoadLayoutInfo copies the columns of its first row into a new S0604Data, matching each column by
 * position.
 */
using System;

using System.Data;

using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.UserInterface
{
	/// <summary>
	/// 『Web表示レイアウト』ロジック クラスです。<BR>
	/// </summary>
	internal class S0604Logic
	{
		/// <summary>
		/// Web表示レイアウト情報を読み込みます
		/// </summary>
		/// <returns>Web表示レイアウト情報</returns>
		internal static S0604Data LoadLayoutInfo()
		{
			DataTable dt;
			// The table must hold at least one row with at least 19 columns, or Rows[0] or the
			// column indexes throw; any rows after the first are ignored.
			dt = S0604DataAccess.ReadLayoutInfo();

			S0604Data data = new S0604Data();
			// Convert.ToString turns a DBNull column into an empty string rather than null.
			data.WholeDispPosi = Convert.ToString(dt.Rows[0][0]);
			// The three numeric fields go through AdvanceUtil.ConvInt, passing -1 as its second
			// argument.
			data.PageBlankLeft = AdvanceUtil.ConvInt(dt.Rows[0][1], -1);
			data.PageBlankTop = AdvanceUtil.ConvInt(dt.Rows[0][2], -1);
			data.WholeWidthValue = AdvanceUtil.ConvInt(dt.Rows[0][3], -1);
			data.WholeWidthUnit = Convert.ToString(dt.Rows[0][4]);
			data.BasicFontKind = Convert.ToString(dt.Rows[0][5]);
			data.SizeKind = Convert.ToString(dt.Rows[0][6]);
			data.BkColor = Convert.ToString(dt.Rows[0][7]);
			data.BkgrndImgPath = Convert.ToString(dt.Rows[0][8]);
			data.BkgrndImgProcess = Convert.ToString(dt.Rows[0][9]);
			data.EditBkColor = Convert.ToString(dt.Rows[0][10]);
			data.EditBkgrndImg = Convert.ToString(dt.Rows[0][11]);
			data.EditBkgrndImgProcess = Convert.ToString(dt.Rows[0][12]);
			data.CharColor = Convert.ToString(dt.Rows[0][13]);
			data.CharClrLinkUnvisit = Convert.ToString(dt.Rows[0][14]);
			data.CharClrLinkSelect = Convert.ToString(dt.Rows[0][15]);
			data.CharClrLinkVisit = Convert.ToString(dt.Rows[0][16]);
			data.LinkCharUnderLine = Convert.ToString(dt.Rows[0][17]);
			// Columns are read by position, so this order must match the column order of the query
			// in ReadLayoutInfo.
			data.LinkCharBkColor = Convert.ToString(dt.Rows[0][18]);

			return data;
		}
	}
}
