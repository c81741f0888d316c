using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using SHARP.Advance.Win.Common;
using SHARP.Advance.Win.Common.Properties;

namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	/// サイト作成・分解の一つのタスクです。Run を上書きしないタスクは FilePath の Perl スクリプトを実行します。
	/// </summary>
	public class B0102
	{
		/// <summary> tmp フォルダのパス </summary>
		public static string TMP_PASS = @"\tmp";

		/// <summary> www フォルダのパス </summary>
		public static string WWW_PASS = @"\www";

		/// <summary> ログ </summary>
		protected Logging log;

		/// <summary> 実行ファイルのフォルダ </summary>
		protected string executablePath;

		/// <summary> サイト作成モード </summary>
		protected string siteCreateMode;

		/// <summary> 作成サイトフォルダ名 </summary>
		protected string siteCreatedName;

		/// <summary> サイトフォルダ名(Perl に渡す) </summary>
		protected string siteFolderName = "";

		/// <summary> SSL を使用するか(Perl に渡す) </summary>
		protected bool sslUse;

		/// <summary> 実行中の Perl プロセス </summary>
		private Process process;

		/// <summary> タスクID </summary>
		public string TaskId { get; set; }

		/// <summary> 実行する Perl スクリプトのパス </summary>
		public string FilePath { get; set; }

		/// <summary> 起動前に終了を待つタスクのID </summary>
		public string EndWaitingId { get; set; }

		/// <summary> サイトID </summary>
		public int SiteId { get; set; }

		/// <summary> 実行ファイルのフォルダ </summary>
		public string ExecutablePath
		{
			get { return executablePath; }
			set { executablePath = value; }
		}

		/// <summary> 実行中か </summary>
		public bool FlgRun { get; set; }

		/// <summary> 終了したか </summary>
		public bool FlgEnd { get; set; }

		/// <summary> Perl の標準出力 </summary>
		public string StdoutString { get; set; }

		/// <summary> Perl の標準エラー出力 </summary>
		public string StderrString { get; set; }

		/// <summary> Perl の終了コード </summary>
		public int ExitCode { get; set; }

		/// <summary> コンストラクタ </summary>
		public B0102(string executablePath, int siteId, string siteCreateMode)
		{
			this.executablePath = executablePath;
			this.SiteId = siteId;
			this.siteCreateMode = siteCreateMode;
			StdoutString = "";
			StderrString = "";
			log = new Logging(GetType());
		}

		/// <summary> サイトフォルダ名と SSL の使用を指定するコンストラクタ </summary>
		public B0102(string executablePath, int siteId, string siteCreateMode, string siteFolderName, bool sslUse)
			: this(executablePath, siteId, siteCreateMode)
		{
			this.siteFolderName = siteFolderName;
			this.sslUse = sslUse;
		}

		/// <summary>
		/// Perl で FilePath を実行し、標準出力・標準エラー・終了コードを残します。例外は投げません。
		/// </summary>
		public virtual void Run()
		{
			FlgRun = true;
			try
			{
				ProcessStartInfo info = new ProcessStartInfo(Settings.Default.PerlPath,
					"\"" + FilePath.Replace('\\', Path.DirectorySeparatorChar) + "\" " + SiteId + " \"" + siteFolderName + "\" \"" + siteCreateMode + "\" " + (sslUse ? 1 : 0));
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.RedirectStandardError = true;
				info.CreateNoWindow = true;
				lock (this)
				{
					process = Process.Start(info);
				}
				Task<string> stderr = process.StandardError.ReadToEndAsync();
				StdoutString = process.StandardOutput.ReadToEnd();
				StderrString = stderr.Result;
				process.WaitForExit();
				ExitCode = process.ExitCode;
			}
			catch (Exception ex)
			{
				log.Error("タスク " + TaskId + " を実行できませんでした:" + ex.ToString());
				StderrString = ex.Message;
				ExitCode = -1;
			}
			finally
			{
				FlgRun = false;
				FlgEnd = true;
			}
		}

		/// <summary>
		/// 実行中のプロセスを終了させます。終了を待ちません。
		/// </summary>
		public void Kill()
		{
			lock (this)
			{
				try
				{
					if (process != null && !process.HasExited)
					{
						process.Kill();
					}
				}
				catch (InvalidOperationException)
				{
					// すでに終了している。
				}
			}
		}
	}
}
