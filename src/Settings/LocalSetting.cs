/*
 * Defines the per-user settings model and the file-backed holder for it. LocalSetting groups the
 * attacher, checker, address-book and upgrade sections: the default constructor creates each one,
 * the copy constructor copies each through its own copy constructor, and Check replaces missing
 * ones after loading. LocalSettings wraps it in SsSettings, fills empty column lists with defaults
 * in BeforeWrite, raises OnAfterWrite after Write, and turns off the extended template for run
 * types below Premium.
 */
using EvriLio.Settings.Addrbook.Local;
using EvriLio.Settings.Attacher.Local;
using EvriLio.Settings.Checker.Local;
using SsSettings;


namespace EvriLio.Settings
{
    //-------------------------------------------------

    /// <summary>
    /// ローカル設定すべてのセキュリティ情報
    /// </summary>
    [System.Serializable]
    public class LocalSetting
    {

        //添付ファイル以下
        public SecAttacherOption AttacherOption { get; set; }
        public SecAttachment Attachment { get; set; }
        public SecMakingPassword MakingPassword { get; set; }
        public SecToSendPassword ToSendPassword { get; set; }
        public SecSevenZipSharp SevenZipSharp { get; set; }

        //送信チェック以下
        public SecCheckerOption CheckerOption { get; set; }
        public SecConfirmWindow ConfirmWindow { get; set; }

        //帳簿以下
        public SecAddrbookOption AddrbookOption { get; set; }
        public SecAddressbookWindow AddressbookWindow { get; set; }

        //アップグレード拡張機能以下
        public SecUpgradeInfo UpgradeInfo { get; set; }

        //-----コンストラクタ---------------------------

        public LocalSetting()
        {
            // 各セキュリティ設定
            // 各セキュリティ設定の初期値設定
            //添付ファイルタブ以下
            this.Attachment = new SecAttachment();
            this.MakingPassword = new SecMakingPassword();
            this.ToSendPassword = new SecToSendPassword();
            this.AttacherOption = new SecAttacherOption();
            this.SevenZipSharp = new SecSevenZipSharp();

            this.CheckerOption = new SecCheckerOption();
            this.ConfirmWindow = new SecConfirmWindow();

            //帳簿タブ以下
            this.AddrbookOption = new SecAddrbookOption();
            this.AddressbookWindow = new SecAddressbookWindow();

            // アップグレード拡張設定
            this.UpgradeInfo = new SecUpgradeInfo();
        }

        /// <summary>
        /// Each section is deep-copied through its own copy constructor. With a null src every
        /// section stays null.
        /// </summary>
        public LocalSetting(LocalSetting src)
        {
            if (src != null)
            {
                // サブクラスも初期化しておく
                this.Attachment = new SecAttachment(src.Attachment);
                this.MakingPassword = new SecMakingPassword(src.MakingPassword);
                this.ToSendPassword = new SecToSendPassword(src.ToSendPassword); 
                this.AttacherOption = new SecAttacherOption(src.AttacherOption);
                this.SevenZipSharp = new SecSevenZipSharp(src.SevenZipSharp);
                this.CheckerOption = new SecCheckerOption(src.CheckerOption);
                this.ConfirmWindow = new SecConfirmWindow(src.ConfirmWindow);
                this.AddrbookOption = new SecAddrbookOption(src.AddrbookOption);
                this.AddressbookWindow = new SecAddressbookWindow(src.AddressbookWindow);
                this.UpgradeInfo = new SecUpgradeInfo(src.UpgradeInfo);
            }
        }

        /// <summary>
        /// インスタンスOKチェック
        /// </summary>
        /// <returns></returns>
        public bool Check()
        {
            bool e = true;

            // Missing sections are replaced first and tested only afterwards, so the tests hold,
            // and the result turns false when an exception is caught.
            try
            {
                // シリアライズ失敗しているとnullとなり、チェックで失敗する
                // そのため事前にnewしておく
                // なおxmlはすべての項目が出力されているとは限らない
                // この場合も初期化していない項目があると、nullになるのでチャック一緒にインスタンスを作っておく
                // サブクラスも初期化しておく

                //添付ファイルタブ以下
                if (Attachment == null) { Attachment = new SecAttachment(); }
                if (MakingPassword == null) { MakingPassword = new SecMakingPassword(); }
                if (ToSendPassword == null) { ToSendPassword = new SecToSendPassword(); }
                if (AttacherOption == null) { AttacherOption = new SecAttacherOption(); }
                if (SevenZipSharp == null) { SevenZipSharp = new SecSevenZipSharp(); }

                //送信チェックタブ以下
                if (CheckerOption == null) { CheckerOption = new SecCheckerOption(); }
                if (ConfirmWindow == null) { ConfirmWindow = new SecConfirmWindow(); }

                //帳簿タブ以下
                if (AddrbookOption == null) { AddrbookOption = new SecAddrbookOption(); }

                // アップグレード拡張設定
                if (UpgradeInfo == null) { UpgradeInfo = new SecUpgradeInfo(); }

                //初期化の済んだ最終的な結果をチェック
                //添付ファイルタブ以下
                e &= (Attachment != null);
                e &= (MakingPassword != null);
                e &= (ToSendPassword != null);
                e &= (AttacherOption != null);
                e &= (SevenZipSharp != null);

                //送信チェックタブ以下
                e &= (CheckerOption != null);
                e &= (ConfirmWindow != null);

                //帳簿タブ以下
                e &= (AddrbookOption != null);

                // アップグレード拡張以下
                e &= (UpgradeInfo != null);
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
    /// ライセンス情報情報を利用したローカル設定
    /// </summary>
    [System.Serializable]
    public class LocalSettings : SsSettings.SsSettings<LocalSetting>
    {

        //-----コンストラクタ---------------------------
        public LocalSettings(string filename) : base(filename)
        {
        }

        /// <summary>
        /// checks setting is OK or NG
        /// </summary>
        /// <returns>OK:true,NG:false</returns>
        public override bool Check()
        {
            // The single & evaluates both sides, so data.Check runs and fills missing sections
            // even when base.Check returns false. GlobalSettings.Check uses && instead.
            return base.Check()
                & data.Check();
        }


        /// <summary>
        /// Before saving, each column list that is null or empty is replaced by fresh copies of its
        /// default columns, so an empty layout is not written out. For example, an empty
        /// ConfirmColumns becomes a copy of BizLogic.CheckerColumnsOriginal.
        /// </summary>
        protected override void BeforeWrite()
        {
            base.BeforeWrite();

            //アドレスブックカラムの空回避
            if (this.data.AddrbookOption.AddrbookColumns == null || this.data.AddrbookOption.AddrbookColumns.Count == 0)
            {
                this.data.AddrbookOption.SetDefaultAddrbookColumns();
            }

            //確認ウィンドウの空回避
            if (this.data.ConfirmWindow.ConfirmColumns == null || this.data.ConfirmWindow.ConfirmColumns.Count == 0)
            {
                this.data.ConfirmWindow.SetDefaultConfirmColumns();
            }

            //添付ファイルの空回避
            if (this.data.ConfirmWindow.AttachFileColumns == null || this.data.ConfirmWindow.AttachFileColumns.Count == 0)
            {
                this.data.ConfirmWindow.SetDefaultAttachFileColumns();
            }
        }


        /// <summary>
        /// Saves to file and calls OnAfterWrite event
        /// </summary>
        /// <returns>Success:true, Failure:false</returns>
        public override bool Write()
        {
            // OnAfterWrite is raised after every save attempt. Message carries ErrorMessage only
            // on failure, and Flag is false.
            var result = base.Write();
            OnAfterWrite?.Invoke(
                this, new SettingEventArgs
                { 
                    Message = (!result) ? this.ErrorMessage : null, 
                    Flag = false
                }
            );
            return result;
        }
        public event SettingEventHandler OnAfterWrite;

        /// <summary>
        /// ライセンス情報を反映する
        /// </summary>
        /// <param name="info">ライセンス情報</param>
        public bool UpdateLicenseSettings(Sealed.LicenseInfo info)
        {
            bool e = true;
            // updated records whether any value changed, so the file is written only when needed.
            bool updated = false;

            //ライセンスタイプ　プレミアム以上ならオプションの設定は見ない
            //それ未満のときはオプションはすべていじめる
            if ((int)info.RunType < (int)(Sealed.LicenseInfo.ERunType.Premium))
            {
                // ライセンスオプション対象の機能はライセンスタイプに応じて処理を停止
                if (this.Data.AddrbookOption.UseExtendTemplate == true)
                {
                    // Below the Premium run type the extended template is switched off; at Premium
                    // or above it is left as it is.
                    this.Data.AddrbookOption.UseExtendTemplate = false;
                    updated = true;
                }
            }
            else
            {
                // ライセンスオプション対象の機能はライセンスタイプに応じて処理を停止
                // なし
            }

            if (updated != false)
            {
                // This calls the Write override, so a license-driven save here also raises
                // OnAfterWrite, unlike GlobalSettings.UpdateLicenseSettings, which calls
                // base.Write. The result is true when nothing changed.
                e = Write();
            }
            return e;
        }

    }

}
