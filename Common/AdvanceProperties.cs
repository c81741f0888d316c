namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// アプリケーション全体で共有する状態です。
    /// </summary>
    public static class AdvanceProperties
    {
        /// <summary>表示中のサブフォームに保存していない編集があるか</summary>
        public static bool IsEditedSubForm { get; set; }

        /// <summary>選択中のサイトID</summary>
        public static int SiteId { get; set; }

        /// <summary>選択中のサイトのフォルダ名</summary>
        public static string SiteFolderName { get; set; }

        /// <summary>選択中のページID</summary>
        public static int PageId { get; set; }
    }
}
