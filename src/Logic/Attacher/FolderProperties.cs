/*
 * Keeps per-folder settings for one mail account in an XML file under the add-in's AppData folder,
 * named from the encoded SMTP address. The file holds XML/Folders/Folder elements; each is keyed
 * by an EntryID attribute and keeps the serialized FolderProperty in a Value child. The parsed
 * XDocument is cached in Document between calls. setFolderProperty and removeFolderProperty save
 * the file and then drop the cache, so the next read loads it again. A lookup can climb from a
 * folder through its parents until one holds a record, and getFolderProperty migrates old records
 * or supplies a new default one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace EvriLio.Logic.Attacher
{
	public partial class FolderProperties
	{
		/// <summary>
		/// Full path of this account's settings file, fixed in the constructor.
		/// </summary>
		private string FileName;
		/// <summary>
		/// Cached parse of the file. It is null until the first read, and again after each save
		/// that drops it.
		/// </summary>
		private XDocument Document;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="logic"></param>
		/// <param name="acc_info"></param>
		public FolderProperties(SsOutlook.AddinLogic logic, SsOutlook.AccountInformation acc_info)
		{
            Logic = logic;
			string folder = logic.AppDataPath;

			// The directory is created here, so constructing the object touches the disk, and an
			// IO error propagates to the caller.
			string dir = folder + Path.DirectorySeparatorChar + "ExSettings";
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			//ファイル名を作成
			string filename = FolderProperty.Encoder.Encode(acc_info.SmtpAddress);
			// Every address that encodes to nothing shares the one fixed file name below.
			if (string.IsNullOrEmpty(filename))
			{
				filename = "_invalid_account_";
			}
			FileName = dir + Path.DirectorySeparatorChar + filename + ".xml";
			// The file is not read here; the first lookup or save loads it.
			Document = null;
		}

		/// <summary>
		/// 書き込む
		/// </summary>
		/// <returns></returns>
		public bool Write()
		{
			bool result = false;

			// Only a document already loaded by an earlier call is saved. With nothing cached this
			// returns false.
			if (Document != null)
			{
				try
				{
					Document.Save(FileName);
					result = true;
				}
				catch (Exception ex)
				{
					Logic.ErrorLog(ex.Message);
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// フォルダのプロパティを取得
		/// </summary>
		/// <param name="store_entry_id"></param>
		/// <param name="folder_entry_id"></param>
		/// <param name="registered"></param>
		/// <returns></returns>
		public FolderProperty getFolderProperty(string store_entry_id, string folder_entry_id, ref bool registered, bool recursive)
		{
			object item = null;
			FolderProperty result = null;
			try
			{
				// The folder is resolved from its IDs and released in finally whatever happens, so
				// the overload below must not keep a reference to it.
				item = Logic.OutlookSession.GetFolderFromID(folder_entry_id, store_entry_id);
				if (item != null)
				{
					Microsoft.Office.Interop.Outlook.MAPIFolder folder = item as Microsoft.Office.Interop.Outlook.MAPIFolder;
					if (folder != null)
					{
						result = getFolderProperty(folder, ref registered, recursive);
					}
				}
			}
			finally
			{
				if (item != null)
				{
					Logic.ReleaseComObject(item);
				}
			}
			return result;
		}

		/// <summary>
		/// フォルダのプロパティを取得
		/// </summary>
		/// <param name="target_folder"></param>
		/// <param name="registered"></param>
		/// <returns></returns>
		public FolderProperty getFolderProperty(Microsoft.Office.Interop.Outlook.MAPIFolder target_folder, ref bool registered, bool recursive)
		{
			//設定取得
			FolderProperty folder_property = get_folder_property(target_folder, ref registered, recursive);
			// This never returns null. A missing or unreadable record yields a new FolderProperty,
			// and a record below FOLDER_PROP_VERSION is migrated before it is returned.
			if (folder_property != null)
			{
				//旧バージョンの設定の更新
				if (folder_property.IncVersion < FolderProperty.FOLDER_PROP_VERSION)
				{
					folder_property.migrate(this.Logic as BizLogic, FolderProperty.FOLDER_PROP_VERSION);
				}
			}
			else
			{
				//新規設定の作成
				folder_property = new FolderProperty(this.Logic as BizLogic);
			}
			return folder_property;
		}

		/// <summary>
		/// Returns null when the file is missing, cannot be loaded or holds no matching record.
		/// registered is only ever set to true here, so the caller's starting value stands
		/// otherwise.
		/// </summary>
		private FolderProperty get_folder_property(Microsoft.Office.Interop.Outlook.MAPIFolder target_folder, ref bool registered, bool recursive)
		{
			if (!File.Exists(FileName))
			{
				//ファイルが存在しない
				return null;
			}

			//ファイル読み込み
			try
			{
				if (Document == null)
				{
					Document = XDocument.Load(FileName);
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog(ex.Message);
				return null;
			}

			FolderProperty folder_property = null;
			try
			{
				XElement root = Document.Element("XML");
				if (root != null)
				{
					XElement folders = root.Element("Folders");
					if (folders != null)
					{
						var ifolders = folders.Elements("Folder");
						if (ifolders != null)
						{
							// nest counts how many parents the walk has climbed; 0 means target is
							// still the caller's folder.
							int nest = 0;
							Microsoft.Office.Interop.Outlook.MAPIFolder target = target_folder;

							string folder_entry_id = null;

							do
							{
								folder_entry_id = target.EntryID;
								folder_property = find_folder_property(ifolders, folder_entry_id);
								// registered marks a record on the folder itself, not one found on
								// a parent.
								if ((folder_property != null) && (nest == 0))
								{
									registered = true;
								}
								if (!recursive)
								{
									//再帰無しの場合は終了
									break;
								}
								if (folder_property != null)
								{
									//見つけたときは終了
									break;
								}
								// Example: folder C has no record and its parent B has one. At
								// nest 0, C misses, upper_folder moves target to B and nest
								// becomes 1. B matches, the loop breaks and B is released below.
								// If neither C nor any ancestor has a record, upper_folder
								// eventually returns null and the loop ends.
								folder_entry_id = upper_folder(ref target, nest);
								nest++;
							} while (folder_entry_id != null);
							// A parent that holds the property is released here, the walk having
							// stopped on it.
							if (0 < nest && target != null)
							{
								Logic.ReleaseComObject(target);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog("Failed to read folder propety! " + ex.Message);
				folder_property = null;
			}

			return folder_property;
		}

		/// <summary>
		/// Returns the first Folder whose EntryID attribute equals the ID and that has a Value
		/// child, parsed into a new FolderProperty. A match without a Value child is passed over.
		/// </summary>
		private FolderProperty find_folder_property(IEnumerable<XElement> ifolders, string folder_entry_id)
		{
			FolderProperty result = null;
			foreach (var ifolder in ifolders)
			{
				string target_folder_entry_id = null;
				XAttribute entry_id = ifolder.Attribute("EntryID");
				if (entry_id != null)
				{
					target_folder_entry_id = entry_id.Value;
				}
				if (folder_entry_id == target_folder_entry_id)
				{
					XElement ifolder_value = ifolder.Element("Value");
					if (ifolder_value != null)
					{
						result = new FolderProperty(this.Logic as BizLogic);
						result.FromString(ifolder_value.Value);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// At nest 0 the folder is the caller's, so it is not released. From nest 1 on, the
		/// previous parent is released before being replaced, and a parent that is no folder is
		/// released too. Any COM error ends the walk with null.
		/// </summary>
		private string upper_folder(ref Microsoft.Office.Interop.Outlook.MAPIFolder folder, int nest)
		{
			try
			{
				// The parent is read before the current folder is released, because a released
				// object can no longer be asked for it.
				object parent = folder.Parent;
				if (0 < nest)
				{
					Logic.ReleaseComObject(folder);
				}
				folder = parent as Microsoft.Office.Interop.Outlook.MAPIFolder;
				if (folder != null)
				{
					return folder.EntryID;
				}
				Logic.ReleaseComObject(parent);
			}
			catch { };
			return null;
		}

		/// <summary>
		/// フォルダのプロパティを保存
		/// </summary>
		/// <param name="target_folder"></param>
		/// <param name="folder_property"></param>
		/// <returns></returns>
		public bool setFolderProperty(Microsoft.Office.Interop.Outlook.MAPIFolder target_folder, FolderProperty folder_property)
		{
			//ファイルを読み込む
			try
			{
				// Unlike the reads, saving works without an existing file: a new document with an
				// XML declaration is started.
				if (Document == null)
				{
					if (File.Exists(FileName))
					{
						Document = XDocument.Load(FileName);
					}
					else
					{
						XDeclaration decl = new XDeclaration("1.0", "utf-8", "true");
						Document = new XDocument(decl);
					}
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog(ex.Message);
				return false;
			}

			bool create_root = true;
			bool result = false;
			//プロパティを探す
			try
			{
				// Missing XML and Folders elements are created, so any loaded document gets the
				// expected layout.
				var root = Document.Element("XML");
				if (root == null)
				{
					root = new XElement("XML");
					Document.Add(root);
				}

				var folders = root.Element("Folders");
				if (folders == null)
				{
					folders = new XElement("Folders");
					root.Add(folders);
				}

				var ifolders = folders.Elements("Folder");
				if (ifolders != null)
				{
					foreach (var ifolder in ifolders)
					{
						string folder_entry_id = null;
						XAttribute entry_id = ifolder.Attribute("EntryID");
						if (entry_id != null)
						{
							folder_entry_id = entry_id.Value;
						}
						// The first Folder with this EntryID and a Value child is overwritten in
						// place.
						if (target_folder.EntryID == folder_entry_id)
						{
							XElement ifolder_value = ifolder.Element("Value");
							if (ifolder_value != null)
							{
								ifolder_value.Value = folder_property.ToString();
								result = true;
								break;
							}
						}
					}
				}

				// When no match could be updated, a new Folder element with the EntryID and the
				// serialized value is appended.
				if (result == false)
				{
					XElement folder = new XElement("Folder");
					XAttribute folder_entry_id = new XAttribute("EntryID", target_folder.EntryID);
					folder.Add(folder_entry_id);
					XElement ifolder_value = new XElement("Value");
					ifolder_value.Value = folder_property.ToString();
					folder.Add(ifolder_value);

					folders.Add(folder);
					result = true;
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog("Failed to read folder propety! " + ex.Message);
				result = false;
			}

			if (result)
			{
				//情報を上書き保存
				try
				{
					// After the save the cache is dropped, so the next call reloads the file from
					// disk.
					if (create_root)
					{
						Document.Save(FileName);
						Document = null;
					}
					result = true;
				}
				catch (Exception ex)
				{
					Logic.ErrorLog("Failed to read folder propety! " + ex.Message);
					result = false;
				}
			}

			return result;
		}


		/// <summary>
		/// フォルダのプロパティを削除
		/// </summary>
		/// <param name="target_folder"></param>
		/// <returns></returns>
		public bool removeFolderProperty(Microsoft.Office.Interop.Outlook.MAPIFolder target_folder)
		{
			// Returns false when the file is missing, when nothing matches, or when an error is
			// logged.
			if (!File.Exists(FileName))
			{
				//ファイルが存在しない
				return false;
			}

			//ファイル読み込み
			try
			{
				if (Document == null)
				{
					Document = XDocument.Load(FileName);
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog(ex.Message);
				return false;
			}

			try
			{
				XElement node = Document.Element("XML");
				if (node != null)
				{
					XElement folders = node.Element("Folders");
					if (folders != null)
					{
						var ifolders = folders.Elements("Folder");
						// Only a successful removal saves the file and drops the cache. Without a
						// match the document stays cached and unsaved.
						if ((ifolders != null) && (remove_folder_property(ifolders, target_folder.EntryID)))
						{
							Document.Save(FileName);
							Document = null;
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog("Failed to remove folder propety! " + ex.Message);
			}

			return false;
		}

		/// <summary>
		/// Removes the first Folder whose EntryID matches, whether or not it has a Value child.
		/// </summary>
		private bool remove_folder_property(IEnumerable<XElement> ifolders, string folder_entry_id)
		{
			foreach (var ifolder in ifolders)
			{
				string target_folder_entry_id = null;
				XAttribute entry_id = ifolder.Attribute("EntryID");
				if (entry_id != null)
				{
					target_folder_entry_id = entry_id.Value;
				}
				if (folder_entry_id == target_folder_entry_id)
				{
					// Returning right after Remove keeps the lazy Elements sequence from being
					// advanced over the changed tree.
					ifolder.Remove();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 前回のフォルダを取得
		/// </summary>
		/// <param name="target_folder"></param>
		/// <returns></returns>
		public string getPreviousFolder(Microsoft.Office.Interop.Outlook.MAPIFolder target_folder)
		{
			bool registered = false;
			// The recursive lookup lets a folder with no record take PreviousFolder from the
			// nearest ancestor that has one.
			FolderProperty folder_property = getFolderProperty(target_folder, ref registered, recursive: true);
			if (folder_property != null)
			{
				return folder_property.PreviousFolder;
			}
			return null;
		}

		/// <summary>
		/// 前回のフォルダを設定
		/// </summary>
		/// <param name="target_folder"></param>
		/// <returns></returns>
		public bool setPreviousFolder(Microsoft.Office.Interop.Outlook.MAPIFolder target_folder, string set_folder, bool force)
		{
			//設定取得
			bool registered = false;
			// The lookup is non-recursive, so only the folder's own record is updated, never a
			// parent's. Because getFolderProperty falls back to a new property, a folder with no
			// record gets one written here when KeepFolder is false or force is set.
			FolderProperty folder_property = getFolderProperty(target_folder, ref registered, recursive: false);
			if (folder_property != null)
			{
				//フォルダ記録有り
				if ((folder_property.KeepFolder == false) || (force == true))
				{
					folder_property.PreviousFolder = set_folder;
					return setFolderProperty(target_folder, folder_property);
				}
			}
			return false;
		}

	}
}
