/*
 * Reads hardware identifiers through WMI queries. It reads the serial number of a logical disk,
 * the MAC address of the first IP-enabled network adapter, and the processor id of the first
 * processor. The three methods share no state and can be called in any order.
 */
using System;
using System.Management;


namespace MachineInfo
{
    public class GetInfo
    {
        public string GetVolumeSerial(string strDriveLetter)
        {
            string rtn_val = "00000000";
            // An empty or null letter falls back to "C". "D" yields the path
            // win32_logicaldisk.deviceid="D:".
            if (strDriveLetter == "" || strDriveLetter == null) strDriveLetter = "C";
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + strDriveLetter + ":\"");
            disk.Get();
            using (disk)
                return disk ["VolumeSerialNumber"].ToString();
        }

        public string GetMACAddress()
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            string MACAddress = String.Empty;
            foreach (ManagementObject mo in moc)
            {
                // Only the first IP-enabled adapter is kept, but every adapter is still disposed.
                if (MACAddress == String.Empty && (bool)mo["IPEnabled"] == true)
                {
                    MACAddress = mo["MacAddress"].ToString();
                }
                mo.Dispose();
            }
            // "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E". If no adapter qualifies, the result is
            // an empty string.
            return MACAddress.Replace(":","");
        }

        public string GetCPUId()
        {
            string rtn_val = "0000000000000000";
            string cpuInfo = String.Empty;
            string temp = String.Empty ;
            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                if (cpuInfo == String.Empty)
                {
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }
                mo.Dispose();
            }
            // When no processor reports an id, the sixteen-zero default is returned.
            if (cpuInfo != String.Empty)
            {
                rtn_val = cpuInfo;
            }
            
            return rtn_val;

        }
    }
}
