/*
 * Runs as a MessageWorker that asks whether the license-based global settings need updating and
 * fetches them when they do. PreviousExecute ends the worker at once unless the stored lock is
 * Lockable. Otherwise WorkExecute schedules doCheckUpdate, which asks GSettings and waits in
 * doWait. onCheckNeedUpdateFinished then either ends the run or schedules doUpdate, which reads
 * from the server and waits again for onUpdateFinished. A single Stopwatch spans both waits,
 * doWait aborts once it passes the limit, and ProcessedVolume counts progress out of TotalVolume.
 */
using Seal.DesignPattern;
using Seal.Slogger;
using EvriLio.Settings.Plus.Global;
using SsOutlook;
using SsSettings;
using System;
using System.Diagnostics;
using System.Windows.Forms;


namespace EvriLio.Settings
{
    /// <summary>
    /// ライセンス情報が更新されているか？をチェックして、
    /// アップデートをかけるだけを行うクラス
    /// </summary>
    public class SettingsUpdater : MessageWorker
    {
        #region fields
        /// <summary>
        /// タイムアウト時間（秒）
        /// </summary>
        private const int MAX_WAIT_SECONDS = 10;
    
        /// <summary>
        /// 総ボリューム
        /// </summary>
        private int TotalVolume;

        /// <summary>
        /// 処理済みボリューム
        /// </summary>
        private int ProcessedVolume;

        /// <summary>
        /// グローバル設定
        /// </summary>
        private GlobalSettings GSettings;

        /// <summary>
        /// ロガー
        /// </summary>
        private SscLogger Logger;

        /// <summary>
        /// タイマー
        /// </summary>
        private Stopwatch Timer;

        /// <summary>
        /// エラー文言
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// 更新完了か否か？
        /// </summary>
        public bool Updated { get; private set; }
        #endregion

        #region MessageWorkerの実装用メソッド

        public SettingsUpdater(BizLogic logic, GlobalSettings global_settings)
        {
            this.Logic = logic;
            this.Logger = logic.Logger;
            // There are three progress units: the lock test in PreviousExecute, the need-update
            // answer, and the finished update. Each early exit sets ProcessedVolume straight to
            // TotalVolume.
            this.TotalVolume = 3;
            this.ProcessedVolume = 0;
            this.Terminated = false;
            this.GSettings = global_settings;
            this.Updated = false;
            this.Timer = null;
        }

        public override int getTotalVolume()
        {
            return TotalVolume;
        }

        public override int getProcessedVolume()
        {
            return ProcessedVolume;
        }

        protected override void PreviousStart()
        {
            // The result starts as Error; within this class it is set to Success only in
            // onUpdateFinished.
            base.WorkerResult = EWorkerResult.Error;
            Logger?.debugLog("SettingsUpdater::PreviousStart");
        }
        protected override void PreviousExecute()
        {
            Logger?.debugLog("SettingsUpdater::PreviousExecute");

            //アップデート必要？・・・アップデートする必要がないならスキップして次の動作へ
            if (GSettings != null && GSettings.Data != null && GSettings.Data.SettingLock != null && GSettings.Data.SettingLock.Lockable)
            {
                // A server check is needed only for a Lockable global lock; in that case progress
                // becomes 1 of 3 and the work phase follows.
                ProcessedVolume++;
            }
            else
            {
                //この処理からの離脱指示
                ProcessedVolume = TotalVolume;
                // Missing settings, data or lock, or Lockable false, leave through
                // SuccessfullyExit with progress full.
                this.SuccessfullyExit();
            }
        }

        protected override void PreviousExit() 
        {
            //後処理は特になし
        }


        protected override void WorkStart()
        {
            Logger?.debugLog("SettingsUpdater::WorkStart");
        }
        protected override void WorkExecute()
        {
            Logger?.debugLog("SettingsUpdater::WorkExecute");

            //アップデート確認へ
            base.setNextStep(doCheckUpdate);
        }
        protected override void WorkExit() 
        {
            Logger?.debugLog("SettingsUpdater::WorkExit");
        }


        protected override void ExitStart()
        {
            Logger?.debugLog("SettingsUpdater::ExitStart");
        }
        protected override void ExitExecute()
        {
            Logger?.debugLog("SettingsUpdater::ExitExecute");
        }
        protected override void ExitExit()
        {
            Logger?.debugLog("SettingsUpdater::ExitExecute");

            // A run that reached Success but was canceled is reported as Terminaated instead.
            // Setting Terminated afterwards stops doWait from checking the timer.
            if (this.WorkerResult == EWorkerResult.Success && this.Canceled)
            {
                this.WorkerResult = EWorkerResult.Terminaated;
            }
            this.Terminated = true;
        }
        #endregion

        /// <summary>
        /// アップデートの必要があるかを確認する
        /// </summary>
        private void doCheckUpdate()
        {
            //必要なら、doUpdate側の処理へ移動、チェックせずに戻る場合は最後までやる
            Logger?.traceLog("license working :start checking need to update");

            // The handler, the timer and the wait step are set before the request is sent, so that a
            // completion raised during the call is not missed nor its next step overwritten; each
            // handler detaches itself on first use.
            GSettings.CheckNeedUpdateFinished += onCheckNeedUpdateFinished;
            this.Timer = new Stopwatch();
            this.Timer.Start();

            base.setNextStep(doWait);
            GSettings.CheckNeedUpdate(this.Logic);
        }

        /// <summary>
        /// WEBから受け取る待機
        /// </summary>
        private void doWait()
        {
            //タイムアウト以外で抜けるときはイベントを使う
            Application.DoEvents();
            // The timeout compares MAX_WAIT_SECONDS with the seconds part of Timer.Elapsed. For
            // example, at 11 s elapsed 10 < 11 is true and the worker aborts, while at 10.5 s the
            // seconds part is 10 and waiting continues.
            if (this.Terminated == false && this.Timer != null)
            {
                //経過時間取得
                TimeSpan span = this.Timer.Elapsed;

                //タイムアウト時間内？
                if (MAX_WAIT_SECONDS < span.Seconds)
                {
                    Logger?.traceLog("license working :Update license timeouted.");
                    ErrorMessage = $"Update license timeouted.";
                    // Both handlers are detached because either wait may be the one in progress,
                    // and a reply arriving after the abort must not drive the worker.
                    GSettings.CheckNeedUpdateFinished -= onCheckNeedUpdateFinished;
                    GSettings.UpdateFinished -= onUpdateFinished;
                    this.AbortExit();
                }
            }
        }

        /// <summary>
        /// ライセンスの強制アップデートが完了した
        /// </summary>
        private void onCheckNeedUpdateFinished(object sender, SettingEventArgs e)
        {
            // Detaching first means this handler acts once per subscription, even if GSettings
            // raises the event again.
            GSettings.CheckNeedUpdateFinished -= onCheckNeedUpdateFinished;

            Logger?.debugLog("SettingsUpdater::onCheckNeedUpdateFinished");

            //タイマー停止
            if (this.Timer != null)
            {
                this.Timer.Stop();
            }

            //Webのレスポンスに問題があったならエラー
            if (!string.IsNullOrEmpty(e.Message))
            {
                Logger?.traceLog($"license working :response error : {e.Message}");
                // A non-empty Message marks a failed reply: the next step is cleared and the
                // worker leaves through ErrorExit carrying that message.
                this.setNextStep(null);
                this.ErrorMessage = e.Message;
                this.ErrorExit();
            }
            else
            {
                //needアップデートか否か？
                if (e.Flag)
                {
                    Logger?.traceLog($"license working :Need to update!");

                    // Flag true means an update is needed: doUpdate replaces doWait as the next
                    // step, and progress becomes 2 of 3.
                    this.setNextStep(doUpdate);
                    ProcessedVolume++;
                }
                else
                {
                    Logger?.debugLog($"license working :No need to update.");
                    this.setNextStep(null);
                    this.ProcessedVolume = this.TotalVolume;
                    this.SuccessfullyExit();
                }
            }
        }

        /// <summary>
        /// アップデートする必要があれば、アップデートをして終了する
        /// </summary>
        private void doUpdate()
        {
            Logger?.traceLog($"license updating:start to update!");

            // The Stopwatch was stopped but not reset in onCheckNeedUpdateFinished, so Timer.Start
            // resumes it and the timeout covers both waits together. For example, 4 s spent on the
            // check leaves the server read until the elapsed seconds pass 10 in total.
            GSettings.UpdateFinished += onUpdateFinished;

            //Webのレスポンスが帰ってきたかを確認する処理
            Timer.Start();
            base.setNextStep(doWait);
            GSettings.ReadFromServer(this.Logic);
        }


        /// <summary>
        /// 更新完了後の処理
        /// </summary>
        private void onUpdateFinished(object sender, SettingEventArgs e)
        {
            Logger?.traceLog($"license updating:finished to update!");

            GSettings.UpdateFinished -= onUpdateFinished;
            if (!string.IsNullOrEmpty(e.Message))
            {
                //何らかのエラー処理
                Logger?.traceLog($"license updater: error by {e.Message}");
                ErrorMessage = e.Message;
                this.ErrorExit();
            }
            else
            {
                // Only a successful update sets Success and Updated and brings progress to 3 of 3.
                this.WorkerResult = EWorkerResult.Success;
                Logger?.traceLog($"license updating:update finished!");
                this.Updated = true;
                ProcessedVolume++;
            }
            // Clearing the step in both branches removes doWait as the next step.
            this.setNextStep(null);

        }
    }
}
