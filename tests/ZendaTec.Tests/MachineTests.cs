/*
 * Checks the machine-identification code and the settings code. The tests cover registration setup
 * under a temporary home folder, the volume serial, MAC address and CPU id in two readings, and an
 * INI file that is written and read back. Setting HOMEDRIVE to empty and HOMEPATH to a temp folder
 * points the registration's home folder there. The browser calls run through Hosts.InOwnDomain,
 * which keeps System.Web's startup out of the test domain.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MachineInfo;
using Volume;
using Xunit;

namespace ZendaTec.Tests
{
    public class MachineTests
    {
        [Fact]
        public void MachineRegistrationRunsThroughToTheBrowser()
        {
            string home = Hosts.NewTempDir();
            Environment.SetEnvironmentVariable("HOMEDRIVE", "");
            Environment.SetEnvironmentVariable("HOMEPATH", home);

            Assert.True(new AppRegistration().CheckRegistration());
            Assert.True(Directory.Exists(Path.Combine(home, "LorsaRix")));
            Hosts.InOwnDomain(SendMachineInfoToTheBrowser);
        }

        /// <summary>
        /// Runs inside the separate AppDomain; it sends a code and asks for a trial through a
        /// WebBrowser aimed at a local URL, and any exception ends the test.
        /// </summary>
        static void SendMachineInfoToTheBrowser()
        {
            AppRegistration registration = new AppRegistration();
            registration.AppName = "JALMEFEN";
            registration.TargetURLBase = "http://127.0.0.1:9/register.aspx";
            using (WebBrowser browser = new WebBrowser())
            {
                registration.SendAppRegistrationCodeToServer("CODE-1234", browser);
                registration.GetFreeTrial("ann@example.com", browser);
            }
        }

        [Fact]
        public void MachineInfoInWmiForms()
        {
            GetInfo info = new GetInfo();
            Assert.Matches("^[0-9A-F]{8}$", info.GetVolumeSerial("c"));
            // The optional group lets an empty result pass, as well as twelve hex digits.
            Assert.Matches("^([0-9A-F]{12})?$", info.GetMACAddress());
            Assert.Matches("^[0-9A-F]{16}$", info.GetCPUId());
            // A drive letter with no volume behind it is expected to throw.
            Assert.ThrowsAny<Exception>(() => info.GetVolumeSerial("q"));
        }

        [Fact]
        public void VolumeSerialThroughWin32()
        {
            GetVol volume = new GetVol();
            string serial = volume.GetVolumeSerial("c");
            Assert.Matches("^[0-9]+$", serial);
            Assert.Equal(serial, volume.GetVolumeSerial("c"));
            // GetVol gives the same serial in decimal: the GetInfo hex string parsed in base 16
            // must print the same, so hex 0000001F would be 31.
            Assert.Equal(Convert.ToUInt32(new GetInfo().GetVolumeSerial("c"), 16).ToString(), serial);
        }

        [Fact]
        public void IniSettingsPersist()
        {
            string file = Path.Combine(Hosts.NewTempDir(), "settings.ini");
            PersistentFileSettings settings = new PersistentFileSettings();
            settings.IniFile(file);
            settings.IniWriteValue("Window", "Width", "640");
            settings.IniWriteValue("Mail", "Host", "127.0.0.1");
            settings.IniWriteValue("Window", "Height", "480");
            // Writing Width again replaces 640 in place, so the exact file text keeps Width before
            // Height and Window before Mail.
            settings.IniWriteValue("Window", "Width", "800");

            Assert.Equal("800", settings.IniReadValue("Window", "Width"));
            Assert.Equal("480", settings.IniReadValue("Window", "Height"));
            Assert.Equal("127.0.0.1", settings.IniReadValue("Mail", "Host"));
            // A key that was never written reads back as an empty string.
            Assert.Equal("", settings.IniReadValue("Mail", "Port"));
            Assert.Equal("[Window]\nWidth=800\nHeight=480\n[Mail]\nHost=127.0.0.1\n", File.ReadAllText(file));
        }

        [Fact]
        public void IniValuesAreCutToTheBuffer()
        {
            PersistentFileSettings settings = new PersistentFileSettings();
            settings.IniFile(Path.Combine(Hosts.NewTempDir(), "long.ini"));
            settings.IniWriteValue("S", "K", new string('v', 300));
            // A 300-character value comes back cut to 254, and lowercase s and k still find
            // section S and key K, so lookups ignore case.
            Assert.Equal(new string('v', 254), settings.IniReadValue("s", "k"));
        }
    }
}
