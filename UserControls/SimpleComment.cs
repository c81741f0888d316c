/*
 * Draws an optional icon at the top left, with word-wrapped text to its right. Every property
 * setter stores the value and calls Invalidate, so the next paint uses it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SHARP.Advance.Win.UserControls
{
    /// <summary>
    /// アイコンと説明文を並べて表示するコントロールです。
    /// </summary>
    public class SimpleComment : UserControl
    {
        /// <summary>アイコンの縦位置</summary>
        public enum IMAGE_ALIGN
        {
            /// <summary>上揃え</summary>
            Top,
        }

        private string comment = string.Empty;
        private Font commentFont = Control.DefaultFont;
        private Color commentForeColor = SystemColors.ControlText;
        private Image iconImage;
        private IMAGE_ALIGN iconAlign = IMAGE_ALIGN.Top;

        /// <summary>コンストラクタ</summary>
        public SimpleComment()
        {
            // ResizeRedraw repaints the whole control on resize so the wrapping follows the new
            // width, OptimizedDoubleBuffer avoids flicker, and SupportsTransparentBackColor allows
            // a transparent BackColor.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>説明文</summary>
        public string Comment
        {
            get { return comment; }
            // null becomes empty so OnPaint always gets a string.
            set { comment = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>説明文のフォント</summary>
        public Font CommentFont
        {
            get { return commentFont; }
            set { commentFont = value; Invalidate(); }
        }

        /// <summary>説明文の文字色</summary>
        public Color CommentForeColor
        {
            get { return commentForeColor; }
            set { commentForeColor = value; Invalidate(); }
        }

        /// <summary>アイコン画像</summary>
        public Image IconImage
        {
            get { return iconImage; }
            set { iconImage = value; Invalidate(); }
        }

        /// <summary>アイコンの縦位置</summary>
        public IMAGE_ALIGN IconAlign
        {
            get { return iconAlign; }
            set { iconAlign = value; Invalidate(); }
        }

        /// <summary>アイコンを左上に、説明文をその右に描きます。</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int textLeft = 0;
            if (iconImage != null)
            {
                // The icon is drawn at its own pixel size and is not scaled to the control.
                e.Graphics.DrawImage(iconImage, 0, 0, iconImage.Width, iconImage.Height);
                // Text starts 4 px right of the icon: a 16 px wide icon gives textLeft 20 and a
                // text area Width - 20 wide.
                textLeft = iconImage.Width + 4;
            }
            // Text that wraps past Height is clipped; the control does not grow to fit.
            TextRenderer.DrawText(e.Graphics, comment, commentFont, new Rectangle(textLeft, 0, Width - textLeft, Height), commentForeColor,
                TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.WordBreak);
        }
    }
}
