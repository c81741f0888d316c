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
            Top,
            Middle,
            Bottom,
        }

        private string comment = string.Empty;
        private Font commentFont = Control.DefaultFont;
        private Color commentForeColor = SystemColors.ControlText;
        private Image iconImage;
        private IMAGE_ALIGN iconAlign = IMAGE_ALIGN.Top;

        public SimpleComment()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value ?? string.Empty; Invalidate(); }
        }

        public Font CommentFont
        {
            get { return commentFont; }
            set { commentFont = value; Invalidate(); }
        }

        public Color CommentForeColor
        {
            get { return commentForeColor; }
            set { commentForeColor = value; Invalidate(); }
        }

        public Image IconImage
        {
            get { return iconImage; }
            set { iconImage = value; Invalidate(); }
        }

        public IMAGE_ALIGN IconAlign
        {
            get { return iconAlign; }
            set { iconAlign = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int textLeft = 0;
            if (iconImage != null)
            {
                int top = iconAlign == IMAGE_ALIGN.Top ? 0
                    : iconAlign == IMAGE_ALIGN.Middle ? (Height - iconImage.Height) / 2 : Height - iconImage.Height;
                e.Graphics.DrawImage(iconImage, 0, top, iconImage.Width, iconImage.Height);
                textLeft = iconImage.Width + 4;
            }
            TextRenderer.DrawText(e.Graphics, comment, commentFont, new Rectangle(textLeft, 0, Width - textLeft, Height), commentForeColor,
                TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.WordBreak);
        }
    }
}
