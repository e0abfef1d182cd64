/*
 * Holds the save records of a mail item's attachments, one SavedInfo per attachment index, and
 * stores them in an extra header on that item. Load reads and decodes the header into the list.
 * Merge, Clear and Save write the whole list back and then save the item. Find and Remove work on
 * the in-memory list only, so a Remove stays local until the next Save.
 */
using System;
using System.Collections.Generic;

namespace EvriLio.Logic.Attacher
{
    /// <summary>
    /// 拡張ヘッダの定義
    /// </summary>
    public class SavedInfoHeader
    {
        public const string Header = "X-BizAttacher-SavedInfo";

        /// <summary>
        /// Starts empty and is replaced on each Load that finds a header value.
        /// </summary>
        private List<SavedInfo> SavedFileList;

        public SavedInfoHeader()
        {
            SavedFileList = new List<SavedInfo>();
        }

        /// <summary>
        /// ヘッダを読み込む
        /// </summary>
        /// <param name="item_interface"></param>
        /// <returns></returns>
        public bool Load(SsOutlook.ItemInterface item_interface)
        {
            bool result = false;
            string value_string = null;
            if (item_interface != null)
            {
                // A null item, or a header that is absent or empty, makes Load return false and
                // leaves the current list untouched.
                value_string = item_interface.LoadExtraHeader(Header);
            }
            if (!string.IsNullOrEmpty(value_string))
            {
                // The header has two layers. The whole value is decoded and split on '|', and each
                // piece is decoded again before SavedInfo.FromString parses it.
                string[] infos = SavedInfo.StringEncoder.Decode(value_string).Split('|');
                SavedFileList = new List<SavedInfo>();
                if (infos != null)
                {
                    result = true;
                    foreach (string esc_info in infos)
                    {
                        try
                        {
                            string info = SavedInfo.StringEncoder.Decode(esc_info);
                            SavedInfo saved_info = new SavedInfo();
                            // The parse result is not checked. A piece FromString cannot read is
                            // still added, keeping the defaults of the parameterless constructor,
                            // such as Index -1.
                            saved_info.FromString(info);
                            SavedFileList.Add(saved_info);
                        }
                        catch
                        {
                            // A decode failure stops the loop. Entries read before it stay in the
                            // list, and Load returns false.
                            result = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// ヘッダに保存する
        /// </summary>
        /// <param name="item_interface"></param>
        /// <returns></returns>
        public bool Save(SsOutlook.ItemInterface item_interface)
        {
            bool result = true;
            String value_string = "";
            List<string> infos = new List<string>();
            // An empty list writes an empty header value, which is how Clear erases the records.
            if (0 < SavedFileList.Count)
            {
                foreach (var info in SavedFileList)
                {
                    try
                    {
                        string ins = info.ToString();
                        string esc_info = SavedInfo.StringEncoder.Encode(ins);
                        infos.Add(esc_info);
                    }
                    catch (Exception)
                    {
                        // If any entry fails to encode, value_string stays empty, so the header is
                        // written empty and false is returned.
                        result = false;
                        break;
                    }
                }
                if (result)
                {
                    // Each record is encoded, the results are joined with '|', and the joined
                    // string is encoded again, mirroring Load.
                    string infos_str = string.Join("|", infos);
                    value_string = SavedInfo.StringEncoder.Encode(infos_str);
                }
            }

            if (item_interface != null)
            {
                item_interface.SaveExtraHeader(Header, value_string);
            }

            try
            {
                // This is not guarded by the null check above, so a null item throws here. A
                // failed save is caught and the call returns false.
                item_interface.Save();
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 情報をマージする
        /// </summary>
        /// <param name="item_interface"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Merge(SsOutlook.ItemInterface item_interface, SavedInfo info)
        {
            bool result = false;
            if (0 < SavedFileList.Count)
            {
                for (int index = 0; index < SavedFileList.Count; index++)
                {
                    // The first record with the same attachment index is replaced; otherwise the
                    // new record is appended. A given index therefore never gains a second record
                    // through Merge.
                    if (SavedFileList[index].Index == info.Index)
                    {
                        SavedFileList[index] = info;
                        result = true;
                        break;
                    }
                }
            }
            if (result == false)
            {
                SavedFileList.Add(info);
            }
            // The result is that of Save; whether a record was replaced does not affect it.
            return Save(item_interface);
        }

        /// <summary>
        /// ヘッダをクリアする
        /// </summary>
        /// <param name="item_interface"></param>
        /// <returns></returns>
        public bool Clear(SsOutlook.ItemInterface item_interface)
        {
            SavedFileList.Clear();
            return Save(item_interface);
        }

        /// <summary>
        /// 添付ファイルのインデックス番号から保存記録を探す
        /// </summary>
        /// <param name="attachment_index"></param>
        /// <returns></returns>
        public SavedInfo Find(int attachment_index, bool check_equal = true)
        {
            if (0 < SavedFileList.Count)
            {
                // Returns the first record for the index whose file check passes. A record whose
                // file is gone or has changed is skipped, and later records with the same index
                // are still tried.
                foreach (var info in SavedFileList)
                {
                    if (info.Index == attachment_index)
                    {
                        // With check_equal false, the first record for the index is returned
                        // without looking at the file.
                        if (!check_equal)
                        {
                            return info;
                        }
                        if (info.CheckFileTime())
                        {
                            return info;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 記録を削除する
        /// </summary>
        /// <param name="attachment_index"></param>
        /// <returns></returns>
        public bool Remove(int attachment_index)
        {
            bool result = false;
            if (0 < SavedFileList.Count)
            {
                foreach (var info in SavedFileList)
                {
                    if (info.Index == attachment_index)
                    {
                        // Breaking right after Remove matters because changing a List during
                        // foreach makes the next step throw. Only the first record for the index
                        // is removed, and only from memory.
                        result = SavedFileList.Remove(info);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
