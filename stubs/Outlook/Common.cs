// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): shared in-memory helpers
// (entry ids, optional COM arguments, change counter, COM-like errors).
using System;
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
}
