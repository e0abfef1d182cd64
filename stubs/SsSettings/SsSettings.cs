// Stand-in for the settings library (SsSettings.SsSettings<T>): one settings object of type T kept
// in an XML file (XmlSerializer).
using System;
using System.IO;
using System.Xml.Serialization;

namespace SsSettings
{
    [Serializable]
    public class SsSettings<T> where T : class, new()
    {
        protected T data;

        /// <summary>The settings object (read from the file, or new when there was none).</summary>
        public T Data
        {
            get { return data; }
        }

        /// <summary>The file the settings are read from and written to.</summary>
        protected string FileName { get; private set; }

        /// <summary>The reason of the last failed read or write; null when there was none.</summary>
        public string ErrorMessage { get; protected set; }

        /// <summary>Reads the file when it exists; otherwise, or when it cannot be read, starts from new T().</summary>
        public SsSettings(string file)
        {
            FileName = file;
            Read();
        }

        /// <summary>Reads the file again. False (and new T()) when it exists but cannot be read.</summary>
        private bool Read()
        {
            ErrorMessage = null;
            if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        data = serializer.Deserialize(fs) as T;
                    }
                    if (data != null)
                    {
                        return true;
                    }
                    ErrorMessage = "Empty settings file: " + FileName;
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message;
                }
                data = new T();
                return false;
            }
            data = new T();
            return true;
        }

        /// <summary>Makes sure there is a settings object. Derived classes check its content.</summary>
        public virtual bool Check()
        {
            if (data == null)
            {
                data = new T();
            }
            return true;
        }

        /// <summary>Called by <see cref="Write"/> before the data is serialised.</summary>
        protected virtual void BeforeWrite()
        {
        }

        /// <summary>Writes the data to the file, creating its folder. False with ErrorMessage on failure.</summary>
        public virtual bool Write()
        {
            ErrorMessage = null;
            try
            {
                BeforeWrite();
                string dir = Path.GetDirectoryName(Path.GetFullPath(FileName));
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                string tmp = FileName + ".tmp";
                using (FileStream fs = new FileStream(tmp, FileMode.Create, FileAccess.Write))
                {
                    serializer.Serialize(fs, data);
                }
                if (File.Exists(FileName))
                {
                    File.Delete(FileName);
                }
                File.Move(tmp, FileName);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message;
                return false;
            }
        }
    }
}
