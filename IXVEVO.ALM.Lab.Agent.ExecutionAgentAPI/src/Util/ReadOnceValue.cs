using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util
{
    /// <summary>
    /// A value kept in a file so that it survives a restart of the process or a reboot of the
    /// host, and that can be read only once: GetValue removes it. T must be serializable.
    /// The file is "ReadOnceValue_&lt;type name&gt;.dat" in the common application data folder
    /// (IXVEVO\ALM-Execution Agent).
    /// </summary>
    public class ReadOnceValue<T> where T : class
    {
        private readonly string _filePath;

        public ReadOnceValue()
            : this(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IXVEVO"), "ALM-Execution Agent"),
                string.Format("ReadOnceValue_{0}.dat", typeof(T).FullName)))
        {
        }

        public ReadOnceValue(string filePath)
        {
            _filePath = filePath;
        }

        public void SetValue(T value)
        {
            if (value == null)
            {
                File.Delete(_filePath);
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            using (var stream = File.Create(_filePath))
            {
                new BinaryFormatter().Serialize(stream, value);
            }
        }

        /// <summary>
        /// Returns the stored value and removes it; null when there is none.
        /// </summary>
        public T GetValue()
        {
            if (!ValueExists())
            {
                return null;
            }
            try
            {
                using (var stream = File.OpenRead(_filePath))
                {
                    return (T)new BinaryFormatter().Deserialize(stream);
                }
            }
            finally
            {
                File.Delete(_filePath);
            }
        }

        public bool ValueExists()
        {
            return File.Exists(_filePath);
        }
    }
}
