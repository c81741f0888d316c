/*
 * Reads the site ID, the site folder and the page ID from the command line into AdvanceProperties,
 * then runs the main window.
 */
using System;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.UserInterface
{
    /// <summary>
    /// アプリケーションの開始点です。
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// 引数: サイトID サイトフォルダ名 ページID(サイトマップで選ぶ代わり)
        /// </summary>
        [STAThread]
        internal static void Main(string[] args)
        {
            // Fewer than three arguments prints the usage line and exits with code 2 before any
            // window is created.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: SHARP.Advance.Win.exe <siteId> <siteFolder> <pageId>");
                Environment.Exit(2);
            }
            // int.Parse throws on a non-numeric ID, which ends the program before the form opens.
            AdvanceProperties.SiteId = int.Parse(args[0]);
            AdvanceProperties.SiteFolderName = args[1];
            AdvanceProperties.PageId = int.Parse(args[2]);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
