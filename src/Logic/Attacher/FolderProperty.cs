using System;
using System.Text;

namespace EvriLio.Logic.Attacher
{
    /// <summary>
    /// The attachment settings one folder carries. It is stored as a single line of text in the
    /// account's folder properties file, and its values replace the global ones for mails of that
    /// folder (CryptAttachProperty).
    /// </summary>
    public class FolderProperty
    {
        /// <summary>
        /// Version of the stored line; a property read from an older line is migrated to it.
        /// </summary>
        public const int FOLDER_PROP_VERSION = 1;

        public int IncVersion { get; set; }

        // Attachment and password making
        public string MakingTemplate { get; set; }
        public EArchiveType ArchiveType { get; set; }
        public bool ConfirmEverytime { get; set; }
        public bool ChangeFileExtension { get; set; }
        public string FileExtension { get; set; }
        public bool AutoGenerate { get; set; }
        public bool ConfirmPassword { get; set; }

        // Sending the password
        public Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType InsertPasswordType { get; set; }
        public bool NotifyFullPassword { get; set; }
        public bool NextMail { get; set; }
        public bool AutoSend { get; set; }
        public int DelayPasswordMailPerMB { get; set; }
        public bool AutoExtract { get; set; }

        // Saving attachments
        public string PreviousFolder { get; set; }
        public bool KeepFolder { get; set; }

        /// <summary>
        /// A new property starts from the current settings.
        /// </summary>
        public FolderProperty(BizLogic logic)
        {
            IncVersion = FOLDER_PROP_VERSION;
            MakingTemplate = "";
            FileExtension = "";
            PreviousFolder = "";
            if (logic != null)
            {
                CryptAttachProperty current = new CryptAttachProperty(logic, null);
                MakingTemplate = current.Template;
                ArchiveType = current.ArchiveType;
                ConfirmEverytime = current.ConfirmEverytime;
                ChangeFileExtension = current.ChangeFileExtension;
                FileExtension = current.FileExtension;
                AutoGenerate = current.AutoGenerate;
                ConfirmPassword = current.ConfirmPassword;
                InsertPasswordType = current.InsertPasswordType;
                NotifyFullPassword = current.NotifyFullPassword;
                NextMail = current.NextMail;
                AutoSend = current.AutoSend;
                DelayPasswordMailPerMB = current.DelayPasswordMailPerMB;
                AutoExtract = current.AutoExtract;
                PreviousFolder = logic.getDefaultPreviousFolder();
            }
        }

        public FolderProperty(FolderProperty src)
        {
            FromString(src.ToString());
        }

        /// <summary>
        /// Brings a property read from an older line up to the given version: there is only one
        /// version so far, so only the version number changes.
        /// </summary>
        public void migrate(BizLogic logic, int version)
        {
            IncVersion = version;
        }

        private static string enc(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? ""));
        }

        private static string dec(string value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        private static string flag(bool value)
        {
            return value ? "1" : "0";
        }

        /// <summary>
        /// The fields in a fixed order, comma separated; texts are base64 so that they hold no comma.
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", new string[] {
                IncVersion.ToString(),
                enc(MakingTemplate),
                ((int)ArchiveType).ToString(),
                flag(ConfirmEverytime),
                flag(ChangeFileExtension),
                enc(FileExtension),
                flag(AutoGenerate),
                flag(ConfirmPassword),
                ((int)InsertPasswordType).ToString(),
                flag(NotifyFullPassword),
                flag(NextMail),
                flag(AutoSend),
                DelayPasswordMailPerMB.ToString(),
                flag(AutoExtract),
                enc(PreviousFolder),
                flag(KeepFolder),
            });
        }

        /// <summary>
        /// Reads a line written by ToString. A line with missing trailing fields keeps the values
        /// it had for them.
        /// </summary>
        public bool FromString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            string[] v = str.Split(',');
            try
            {
                int i = 0;
                IncVersion = int.Parse(v[i++]);
                MakingTemplate = dec(v[i++]);
                ArchiveType = (EArchiveType)int.Parse(v[i++]);
                ConfirmEverytime = v[i++] == "1";
                ChangeFileExtension = v[i++] == "1";
                FileExtension = dec(v[i++]);
                AutoGenerate = v[i++] == "1";
                ConfirmPassword = v[i++] == "1";
                InsertPasswordType = (Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType)int.Parse(v[i++]);
                NotifyFullPassword = v[i++] == "1";
                NextMail = v[i++] == "1";
                AutoSend = v[i++] == "1";
                DelayPasswordMailPerMB = int.Parse(v[i++]);
                AutoExtract = v[i++] == "1";
                PreviousFolder = dec(v[i++]);
                KeepFolder = v[i++] == "1";
            }
            catch (IndexOutOfRangeException)
            {
            }
            catch (FormatException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the file name form of an account address: characters that a file name cannot
        /// hold, and '%', are written as %XX (UTF-8 bytes in hex).
        /// </summary>
        public static class Encoder
        {
            private const string Unsafe = "\\/:*?\"<>|%";

            public static string Encode(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return "";
                }
                StringBuilder sb = new StringBuilder();
                foreach (char c in value)
                {
                    if (c < 0x20 || Unsafe.IndexOf(c) >= 0)
                    {
                        foreach (byte b in Encoding.UTF8.GetBytes(c.ToString()))
                        {
                            sb.AppendFormat("%{0:X2}", b);
                        }
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                return sb.ToString();
            }
        }
    }
}
