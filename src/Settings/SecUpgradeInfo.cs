/*
 * Holds, for each of five Biz products, an activation code and a migrated flag in the per-user
 * settings. A new object starts with empty codes and false flags. LocalSetting creates one by
 * default, copies it in its copy constructor, and replaces a missing one with a default one in
 * Check.
 */
using System;

namespace EvriLio.Settings
{
    /// <summary>
    /// ローカル設定のアップグレード関連情報
    /// </summary>
    [Serializable]
    public class SecUpgradeInfo
    {
        /// <summary>
        /// BizAttacher のアクティベーションコード
        /// </summary>
        public string BizAttacherActivationCode { get; set; }

        /// <summary>
        /// 移管申請済み
        /// </summary>
        public bool BizAttacherMigrated { get; set; }
   
        /// <summary>
        /// BizChecker のアクティベーションコード
        /// </summary>
        public string BizCheckerActivationCode { get; set; }

        /// <summary>
        /// 移管申請済み
        /// </summary>
        public bool BizCheckerMigrated { get; set; }

        /// <summary>
        /// BizAddrbook のアクティベーションコード
        /// </summary>
        public string BizAddrbookActivationCode { get; set; }

        /// <summary>
        /// 移管申請済み
        /// </summary>
        public bool BizAddrbookMigrated { get; set; }
  
        /// <summary>
        /// BizFilter のアクティベーションコード
        /// </summary>
        public string BizFilterActivationCode { get; set; }

        /// <summary>
        /// 移管申請済み
        /// </summary>
        public bool BizFilterMigrated { get; set; }

        /// <summary>
        /// BizSecure のアクティベーションコード
        /// </summary>
        public string BizSecureActivationCode { get; set; }

        /// <summary>
        /// 移管申請済み
        /// </summary>
        public bool BizSecureMigrated { get; set; }





        public SecUpgradeInfo() 
        {
            // Codes start as string.Empty rather than null, and every flag starts as false.
            this.BizAttacherActivationCode = string.Empty;
            this.BizAttacherMigrated = false;
            this.BizCheckerActivationCode = string.Empty;
            this.BizCheckerMigrated = false;
            this.BizAddrbookActivationCode = string.Empty;
            this.BizAddrbookMigrated = false;
            this.BizFilterActivationCode = string.Empty;
            this.BizFilterMigrated = false;
            this.BizSecureActivationCode = string.Empty;
            this.BizSecureMigrated = false;
        }
        public SecUpgradeInfo(SecUpgradeInfo src)
        {
            // src is read without a null check, so it must be non-null. Strings are immutable, so
            // sharing the code strings with src behaves the same as copying them.
            BizAttacherActivationCode = src.BizAttacherActivationCode;
            BizAttacherMigrated = src.BizAttacherMigrated;
            BizCheckerActivationCode = src.BizCheckerActivationCode;
            BizCheckerMigrated = src.BizCheckerMigrated;
            BizAddrbookActivationCode = src.BizAddrbookActivationCode;
            BizAddrbookMigrated = src.BizAddrbookMigrated;
            BizFilterActivationCode = src.BizFilterActivationCode;
            BizFilterMigrated = src.BizFilterMigrated;
            BizSecureActivationCode = src.BizSecureActivationCode;
            BizSecureMigrated = src.BizSecureMigrated;
        }
    }
}
