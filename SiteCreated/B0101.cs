using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary> 進捗バーに値を設定するデリゲート </summary>
	public delegate void SetVal(int value);

	/// <summary> 結果メッセージを表示するデリゲート </summary>
	public delegate void SetResultMessageDelegate(string message);

	/// <summary> タスクを非同期に実行するデリゲート(B0102.Run) </summary>
	public delegate void TaskRun();

	/// <summary>
	/// サイト作成・分解の一括処理クラスの親クラスです。タスク一覧を持ち、画面への進捗と結果を伝えます。
	/// </summary>
	public class B0101
	{
		/// <summary> ログ </summary>
		protected Logging log;

		/// <summary> 実行ファイルのフォルダ(SYS\ で終わる) </summary>
		protected string executablePath;

		/// <summary> サイト作成モード </summary>
		protected string siteCreateMode;

		/// <summary> 処理タスクの一覧 </summary>
		protected List<B0102> taskList = new List<B0102>();

		/// <summary> 実行中のタスク数 </summary>
		protected int threadNumber = 0;

		/// <summary> 進捗と結果を表示する画面のコントロール </summary>
		public Control control;

		/// <summary> 進捗バーに値を設定するデリゲート </summary>
		public SetVal progressValue;

		/// <summary> 結果メッセージを表示するデリゲート </summary>
		public SetResultMessageDelegate resultMessag;

		/// <summary> サイトID </summary>
		public int SiteId { get; set; }

		/// <summary> SSL を使用するか </summary>
		public bool SslUse { get; set; }

		/// <summary> 補正が行われたか </summary>
		public bool IsCorrection { get; set; }

		/// <summary> 完了した処理の数 </summary>
		public int CompleteNumber { get; set; }

		/// <summary> いずれかのタスクが失敗したか </summary>
		public bool TaskErrorFlg { get; set; }

		/// <summary> 画面からキャンセルされたか </summary>
		public bool CancelFlag { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public B0101(string executablePath, int siteId, string siteCreateMode)
		{
			this.executablePath = executablePath;
			this.SiteId = siteId;
			this.siteCreateMode = siteCreateMode;
			log = new Logging(GetType());
		}

		/// <summary> タスク一覧を読み込みます </summary>
		public virtual void ReadTaskList()
		{
		}

		/// <summary> 処理を開始します </summary>
		public virtual void Start()
		{
		}

		/// <summary> 非同期タスク終了時のコールバック </summary>
		public virtual void Callback(IAsyncResult ar)
		{
		}

		/// <summary>
		/// 実行中のすべてのタスクのプロセスを終了させます。終了を待ちません。
		/// </summary>
		public void AllTaskKill()
		{
			foreach (B0102 task in taskList)
			{
				task.Kill();
			}
		}

		/// <summary>
		/// フォルダを中身ごとコピーします。コピー先のフォルダは作り、同名のファイルは上書きします。
		/// </summary>
		public void CopyDirectory(string sourceDirName, string destDirName)
		{
			string source = sourceDirName.Replace('\\', Path.DirectorySeparatorChar);
			string dest = destDirName.Replace('\\', Path.DirectorySeparatorChar);
			Directory.CreateDirectory(dest);
			foreach (string file in Directory.GetFiles(source))
			{
				File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
			}
			foreach (string dir in Directory.GetDirectories(source))
			{
				CopyDirectory(dir, Path.Combine(dest, Path.GetFileName(dir)));
			}
		}
	}
}
