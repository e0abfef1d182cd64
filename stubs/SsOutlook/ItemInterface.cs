// Stand-in for the add-in framework SsOutlook (ItemInterface: the base wrapper of an Outlook item): plain code.
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>
    /// Wraps an Outlook item (mail, appointment, meeting...). Extra headers are named string
    /// properties of the item, kept through its PropertyAccessor.
    /// </summary>
    public class ItemInterface
    {
        /// <summary>The property set of the internet headers: a header is "&lt;schema&gt;&lt;name&gt;".</summary>
        private const string ExtraHeaderSchema = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/";

        public AddinLogic Logic { get; private set; }

        /// <summary>The wrapped Outlook item.</summary>
        public object Item { get; private set; }

        /// <summary>The wrapped Outlook item (the same object as Item).</summary>
        public object OutlookItem { get { return Item; } }

        private readonly bool releaseOnClose;

        public ItemInterface(AddinLogic logic, object item, bool release_on_close)
        {
            Logic = logic;
            Item = item;
            releaseOnClose = release_on_close;
        }

        private Outlook.PropertyAccessor GetPropertyAccessor()
        {
            dynamic item = Item;
            return item == null ? null : (Outlook.PropertyAccessor)item.PropertyAccessor;
        }

        /// <summary>The value of the extra header name, or null when the item has none.</summary>
        public virtual string LoadExtraHeader(string name)
        {
            try
            {
                Outlook.PropertyAccessor accessor = GetPropertyAccessor();
                if (accessor == null)
                {
                    return null;
                }
                object value = accessor.GetProperty(ExtraHeaderSchema + name);
                return value == null ? null : value.ToString();
            }
            catch (Exception)
            {
                // Outlook throws when the property does not exist.
                return null;
            }
        }

        /// <summary>Sets the extra header name to value (kept when the item is saved).</summary>
        public virtual void SaveExtraHeader(string name, string value)
        {
            Outlook.PropertyAccessor accessor = GetPropertyAccessor();
            if (accessor != null)
            {
                accessor.SetProperty(ExtraHeaderSchema + name, value);
            }
        }

        /// <summary>Saves the item.</summary>
        public virtual void Save()
        {
            dynamic item = Item;
            if (item != null)
            {
                item.Save();
            }
        }

        /// <summary>Ends the wrapping; the item is released when it was made with release_on_close.</summary>
        public virtual void Close()
        {
            if (Item != null && releaseOnClose)
            {
                Logic?.ReleaseComObject(Item);
            }
        }
    }
}
