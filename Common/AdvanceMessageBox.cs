/*
 * Shows fixed dialogs looked up by message ID. Each table entry gives the buttons, the icon and
 * the text, placeholders %1, %2 … are filled from the arguments in order, and the ID itself
 * becomes the caption.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// メッセージIDで定型メッセージを表示します。本文の %1、%2 … は引数で置き換えます。
    /// </summary>
    public class AdvanceMessageBox
    {
        /// <summary>予期しないエラーのメッセージID</summary>
        private const string UNKNOWN_ERROR_ID = "E999";

        /// <summary>メッセージID → ボタン、アイコン、本文</summary>
        private static readonly Dictionary<string, object[]> messages = new Dictionary<string, object[]>
        {
            { "I001", new object[] { MessageBoxButtons.OK, MessageBoxIcon.Information, "保存しました。" } },
            { "Q005", new object[] { MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, "変更内容を保存しますか？" } },
            { "W003", new object[] { MessageBoxButtons.OK, MessageBoxIcon.Warning, "%1 の入力値が不正です。%2" } },
            { UNKNOWN_ERROR_ID, new object[] { MessageBoxButtons.OK, MessageBoxIcon.Error, "予期しないエラーが発生しました。" } },
        };

        /// <summary>メッセージIDのメッセージを表示し、押されたボタンを返します。</summary>
        public DialogResult Show(string messageId)
        {
            // An empty array means no replacement, so any %n in the text stays as written.
            return Show(messageId, new string[0]);
        }

        /// <summary>メッセージIDのメッセージを、%1、%2 … を args で置き換えて表示し、押されたボタンを返します。</summary>
        public DialogResult Show(string messageId, string[] args)
        {
            // An ID missing from the table throws KeyNotFoundException rather than falling back to
            // E999.
            object[] message = messages[messageId];
            string text = (string)message[2];
            for (int i = 0; i < args.Length; i++)
            {
                // args[0] replaces %1 and args[1] replaces %2; W003 with {"Title", "Too long."}
                // shows "Title の入力値が不正です。Too long.".
                text = text.Replace("%" + (i + 1), args[i]);
            }
            return MessageBox.Show(text, messageId, (MessageBoxButtons)message[0], (MessageBoxIcon)message[1]);
        }

        /// <summary>予期しないエラーのメッセージを表示します。</summary>
        public DialogResult ShowUnKnownError()
        {
            return Show(UNKNOWN_ERROR_ID);
        }
    }
}
