// Plain stand-in for WMI (System.Management), which Mono leaves unimplemented: only the members
// MachineInfo.GetInfo calls, answering from this machine. Win32_LogicalDisk "C:" is the root file
// system (serial through the kernel32 stand-in), Win32_NetworkAdapterConfiguration lists the
// network interfaces, Win32_Processor reads /proc/cpuinfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace System.Management
{
    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class PropertyDataCollection
    {
        internal readonly Dictionary<string, PropertyData> Data = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string propertyName]
        {
            get { return Data[propertyName]; }
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly string path;

        internal ManagementObject()
        {
            Properties = new PropertyDataCollection();
        }

        public ManagementObject(string path) : this()
        {
            this.path = path;
        }

        public PropertyDataCollection Properties { get; private set; }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        [DllImport("kernel32")]
        private static extern long GetVolumeInformation(string PathName, StringBuilder VolumeNameBuffer, uint VolumeNameSize,
            ref uint VolumeSerialNumber, ref uint MaximumComponentLength, ref uint FileSystemFlags,
            StringBuilder FileSystemNameBuffer, uint FileSystemNameSize);

        /// <summary>
        /// Loads win32_logicaldisk.deviceid="C:"; any other path throws.
        /// </summary>
        public void Get()
        {
            // Only the C: logical disk is served, and any other path throws ArgumentException
            // where real WMI throws ManagementException.
            if (!string.Equals(path, "win32_logicaldisk.deviceid=\"C:\"", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Not found: " + path);
            uint serial = 0, maxComponent = 0, flags = 0;
            // The return value is ignored, so a failed call leaves serial at 0, and the property
            // reads 00000000.
            GetVolumeInformation("c:\\", new StringBuilder(256), 256, ref serial, ref maxComponent, ref flags, new StringBuilder(256), 256);
            Set("VolumeSerialNumber", serial.ToString("X8"));
        }

        internal ManagementObject Set(string name, object value)
        {
            Properties.Data[name] = new PropertyData { Value = value };
            return this;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementClass
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> list = new List<ManagementObject>();
            if (string.Equals(className, "Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase))
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                    // Loopback and tunnels have no MAC and are no adapters to WMI.
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback || mac.Length == 0)
                        continue;
                    // IPEnabled here means only that the interface has a unicast address, not
                    // WMI's flag for TCP/IP bound and enabled.
                    list.Add(new ManagementObject()
                        .Set("MacAddress", string.Join(":", mac.Select(b => b.ToString("X2"))))
                        .Set("IPEnabled", nic.GetIPProperties().UnicastAddresses.Count > 0));
                }
            }
            else if (string.Equals(className, "Win32_Processor", StringComparison.OrdinalIgnoreCase))
            {
                list.Add(new ManagementObject().Set("ProcessorId", ProcessorId()));
            }
            else
                throw new ArgumentException("Not found: " + className);
            return new ManagementObjectCollection(list);
        }

        // CPUID leaf 1 feature bits of EDX, in bit order, as /proc/cpuinfo names them.
        private static readonly string[] EdxFlags = { "fpu", "vme", "de", "pse", "tsc", "msr", "pae", "mce", "cx8", "apic", "",
            "sep", "mtrr", "pge", "mca", "cmov", "pat", "pse36", "pn", "clflush", "", "dts", "acpi", "mmx", "fxsr", "sse", "sse2",
            "ss", "ht", "tm", "ia64", "pbe" };

        /// <summary>
        /// WMI's ProcessorId: CPUID leaf 1 EDX then EAX (the signature), as 16 hex digits, rebuilt
        /// from the first processor in /proc/cpuinfo.
        /// </summary>
        private static string ProcessorId()
        {
            Dictionary<string, string> cpu = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines("/proc/cpuinfo").TakeWhile(l => l.Trim().Length > 0))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    cpu[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            // A field missing from /proc/cpuinfo counts as 0 here, while WMI reads the processor
            // itself.
            Func<string, uint> field = name => cpu.ContainsKey(name) ? uint.Parse(cpu[name]) : 0;
            uint family = field("cpu family"), model = field("model"), stepping = field("stepping");
            uint eax = (stepping & 0xF) | (model & 0xF) << 4 | (Math.Min(family, 0xF) & 0xF) << 8
                | (model >> 4 & 0xF) << 16 | (family > 0xF ? family - 0xF : 0) << 20;
            HashSet<string> flags = new HashSet<string>((cpu.ContainsKey("flags") ? cpu["flags"] : "").Split(' '));
            uint edx = 0;
            for (int bit = 0; bit < EdxFlags.Length; bit++)
                if (EdxFlags[bit].Length > 0 && flags.Contains(EdxFlags[bit]))
                    edx |= 1u << bit;
            return edx.ToString("X8") + eax.ToString("X8");
        }
    }
}
