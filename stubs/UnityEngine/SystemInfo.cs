// Stands in for UnityEngine.SystemInfo: the values are read from this machine.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get
            {
                string model = Read("/sys/class/dmi/id/product_name");
                return string.IsNullOrEmpty(model) ? Environment.MachineName : model;
            }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Read("/etc/machine-id");
                return string.IsNullOrEmpty(id) ? Environment.MachineName : id;
            }
        }

        /// <summary>Memory in MB.</summary>
        public static int systemMemorySize
        {
            // Reports the memory the .NET GC may use, which a container or GC limit can lower,
            // whereas Unity reports the device's physical RAM.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        static string Read(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
