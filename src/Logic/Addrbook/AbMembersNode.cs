/*
 * Backs address-book tree nodes whose members come either from an Outlook AddressList, through its
 * AddressEntries, or, when no list is found, from the ContactItems in a contacts folder. The
 * getter methods fetch COM objects lazily and cache them in fields until ResetCache, ResetFolders
 * or the finalizer releases them. GetMember serves a list view one member at a time from a window
 * of models that readCacheOnMembers loads around the requested index, while TotalMemberCount
 * caches the member total. RebuildNodes fills child nodes from subfolders and adds a blank
 * placeholder under each one that has subfolders, so expandContactFolder can later replace it with
 * real nodes.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;

using SsOutlook;
using Exception = System.Exception;

namespace EvriLio.Logic.Addrbook
{
  public class AbMembersNode : AbTreeNode
  {
    /// <summary>
    /// Found on first use through the manager by the folder's EntryID, or set directly by the
    /// Global Address List node.
    /// </summary>
    protected AddressList                      _AddressList;
    protected AddressEntries                   _AddressEntries;
    /// <summary>
    /// Null until counted; ResetCache and readCacheOnMembers clear it so the next read of
    /// TotalMemberCount counts again.
    /// </summary>
    protected int?                             _TotalMemberCount;
    internal  Microsoft.Office.Interop.Outlook.PropertyAccessor PropertyAccessor;
    internal  Microsoft.Office.Interop.Outlook.Folders          _Folders;

    #region Properties
    public MAPIFolder Folder      { get; protected set; }
    public Items      FolderItems { get; protected set; }
    
    public bool        HasFolders { get; set; }
    public Folders     Folders       { get { return getFolders();       } }
    public AddressList AddressList   { get { return getAddressList();   } }
    public AddressEntries AddressEntries { get { return getAddressEntries(); } }

    public int TotalMemberCount
    {
      get { return getTotalMemberCount(); }
      internal set { _TotalMemberCount = value; }
    }
    public int AddressEntryTopIndex { get; set; }
    /// <summary>
    /// The loaded window of members, starting at AddressEntryTopIndex; null when not loaded.
    /// </summary>
    public List<AbTreeNodeProperty> Items { get; set; }
    
    #endregion

    #region Constructors and Destructor
    public AbMembersNode(BizLogic logic, ENodeType node_type)
            : base(logic, node_type, null)
    {
    }
    /// <summary>
    /// Releases each cached COM object that was fetched.
    /// </summary>
    ~AbMembersNode()
    {
      if (_AddressList != null)
        this.Logic.ReleaseComObject(_AddressList);
      if (this.PropertyAccessor != null)
        this.Logic.ReleaseComObject(this.PropertyAccessor);
      if (this._AddressEntries != null)
        this.Logic.ReleaseComObject(this._AddressEntries);
      if (this._Folders != null)
        this.Logic.ReleaseComObject(this._Folders);
      if (this.FolderItems != null)
        this.Logic.ReleaseComObject(this.FolderItems);
      if (this.Folder != null)
        this.Logic.ReleaseComObject(this.Folder);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Drops the cached subfolder collection, re-reads the has-subfolders property (fetching a
    /// PropertyAccessor if none is cached) and rebuilds the child nodes; a failure is logged and
    /// leaves the children as they stood at that point.
    /// </summary>
    public override void ResetFolders()
    {
      try
      {
        if (this._Folders != null)
          this.Logic.ReleaseComObject(this._Folders);
        this._Folders = null;
        if ( this.PropertyAccessor == null && this.Folder != null )
          this.PropertyAccessor = Folder.PropertyAccessor;
        this.HasFolders = this.PropertyAccessor.GetProperty( Globals.SchemaFolderHasFolders );

        RebuildNodes();
      }
      catch( Exception excp )
      {
        Logic.ErrorLog( excp.Message );
      }
    }

    /// <summary>
    /// Returns null for a node without a folder. A failed read is logged, and since the field stays
    /// null the read is tried again on the next call.
    /// </summary>
    protected Folders getFolders()
    {
      if (_Folders == null && Folder != null) // the Global Address List has no folder
      {
        try
        {
          _Folders = Folder.Folders;
        }
        catch (Exception excp)
        {
          Logic.ErrorLog(excp.Message);
        }
      }
      return _Folders;
    }
    /// <summary>
    /// Looks the list up by the folder's EntryID; when none matches, the field stays null and every
    /// later call repeats the lookup.
    /// </summary>
    protected AddressList getAddressList()
    {
      if ( _AddressList == null )
      {
        this._AddressList = Logic.AddressListManager.GetAddressList( this.Folder );
      }
      return _AddressList;
    }
    /// <summary>
    /// With no AddressList this returns null, which sends counting and loading to the folder-items
    /// path.
    /// </summary>
    protected AddressEntries getAddressEntries()
    {
      if (_AddressEntries == null && AddressList != null)
      {
        try
        {
          _AddressEntries = AddressList.AddressEntries;
        }
        catch (Exception excp)
        {
          Logic.ErrorLog(excp.Message);
        }
      }
      return _AddressEntries;
    }

    /// <summary>
    /// Forgets the loaded window, the count and the entries so they are read again on next use; the
    /// AddressList and folder objects are kept.
    /// </summary>
    public void ResetCache()
    {
      this.Items = null;
      this._TotalMemberCount = null;

      if (this._AddressEntries != null)
        this.Logic.ReleaseComObject(this._AddressEntries);
      this._AddressEntries = null;
    }

    /// <summary>
    /// Counts AddressEntries when a list exists. Otherwise it counts only the ContactItems among
    /// the folder's items and releases each item as it goes, so 5 contacts and 2 other items give a
    /// count of 5. Returns 0 without caching when neither source exists, and 0 on error.
    /// </summary>
    int getTotalMemberCount()
    {
      int val = 0;
      try
      {
        if (!_TotalMemberCount.HasValue)
        {
          if ( this.AddressEntries != null )
          {
            this._TotalMemberCount = this.AddressEntries.Count;
          }
          else if ( this.Folder != null)
          {
            if (this.FolderItems == null)
            {
              this._TotalMemberCount = 0;
            }
            else
            {
              val = 0;
              foreach ( object item in this.FolderItems )
              {
                if ( item is ContactItem )
                  val++;
                Logic.ReleaseComObject(item);
              }
              this._TotalMemberCount = val;
            }
          }
        }
        if (_TotalMemberCount != null)
        {
          val = _TotalMemberCount.Value;
        }
      }
      catch (System.Exception excp)
      {
        Logic.ErrorLog( excp.Message );
      }
      return val;
    }

    /// <summary>
    /// Does nothing for a node with no children. If the first child is already a built node, it
    /// only expands. Any other first child is the placeholder from RebuildNodes, which triggers a
    /// rebuild.
    /// </summary>
    public void expandContactFolder(bool expand = false, bool select = false)
    {
      try
      {
        if (Nodes.Count <= 0)
        {
          return;
        }
        if (0 < Nodes.Count && Nodes[0] is AbTreeNode)
        {
          if (expand)
          {
            Expand();
          }
          return;
        }
        RebuildNodes();
        if (expand)
        {
          Expand();
        }
      }
      catch (Exception excp)
      {
        Logic.ErrorLog(excp.Message);
      }
    }

    private void RebuildNodes()
    {
      // Clearing first means a repeated call replaces the children instead of duplicating them.
      this.Nodes.Clear();

      if ( this.Folders != null && 0 < this.Folders.Count )
      {
        foreach ( MAPIFolder folder in this.Folders )
        {
          AbAccountFolderTreeNode node = new AbAccountFolderTreeNode(Logic, folder);
          this.Nodes.Add(node);
          node.setIconImage();
          // A blank child makes the tree show an expand marker without loading the subfolder's own
          // subfolders yet.
          if (node.HasFolders)
            node.Nodes.Add(new System.Windows.Forms.TreeNode());
        }
      }
    }

    /// <summary>
    /// Returns null for an index outside 0..TotalMemberCount-1 or on error. If no window is loaded,
    /// or the index lies outside the current one, a new window is loaded so that the index falls
    /// near its middle. For example, if the threshold were 100, index 250 loads a window starting
    /// at 200 and is read as Items[50], while index 30 starts the window at 0.
    /// </summary>
    public AbTreeNodeProperty GetMember(int index)
    {
      AbTreeNodeProperty model = null;
      try
      {
        if ( 0 <= index && index < TotalMemberCount )
        {
          if (Items == null)
          {
            readCacheOnMembers(index < BizLogic.VirtualListThreshold ? 0 : index - BizLogic.VirtualListThreshold / 2);
          }
          else
            if (index < AddressEntryTopIndex || Items.Count + AddressEntryTopIndex <= index)
            {
              int top = Math.Max( 0, index - BizLogic.VirtualListThreshold / 2 );
              readCacheOnMembers(top);
            }

          // Bounds are checked again because the load may fail or give a window shorter than
          // requested.
          if (0 <= index - AddressEntryTopIndex && index - AddressEntryTopIndex < Items.Count)
          {
            model = Items[index - AddressEntryTopIndex];
          }
        }
      }
      catch (Exception excp)
      {
        Logic.ErrorLog(excp.Message);
      }
      return model;
    }

    private bool readCacheOnMembers(int top_index)
    {
      bool res = true;

      try
      {
        // Clearing the count forces a fresh count below, so the window size follows the current
        // number of members.
        this._TotalMemberCount = null;

        if (AddressEntries != null)
        {
          // The window holds the threshold's number of members or whatever remains after
          // top_index, whichever is fewer.
          int count = Math.Min( TotalMemberCount - top_index, BizLogic.VirtualListThreshold);
          Items = new List<AbTreeNodeProperty>( count );
          for ( int ndx = 0; ndx < count; ndx++ )
          {
            // AddressEntries is indexed from 1, hence the +1; a null entry adds no model.
            AddressEntry entry = this.AddressEntries[ndx + top_index + 1];
            if ( entry != null)
            {
              AbTreeNodeProperty model = new AbTreeNodeProperty(Logic, Logic.localSettings.Data.AddrbookOption, entry);
              Items.Add( model );
            }
          }
          AddressEntryTopIndex = top_index;
        }
        else if (Folder != null && FolderItems != null)
        {
          int count = Math.Min(TotalMemberCount - top_index, BizLogic.VirtualListThreshold);
          Items = new List<AbTreeNodeProperty>(count);
          int total = FolderItems.Count;
          int pos = 1;
          int skipped = 0;
          // top_index counts contacts, not items, so positions are walked from the first item: the
          // first top_index contacts are passed over, then count contacts are taken. Every item
          // not kept in the window is released.
          for ( int ndx = 0; ndx < count && pos <= total; pos++ )
          {
            object folder_item = FolderItems[pos];
            ContactItem item = folder_item as ContactItem;
            if ( item != null && top_index <= skipped )
            {
              AbTreeNodeProperty model = new AbTreeNodeProperty(Logic, Logic.localSettings.Data.AddrbookOption, item);
              Items.Add(model);
              ndx++;
            }
            else
            {
              if ( item != null )
                skipped++;
              Logic.ReleaseComObject(folder_item);
            }
          }
          AddressEntryTopIndex = top_index;
        }
      }
      catch (Exception excp)
      {
        res = false;
        Logic.ErrorLog(excp.Message);
      }

      return res;
    }
    #endregion
  }

  public class AbAccountFolderTreeNode : AbMembersNode
  {
    public AbAccountFolderTreeNode(BizLogic logic, Microsoft.Office.Interop.Outlook.MAPIFolder folder)
            : base(logic, ENodeType.CONTACT_FOLDER)
    {
      // Folder is set before the try block, so the node keeps its folder even if reading the name
      // or properties fails.
      Folder = folder;

      try
      {
        Text = Folder.Name;
        FolderItems = this.Folder.Items;
        PropertyAccessor = folder.PropertyAccessor;
        HasFolders = PropertyAccessor.GetProperty(Globals.SchemaFolderHasFolders);
      }
      catch (Exception excp)
      {
        Logic.ErrorLog(excp.Message);
      }
    }

    public override void setIconImage()
    {
      int iconIndex = (Nest < 3) ? 2 : (int)EAddrbookIcon.FOLDER;
      ImageIndex = iconIndex;
      SelectedImageIndex = iconIndex;
    }
  }

  public class AbGlobalAddrListTreeNode : AbMembersNode
  {
    /// <summary>
    /// Takes the Global Address List from the session; if it can't be had, the node stays without
    /// text, folder or members. The entries and the count are set here directly, so
    /// TotalMemberCount reads the list's count from construction instead of going through the
    /// manager lookup.
    /// </summary>
    public AbGlobalAddrListTreeNode(BizLogic logic)
            : base(logic, ENodeType.GLOBAL_ADDRLIST)
    {
      try
      {
        try
        {
          this._AddressList = Logic.OutlookSession.GetGlobalAddressList();
        }
        catch (Exception)
        {
          this._AddressList = null;
        }

        if ( _AddressList != null )
        {
          Text = _AddressList.Name;
          this.Folder = _AddressList.GetContactsFolder();
          this._AddressEntries = _AddressList.AddressEntries;
          this._TotalMemberCount = AddressEntries.Count;

          // Folder items and the has-subfolders flag are read only when the list exposes a
          // contacts folder.
          if (Folder != null)
          {
            this.FolderItems = Folder.Items;
            PropertyAccessor = Folder.PropertyAccessor;
            HasFolders = PropertyAccessor.GetProperty(Globals.SchemaFolderHasFolders);
          }
        }
      }
      catch (Exception excp)
      {
        Logic.ErrorLog(excp.Message);
      }
    }

    public override void setIconImage()
    {
      int iconIndex = ( Nest < 2 ) ? 2 : (int)EAddrbookIcon.FOLDER ;
      this.ImageIndex = iconIndex;
      this.SelectedImageIndex = iconIndex;
    }
  }
}
