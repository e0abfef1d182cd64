// Stand-in for the Seal utility library (Seal.Collection.DuplicateChecker): remembers the keys seen so far.
using System.Collections.Generic;

namespace Seal.Collection
{
    public class DuplicateChecker
    {
        private readonly HashSet<object> keys = new HashSet<object>();

        /// <summary>
        /// True when the key is added for the first time, false when it was added before.
        /// </summary>
        public bool Add(object key)
        {
            return keys.Add(key);
        }
    }
}
