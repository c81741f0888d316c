using System.Windows.Forms;

namespace SHARP.Advance.Win.Common
{
    /// <summary>
    /// 設定画面(サブフォーム)の基底クラスです。
    /// </summary>
    public class BaseSubForm : Form
    {
        /// <summary>
        /// 入力内容を保存します。保存できたときに true を返します。
        /// </summary>
        public virtual bool SaveData()
        {
            return true;
        }
    }
}
