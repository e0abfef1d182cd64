// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): shared in-memory helpers
// (entry ids, optional COM arguments, change counter, COM-like errors, the collections' common part).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.Office.Interop.Outlook
{
    internal static class Model
    {
        static int counter;
        static int version;

        /// <summary>A new unique entry id (hex, as MAPI ids look).</summary>
        public static string NewId()
        {
            int n = Interlocked.Increment(ref counter);
            return "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant() + n.ToString("X8");
        }

        /// <summary>Bumped on every change of folders or items; address lists rebuild their entries on change.</summary>
        public static int Version => version;

        public static void Changed() => Interlocked.Increment(ref version);

        public static bool IsMissing(object o) => o == null || o is Missing;

        public static COMException Error(string message) => new COMException(message, unchecked((int)0x80004005));
    }

    /// <summary>What the collections share: Session, Application, Parent, Count, the 1-based index (or, where a
    /// not-found message is given, a name) and a snapshot enumerator.</summary>
    public abstract class ModelCollection<T> : IEnumerable where T : class
    {
        readonly Func<List<T>> source;
        readonly string notFound;

        internal ModelCollection(NameSpace session, object parent, List<T> list, string notFound = null)
            : this(session, parent, () => list, notFound) { }

        internal ModelCollection(NameSpace session, object parent, Func<List<T>> source, string notFound = null)
        {
            Session = session;
            Parent = parent;
            this.source = source;
            this.notFound = notFound;
        }

        public NameSpace Session { get; }
        public Application Application => Session.Application;
        public object Parent { get; }
        public int Count => list.Count;

        internal List<T> list => source();

        public T this[object Index]
        {
            get
            {
                var items = list;
                if (Index is string name && notFound != null)
                    return items.FirstOrDefault(x => Matches(x, name)) ?? throw Model.Error(string.Format(notFound, name));
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > items.Count) throw new IndexOutOfRangeException("Array index out of bounds.");
                return items[i - 1];
            }
        }

        /// <summary>Is x the one named so (for a string index)?</summary>
        internal virtual bool Matches(T x, string name) => false;

        internal static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }
}
