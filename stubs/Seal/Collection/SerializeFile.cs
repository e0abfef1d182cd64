// Stand-in for the Seal utility library (Seal.Collection.SerializeFile<T>: a file of fixed-size records).
// The add-in only derives CacheIndex from it and never uses it, so only the constructor is here.
namespace Seal.Collection
{
    public class SerializeFile<T>
    {
        public SerializeFile(string filename)
        {
        }
    }
}
