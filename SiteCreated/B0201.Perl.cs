/*
 * Starts the resolution's Perl tasks in list order as asynchronous delegate calls. A task whose
 * EndWaitingId names a task that has not yet finished is held back until that task finishes.
 * RunPerl then waits for every started call to complete and hands off to the next stage on a new
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;

namespace SHARP.Advance.Win.SiteCreated
{
	public partial class B0201 : B0101
	{
		/// <summary>
		/// タスク一覧の Perl タスクを非同期に起動し、すべての Callback が終わったらマスタ分解を始めます。
		/// EndWaitingId のあるタスクは、その ID のタスクが終わってから起動します。
		/// </summary>
		public void RunPerl()
		{
			lock (this)
			{
				log.Info("■Perl タスク起動開始");
			}
			List<IAsyncResult> started = new List<IAsyncResult>();
			foreach (B0102 task in taskList)
			{
				// Polls every 100 ms until a task with the named ID has FlgEnd, or until
				// CancelFlag or TaskErrorFlg is set.
				while (!string.IsNullOrEmpty(task.EndWaitingId) && !this.CancelFlag && !this.TaskErrorFlg
					&& !taskList.Exists(t => t.TaskId == task.EndWaitingId && t.FlgEnd))
				{
					Thread.Sleep(100);
				}
				if (this.CancelFlag || this.TaskErrorFlg)
				{
					// Tasks already started are still awaited below; only the remaining ones are
					// skipped.
					break;
				}
				lock (this)
				{
					this.threadNumber++;
					log.Debug("タスク起動:" + task.TaskId);
				}
				TaskRun tr = new TaskRun(task.Run);
				// The delegate itself is the async state, giving Callback the object to end the
				// call on.
				started.Add(tr.BeginInvoke(new AsyncCallback(this.Callback), tr));
			}
			// Callback の EndInvoke まで終わったタスクだけを終了とみなす。
			while (!started.TrueForAll(ar => ((AsyncResult)ar).EndInvokeCalled))
			{
				Thread.Sleep(100);
			}
			if (this.CancelFlag || this.TaskErrorFlg)
			{
				// The next stage does not start after a cancel or a failed task.
				return;
			}
			log.Debug("RunPerl完了->次のスレッド(RunResolutionresolution)を呼ぶ");
			threadRunResolutionresolution = new Thread(new ThreadStart(this.RunResolutionresolution));
			threadRunResolutionresolution.Start();
		}
	}
}
