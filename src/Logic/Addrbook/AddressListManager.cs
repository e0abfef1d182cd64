/*
 * Maps each address list that has a contacts folder to that folder's EntryID, so a folder can be
 * turned back into its address list. The constructor fills the map once from the session's lists,
 * and AddFolder later searches the lists again for one folder and adds its list if found. Lists
 * that are not stored are released as soon as they are checked. Stored ones stay referenced until
 * the finalizer releases them.
 */
using Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;

using Exception = System.Exception;

namespace EvriLio.Logic.Addrbook
{
  public partial class AddressListManager
  {
    /// <summary>
    /// Keyed by contacts-folder EntryID; each value is a live COM list held by this manager.
    /// </summary>
    internal Dictionary<string, AddressList> QuickList;

  #region Constructors and Destructor
    public AddressListManager(BizLogic logic)
    {
      Logic = logic;
      AddressLists lists = null;
      try
      {
        QuickList = new Dictionary<string, AddressList>();
        lists = logic.OutlookSession.AddressLists;
        if (lists != null)
        {
          foreach (AddressList list in lists)
          {
            MAPIFolder folder = null;
            try
            {
              // Lists that have no contacts folder throw here or return null. They are skipped so
              // the rest still load, and released.
              folder = list.GetContactsFolder();
              if ( folder != null )
                QuickList.Add(folder.EntryID, list);
              else
                logic.ReleaseComObject(list);
            }
            catch (System.Exception )
            {
              logic.ReleaseComObject(list);
            }
            finally
            {
              if (folder != null)
              {
                // The folder is released here. A stored list stays referenced by the dictionary
                // and is released in the finalizer.
                logic.ReleaseComObject(folder);
              }
            }
          }
        }
      }
      catch (System.Exception excp)
      {
        logic.ErrorLog(excp.Message);
      }
      finally
      {
        if ( lists != null )
        {
          logic.ReleaseComObject(lists);
        }
      }
    }
    ~AddressListManager()
    {
      if ( QuickList != null )
      {
        foreach ( KeyValuePair<string, AddressList> pair in QuickList )
          Logic.ReleaseComObject(pair.Value);
      }
    }
  #endregion
  #region Methods
    /// <summary>
    /// Returns null for a null folder, for an unknown EntryID, or when reading the EntryID fails.
    /// </summary>
    public AddressList GetAddressList(MAPIFolder folder)
    {
      AddressList list = null;
      try
      {
        if (folder != null)
        {
          string entry_id = folder.EntryID;
          if ( QuickList.ContainsKey(entry_id))
            list = QuickList[entry_id];
        }
      }
      catch (Exception excp)
      {
        Logic.ErrorLog(excp.Message);
        list = null;
      }
      return list;
    }

    /// <summary>
    /// Returns true only when a list whose contacts folder has the same EntryID is newly stored. A
    /// null folder throws on its EntryID, which is logged and gives false. If the EntryID is
    /// already a key, Add throws and the empty catch swallows it. Found then stays false, that list
    /// is released, and the search goes on.
    /// </summary>
    public bool AddFolder(BizLogic logic, MAPIFolder folder)
    {
      bool found = false;
      AddressLists lists = null;
      try
      {
        lists = logic.OutlookSession.AddressLists;
        if (lists != null)
        {
          string entry_id = folder.EntryID;
          foreach ( AddressList list in lists )
          {
            MAPIFolder addr_folder = null;
            try
            {
              addr_folder = list.GetContactsFolder();
              if (addr_folder != null)
              {
                if ( addr_folder.EntryID == entry_id )
                {
                  QuickList.Add(addr_folder.EntryID, list);
                  found = true;
                  break;
                }
              }
            }
            catch ( Exception )
            { }
            finally
            {
              if ( addr_folder != null )
              {
                logic.ReleaseComObject(addr_folder);
              }
              // Only the list stored as the match stays referenced.
              if ( !found )
                logic.ReleaseComObject(list);
            }
          }
        }
      }
      catch (System.Exception excp)
      {
        logic.ErrorLog(excp.Message);
      }
      finally
      {
        if (lists != null)
        {
          logic.ReleaseComObject(lists);
        }
      }

      return found;
    }

  #endregion
  }

}
