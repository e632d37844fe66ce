// Stand-in for the framework's System.Management (WMI), which throws NotImplementedException
// under Mono. It answers the one class the site asks for, Win32_LogicalDisk, from DriveInfo.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    /// <summary>
    /// Only Win32_LogicalDisk is answered, one object per ready drive with Name and FreeSpace from
    /// DriveInfo; any other class throws ManagementException, where WMI lists that class's
    /// instances.
    /// </summary>
    public class ManagementClass
    {
        private string className;

        public ManagementClass(string className)
        {
            this.className = className;
        }

        /// <summary>
        /// One object per mounted drive, with Name and FreeSpace as Win32_LogicalDisk gives them.
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            if (className != "Win32_LogicalDisk")
            {
                throw new ManagementException("Not supported: " + className);
            }
            List<ManagementObject> disks = new List<ManagementObject>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (!drive.IsReady)
                {
                    continue;
                }
                ManagementObject disk = new ManagementObject();
                disk.Properties["Name"] = drive.Name;
                disk.Properties["FreeSpace"] = (ulong)drive.AvailableFreeSpace;
                disks.Add(disk);
            }
            return new ManagementObjectCollection(disks);
        }
    }

    public class ManagementObject
    {
        internal Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get
            {
                object value;
                Properties.TryGetValue(propertyName, out value);
                return value;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
