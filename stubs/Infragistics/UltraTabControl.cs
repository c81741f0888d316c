// Stand-in for the Infragistics UltraWinTabControl assembly used by S0602.Designer.cs: only the members the
// designer sets. The control draws one header a tab and shows the first tab's page below it.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>The page that holds one tab's controls.</summary>
    public class UltraTabPageControl : Panel
    {
    }

    /// <summary>The page for controls shared by every tab (kept hidden).</summary>
    public class UltraTabSharedControlsPage : Panel
    {
    }

    /// <summary>One tab: its header text and its page.</summary>
    public class UltraTab
    {
        /// <summary>タブの見出し</summary>
        public string Text { get; set; }

        /// <summary>タブのページ</summary>
        public UltraTabPageControl TabPage { get; set; }
    }

    /// <summary>A tab control: headers along the top, the selected tab's page under them.</summary>
    public class UltraTabControl : Control, ISupportInitialize
    {
        private const int HeaderHeight = 22;

        /// <summary>コンストラクタ</summary>
        public UltraTabControl()
        {
            Tabs = new List<UltraTab>();
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>タブの一覧</summary>
        public List<UltraTab> Tabs { get; private set; }

        /// <summary>すべてのタブで共有するコントロールのページ</summary>
        public UltraTabSharedControlsPage SharedControlsPage { get; set; }

        /// <summary>初期化を始めます。</summary>
        public void BeginInit()
        {
        }

        /// <summary>初期化を終え、最初のタブのページを表示します。</summary>
        public void EndInit()
        {
            if (SharedControlsPage != null)
            {
                SharedControlsPage.Visible = false;
            }
            if (Tabs.Count > 0 && Tabs[0].TabPage != null)
            {
                Tabs[0].TabPage.Visible = true;
                Tabs[0].TabPage.BringToFront();
            }
            Invalidate();
        }

        /// <summary>タブの見出しとページの枠を描きます。</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int left = 2;
            for (int i = 0; i < Tabs.Count; i++)
            {
                Size text = TextRenderer.MeasureText(Tabs[i].Text ?? string.Empty, Font);
                Rectangle header = new Rectangle(left, 1, text.Width + 16, HeaderHeight - 1);
                e.Graphics.FillRectangle(i == 0 ? SystemBrushes.Window : SystemBrushes.Control, header);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, header);
                TextRenderer.DrawText(e.Graphics, Tabs[i].Text, Font, header, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                left = header.Right;
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, HeaderHeight, Width - 1, Height - HeaderHeight - 1);
        }
    }
}
