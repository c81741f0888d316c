/*
 * Imports a site's data files by running 36 data-access steps in a fixed order. Each step builds
 * an object from SiteId, siteFolderName, "/cgi-bin" and textConverter, then calls its Run. After
 * each successful step the shared CompleteNumber grows by one. When the caller is off the
 * control's thread and no cancel is set, the progress delegate then receives CompleteNumber * 100
 * / ALL_TASK_NUMBER. An exception, a cancel or error found at entry, or a true EndCheck ends the
 * method early, in most branches after the controls get 0 and the failure message. After the
 * steps, an IE7 marker file may be created and the RunCollection thread is started once.
 */
using SHARP.Advance.Win.SiteCreated.DAO;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace SHARP.Advance.Win.SiteCreated
{
	/// <summary>
	/// エクスクルーシブ機能「B0201：一括データ登録」クラスです。
	/// </summary>
	public partial class B0201 : B0101
	{
		/// <summary>
		/// SITE/tmp内の必要データ登録スレッドメソッドです。
		/// </summary>
		public void RunDatFileInserter()
		{
			// Every log write in this method sits inside lock(this). This serializes it with any
			// other block that locks the same B0201 instance, so the thread holds that lock only
			// for the length of one log call.
			lock( this )
			{
				log.Info( "■DATファイルをインサートしていく処理開始" );
			}

			log.Debug( "RunDatFileInserter起動" );

			// 最初にキャンセルフラグチェック、TaskErrorチェック
			bool thisRes = ( ( this.CancelFlag == false ) && ( this.TaskErrorFlg == false ) );
			// This is the entry guard. If a cancel was requested or an earlier task already set
			// TaskErrorFlg, nothing is imported. ControlUpdata receives the progress delegate with
			// 0 and the result delegate with the failure message, and the method returns before
			// any data-access object is created.
			if( thisRes == false )
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			#region サイト情報データファイル取込
            lock (this)
            {
                log.Info("サイト情報データファイル分解開始");
            }
			// Step 1 of 36. All steps pass the same four values: the site id, the site folder
			// name, the fixed "/cgi-bin" string and the shared text converter. The real work
			// happens in Run, called below.
			B0201SiteDataAccess siteDat = new B0201SiteDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );

			try
			{
				// Run does the step's whole job. Any exception it throws is caught next to it and
				// ends the entire import, so no later step starts.
				siteDat.Run();
			}
			catch( Exception ex )
			{
				// This is the failure path used by almost every step. The full exception text,
				// including the stack trace, is logged. TaskErrorFlg is set so the final gate and
				// any other reader of the flag see the run as failed. The controls are reset to 0
				// with the failure message, and the method returns without starting RunCollection.
				log.Error( "B0201SiteDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			// CompleteNumber is counted only after Run returned normally, so it tracks finished
			// steps. It is not reset on entry, so the percentage includes whatever count it
			// already held when this method started.
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			// Progress is sent with control.Invoke only when this thread is not the control's own
			// thread. When InvokeRequired is false, or once a cancel is set, this step sends no
			// progress update, but the count above still grows.
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					// Invoke blocks until the UI thread has run the delegate. The value uses
					// integer division. For example, with ALL_TASK_NUMBER at 40 and CompleteNumber
					// at 3, 300 / 40 gives 7, not 7.5. Multiplying by 100 before dividing keeps
					// small counts from collapsing to 0.
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			// A true result from EndCheck means the run must stop at this point. The string names
			// the finished step for EndCheck. Unlike an exception, this path does not set
			// TaskErrorFlg here.
			if( EndCheck( "B0201SiteDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("サイト情報データファイル分解正常終了");
            }
			#endregion

			#region カート情報データファイル取込
            lock (this)
            {
                log.Info("カート機能初期設定情報データファイル分解開始");
            }
			// Step 2, cart settings. It runs only after the site step fully succeeded. A failure
			// here leaves the site step's work done and stops before the order mail step.
			B0201CartDataAccess cartDat = new B0201CartDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				// Same pattern as step 1. A thrown exception is logged with this class name, the
				// error flag is set, the controls show failure, and the method returns.
				cartDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201CartDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					// After this step CompleteNumber is two higher than on entry. With
					// ALL_TASK_NUMBER at 40 and an entry count of 0, the bar would show 200 / 40 =
					// 5.
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201CartDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("カート機能初期設定情報データファイル分解正常終了");
            }
			#endregion

			#region 注文確認メール情報データファイル取込
            lock (this)
            {
                log.Info("注文確認メール情報データファイル分解開始");
            }
			// Step 3, order confirmation mail data. The steps run strictly one after another on
			// this thread, so moving a block changes which data is already processed when a later
			// failure stops the run.
			B0201OrderMailDataAccess orderMailDat = new B0201OrderMailDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				orderMailDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201OrderMailDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201OrderMailDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("注文確認メール情報データファイル分解正常終了");
            }
			#endregion

			#region 消費税情報データファイル取込
            lock (this)
            {
                log.Info("消費税情報データファイル分解開始");
            }
			// Step 4, tax data. Its construction, Run, count and EndCheck match the earlier steps.
			// Only the class and the log text differ.
			B0201TaxDataAccess taxDat = new B0201TaxDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				taxDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201TaxDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201TaxDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("消費税情報データファイル分解正常終了");
            }
			#endregion

			#region 送料・特商法情報データファイル取込
            lock (this)
            {
                log.Info("送料・特商法情報データファイル分解開始");
            }
			// Step 5. It uses the same arguments as every other step, including the literal
			// "/cgi-bin" string.
			B0201CarriageDataAccess carriageDat = new B0201CarriageDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				carriageDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201CarriageDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201CarriageDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("送料・特商法情報データファイル分解正常終了");
            }
			#endregion

			#region レイアウトファイル情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトファイル情報データファイル分解開始");
            }
			// Step 6, layout data. Of the 36 steps, this is the only one whose result is read back
			// out of its object.
			B0201LayoutDataAccess layoutDat = new B0201LayoutDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				layoutDat.Run();
				// LayoutPatternId is copied onto this instance only after Run returns normally. If
				// Run throws, the field keeps whatever value it had before this method ran.
				this.LayoutPatternId = layoutDat.LayoutPatternId;
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("レイアウトファイル情報データファイル分解正常終了");
            }
			#endregion

			#region レイアウトファイル情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツヘッダーファイル情報データファイル分解開始");
            }
			// Step 7. The step order is fixed by the order of these blocks, and each block depends
			// only on the shared fields, not on a local from an earlier block.
			B0201LayoutHeaderDataAccess layoutHeaderDat = new B0201LayoutHeaderDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				layoutHeaderDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutHeaderDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutHeaderDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツヘッダーファイル情報データファイル分解正常終了");
            }
			#endregion

			#region レイアウトファイル情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツメインファイル情報データファイル分解開始");
            }
			// Step 8. After it, CompleteNumber is eight higher than on entry, provided every
			// earlier Run returned normally.
			B0201LayoutMainDataAccess layoutMainDat = new B0201LayoutMainDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				layoutMainDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutMainDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutMainDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツメインファイル情報データファイル分解正常終了");
            }
			#endregion

			#region レイアウトファイル（横メニュー）情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツ横メニューファイル情報データファイル分解開始");
            }
			// Step 9. Its failure handling in the catch matches the other steps.
			B0201LayoutWMenuDataAccess layoutWMenuDat = new B0201LayoutWMenuDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				layoutWMenuDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutWMenuDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutWMenuDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				// On a true EndCheck this branch returns at once, with no call to ControlUpdata
				// before it.
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツ横メニューファイル情報データファイル分解正常終了");
            }
			#endregion


			#region レイアウトファイル（縦メニュー１）情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツ縦メニュー１ファイル情報データファイル分解開始");
            }
			// Step 10. The class name is used as it stands in both the error log text and the
			// EndCheck label.
			B0201LayoutHMenu1DataAccess layoutHMenu1Dat = new B0201LayoutHMenu1DataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				layoutHMenu1Dat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutHMenu1DataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutHMenu1DataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツ縦メニュー１ファイル情報データファイル分解正常終了");
            }
			#endregion


			#region レイアウトファイル（縦メニュー２）情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツ縦メニュー２ファイル情報データファイル分解開始");
            }
			// Step 11. It follows the step 10 block directly, with the same count and progress
			// handling.
			B0201LayoutHMenu2DataAccess layoutHMenu2Dat = new B0201LayoutHMenu2DataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				layoutHMenu2Dat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutHMenu2DataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutHMenu2DataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツ縦メニュー２ファイル情報データファイル分解正常終了");
            }
			#endregion
			#region レイアウトパーツ情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツパーツ情報データファイル分解開始");
            }
			// Step 12. The local is named LayoutPartsDat with a capital letter. It is used only
			// inside this block.
			B0201LayoutPartsDataAccess LayoutPartsDat = new B0201LayoutPartsDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				LayoutPartsDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutPartsDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutPartsDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツパーツ情報データファイル分解正常終了");
            }
			#endregion

			#region レイアウトフッター情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツフッター情報データファイル分解開始");
            }
			// Step 13. In this block both the catch and the EndCheck branch handle the UI
			// differently from most steps.
			B0201LayoutFooterDataAccess layoutFooterDat = new B0201LayoutFooterDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				layoutFooterDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201LayoutFooterDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
				// Here the failure report is written inline instead of through ControlUpdata. The
				// progress delegate gets 0, then the result delegate gets the failure message, but
				// only when called off the control's thread and with no cancel set. Otherwise
				// nothing is shown. Any Invoke exception is swallowed before the return.
				if( control.InvokeRequired && ( this.CancelFlag == false ) )
				{
					try
					{
						control.Invoke( progressValue, 0 );
						control.Invoke( resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
					}
					catch( Exception )
					{
					}
				}
				#endregion
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201LayoutFooterDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				// A true EndCheck here returns directly, with no UI update before it.
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツフッター情報データファイル分解正常終了");
            }
			#endregion

			#region ページ情報データファイル取込
            lock (this)
            {
                log.Info("ページ情報データファイル分解開始");
            }
			// Step 14, page data. From here on, each block again reports failure through
			// ControlUpdata in both its catch and its EndCheck branch.
			B0201PageDataAccess pageDat = new B0201PageDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				pageDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("ページ情報データファイル分解正常終了");
            }
			#endregion

			#region ページ情報データファイル取込
            lock (this)
            {
                log.Info("レイアウトパーツヘッダーファイル情報データファイル分解開始");
            }
			// Step 15. Its start and end log lines reuse the header wording from step 7, so the
			// class name in the error text is what tells the two apart in a log.
			B0201PageFreeDataAccess pageFreeDat = new B0201PageFreeDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				pageFreeDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageFreeDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageFreeDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("レイアウトパーツヘッダーファイル情報データファイル分解正常終了");
            }
			#endregion

			#region お問い合わせ情報データ取込
            lock (this)
            {
                log.Info("お問い合わせ情報データファイル分解開始");
            }
			// Step 16, inquiry data. After it, 16 of the 36 steps have been counted.
			B0201PageInquiryDataAccess pageInquiryDat = new B0201PageInquiryDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				pageInquiryDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageInquiryDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageInquiryDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("お問い合わせ情報データファイル分解正常終了");
            }
			#endregion
			#region 商品問い合わせ情報データ取込
            lock (this)
            {
                log.Info("商品問い合わせ情報データファイル分解開始");
            }
			// Step 17. Because CompleteNumber grows by exactly one per finished step, the bar
			// moves in steps of 100 / ALL_TASK_NUMBER, rounded down.
			B0201PageItemInquiryDataAccess pageItemInquiryDat = new B0201PageItemInquiryDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				pageItemInquiryDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageItemInquiryDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageItemInquiryDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品問い合わせ情報データファイル分解正常終了");
            }
			#endregion
			#region 商品販売情報データ取込
            lock (this)
            {
                log.Info("商品販売情報データファイル分解開始");
            }
			// Step 18, item sale data. Its view settings are imported later, at step 22, so those
			// two blocks are separated by four other steps.
			B0201PageItemSaleDataAccess pageItemSaleDat = new B0201PageItemSaleDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				pageItemSaleDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageItemSaleDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageItemSaleDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品販売情報データファイル分解正常終了");
            }
			#endregion
			#region 外部リンク情報データ取込
            lock (this)
            {
                log.Info("外部リンク情報データファイル分解開始");
            }
			// Step 19. Any exception from Run, whatever its type, is handled the same way, because
			// the catch takes the base Exception type.
			B0201PageOutsideLinkDataAccess pageOutsideLinkDat = new B0201PageOutsideLinkDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				pageOutsideLinkDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageOutsideLinkDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageOutsideLinkDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("外部リンク情報データファイル分解正常終了");
            }
			#endregion

			#region 商品パーツ情報データ取込
            lock (this)
            {
                log.Info("商品パーツ情報データファイル分解開始");
            }
			// Step 20. After it, CompleteNumber is twenty above its entry value. With
			// ALL_TASK_NUMBER at 40 and an entry of 0, that is 2000 / 40 = 50.
			B0201PartsItemDataAccess partsItemDat = new B0201PartsItemDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				partsItemDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PartsItemDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PartsItemDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品パーツ情報データファイル分解正常終了");
            }
			#endregion

			#region 商品問い合わせパーツ情報データ取込
            lock (this)
            {
                log.Info("商品問い合わせパーツ情報データファイル分解開始");
            }
			// Step 21. This block runs only after all twenty earlier steps succeeded, because each
			// earlier failure returns from the method.
			B0201PartsItemInquiryDataAccess partsItemInquiryDat = new B0201PartsItemInquiryDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				partsItemInquiryDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PartsItemInquiryDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PartsItemInquiryDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品問い合わせパーツ情報データファイル分解正常終了");
            }
			#endregion
			#region 商品販売用表示項目設定情報データ取込
            lock (this)
            {
                log.Info("商品販売用表示項目設定情報データファイル分解開始");
            }
			// Step 22. The local name starts with "parts" but holds a
			// B0201PageItemSaleViewDataAccess. The type decides what runs.
			B0201PageItemSaleViewDataAccess partsItemSaleViewDat = new B0201PageItemSaleViewDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				partsItemSaleViewDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageItemSaleViewDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageItemSaleViewDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品販売用表示項目設定情報データファイル分解正常終了");
            }
			#endregion
			#region 商品問い合わせ用表示項目設定情報データ取込
            lock (this)
            {
                log.Info("商品問い合わせ用表示項目設定情報データファイル分解開始");
            }
			// Step 23. It holds a B0201PageItemInquiryViewDataAccess, again under a "parts" local
			// name.
			B0201PageItemInquiryViewDataAccess partsItemInquiryViewDat = new B0201PageItemInquiryViewDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				partsItemInquiryViewDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201PageItemInquiryViewDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201PageItemInquiryViewDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品問い合わせ用表示項目設定情報データファイル分解正常終了");
            }
			#endregion
			#region 商品一覧モジュール設定情報データ取込
            lock (this)
            {
                log.Info("商品一覧モジュール設定情報データファイル分解開始");
            }
			// Step 24, the first of seven module steps in a row. Their locals are named
			// portlet..., and their types are B0201Module... or B0201Moddule... as declared.
			B0201ModuleItemListDataAccess portletItemListDat = new B0201ModuleItemListDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				portletItemListDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModuleItemListDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModuleItemListDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品一覧モジュール設定情報データファイル分解正常終了");
            }
			#endregion
			#region カテゴリリンクモジュール設定情報データ取込
            lock (this)
            {
                log.Info("カテゴリリンクモジュール設定情報データファイル分解開始");
            }
			// Step 25, category link module settings. It uses the same pattern and the same shared
			// arguments.
			B0201ModuleCategoryLinkDataAccess portletCategoryLinkDat = new B0201ModuleCategoryLinkDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				portletCategoryLinkDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModuleCategoryLinkDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModuleCategoryLinkDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("カテゴリリンクモジュール設定情報データファイル分解正常終了");
            }
			#endregion
			#region ページリンクモジュール設定情報データ取込
            lock (this)
            {
                log.Info("ページリンクモジュール設定情報データファイル分解開始");
            }
			// Step 26, page link module settings. Its closing log line below uses the start
			// wording instead of the end wording.
			B0201ModulePageLinkDataAccess portletPageLinkDat = new B0201ModulePageLinkDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				portletPageLinkDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModulePageLinkDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModulePageLinkDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("ページリンクモジュール設定情報データファイル分解開始");
            }
			#endregion
			#region ピックアップ商品モジュール設定情報データ取込
            lock (this)
            {
                log.Info("ピックアップ商品モジュール設定情報データファイル分解開始");
            }
			// Step 27. A cancel set during this Run is not acted on at once. It only stops the
			// progress update and is then seen by EndCheck or by the final gate.
			B0201ModulePickupItemDataAccess portletPickupItemDat = new B0201ModulePickupItemDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				portletPickupItemDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModulePickupItemDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModulePickupItemDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("ピックアップ商品モジュール設定情報データファイル分解正常終了");
            }
			#endregion
			#region プロフィールモジュール設定情報データ取込
            lock (this)
            {
                log.Info("プロフィールモジュール設定情報データファイル分解開始");
            }
			// Step 28, profile module settings. Its failure and progress handling are the same as
			// in the neighbouring blocks.
			B0201ModuleProfileDataAccess portletProfileDat = new B0201ModuleProfileDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				portletProfileDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModuleProfileDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModuleProfileDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("プロフィールモジュール設定情報データファイル分解正常終了");
            }
			#endregion
			#region スライドショーモジュール設定情報データ取込
            lock (this)
            {
                log.Info("スライドショーモジュール設定情報データファイル分解開始");
            }
			// Step 29. The type name B0201ModduleSlideshowDataAccess is spelled as declared, and
			// the same spelling is used in the log text and the EndCheck label.
			B0201ModduleSlideshowDataAccess portletSlideshowDat = new B0201ModduleSlideshowDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				portletSlideshowDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModduleSlideshowDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModduleSlideshowDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("スライドショーモジュール設定情報データファイル分解正常終了");
            }
			#endregion
			#region ユーザー認証モジュール設定情報データ取込
            lock (this)
            {
                log.Info("ユーザー認証モジュール設定情報データファイル分解開始");
            }
			// Step 30, the last of the module settings run before the item data steps.
			B0201ModuleUserAuthDataAccess portletUserAuthDat = new B0201ModuleUserAuthDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				portletUserAuthDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModuleUserAuthDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModuleUserAuthDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("ユーザー認証モジュール設定情報データファイル分解正常終了");
            }
			#endregion


			#region 商品情報データ取込
            lock (this)
            {
                log.Info("商品情報データファイル分解開始");
            }
			// Step 31. It starts the three item steps: item, free fields and variation stock, in
			// that order.
			B0201ItemDataAccess itemDat = new B0201ItemDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				itemDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ItemDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ItemDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品情報データファイル分解正常終了");
            }
			#endregion

			#region 任意項目情報データ取込
            lock (this)
            {
                log.Info("任意項目情報データファイル分解開始");
            }
			// Step 32. It runs after step 31 has been counted and checked.
			B0201ItemFreeDataAccess itemFreeDat = new B0201ItemFreeDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				itemFreeDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ItemFreeDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ItemFreeDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("任意項目情報データファイル分解正常終了");
            }
			#endregion

			#region 商品バリエーション在庫情報データ取込
            lock (this)
            {
                log.Info("商品バリエーション在庫情報データファイル分解開始");
            }
			// Step 33. After it, CompleteNumber is thirty-three above its entry value.
			B0201ItemVariationDataAccess itemVariationDat = new B0201ItemVariationDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				itemVariationDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ItemVariationDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ItemVariationDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("商品バリエーション在庫情報データファイル分解正常終了");
            }
			#endregion

			#region ブログモジュール設定情報データ取込
            lock (this)
            {
                log.Info("ブログ情報データファイル分解開始");
            }
			// Step 34. Its Run is preceded by an extra debug log line inside the try, which is the
			// only such line among the steps.
			B0201ModuleBlogDataAccess portletBlogDat = new B0201ModuleBlogDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				log.Debug( "プログモジュール　処理スタート" );
				portletBlogDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ModuleBlogDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ModuleBlogDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("ブログ情報データファイル分解正常終了");
            }
			#endregion

			#region サーバ設定情報データ取込
            lock (this)
            {
                log.Info("サーバ設定情報データファイル分解開始");
            }
			// Step 35, server settings. It sits second to last, so a failure here leaves every
			// step before it processed.
			B0201ServerDataAccess serverDat = new B0201ServerDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				serverDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201ServerDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201ServerDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("サーバ設定情報データファイル分解正常終了");
            }
			#endregion

			#region スタイルシート情報データ取込
            lock (this)
            {
                log.Info("スタイルシート情報データファイル分解開始");
            }
			// Step 36, the last counted step. If CompleteNumber entered at 0 and ALL_TASK_NUMBER
			// were 36, the bar would reach 3600 / 36 = 100 here.
			B0201StyleSheetDataAccess stylesheetDat = new B0201StyleSheetDataAccess( SiteId, siteFolderName, "/cgi-bin", this.textConverter );
			try
			{
				stylesheetDat.Run();
			}
			catch( Exception ex )
			{
				log.Error( "B0201StyleSheetDataAccessエラー:" + ex.ToString() );
				this.TaskErrorFlg = true;
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			this.CompleteNumber += 1;
			#region 共通処理（プログレスの動きやキャンセルフラグをチェック）
			if( control.InvokeRequired && ( this.CancelFlag == false ) )
			{
				try
				{
					control.Invoke( progressValue, this.CompleteNumber * 100 / ALL_TASK_NUMBER );
				}
				catch( Exception )
				{
				}
			}
			#endregion
			if( EndCheck( "B0201StyleSheetDataAccess" ) ) // 共通処理：TaskErrorチェック
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
            lock (this)
            {
                log.Info("スタイルシート情報データファイル分解正常終了");
            }
			#endregion
			#region IE7互換表示フラグ用ファイルの取り込み
            lock (this)
            {
                log.Info("IE7 互換表示フラグ用ファイルの分解開始");
            }
			// This is an uncounted step. It has no CompleteNumber increment and no EndCheck. When
			// tmp\emulateIE7.dat is absent, nothing is created and any existing local\emulateIE7
			// is left as it is.
			if (File.Exists(SITE_PASS + siteFolderName + @"\tmp\emulateIE7.dat"))
			{
				try
				{
					// File.Create makes the file, or truncates an existing one to zero length.
					// Backslashes in the built path are replaced with the platform's separator.
					// Only the file's existence matters, so the stream is not written to.
					FileStream fs = File.Create( ( SITE_PASS + siteFolderName + @"\local\emulateIE7" ).Replace( '\\', Path.DirectorySeparatorChar ) );
					try
					{
						if( fs != null )
						{
							fs.Close();
						}
					}
					finally
					{
						// The finally releases the handle even if Close throws. Calling Dispose
						// after a successful Close has no further effect.
						if( fs != null ) fs.Dispose();
					}

				}
				catch( Exception ex )
				{
					// A failure to create the marker file is treated like a failed data step: it
					// is logged, the error flag is set, the controls show failure, and the method
					// returns before RunCollection.
					log.Error( "IE7 互換表示フラグ用ファイルの分解エラー:" + ex.ToString() );
					this.TaskErrorFlg = true;
					ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
					return;
				}
			}
            lock (this)
            {
                log.Info("IE7 互換表示フラグ用ファイルの分解正常終了");
            }
			#endregion

			#region 最後に、
			// This is the final gate. A cancel or error flag set while the steps ran, without an
			// exception reaching this method, stops the run here. The controls show failure and
			// RunCollection is not started.
			if( ( this.CancelFlag == true ) || ( this.TaskErrorFlg == true ) )
			{
				ControlUpdata( control, progressValue, 0, resultMessag, RESOLUTION_RESULT_MESSAG_FAILURE );
				return;
			}
			// threadCollectionLock makes the null check and the assignment one unit, so two
			// callers reaching this point together start at most one RunCollection thread. Once
			// threadCollection is set, this code never replaces it, so a later completed run
			// starts nothing.
			lock( this.threadCollectionLock )
			{
				if( this.threadCollection == null )
				{
					log.Debug( "RunDatFileInserter完了->次のスレッド(RunCollection)を呼ぶ" );
					// A new Thread is a foreground thread by default, so it keeps the process
					// alive until RunCollection returns. This method returns right after Start,
					// without waiting for it.
					this.threadCollection = new Thread( new ThreadStart( RunCollection ) );
					this.threadCollection.Start();
				}

			}
			#endregion
		}
	}
}
