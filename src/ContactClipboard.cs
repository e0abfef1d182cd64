using System;
using System.Collections.Generic;
using EvriLio.Logic.Addrbook;

namespace EvriLio
{
    /// <summary>
    /// The address book's own clipboard of contacts, shared by every address book window.
    /// OnChangedClipboard is raised on every change.
    /// </summary>
    public class ContactClipboard
    {
        private static ContactClipboard instance = null;

        public event EventHandler<ClipboardChangedEventArgs> OnChangedClipboard;

        public List<AbTreeNodeProperty> SelectedItems { get; private set; }

        /// <summary>
        /// The folder node the contacts were copied or cut from.
        /// </summary>
        public AbMembersNode AbNode { get; set; }

        /// <summary>
        /// True after a cut: the next paste moves the contacts.
        /// </summary>
        public bool IsCutting { get; set; }

        private ContactClipboard()
        {
            SelectedItems = new List<AbTreeNodeProperty>();
            AbNode = null;
            IsCutting = false;
        }

        public static ContactClipboard Instance()
        {
            if (instance == null)
            {
                instance = new ContactClipboard();
            }
            return instance;
        }

        public void Clear()
        {
            SelectedItems.Clear();
            AbNode = null;
            IsCutting = false;
            raiseChanged();
        }

        public void Add(AbTreeNodeProperty property)
        {
            SelectedItems.Add(property);
            raiseChanged();
        }

        private void raiseChanged()
        {
            if (OnChangedClipboard != null)
            {
                OnChangedClipboard(this, new ClipboardChangedEventArgs(this));
            }
        }
    }
}
