using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace BWScanner.Tests
{
    public class SettingsTests : TempDirectory
    {
        [Fact]
        public void FlagsSetTrueReadBackTrue()
        {
            config.RSM = true;
            config.LOG = true;
            config.BWMP = true;
            config.AutoConnect = true;
            config.BWOBS = true;
            Assert.True(config.RSM && config.LOG && config.BWMP && config.AutoConnect && config.BWOBS);
            config.AutoConnect = false;
            Assert.False(config.AutoConnect);
        }

        [Fact]
        public void UnreadableSettingsGiveDefaults()
        {
            Assert.False(config.RSM || config.LOG || config.BWMP || config.BWOBS);
            Assert.True(config.AutoConnect);
            Assert.Equal(0, config.NickMode);
            Assert.Null(config.StarExePath);

            File.WriteAllText("bwscanner.xml", "not xml");
            Assert.False(config.RSM);
            Assert.True(config.AutoConnect);
            Assert.Equal(0, config.NickMode);
            Assert.Throws<XmlException>(() => config.BWMPpath);
        }

        [Fact]
        public void StarExePathAndNickModeAreStored()
        {
            config.StarExePath = "/games/sc/StarCraft.exe";
            config.NickMode = -2;
            Assert.Equal("/games/sc/StarCraft.exe", config.StarExePath);
            Assert.Equal(2, config.NickMode);
        }

        [Fact]
        public void BWMPpathSavesFolderAndLoadsItsMaps()
        {
            Directory.CreateDirectory("maps");
            File.WriteAllText("maps/only.scx", "");
            using (RecentMaps recent = new RecentMaps("a", "b", "c", "d", "e"))
            {
                config.BWMPpath = "maps";
                BWScanner.setRandomMap("maps");
                Assert.Equal("maps", config.BWMPpath);
                Assert.Equal(new[] { Path.Combine("maps", "only.scx"), "a", "b", "c", "d" }, recent.Value);
            }
        }

        [Fact]
        public void DefaultServerIsSavedAndFallsBackToEurope()
        {
            bwsServer first = config.DefaultServer;
            Assert.Equal("europe", first.Name);
            Assert.Equal(4004, first.Port);
            Assert.Equal("4004", new Xml("./bwscanner.xml").GetValue("Server", "port"));

            config.DefaultServer = new bwsServer("127.0.0.1", "Local", 6112, "localhost");
            bwsServer server = config.DefaultServer;
            Assert.Equal(new object[] { "127.0.0.1", "Local", 6112, "localhost" },
                         new object[] { server.Ip, server.Name, server.Port, server.BNetServer });
        }

        [Fact]
        public void XmlRaisesChangingThenChanged()
        {
            Xml xml = new Xml("profile.xml");
            Assert.Null(xml.GetValue("options", "log"));
            xml.SetValue("options", "log", "old");
            Assert.Null(xml.GetValue("options", "rsm"));
            Assert.Null(xml.GetValue("other", "log"));

            ProfileChangedArgs changed = null;
            xml.Changed += (sender, e) => changed = e;
            xml.Changing += (sender, e) => e.Cancel = true;
            xml.SetValue("options", "log", "new");
            Assert.Equal("old", xml.GetValue("options", "log"));
            Assert.Null(changed);

            xml = new Xml("profile.xml");
            xml.Changed += (sender, e) => changed = e;
            xml.SetValue("options", "log", 5);
            Assert.Equal("5", xml.GetValue("options", "log"));
            Assert.Equal(new object[] { ProfileChangeType.SetValue, "options", "log", 5 },
                         new object[] { changed.ChangeType, changed.Section, changed.Entry, changed.Value });
        }

        [Fact]
        public void ServerListAndBuiltInIp()
        {
            string[] servers = bwsServerList.Servers.Cast<bwsServer>().Select(s => s.Name + ":" + s.Port + ":" + s.BNetServer).ToArray();
            Assert.Equal(new[] { "Asia:4001:asia.battle.net", "Uswest:4002:uswest.battle.net", "Useast:4003:useast.battle.net",
                                 "Europe:4004:europe.battle.net", "Netwars:4006:62.121.130.3" }, servers);
            Assert.Equal("203.0.113.15", new bwsServer("x", 1, "y").Ip);
        }

        [Fact]
        public void LogAppendsTimestampedLines()
        {
            logger.log("first");
            logger.log("second");
            string[] lines = File.ReadAllLines("bwslog.txt");
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(": second", lines[1]);
            DateTime.Parse(lines[0].Substring(0, lines[0].Length - ": first".Length));
        }

        [Fact]
        public void RandomMapReplacesRecentMaps()
        {
            Directory.CreateDirectory("maps");
            foreach (string name in new[] { "a.scm", "b.scx", "c.txt", "d.SCM" })
                File.WriteAllText(Path.Combine("maps", name), "");
            BWScanner.setMaps("maps");
            using (RecentMaps recent = new RecentMaps("1", "2", "3", "4", "5", "6"))
            {
                BWScanner.setRandomMap("maps");
                Assert.Contains(recent.Value[0], new[] { Path.Combine("maps", "a.scm"), Path.Combine("maps", "b.scx") });
                Assert.Equal(new[] { "1", "2", "3", "4" }, recent.Value.Skip(1));
            }
            using (RecentMaps recent = new RecentMaps("1", "2", "3"))
            {
                BWScanner.setRandomMap("maps");
                Assert.Equal(new[] { "1", "2", "3" }, recent.Value);
            }
            BWScanner.setRandomMap("maps");
            Assert.Null(Registry.CurrentUser.OpenSubKey(RecentMaps.Key));
        }

        [Fact]
        public void GatewayIsPickedByIndex()
        {
            const string key = "Software\\Battle.net\\Configuration";
            Assert.Null(BWScanner.BNetServer);
            try
            {
                RegistryKey hk = Registry.CurrentUser.CreateSubKey(key);
                hk.SetValue("Battle.net gateways", new[] { "1001", "02", "a.example", "-1", "A", "b.example", "-5", "B" });
                Assert.Equal("b.example", BWScanner.BNetServer);
                hk.SetValue("Battle.net gateways", new[] { "1001", "9", "a.example", "-1", "A" });
                Assert.Null(BWScanner.BNetServer);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key);
            }
        }

        /// <summary>The registry's "Recent Maps", made for one test and removed after it.</summary>
        private class RecentMaps : IDisposable
        {
            public const string Key = "Software\\Blizzard Entertainment\\Starcraft";

            public RecentMaps(params string[] maps)
            {
                Registry.CurrentUser.CreateSubKey(Key).SetValue("Recent Maps", maps);
            }

            public string[] Value
            {
                get { return (string[]) Registry.CurrentUser.OpenSubKey(Key).GetValue("Recent Maps"); }
            }

            public void Dispose()
            {
                Registry.CurrentUser.DeleteSubKeyTree(Key);
            }
        }
    }
}
