/*
 * Runs the breakdown (分解) phase of site creation for one site. The constructor prepares one shared
 * B0213 text converter. ReadTaskList builds the task list from an embedded Shift-JIS resource.
 * Start clears the breakdown tables on the calling thread and then hands off to a RunPerl thread.
 * RunResolutionresolution runs eleven breakdown stages in a fixed order; after each it adds one to
 * CompleteNumber, pushes a percentage to the UI and asks EndCheck whether to stop. Any stage
 * exception or stop request sets the status panel to 分解失敗 and returns, and RunDatFileInserter is
 * started only when neither CancelFlag nor TaskErrorFlg is set.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated
{

	/// <summary> 分解機能クラスです
	/// </summary>
	public partial class B0201 : B0101
	{
		#region To fixation value
		/// <summary> 結果メッセージ(分解成功)
		/// </summary>
		public const string RESOLUTION_RESULT_MESSAG_SUCCESS = "分解成功";
		/// <summary> 結果メッセージ(分解失敗)
		/// </summary>
		public const string RESOLUTION_RESULT_MESSAG_FAILURE = "分解失敗";
		#endregion

		#region プロパティ

		#region SiteFolderName プロパティ
		/// <summary>
		/// SiteFolderName プロパティ
		/// </summary>
		public string SiteFolderName
		{
			get
			{
				// Holds the folder name given to the constructor, which ReadTaskList passes to
				// every task and RunResolutionresolution passes to every stage.
				return siteFolderName;
			}
			set
			{
				siteFolderName = value;
			}
		}
		/// <summary>
		/// Starts empty and is replaced by the constructor argument before any task or stage reads
		/// it.
		/// </summary>
		private string siteFolderName = "";
		#endregion

		#region LayoutRatternId プロパティ
		/// <summary>
		/// LayoutRatternId プロパティ
		/// </summary>
		public int LayoutPatternId
		{
			get
			{
				// Returns the protected layoutPatternId field, which stays -1 until a caller
				// assigns it; nothing in the code shown here reads it.
				return layoutPatternId;
			}
			set
			{
				layoutPatternId = value;
			}
		}
		#endregion

		#endregion

		#region To make a variable available in the thread

		/// <summary>
		/// テキスト置換オブジェクト
		/// </summary>
		private B0213 textConverter;

		/// <summary> スレッドを作成 </summary>
		private Thread threadRunPerl = null;

		/// <summary> スレッドを作成 </summary>
		private Thread threadPerl = null;

		/// <summary> スレッドを作成 </summary>
		private Thread threadRunResolutionresolution = null;

		/// <summary> スレッドを作成 </summary>
		private Thread threadRunDatFileInserter = null;

		/// <summary> スレッドを作成 </summary>
		private Thread threadCollection = null;

		/// <summary> 計算用ロックオブジェクト</summary>
		private Object threadCollectionLock = new Object();
		#endregion

		#region　To make a common variable available

		/// <summary> レイアウトパターンID </summary>
		protected int layoutPatternId = -1;

		#endregion

		#region Methods definition

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public B0201(string executablePath, int siteId, string siteCreateMode, string siteFolderName) : 
			base(executablePath, siteId, siteCreateMode)
		{
			// 画面より値を取得
			this.SiteId = siteId;
			this.SiteFolderName = siteFolderName;
			// executablePath is used three ways: as the prefix of every task file path, as the
			// working directory set in Start, and as an argument to every stage constructor.
			this.executablePath = executablePath;

			// テキスト置換オブジェクト生成
			log.Debug("テキスト置換するオブジェクトを生成");

			// One converter is created and loaded here and then handed to every stage in
			// RunResolutionresolution, so its conversion data is read once per B0201 rather than
			// once per stage.
			textConverter = new B0213(executablePath);

			// テキスト置換オブジェクトにファイルを読み込む
			textConverter.ReadTextCinvert();

		}
		#endregion コンストラクタ

		/// <summary> タスク一覧ファイルを読み込む
		/// </summary>
		public override void ReadTaskList()
		{
			// 実行中のアセンブリを取得
			Assembly myAssembly = Assembly.GetExecutingAssembly();

			// 分解タスク一覧ファイルを読んで・、取得したファイル内容をタスク一覧に変換する
			StreamReader myStreamReader = new StreamReader(myAssembly.GetManifestResourceStream(
				"SHARP.Advance.Win.SiteCreated.Resources.resolutionTaskList.txt"),
				System.Text.Encoding.GetEncoding("shift-jis"));

			// ファイル１行ずつ読み
			log.Debug("ReadTaskList ");
			// These are exactly the values each B0202 task below is built from, so this log shows
			// what every task received.
			log.Debug("ReadTaskList SiteId = " + this.SiteId);
			log.Debug("ReadTaskList executablePath = " + this.executablePath);
			log.Debug("ReadTaskList siteCreateMode = " + this.siteCreateMode);
			log.Debug("ReadTaskList SiteFolderName = " + this.SiteFolderName);
			log.Debug("ReadTaskList SslUse = " + this.SslUse);
			// Each line gets its own new B0202, stored through the B0102 type, so the tasks share
			// nothing except the constructor arguments.
			B0102 resolution = null;
			string readLine;
			// Each line must hold at least four tab-separated fields: 0 is the task ID, 1 and 2
			// are path pieces, and 3 is the end-wait ID. Tasks are added in file order.
			while ((readLine = myStreamReader.ReadLine()) != null)
			{
				// インスタンスを作る
				resolution = new B0202(this.executablePath, this.SiteId, this.siteCreateMode, this.SiteFolderName,this.SslUse);

				// 一行ごとの内容をタブで分割
				string[] split = readLine.Split('\t');

				// タスクIDを取得する
				resolution.TaskId = split[0];
				// ファイルパステンプレートをファイルパスに変換する
				resolution.FilePath = this.executablePath + split[1] + split[2];
				// 終了待ちIDを取得する
				resolution.EndWaitingId = split[3];

				// タスク一覧に追加する
				taskList.Add(resolution);


				// FilePath joins executablePath, field 1 and field 2 with no separator added, so
				// executablePath "C:\App\" with fields "cgi\" and "a.txt" gives
				// "C:\App\cgi\a.txt". The fields themselves must carry any slashes.
				log.Debug("readLine = " + split[1]);
				log.Debug("TaskId =" + resolution.TaskId);
				log.Debug("FilePath =" + resolution.FilePath);

				log.Debug("");
			}
			// Closes the reader, and the resource stream with it, after the last line has been
			// read.
			myStreamReader.Close();
		}

		/// <summary> 分解の各処理を実行 </summary>
		public override void Start()
		{
			log.Debug("スタート");

			// カレントディレクトリ変更
			log.Debug("カレントディレクトリ:" + Directory.GetCurrentDirectory());
			log.Debug("executablePath      :" + this.executablePath);

			// SetCurrentDirectory changes the working directory of the whole process, so relative
			// paths used afterwards on any thread resolve against executablePath.
			Directory.SetCurrentDirectory(this.executablePath);

			// 分解テーブルを削除する処理
			try
			{
				// Table deletion runs synchronously, before any thread starts; if it throws, no
				// worker thread is ever created.
				DeleteResolutionTable();
			}
			catch (Exception ex)
			{
				// フラグを立てる
				this.TaskErrorFlg = true;

				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);

				// The failure panel is updated first, then the original exception is wrapped and
				// rethrown to Start's caller.
				throw new AdvanceException("デリート処理に失敗しました。", ex);
			}
			log.Debug("次のスレッド(RunPerl)を呼ぶ");
			// Start returns as soon as this thread is started; later work continues on the RunPerl
			// thread.
			threadRunPerl = new Thread(new ThreadStart(this.RunPerl));
			threadRunPerl.Start();

		}

		/// <summary> 分解の主な流れ処理
		///  </summary>
		public void RunResolutionresolution()
		{

			// 処理開始ログ
			lock(this)
			{
				// Logging inside lock(this) serializes these entries with any other code that
				// locks this same instance.
				log.Info("■マスタ分解開始");
			}

			log.Debug("RunResolutionresolution起動");


			//==========================================
			//  共通部分（パーツ種類）の分解処理
			//==========================================
			lock(this)
			{
				log.Info("パーツストックマスタ分解開始");
			}

			// 共通部分の解処理クラスのインスタンス生成
			var b0203 = new B0203(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				// Each stage is constructed fresh with the shared textConverter and "/cgi-bin",
				// and it runs synchronously on the current thread, so the next stage starts only
				// after this one returns.
				b0203.Run();
				// IsCorrection is copied only when B0203.Run completes; if Run throws, the
				// property keeps its previous value.
				this.IsCorrection = b0203.IsCorrection;
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0203 失敗:" + ex.ToString());
				// A stage exception is logged, recorded in TaskErrorFlg and shown as 分解失敗. The
				// method then returns without running any later stage or starting
				// RunDatFileInserter.
				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);

				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			// The percentage is pushed only when this runs off the UI thread and the run is not
			// cancelled. Invoke runs the delegate on the control's thread and waits for it.
			// Integer division truncates, so 1 completed out of 3 would show 33.
			if (control.InvokeRequired && !this.CancelFlag)
			{
				// Any exception from Invoke, for example after the control has been disposed, is
				// discarded so that the breakdown itself continues.
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			// EndCheck is asked after every stage with that stage's name. A true result marks the
			// panel failed and ends the method, but TaskErrorFlg is not set on this path.
			if (EndCheck("B0203"))
			{

				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("パーツストックマスタ分解正常終了");
			}

			log.Debug("B0203 成功");

			//==========================================
			//  カテゴリーの分解処理
			//==========================================
			lock(this)
			{
				log.Info("カテゴリマスタ分解開始");
			}



			// カテゴリの分解処理クラスのインスタンス生成
			var b0205 = new B0205(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				// B0205 runs only after B0203 has succeeded and EndCheck has allowed the run to
				// continue.
				b0205.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0205 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0205"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}
			// 終了ログ
			lock(this)
			{
				log.Info("カテゴリマスタ分解正常終了");
			}
			log.Debug("B0205 成功");

			//==========================================
			//  カテゴリグループの分解処理
			//==========================================
			lock(this)
			{
				log.Info("グループマスタ分解開始");
			}

			// グループの分解処理クラスのインスタンス生成
			var b0206 = new B0206(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				// b0206 is kept in a variable because the review stage below reads its
				// category-group pairs through selectCategoryGroup.
				b0206.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0206 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0206"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("グループマスタ分解正常終了");
			}
			log.Debug("B0206 成功");

			//==========================================
			//  商品レビューの分解処理
			//==========================================
			lock(this)
			{
				log.Info("商品レビューマスタ分解開始");
			}

			// b0204 is reassigned for each category-group row, so only the last instance remains
			// after the loop.
			B0204 b0204 = null;

			// カテゴリーIDとグループIDの組を取得する
			DataTable tbl = b0206.selectCategoryGroup(this.SiteId);

			// ID取得件数ログ
			log.Info("関連づいたカテゴリIDとグループIDの数:" + tbl.Rows.Count);

			// グループとカテゴリーに紐づいた数だけ繰り返す
			for(var i=0; i<tbl.Rows.Count; i++)
			{
				// カテゴリーIDとグループIDを値としてセット
				int categoryId = AdvanceUtil.ConvInt(tbl.Rows[i]["CMD_CATEGORY_ID"]);
				// Each row supplies one CMD_CATEGORY_ID and PRODUCT_GRP_ID pair, and a separate
				// B0204 is built and run for that pair.
				int groupId = AdvanceUtil.ConvInt(tbl.Rows[i]["PRODUCT_GRP_ID"]);

				// 商品レビューの分解処理クラスのインスタンス生成
				b0204 = new B0204(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter,categoryId,groupId);

				// 実行
				try
				{
					// 分解処理クラスのメソッドRun実行
					b0204.Run();
				}
				catch (Exception ex)
				{
					// エラーログ
					log.Error("B0204 失敗:" + ex.ToString());

					// One failing row stops the loop and the whole method; rows already processed
					// are left as they are here.
					this.TaskErrorFlg = true;
					// ステータスパネルを分解失敗にする
					ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
					return;
				}
			}

			// 終了ログ
			this.CompleteNumber += 1;
			// CompleteNumber rises by one for the whole review stage, however many rows ran. This
			// includes zero rows when selectCategoryGroup returns an empty table.
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			// EndCheck is asked once for the review stage, after all rows, not once per row.
			if (EndCheck("B0204"))
			{

				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			//終了ログ
			lock(this)
			{
				log.Info("商品レビューマスタ分解正常終了");
			}

			log.Debug("B0203 成功");

			//==========================================
			//  配送方法の分解処理
			//==========================================
			lock(this)
			{
				log.Info("配送タイプマスタ分解開始");
			}

			// 配送方法の分解処理クラスのインスタンス生成
			var b0207 = new B0207(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				// 分解処理クラスのメソッドRun実行
				b0207.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0207 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;

			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0207"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("配送タイプマスタ分解正常終了");
			}

			log.Debug("B0207 成功");

			//==========================================
			//  オンラインストアの注文フォーム分解処理
			//==========================================
			lock(this)
			{
				log.Info("注文フォームマスタ分解開始");
			}

			// B0208 through B0214 follow the same pattern: construct, run, count, report progress,
			// then ask EndCheck.
			var b0208 = new B0208(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				b0208.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0208 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0208"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("注文フォームマスタ分解正常終了");
			}

			log.Debug("B0208 成功");

			//==========================================
			//  ログインマスタ（ユーザー情報）の分解処理
			//==========================================
			lock(this)
			{
				log.Info("ログインマスタ(ユーザー情報)分解開始");
			}

			var b0209 = new B0209(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				b0209.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0209 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0209"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// The ordering here differs only in logging; the success debug line comes before the
			// info line.
			log.Debug("B0209 成功");
			// 終了ログ
			lock(this)
			{
				log.Info("ログインマスタ(ユーザー情報)分解正常終了");
			}

			//==========================================
			//  オンラインストアのお問い合わせフォーム分解処理
			//==========================================
			lock(this)
			{
				log.Info("お問い合わせパーツマスタ分解開始");
			}

			var b0210 = new B0210(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				b0210.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0210 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0210"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("お問い合わせパーツマスタ分解正常終了");
			}

			log.Debug("B0210 成功");

			//==========================================
			//  オンラインストアの決済方法分解処理
			//==========================================
			lock(this)
			{
				log.Info("決済方法マスタ分解開始");
			}

			var b0211 = new B0211(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				b0211.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0211 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0211"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("決済方法マスタ分解正常終了");
			}

			log.Debug("B0211 成功");

			//==========================================
			//  モジュールマスタ・モジュールストック分解処理
			//==========================================
			lock(this)
			{
				log.Info("モジュールマスタ・モジュールストック分解開始");
			}

			var b0212 = new B0212(this.executablePath, this.SiteId,this.siteCreateMode,this.SiteFolderName, "/cgi-bin",textConverter);

			// 実行
			try
			{
				b0212.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0212 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
					// Only the B0212 and B0214 steps compare CompleteNumber with ALL_TASK_NUMBER.
					// The success message therefore appears from whichever of them brings the
					// count up to the total, while earlier stages only update the percentage.
					if (this.CompleteNumber >= ALL_TASK_NUMBER)
					{
						// The success text is set inside the same try as the progress call, so an
						// exception from that call also skips this message.
						control.Invoke(resultMessag, new object[] { RESOLUTION_RESULT_MESSAG_SUCCESS });
					}
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}
			if (EndCheck("B0212"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("モジュールマスタ・モジュールストック分解正常終了");
			}

			log.Debug("B0212 成功");

			//==========================================
			//  カート機能設定マスタ（決済代行Gird）分解処理
			//==========================================
			lock(this)
			{
				log.Info("カート機能設定マスタ(決済代行グリッド)分解開始");
			}

			// B0214 is the last stage and takes the same "/cgi-bin" and shared converter as the
			// others.
			var b0214 = new B0214(this.executablePath, this.SiteId, this.siteCreateMode, this.SiteFolderName, "/cgi-bin", textConverter);

			// 実行
			try
			{
				b0214.Run();
			}
			catch (Exception ex)
			{
				// エラーログ
				log.Error("B0214 失敗:" + ex.ToString());

				this.TaskErrorFlg = true;
				// ステータスパネルを分解失敗にする
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			this.CompleteNumber += 1;
			if (control.InvokeRequired && !this.CancelFlag)
			{
				try
				{
					// ステータスパネルの進捗状況を変更
					control.Invoke(progressValue, new object[] { this.CompleteNumber * 100 / B0201.ALL_TASK_NUMBER });
					// Repeats the completion check so the success text appears if this final stage
					// is the one that reaches ALL_TASK_NUMBER.
					if (this.CompleteNumber >= ALL_TASK_NUMBER)
					{
						control.Invoke(resultMessag, new object[] { RESOLUTION_RESULT_MESSAG_SUCCESS });
					}
				}
				catch (Exception)
				{
					// なんかうまく行ってないっぽいけど、影響はないので
					// 例外に何も記述しない。
				}
			}

			if (EndCheck("B0214"))
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			// 終了ログ
			lock(this)
			{
				log.Info("カート機能設定マスタ(決済代行グリッド)分解正常終了");
			}

			log.Debug("B0214 成功");

			// monitorのロック
			lock(this)
			{
				log.Debug("CompleteNumber : " + this.CompleteNumber);
				log.Debug("ALL_TASK_NUMBER : " + ALL_TASK_NUMBER);
				// Logs the same integer percentage formula that the progress updates use, for
				// comparison with the panel.
				log.Debug("CompleteNumber * 100 / ALL_TASK_NUMBER : " + this.CompleteNumber * 100 / ALL_TASK_NUMBER);

			}

			// Both flags are checked once more after the last stage; either being set shows 分解失敗
			// and prevents the hand-off below.
			if (this.CancelFlag || this.TaskErrorFlg)
			{
				ControlUpdata(control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE);
				return;
			}

			log.Debug("RunResolutionresolution完了->次のスレッド(RunDatFileInserter)を呼ぶ");

			// The next step runs on a new thread, so this method returns right after starting it.
			threadRunDatFileInserter = new Thread(new ThreadStart(this.RunDatFileInserter));
			threadRunDatFileInserter.Start();

		}

		#endregion
	}
}
