namespace SHARP.Advance.Win.UserInterface
{
	/// <summary>
	/// 『Web表示レイアウト』の情報です(DT_LAYOUT)。
	/// </summary>
	internal class S0604Data
	{
		/// <summary>全体の表示位置</summary>
		public string WholeDispPosi { get; set; }
		/// <summary>ページの左余白</summary>
		public int PageBlankLeft { get; set; }
		/// <summary>ページの上余白</summary>
		public int PageBlankTop { get; set; }
		/// <summary>全体の幅</summary>
		public int WholeWidthValue { get; set; }
		/// <summary>全体の幅の単位</summary>
		public string WholeWidthUnit { get; set; }
		/// <summary>基本のフォントの種類</summary>
		public string BasicFontKind { get; set; }
		/// <summary>文字サイズの種類</summary>
		public string SizeKind { get; set; }
		/// <summary>背景色</summary>
		public string BkColor { get; set; }
		/// <summary>背景画像のパス</summary>
		public string BkgrndImgPath { get; set; }
		/// <summary>背景画像の表示方法</summary>
		public string BkgrndImgProcess { get; set; }
		/// <summary>編集時の背景色</summary>
		public string EditBkColor { get; set; }
		/// <summary>編集時の背景画像</summary>
		public string EditBkgrndImg { get; set; }
		/// <summary>編集時の背景画像の表示方法</summary>
		public string EditBkgrndImgProcess { get; set; }
		/// <summary>文字色</summary>
		public string CharColor { get; set; }
		/// <summary>未訪問リンクの文字色</summary>
		public string CharClrLinkUnvisit { get; set; }
		/// <summary>選択中リンクの文字色</summary>
		public string CharClrLinkSelect { get; set; }
		/// <summary>訪問済みリンクの文字色</summary>
		public string CharClrLinkVisit { get; set; }
		/// <summary>リンク文字の下線</summary>
		public string LinkCharUnderLine { get; set; }
		/// <summary>リンク文字の背景色</summary>
		public string LinkCharBkColor { get; set; }
	}
}
