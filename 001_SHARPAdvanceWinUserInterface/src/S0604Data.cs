namespace SHARP.Advance.Win.UserInterface
{
	/// <summary>
	/// 『Web表示レイアウト』の情報です(DT_LAYOUT)。
	/// </summary>
	internal class S0604Data
	{
		public string WholeDispPosi { get; set; }
		public int PageBlankLeft { get; set; }
		public int PageBlankTop { get; set; }
		public int WholeWidthValue { get; set; }
		public string WholeWidthUnit { get; set; }
		public string BasicFontKind { get; set; }
		public string SizeKind { get; set; }
		public string BkColor { get; set; }
		public string BkgrndImgPath { get; set; }
		public string BkgrndImgProcess { get; set; }
		public string EditBkColor { get; set; }
		public string EditBkgrndImg { get; set; }
		public string EditBkgrndImgProcess { get; set; }
		public string CharColor { get; set; }
		public string CharClrLinkUnvisit { get; set; }
		public string CharClrLinkSelect { get; set; }
		public string CharClrLinkVisit { get; set; }
		public string LinkCharUnderLine { get; set; }
		public string LinkCharBkColor { get; set; }
	}
}
