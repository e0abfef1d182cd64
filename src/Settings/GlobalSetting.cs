/*
 * Defines the global settings model and the file-backed holder for it. ColumnLayout is one column
 * entry with an enabled flag and titles, and SecSettingLock carries the lock state. GlobalSetting
 * groups the lock with the SsPlus, SsAttacher and SsChecker option objects: the default
 * constructor creates each one, the copy constructor deep-copies each through its own copy
 * constructor, and Check puts defaults back in place of missing ones. GlobalSettings wraps a
 * GlobalSetting in SyncSettings, adds the Locked view and OnAfterWrite, and applies license info
 * through update_lockmode and update_setting_data, saving when either reports a change.
 */
using System;
using System.Xml.Serialization;
using EvriLio.Settings.Attacher.Global;
using EvriLio.Settings.Checker.Global;
using EvriLio.Settings.Plus.Global;
using SsSettings;


namespace EvriLio.Settings
{
    /// <summary>
    /// 設定値のタイプにおいて、直感的な１要素配列ができないので用意
    /// </summary>
    [System.Serializable]
    public class ColumnLayout
    {
        //-----プロパティ-------------------------------
        public bool Enabled { get; set; }
        public string BaseTitle { get; set; }
        /// <summary>
        /// XmlSerializer skips LanguageTitle, so after loading from XML it is null and ToString
        /// falls back to BaseTitle.
        /// </summary>
        [XmlIgnore] 
        public string LanguageTitle { get; set; }


        //-----メソッド---------------------------------
        public override string ToString()
        {
            // The display text is LanguageTitle when that is non-empty, otherwise BaseTitle,
            // otherwise an empty string. For example, LanguageTitle "" with BaseTitle "CC" yields
            // "CC", and both null yields "".
            if (string.IsNullOrEmpty(LanguageTitle) == true)
            {
                if (this.BaseTitle != null) { return this.BaseTitle; }
                return "";
            }
            return LanguageTitle;
        }

        //-----コンストラクタ---------------------------
        public ColumnLayout()
        {
        }

        public ColumnLayout(bool enabled, string title, string langTitle, int width = 20)
        {
            this.Enabled = enabled;
            this.BaseTitle = title;
            this.LanguageTitle = langTitle;
        }
        /// <summary>
        /// Copies the three properties; a null src gives a column with Enabled false and null
        /// titles.
        /// </summary>
        public ColumnLayout(ColumnLayout src)
        {
            if (src != null)
            {
                this.Enabled = src.Enabled;
                this.BaseTitle = src.BaseTitle;
                this.LanguageTitle = src.LanguageTitle;
            }
        }

    }


    //-------------------------------------------------

    /// <summary>
    /// ライセンスによるロックのセキュリティ情報
    /// </summary>
    [System.Serializable]
    public class SecSettingLock
    {
        //-----プロパティ-------------------------------
        /// <summary>
        ///  ロック可能設定(XMLに書いてある値)
        /// </summary>
        public bool Lockable { get; set; }

        /// <summary>
        /// ロック中（機能をロックしている状態)
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// 最終更新日付
        /// </summary>
        public DateTime LastUpdate { get; set; } = DateTime.MinValue;

        //-----コンストラクタ---------------------------
        public SecSettingLock()
        {
        }
        /// <summary>
        /// Copies both flags and LastUpdate; a null src leaves both flags false and LastUpdate at
        /// DateTime.MinValue.
        /// </summary>
        public SecSettingLock(SecSettingLock src)
        {
            if (src != null)
            {
                this.Lockable = src.Lockable;
                this.Locked = src.Locked;
                this.LastUpdate = src.LastUpdate;
            }
        }
    }


    //-------------------------------------------------

    /// <summary>
    /// グローバル設定すべてのセキュリティ情報
    /// </summary>
    [System.Serializable]
    public class GlobalSetting
    {
        //-----フィールド-------------------------------


        public SecSettingLock SettingLock { get; set; }


        //-----+++++++++++++++++++-----------------------
        public SecPlusOption PlusOption { get; set; }
        public SecAttacherOption AttacherOption { get; set; }
        public SecAttachment Attachment { get; set; }
        public SecMakingPassword MakingPassword { get; set; }
        public SecToSendPassword ToSendPassword { get; set; }

        public SecCheckerOption CheckerOption { get; set; }
        public SecInspection Inspection { get; set; }
        public SecConfirmSending ConfirmSending { get; set; }

        //-----コンストラクタ---------------------------

        public GlobalSetting() 
        {
            // Every section gets a fresh default instance, so a new GlobalSetting has no null
            // members.
            this.SettingLock = new SecSettingLock();

            //SsPlus
            this.PlusOption = new SecPlusOption();

            //SsAttacher
            this.Attachment = new SecAttachment();
            this.MakingPassword = new SecMakingPassword();
            this.ToSendPassword = new SecToSendPassword();
            this.AttacherOption = new SecAttacherOption();

            //SsChecker
            this.CheckerOption = new SecCheckerOption();
            this.Inspection = new SecInspection();
            this.ConfirmSending = new SecConfirmSending();
        }

        /// <summary>
        /// Each section is rebuilt from src through its own copy constructor. With a null src every
        /// property stays null until Check fills it.
        /// </summary>
        public GlobalSetting(GlobalSetting src)
        {
            if (src != null)
            {
                this.SettingLock = new SecSettingLock(src.SettingLock);

                // サブクラス
                this.PlusOption = new SecPlusOption(src.PlusOption);
                this.Attachment = new SecAttachment(src.Attachment);
                this.MakingPassword = new SecMakingPassword(src.MakingPassword);
                this.ToSendPassword = new SecToSendPassword(src.ToSendPassword); 
                this.AttacherOption = new SecAttacherOption(src.AttacherOption);
                this.CheckerOption = new SecCheckerOption(src.CheckerOption);  
                this.Inspection = new SecInspection(src.Inspection);
                this.ConfirmSending = new SecConfirmSending(src.ConfirmSending);
            }
        }

        /// <summary>
        /// シリアライズ後のインスタンスOKチェック
        /// </summary>
        /// <returns></returns>
        public bool Check()
        {
            // e starts true and is ANDed with each non-null test. The nulls are replaced before
            // the tests run, so every test holds, and the result turns false when an exception is
            // caught.
            bool e = true;

            try
            {
                // シリアライズ失敗しているとnullとなり、チェックで失敗する
                // そのため事前にnewしておく
                // なおxmlはすべての項目が出力されているとは限らない
                // この場合も初期化していない項目があると、nullになるのでチャック一緒にインスタンスを作っておく
                //グローバル設定
                if (SettingLock == null) { SettingLock = new SecSettingLock(); }

                // サブクラスも初期化しておく
                if (PlusOption == null) { PlusOption = new SecPlusOption(); }
                if (Attachment == null) { Attachment = new SecAttachment(); }
                if (MakingPassword == null) { MakingPassword = new SecMakingPassword(); }
                if (ToSendPassword == null) { ToSendPassword = new SecToSendPassword(); }
                if (AttacherOption == null) { AttacherOption = new SecAttacherOption(); }
                if (CheckerOption == null) { CheckerOption = new SecCheckerOption(); }
                if (Inspection == null) { Inspection = new SecInspection(); }
                if (ConfirmSending == null) { ConfirmSending = new SecConfirmSending(); }

                //初期化の済んだ最終的な結果をチェック
                e &= (SettingLock != null);
                e &= (PlusOption != null);
                e &= (Attachment != null);
                e &= (MakingPassword != null);
                e &= (ToSendPassword != null);
                e &= (AttacherOption != null);
                e &= (CheckerOption != null);
                e &= (Inspection != null);
                e &= (ConfirmSending != null);
            }
            catch (System.Exception)
            {
                e = false;
            }
            return e;
        }
    }


    //-------------------------------------------------


    /// <summary>
    /// ライセンス情報情報を利用したグローバル設定
    /// </summary>
    [System.Serializable]
    public class GlobalSettings : SyncSettings<GlobalSetting>
    {
        //クライアント進行中か否か？
        [NonSerialized]
        private bool IsMaster;

        //-----プロパティ-------------------------------
        /// <summary>
        /// ロックされているか？
        /// 
        /// ライセンスのLockable：ロック対象 ＝ true
        /// ロック中        ＝　true
        /// のとき強制
        /// 
        /// </summary>
        public bool Locked
        {
            get
            {
                // True only when data and SettingLock exist, IsMaster (set by the last
                // update_lockmode) is false, and both Lockable and Locked are set. For example,
                // when IsMaster is true this is false even if the stored lock is on.
                return data != null && data.SettingLock != null
                    && IsMaster == false && data.SettingLock.Lockable && data.SettingLock.Locked;
            }
        }

        //-----コンストラクタ---------------------------
        public GlobalSettings(string filename) : base(filename, null)
        {
        }

        /// <summary>
        /// チェックする
        /// </summary>
        /// <returns>Success:true,Error:false</returns>
        public override bool Check()
        {
            // && short-circuits, so data.Check runs, and fills missing sections, only after
            // base.Check succeeds.
            return base.Check()
                && data.Check();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns>Success:true, Error:false</returns>
        public override bool Write()
        {
            bool e = base.Write();
            // OnAfterWrite is raised after every save attempt. Message carries ErrorMessage on
            // failure and is null on success, and Flag is always false here.
            OnAfterWrite?.Invoke(
                this, new SettingEventArgs
                {
                    Message = (!e) ? this.ErrorMessage : null
                    ,
                    Flag = false
                }
            );
            return e;
        }
        public event SettingEventHandler OnAfterWrite;

        /// <summary>
        /// ライセンス情報を反映する
        /// </summary>
        /// <param name="info">ライセンス情報</param>
        public bool UpdateLicenseSettings(Sealed.LicenseInfo info)
        {
            bool e = true;
            // The single | evaluates both calls, so the lock state and the run-type options are
            // both applied even when update_lockmode already returned true. The result is true
            // when nothing changed, otherwise it is the outcome of the save.
            if (update_lockmode(info) | update_setting_data(info))
            {
                // This calls base.Write directly, so a save triggered by a license change does not
                // raise OnAfterWrite.
                e = base.Write();
            }
            return e;
        }


        /// <summary>
        /// ライセンス情報を反映する(ロック機能）
        /// </summary>
        /// <param name="info">ライセンス情報</param>
        private bool update_lockmode(Sealed.LicenseInfo info)
        {
            // e reports whether the stored lock data changed. IsMaster is updated first, before
            // any data check, so the Locked property follows the latest license even when data or
            // SettingLock is null.
            bool e = false;

            try
            {
                //クライアント起動中か否かのフラグを更新
                IsMaster = info.Master;

                //ライセンスが有効でない時は強制的に無効にする
                if (info.Enabled == false)
                {
                    // With a disabled license, Lockable is forced to false, and e takes the old
                    // Lockable value, so it is true only if this call cleared it. For example,
                    // stored Lockable true becomes false and e is true.
                    if (data != null
                        && data.SettingLock != null
                    )
                    {
                        //内部のロック変数の状態によって戻り値を変更
                        e = data.SettingLock.Lockable;

                        //Xml上の値を書き込む
                        data.SettingLock.Lockable = false;
                    }
                }
                //ライセンス情報を書き込む
                else
                {
                    // With an enabled license, Lockable takes info.SettingLock, and e is true when
                    // the two differed. For example, stored false and license true gives e true
                    // and Lockable true.
                    if (data != null
                        && data.SettingLock != null)
                    {
                        //内部のロック変数の状態によって戻り値を変更
                        e = !(data.SettingLock.Lockable == info.SettingLock);

                        //Xml上の値を書き込む
                        data.SettingLock.Lockable = info.SettingLock;
                    }
                }

                //ロックできないときは強制的に非ロック状態
                if (data != null
                    && data.SettingLock != null
                    && (data.SettingLock.Lockable == false && data.SettingLock.Locked == true)
                )
                {
                    // Locked is not kept while Lockable is false: it is reset and the change is
                    // reported so the caller saves it. Because this test follows the branches
                    // above, a Lockable just cleared there also clears Locked in the same call.
                    e = true;
                    data.SettingLock.Locked = false;
                }

            }
            catch (Exception)
            {
                //ignore
            }
            // A caught exception is ignored, and e keeps whatever was set before it was thrown, so
            // a partial change can still be reported.
            return e;
        }

        /// <summary>
        /// ライセンス情報を反映する
        /// </summary>
        /// <param name="info">ライセンス情報</param>
        private bool update_setting_data(Sealed.LicenseInfo info)
        {
            // Below the Premium run type, UseChecker and UseFilter are switched off and the change
            // is reported; at Premium or above nothing is touched. The test compares ERunType
            // integer values, so the order of that enum decides which types count as below
            // Premium.
            bool e = false;

            //ライセンスタイプ　プレミアム以上ならオプションの設定は見ない
            //それ未満のときはオプションはすべていじめる
            if ((int)info.RunType < (int)(Sealed.LicenseInfo.ERunType.Premium))
            {
                //ライセンスオプション対象の機能はライセンスタイプに応じて処理を停止
                if (data.PlusOption.UseChecker.Value == true)
                {
                    data.PlusOption.UseChecker.Value = false;
                    e = true;
                }
                if (data.PlusOption.UseFilter.Value == true)
                {
                    data.PlusOption.UseFilter.Value = false;
                    e = true;
                }
            }
            else
            {
                //毎回、サーバーから取得した値になるので、ライセンスオプションによって再設定しない
            }

            return e;
        }
    }

}
