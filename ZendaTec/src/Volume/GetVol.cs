/*
 * Reads a volume's serial number by calling the Win32 GetVolumeInformation function through
 * P/Invoke. The label and file-system name buffers are filled by the call but not returned.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Volume
{
    public class GetVol
    {
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(
        string PathName,
        System.Text.StringBuilder VolumeNameBuffer,
        UInt32 VolumeNameSize,
        ref UInt32 VolumeSerialNumber,
        ref UInt32 MaximumComponentLength,
        ref UInt32 FileSystemFlags,
        System.Text.StringBuilder FileSystemNameBuffer,
        UInt32 FileSystemNameSize);

        public string GetVolumeSerial(string strDriveLetter)
        {
            uint serialNum = 0;
            uint maxComponentLen = 0;
            // The buffer's capacity of 256 is passed to the call as the size it may fill.
            StringBuilder volumeLabel = new StringBuilder(256); // Label
            UInt32 volFlags = new UInt32();
            StringBuilder fsName = new StringBuilder(256); // File System Name
            // "C" becomes "C:\", the root path the function takes.
            strDriveLetter += ":\\"; // fix up the passed-in drive letter for the API call
            long Ret = GetVolumeInformation(strDriveLetter,
                   volumeLabel, (UInt32)volumeLabel.Capacity,
                   ref serialNum,
                   ref maxComponentLen,
                   ref volFlags,
                   fsName, (UInt32)fsName.Capacity);

            // The serial is returned in decimal, so 0x1234ABCD gives "305441741". Ret is not
            // consulted, and serialNum starts at 0.
            return Convert.ToString(serialNum);  
            
        }

    }
}
