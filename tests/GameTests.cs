using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace BWScanner.Tests
{
    /// <summary>
    /// The game jobs, through the stand-ins of stubs/: the game's memory is ./game.mem, byte N at
    /// address N, made as a sparse file of 0x1A000000 bytes by the first Poke.
    /// </summary>
    public class GameTests : TempDirectory
    {
        private static void Poke(int address, params byte[] bytes)
        {
            using (FileStream f = new FileStream("game.mem", FileMode.OpenOrCreate))
            {
                if (f.Length < 0x1A000000)
                    f.SetLength(0x1A000000);
                f.Seek(address, SeekOrigin.Begin);
                f.Write(bytes, 0, bytes.Length);
            }
        }

        private static void Poke(int address, string text)
        {
            Poke(address, Encoding.ASCII.GetBytes(text));
        }

        private static void PokeInt(int address, int value)
        {
            Poke(address, BitConverter.GetBytes(value));
        }

        private static string Peek(int address, int count)
        {
            using (FileStream f = new FileStream("game.mem", FileMode.Open))
            {
                byte[] bytes = new byte[count];
                f.Seek(address, SeekOrigin.Begin);
                f.Read(bytes, 0, count);
                return Encoding.GetEncoding("iso-8859-1").GetString(bytes);
            }
        }

        [Fact]
        public void NoGameWindowGivesEmptyResults()
        {
            Assert.Equal("", BWScanner.GameName + BWScanner.GamePassword);
            Assert.Equal("", BWScanner.getNick(0) + BWScanner.getNick(1));
            Assert.False(BWScanner.inGame);
            Assert.False(BWScanner.Hack);
            Assert.Equal(0, BWScanner.getMaxPsi(0));
        }

        [Fact]
        public void GameInfoIsRead()
        {
            Poke(6664324, "MyGame\0old name");
            Poke(6585364, " secret\0old");
            Poke(419662280, "fixed\0junk");
            Poke(352634256, 1);
            Assert.Equal("MyGame", BWScanner.GameName);
            Assert.Equal("secret", BWScanner.GamePassword);
            Assert.True(BWScanner.inGame);
            config.NickMode = 1;
            Assert.Equal("fixed", BWScanner.Nick);

            Poke(0x10000000 + 231880, "moduleNick");
            config.NickMode = 0;
            Assert.Equal("", BWScanner.Nick);
            using (Process game = StartGame())
            {
                try
                {
                    Assert.Equal("moduleNick", BWScanner.Nick);
                }
                finally
                {
                    game.Kill();
                }
            }
        }

        private Process StartGame()
        {
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "starcraft"));
            start.WorkingDirectory = Dir;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            Process game = Process.Start(start);
            Assert.Equal("ready", game.StandardOutput.ReadLine());
            return game;
        }

        [Fact]
        public void HackNamesEachDifferingByte()
        {
            PropertyInfo hackOffsets = typeof(BWScanner).GetProperty("hackOffsets", BindingFlags.NonPublic | BindingFlags.Static);
            foreach (Offset o in (System.Collections.ArrayList) hackOffsets.GetValue(null))
                Poke(o.Address, (byte) o.Value);
            Assert.False(BWScanner.Hack);
            Assert.Equal("", BWScanner.MapHackInfo);

            Poke(4661335, 0x90);
            Poke(4661259, 0);
            Poke(5021967, 0xFF);
            Assert.True(BWScanner.Hack);
            Assert.Equal("Offset: 472057 - Value: 90 instead of 4D;Offset: 4CA10F - Value: FF instead of 20;", BWScanner.MapHackInfo);
        }

        [Fact]
        public void ObserverOverlay()
        {
            Poke(0, 0);
            BWScanner.ObsMode = false;        // the flag outlives a test
            Poke(5229360, 5);                 // your slot
            PokeInt(5288724 + 5 * 4, 1);      // psi 1 - 0 in use: an observer
            PokeInt(6913736, 0x100000);       // selected slot 2
            Poke(0x100000 + 76, 2);
            PokeInt(5277264 + 2 * 4, 150);    // gas
            PokeInt(5277216 + 2 * 4, 300);    // minerals
            PokeInt(5288724 + 2 * 4, 20);     // psi 20 - 6 in use, Terran max 2 * 10 + 6 * 8
            PokeInt(5292084 + 2 * 4, 6);
            PokeInt(5289444 + 2 * 4, 2);
            BWScanner.setState();
            Assert.Equal("150\0", Peek(6913560, 4));
            Assert.Equal("300\0", Peek(6913592, 4));
            Assert.Equal("14\x01/68\0", Peek(6913529, 7));
            Assert.True(BWScanner.ObsMode);
            Assert.Equal("\x80\x70\xeb", Peek(4496284, 1) + Peek(4899313, 1) + Peek(4911767, 1));

            PokeInt(6913736, 0);
            BWScanner.setState();
            Assert.Equal("BWS\0BWS\0BWS\0", Peek(6913560, 4) + Peek(6913592, 4) + Peek(6913529, 4));

            PokeInt(5288724 + 5 * 4, 2);
            BWScanner.setState();
            Assert.False(BWScanner.ObsMode);
            Assert.Equal("\x85\x75\x75", Peek(4496284, 1) + Peek(4899313, 1) + Peek(4911767, 1));

            BWScanner.ObsMode = true;
            config.BWOBS = false;
            Assert.False(BWScanner.ObsMode);
            Assert.Equal("\x85", Peek(4496284, 1));
        }

        [Fact]
        public void ReadingsPerRace()
        {
            PokeInt(5277216 + 3 * 4, 50);
            PokeInt(5277264 + 3 * 4, 8);
            PokeInt(5288724 + 3 * 4, 30);
            PokeInt(5292084 + 3 * 4, 30);                                  // Terran: 20 * 10 + 30 * 8 = 440
            PokeInt(5289444 + 3 * 4, 20);
            Assert.Equal(new[] { 50, 8, 0, 200 }, new[] { BWScanner.getMin(3), BWScanner.getGas(3), BWScanner.getPsi(3), BWScanner.getMaxPsi(3) });

            PokeInt(6604084 + 3 * 72, 1);                                  // Zerg: 3 + 10 * 8
            PokeInt(5306100 + 3 * 4, 3);
            PokeInt(5306244 + 3 * 4, 10);
            Assert.Equal(83, BWScanner.getMaxPsi(3));
            PokeInt(6604084 + 3 * 72, 2);                                  // Toss: 4 * 9 + 5 * 8
            PokeInt(5308404 + 3 * 4, 4);
            PokeInt(5308500 + 3 * 4, 5);
            Assert.Equal(76, BWScanner.getMaxPsi(3));
            PokeInt(6604084 + 3 * 72, 3);
            Assert.Equal(0, BWScanner.getMaxPsi(3));
        }

        [Fact]
        public void PatchesAreWritten()
        {
            Poke(0, 0);
            BWScanner.setSlots();
            BWScanner.protect();
            Assert.Equal("\x08\x08\x08", Peek(6664357, 1) + Peek(6709593, 1) + Peek(352635080, 1));
            Assert.Equal("\x90\x90", Peek(5089760, 2));
            Assert.Equal("\x90\x90", Peek(5089825, 2));
        }
    }
}
