// Stand-in for the Seal utility library (Seal.Collection.SerializeFile<T>): a file of fixed-size
// records, each record being T's sequential memory layout (Marshal).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Seal.Collection
{
    /// <summary>
    /// Records of T stored back to back in a file; T is a class or struct with sequential layout.
    /// </summary>
    public class SerializeFile<T>
    {
        public string FileName { get; private set; }

        private static readonly int RecordSize = Marshal.SizeOf(typeof(T));

        public SerializeFile(string filename)
        {
            FileName = filename;
        }

        /// <summary>Number of records in the file (0 when it does not exist).</summary>
        public int Count
        {
            get
            {
                FileInfo fi = new FileInfo(FileName);
                return fi.Exists ? (int)(fi.Length / RecordSize) : 0;
            }
        }

        /// <summary>Appends a record at the end of the file.</summary>
        public void Add(T record)
        {
            byte[] bytes = toBytes(record);
            using (FileStream fs = new FileStream(FileName, FileMode.Append, FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>The record at index.</summary>
        public T this[int index]
        {
            get
            {
                if (index < 0 || Count <= index)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                byte[] bytes = new byte[RecordSize];
                using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    fs.Seek((long)index * RecordSize, SeekOrigin.Begin);
                    int read = 0;
                    while (read < RecordSize)
                    {
                        int n = fs.Read(bytes, read, RecordSize - read);
                        if (n <= 0) throw new EndOfStreamException();
                        read += n;
                    }
                }
                return fromBytes(bytes);
            }
        }

        /// <summary>Removes every record (deletes the file).</summary>
        public void Clear()
        {
            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
        }

        private static byte[] toBytes(T record)
        {
            byte[] bytes = new byte[RecordSize];
            IntPtr p = Marshal.AllocHGlobal(RecordSize);
            try
            {
                Marshal.StructureToPtr(record, p, false);
                Marshal.Copy(p, bytes, 0, RecordSize);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
            return bytes;
        }

        private static T fromBytes(byte[] bytes)
        {
            IntPtr p = Marshal.AllocHGlobal(RecordSize);
            try
            {
                Marshal.Copy(bytes, 0, p, RecordSize);
                if (typeof(T).IsValueType)
                {
                    return (T)Marshal.PtrToStructure(p, typeof(T));
                }
                // Classes need not have a parameterless constructor.
                object obj = FormatterServices.GetUninitializedObject(typeof(T));
                Marshal.PtrToStructure(p, obj);
                return (T)obj;
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }
    }
}
