using System;
using System.IO;

namespace EvriLio.Logic.Attacher
{
    /// <summary>
    /// One saved-attachment record. It is serialized as six comma-separated fields: the text fields
    /// are encoded so they cannot contain a comma, and the numeric fields are written as plain
    /// numbers.
    /// </summary>
    public class SavedInfo
    {
        public static int VersionSavedInfo = 1;
        /// <summary>
        /// New records always start at the current structure version. FromString restores whatever
        /// version was stored.
        /// </summary>
        public int Version { get; set; } = VersionSavedInfo;	//構造バージョン
        public int Index { get; set; } = -1;					//添付ファイルのインデックス
        public string FileName { get; set; } = "";				//保存先ファイル名
        public DateTime LastWriteTime { get; set; } = DateTime.MinValue;	//保存先ファイルの最終更新時刻
        public int FileCount { get; set; }						//保存ファイル件数
        public string Password { get; set; } = "";					//暗号化パスワード

        internal static Seal.General.Encoder StringEncoder = new Seal.General.Encoder();

        public SavedInfo()
        {
        }

        public SavedInfo(int index, string filename, int file_count, string password = null)
        {
            this.Version = VersionSavedInfo;
            this.Index = index;
            FileName = filename;
            // The file time is captured at creation so CheckFileTime can later tell whether the
            // file on disk is still the one that was saved.
            if (File.Exists(FileName))
            {
                this.LastWriteTime = File.GetLastWriteTime(FileName);
            }
            else
            {
                this.LastWriteTime = DateTime.MinValue;
            }
            this.FileCount = file_count;
            this.Password = password == null ? "" : password;
        }

        public SavedInfo(SavedInfo src)
        {
            this.Version = src.Version;
            this.Index = src.Index;
            this.FileName = src.FileName;
            this.LastWriteTime = src.LastWriteTime;
            this.FileCount = src.FileCount;
            this.Password = src.Password;
        }

        public bool hasPassword()
        {
            return !string.IsNullOrEmpty(this.Password);
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3},{4},{5}", 
                Version,
                Index,
                StringEncoder.Encode(FileName),
                StringEncoder.Encode(LastWriteTime.ToString()),
                FileCount,
                StringEncoder.Encode(Password)
                );
        }

        /// <summary>
        /// 文字列からデコードする
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool FromString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                string[] element = str.Split(',');
                // Strings with fewer than six fields are rejected. Any parse failure leaves the
                // fields assigned so far changed and returns false.
                if (6 <= element.Length)
                {
                    try
                    {
                        Version = int.Parse(element[0]);
                        Index = int.Parse(element[1]);
                        FileName = StringEncoder.Decode(element[2]);
                        LastWriteTime = DateTime.Parse(StringEncoder.Decode(element[3]));
                        FileCount = int.Parse(element[4]);
                        Password = StringEncoder.Decode(element[5]);
                        return true;
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ファイルタイムの照合
        /// </summary>
        /// <returns></returns>
        public bool CheckFileTime()
        {
            if (System.IO.File.Exists(FileName))
            {
                DateTime time0 = System.IO.File.GetLastWriteTime(FileName);
                // Both times are rounded through the same string format, which drops milliseconds,
                // so a file saved at 10:00:00.700 counts as unchanged against a record read back as
                // 10:00:00 as well as against one made in memory at 10:00:00.700.
                time0 = DateTime.Parse(time0.ToString());
                // Only a file whose time is still the recorded one passes: a file written again
                // since, or an older one, fails.
                if (DateTime.Parse(LastWriteTime.ToString()) == time0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
