/*
 * Reads and writes another process's memory to report game values (game name, password, nick,
 * minerals, gas, supply), to check a table of addresses against expected bytes, and to switch a
 * set of patched bytes that drives an observer display. Every memory helper opens its own handle
 * through getBwHandle and closes it before returning, so no handle is shared between calls. Static
 * state links the calls: setMaps must run before setRandomMap, and reading Hack rebuilds the text
 * that MapHackInfo returns. setState ties it together by checking your slot's supply, rewriting
 * the on-screen resource texts and turning observer mode on or off. Server-list and logging
 * helpers sit beside it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Configuration;

namespace BWScanner {
	/// <summary>
	/// All members are static, so the class acts as one shared toolkit and holds no per-instance
	/// state.
	/// </summary>
	public class BWScanner {
		/// <summary>
		/// Full paths of map files collected by setMaps and read by setRandomMap; it stays null
		/// until setMaps has run once.
		/// </summary>
		private static ArrayList maps;
		#region DLLs
		[DllImport("user32")]
		public static extern int InvalidateRect(int hWnd, int lpRect, bool bErase);
		[DllImport("User32.dll")]
		private static extern int GetWindowThreadProcessId(int hwnd,out int id);
		[DllImport("kernel32.dll")]
		private static extern int CloseHandle(IntPtr hObject);
		[DllImport("kernel32.dll")]
		private static extern IntPtr OpenProcess(uint dwDesiredAccess,int bInheritHandle,uint dwProcessId);
		[DllImport("kernel32.dll")]
		private static extern int ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, [In, Out] byte[] buffer, uint size, out IntPtr lpNumberOfBytesRead);
		[DllImport("kernel32.dll")]
		private static extern int WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, [In, Out] byte[] buffer, uint size, out IntPtr lpNumberOfBytesWritten);
		[DllImport("User32.dll")]
		private static extern int FindWindow(string className, string caption);
		#endregion
		#region statehack

		/// <summary>
		/// Built anew on each access. It lists the same 17 addresses in the same order as
		/// stateHackOn and differs only in the byte written, so ObsMode can switch either way by
		/// writing whichever list it picks.
		/// </summary>
		private static ArrayList stateHackOff {
			get {
				ArrayList al = new ArrayList();
				al.Add(new Offset(4496284, 0x85));
				al.Add(new Offset(4620759, 0x85));
				al.Add(new Offset(4899313, 0x75));
				al.Add(new Offset(4900332, 0x75));
				al.Add(new Offset(4900447, 0x75));
				al.Add(new Offset(4900680, 0x84));
				al.Add(new Offset(4902735, 0x74));
				al.Add(new Offset(4903874, 0x85));
				al.Add(new Offset(4904550, 0x84));
				al.Add(new Offset(4906224, 0x85));
				al.Add(new Offset(4906702, 0x85));
				al.Add(new Offset(4907425, 0x85));
				al.Add(new Offset(4907630, 0x75));
				al.Add(new Offset(4910400, 0x85));
				al.Add(new Offset(4911767, 0x75));
				al.Add(new Offset(4911825, 0x75));
				al.Add(new Offset(4911996, 0x75));
				return al;
			}
		}
		private static ArrayList stateHackOn {
			get {
				ArrayList al = new ArrayList();
				al.Add(new Offset(4496284, 0x80));
				al.Add(new Offset(4620759, 0x80));
				al.Add(new Offset(4899313, 0x70));
				al.Add(new Offset(4900332, 0x70));
				al.Add(new Offset(4900447, 0xeb));
				al.Add(new Offset(4900680, 0x81));
				al.Add(new Offset(4902735, 0xeb));
				al.Add(new Offset(4903874, 0x80));
				al.Add(new Offset(4904550, 0x81));
				al.Add(new Offset(4906224, 0x80));
				al.Add(new Offset(4906702, 0x80));
				al.Add(new Offset(4907425, 0x80));
				al.Add(new Offset(4907630, 0x70));
				al.Add(new Offset(4910400, 0x80));
				al.Add(new Offset(4911767, 0xeb));
				al.Add(new Offset(4911825, 0xeb));
				al.Add(new Offset(4911996, 0x70));
				return al;
			}
		}
		#endregion
		#region hack
		/// <summary>
		/// Remembers the last value given to ObsMode; it is never read back from the target
		/// process, so it can disagree with memory if the game restarts.
		/// </summary>
		private static bool _stateHack = false;
		/// <summary>
		/// Rebuilt by each read of Hack; empty means the last check found no mismatch.
		/// </summary>
		private static string _mapHackInfo = "";

		/// <summary>
		/// Each entry pairs an address with the byte expected there. Runs of consecutive addresses
		/// cover multi-byte spans that Hack checks one byte at a time. A new list is built on every
		/// access.
		/// </summary>
		private static ArrayList hackOffsets {
			get {
				ArrayList al = new ArrayList();
				al.Add(new Offset(4661335, 77));
				al.Add(new Offset(4661259, 116));
				al.Add(new Offset(4661652, 77));
				al.Add(new Offset(4661576, 116));

				al.Add(new Offset(4652951, 117));
				al.Add(new Offset(4653332, 116));
				al.Add(new Offset(4653340, 117));
				al.Add(new Offset(4653349, 116));
				al.Add(new Offset(4649797, 116));
				al.Add(new Offset(4649813, 15));

				al.Add(new Offset(4261956, 116));
				al.Add(new Offset(4261957, 7));
				al.Add(new Offset(4261958, 139));
				al.Add(new Offset(4261959, 206));
				al.Add(new Offset(4261960, 232));
				al.Add(new Offset(4261961, 195));
				al.Add(new Offset(4261962, 58));
				al.Add(new Offset(4261963, 7));
				al.Add(new Offset(4261964, 0));

				al.Add(new Offset(4483216, 160));
				al.Add(new Offset(4483217, 49));
				al.Add(new Offset(4483218, 176));
				al.Add(new Offset(4483219, 101));
				al.Add(new Offset(4483220, 0));

				al.Add(new Offset(4491270, 163));
				al.Add(new Offset(4491271, 108));
				al.Add(new Offset(4491272, 135));
				al.Add(new Offset(4491273, 80));
				al.Add(new Offset(4491274, 0));

				al.Add(new Offset(4538571, 161));
				al.Add(new Offset(4538572, 215));
				al.Add(new Offset(4538573, 08));
				al.Add(new Offset(4538574, 00));

				al.Add(new Offset(4540249, 80));
				al.Add(new Offset(4540250, 2));
				al.Add(new Offset(4540251, 0));

				al.Add(new Offset(4541089, 75));
				al.Add(new Offset(4541090, 107));
				al.Add(new Offset(4541091, 0));
				al.Add(new Offset(4541092, 0));

				al.Add(new Offset(4646214, 54));
				al.Add(new Offset(4646215, 173));
				al.Add(new Offset(4646216, 6));
				al.Add(new Offset(4646217, 0));

				al.Add(new Offset(4646274, 122));
				al.Add(new Offset(4646275, 251));
				al.Add(new Offset(4646276, 255));
				al.Add(new Offset(4646277, 255));

				al.Add(new Offset(4646403, 249));
				al.Add(new Offset(4646404, 250));
				al.Add(new Offset(4646405, 255));
				al.Add(new Offset(4646406, 255));

				al.Add(new Offset(4653353, 133));
				al.Add(new Offset(4653354, 005));
				al.Add(new Offset(4653355, 240));
				al.Add(new Offset(4653356, 173));
				al.Add(new Offset(4653357, 101));
				al.Add(new Offset(4653358, 0));

				al.Add(new Offset(4665926, 150));
				al.Add(new Offset(4665927, 179));
				al.Add(new Offset(4665928, 255));
				al.Add(new Offset(4665929, 255));

				al.Add(new Offset(4692944, 104));
				al.Add(new Offset(4692960, 32));
				al.Add(new Offset(4692961, 182));
				al.Add(new Offset(4692962, 101));
				al.Add(new Offset(4692963, 0));
				al.Add(new Offset(4692964, 232));
				al.Add(new Offset(4692965, 199));
				al.Add(new Offset(4692966, 44));
				al.Add(new Offset(4692967, 0));
				al.Add(new Offset(4692968, 0));

				al.Add(new Offset(4693304, 37));
				al.Add(new Offset(4693305, 255));
				al.Add(new Offset(4693306, 0));
				al.Add(new Offset(4693307, 0));
				al.Add(new Offset(4693308, 0));

				al.Add(new Offset(4695745, 161));
				al.Add(new Offset(4695746, 68));
				al.Add(new Offset(4695747, 177));
				al.Add(new Offset(4695748, 101));
				al.Add(new Offset(4695749, 0));

				al.Add(new Offset(4704520, 139));
				al.Add(new Offset(4704521, 77));
				al.Add(new Offset(4704522, 12));
				al.Add(new Offset(4704523, 139));
				al.Add(new Offset(4704524, 85));
				al.Add(new Offset(4704525, 8));
				al.Add(new Offset(4704526, 2));
				al.Add(new Offset(4704527, 202));
				al.Add(new Offset(4704528, 42));
				al.Add(new Offset(4704529, 200));
				al.Add(new Offset(4704530, 136));
				al.Add(new Offset(4704531, 72));
				al.Add(new Offset(4704532, 255));

				al.Add(new Offset(4704585, 179));
				al.Add(new Offset(4704586, 143));
				al.Add(new Offset(4704587, 255));
				al.Add(new Offset(4704588, 255));

				al.Add(new Offset(4705061, 139));
				al.Add(new Offset(4705062, 70));
				al.Add(new Offset(4705063, 8));
				al.Add(new Offset(4705064, 139));
				al.Add(new Offset(4705065, 86));
				al.Add(new Offset(4705066, 12));
				al.Add(new Offset(4705067, 43));
				al.Add(new Offset(4705068, 193));
				al.Add(new Offset(4705069, 3));
				al.Add(new Offset(4705070, 194));
				al.Add(new Offset(4705071, 117));
				al.Add(new Offset(4705072, 15));
				al.Add(new Offset(4705073, 131));
				al.Add(new Offset(4705074, 194));
				al.Add(new Offset(4705075, 251));
				al.Add(new Offset(4705076, 199));
				al.Add(new Offset(4705077, 70));
				al.Add(new Offset(4705078, 20));
				al.Add(new Offset(4705079, 0));
				al.Add(new Offset(4705080, 0));
				al.Add(new Offset(4705081, 0));
				al.Add(new Offset(4705082, 0));
				al.Add(new Offset(4705083, 137));
				al.Add(new Offset(4705084, 86));
				al.Add(new Offset(4705085, 12));
				al.Add(new Offset(4705086, 235));
				al.Add(new Offset(4705087, 10));
				al.Add(new Offset(4705088, 136));
				al.Add(new Offset(4705089, 65));
				al.Add(new Offset(4705090, 255));

				al.Add(new Offset(4705311, 221));
				al.Add(new Offset(4705312, 140));
				al.Add(new Offset(4705313, 255));
				al.Add(new Offset(4705314, 255));

				al.Add(new Offset(4735891, 232));
				al.Add(new Offset(4735892, 216));
				al.Add(new Offset(4735893, 199));
				al.Add(new Offset(4735894, 248));
				al.Add(new Offset(4735895, 255));

				al.Add(new Offset(4866643, 185));
				al.Add(new Offset(4866644, 12));
				al.Add(new Offset(4866645, 0));
				al.Add(new Offset(4866646, 0));
				al.Add(new Offset(4866647, 0));
				al.Add(new Offset(4866648, 191));
				al.Add(new Offset(4866649, 224));
				al.Add(new Offset(4866650, 243));
				al.Add(new Offset(4866651, 104));
				al.Add(new Offset(4866652, 0));
				al.Add(new Offset(4866653, 243));
				al.Add(new Offset(4866654, 171));

				al.Add(new Offset(4870183, 197));
				al.Add(new Offset(4870184, 11));
				al.Add(new Offset(4870185, 253));
				al.Add(new Offset(4870186, 255));

				al.Add(new Offset(4975535, 161));
				al.Add(new Offset(4975536, 128));
				al.Add(new Offset(4975537, 85));
				al.Add(new Offset(4975538, 82));
				al.Add(new Offset(4975539, 0));

				al.Add(new Offset(5021967, 32));
				return al;
			}
		}

		/// <summary>
		/// The value is only meaningful after a read of Hack, which clears and refills it; anything
		/// written here is lost on the next check.
		/// </summary>
		public static string MapHackInfo
		{
		    get { return _mapHackInfo; }
		    set { _mapHackInfo = value; }
		}
		#endregion
		/// <summary>
		/// Setting this changes only the flag; the memory patching happens in the ObsMode setter.
		/// </summary>
		public static bool stateHack {
			get { return _stateHack; }
			set { _stateHack = value; }
		}
		#region bwhandle
		/// <summary>
		/// Looks for the window by class name under a first caption, then a second one. It returns
		/// IntPtr.Zero when neither is found; otherwise it opens the window's owning process with
		/// the given access mask. Every caller must pass the handle to CloseHandle.
		/// </summary>
		private static IntPtr getBwHandle() {
			int pid;
			int bwhwnd = FindWindow("SWarClass", "Brood War");
			if (bwhwnd == 0) bwhwnd = FindWindow("SWarClass", "Starcraft");
			if (bwhwnd == 0) return IntPtr.Zero;
			GetWindowThreadProcessId(bwhwnd, out pid);
			return OpenProcess(0x001F0FFF, 0, (uint)pid);
		}
		#endregion
		public static string GameName {
			get {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesRead;
				byte[] buffer = new byte[23];
				// 23 bytes are read whatever the name length. Only the text before the first NUL is
				// returned.
				ReadProcessMemory(bwProcess, (IntPtr)6664324, buffer, 23, out bytesRead);
				CloseHandle(bwProcess);
				return Encoding.ASCII.GetString(buffer).Split('\0')[0].Trim();
			}
		}

		/// <summary>
		/// Same 23-byte read-and-cut as GameName, at a different address.
		/// </summary>
		public static string GamePassword {
			get {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesRead;
				byte[] buffer = new byte[23];
				ReadProcessMemory(bwProcess, (IntPtr)6585364, buffer, 23, out bytesRead);
				CloseHandle(bwProcess);
				return Encoding.ASCII.GetString(buffer).Split('\0')[0].Trim();
			}
		}

		/// <summary>
		/// Writes the single byte 8 to three addresses through one handle; the write results are
		/// not checked.
		/// </summary>
		public static void setSlots() {
			IntPtr bwProcess = getBwHandle();
			IntPtr bytesWritten;
			byte[] buffer = { 8 };
			WriteProcessMemory(bwProcess, (IntPtr)6664357, buffer, 1, out bytesWritten);
			WriteProcessMemory(bwProcess, (IntPtr)6709593, buffer, 1, out bytesWritten);
			WriteProcessMemory(bwProcess, (IntPtr)352635080, buffer, 1, out bytesWritten);
			CloseHandle(bwProcess);
		}

		/// <summary>
		/// Replaces the list on each call. Because the list is created before GetFiles, an
		/// unreadable or missing directory leaves an empty list rather than null.
		/// </summary>
		public static void setMaps(string path) {
			try {
				maps = new ArrayList();
				string[] files = Directory.GetFiles(path);
				foreach (string file in files) {
					// The suffix test is case-sensitive, so a file ending in ".SCM" is skipped.
					if (file.EndsWith(".scm") || file.EndsWith(".scx"))
						maps.Add(file);
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Puts a randomly picked collected map at the front of the stored recent-maps list.
		/// </summary>
		public static void setRandomMap(string path) {
			try {
				using (RegistryKey hk = Registry.CurrentUser.OpenSubKey("Software\\Blizzard Entertainment\\Starcraft", true)) {
					// A missing key or value makes this or a later step throw, and the catch then
					// leaves the registry untouched.
					string[] lruMaps = (string[])hk.GetValue("Recent Maps");
					Object[] fs = maps.ToArray();
					// The new list has five entries: the random map followed by the old first
					// four, so any older fifth entry is dropped. An empty map list throws in Next
					// and nothing is written.
					string[] newRecent = { (string)fs[new Random().Next(fs.Length)], lruMaps[0], lruMaps[1], lruMaps[2], lruMaps[3] };
					hk.SetValue("Recent Maps", newRecent);
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Writes the same one-byte value to four addresses (two adjacent pairs) through one
		/// handle.
		/// </summary>
		public static void protect() {
			IntPtr bwProcess = getBwHandle();
			IntPtr bytesWritten;
			byte[] buffer = { 0x90 };
			WriteProcessMemory(bwProcess, (IntPtr)5089760, buffer, 1, out bytesWritten);
			WriteProcessMemory(bwProcess, (IntPtr)5089761, buffer, 1, out bytesWritten);
			WriteProcessMemory(bwProcess, (IntPtr)5089825, buffer, 1, out bytesWritten);
			WriteProcessMemory(bwProcess, (IntPtr)5089826, buffer, 1, out bytesWritten);
			CloseHandle(bwProcess);
		}

		/// <summary>
		/// The buffer starts zeroed, so a read that fills nothing yields false; any nonzero byte
		/// counts as in game.
		/// </summary>
		public static bool inGame {
			get {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesRead;
				byte[] ingame = new byte[1];
				ReadProcessMemory(bwProcess, (IntPtr)352634256, ingame, 1, out bytesRead);
				CloseHandle(bwProcess);
				return (ingame[0] != 0x00);
			}
		}
		/// <summary>
		/// Mode 0 reads relative to a loaded module's base address; any other mode reads a fixed
		/// address. Both return "" when the first byte is zero.
		/// </summary>
		public static string getNick(int mode){
			if (mode==0) {
				IntPtr bwProcess = getBwHandle();
				try {
					byte[] netbiosName = new byte[15];
					Process[] pa = Process.GetProcessesByName("starcraft");
					ProcessModuleCollection pmc = pa[0].Modules;
					IEnumerator pme = pmc.GetEnumerator();
					int offset = 0;
					// The loop stops at the first module with the wanted name, because offset is
					// then nonzero.
					while (pme.MoveNext() && offset == 0) {
						if (((ProcessModule)pme.Current).ModuleName == "battle.snp")
							offset = ((ProcessModule)pme.Current).BaseAddress.ToInt32();
					}
					IntPtr bytesRead;
					// The 15 bytes start at module base plus 231880; a module based at 0x10000000
					// would be read at 0x10038A08.
					ReadProcessMemory(bwProcess, (IntPtr)(offset + 231880), netbiosName, 15, out bytesRead);
					CloseHandle(bwProcess);
					// A failure to find the process throws at pa[0]; the catch below closes the
					// handle and returns "".
					if (netbiosName[0] == 0) return "";
					string nname = Encoding.ASCII.GetString(netbiosName).Trim();
					// The text is cut at the first NUL, so "ABC\0\0..." returns "ABC".
					String[] b = nname.Split('\0');
					return b[0];
				} catch (Exception) {
					CloseHandle(bwProcess);
					return "";
				}

			} else {
				// Same 15-byte read and NUL cut as mode 0, at a fixed address and without
				// exception handling.
				IntPtr bwProcess = getBwHandle();
				byte[] netbiosName = new byte[15];
				IntPtr bytesRead;
				ReadProcessMemory(bwProcess, (IntPtr)419662280, netbiosName, (uint)netbiosName.Length, out bytesRead);
				CloseHandle(bwProcess);
				if (netbiosName[0] == 0) return "";
				string nname = Encoding.ASCII.GetString(netbiosName).Trim();
				String[] b = nname.Split('\0');
				return b[0];
			}
		}
		/// <summary>
		/// Uses config.NickMode to pick the read path in getNick.
		/// </summary>
		public static string Nick {
			get {
				return getNick(config.NickMode);
			}
		}
		/// <summary>
		/// Compares every listed address with its expected byte and returns true on any mismatch. A
		/// byte that reads as zero is not counted, so a failed read does not raise a mismatch. Read
		/// this before MapHackInfo, because it resets and refills that text.
		/// </summary>
		public static bool Hack {
			get {
				bool err = false;
				_mapHackInfo = "";
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesRead;
				byte[] buffer = new byte[1];
				foreach (Offset o in hackOffsets) {
					ReadProcessMemory(bwProcess, (IntPtr)o.Address, buffer, 1, out bytesRead);
					int found = buffer[0];
					// If the byte at 4661335 reads 0x4C, the entry "Offset: 472057 - Value: 4C
					// instead of 4D;" is appended, with every number printed in hex.
					if (found != o.Value && found != 0) {
						err = true;
						_mapHackInfo += "Offset: " + o.Address.ToString("X") + " - Value: " + found.ToString("X") + " instead of " + o.Value.ToString("X") + ";";
					}
				}
				CloseHandle(bwProcess);
				return err;
			}
		}

		/// <summary>
		/// Returns null when the key is missing, the value is absent, or the index lookup fails;
		/// the catch turns all of those into null.
		/// </summary>
		public static string BNetServer {
			get {
				RegistryKey hk = Registry.CurrentUser.OpenSubKey("Software\\Battle.net\\Configuration");
				if (hk == null) return null;
				string[] lruBnetServers = (string[])hk.GetValue("Battle.net gateways");
				try {
					// Entry 1 holds a 1-based choice n, and gateways are stored in groups of three
					// from index 2. For n = 2 the result is entry 2 + 1 * 3 = 5.
					return lruBnetServers[2 + (int.Parse(lruBnetServers[1]) - 1) * 3];
				} catch (Exception) { return null; }
			}
		}

		/// <summary>
		/// Supply below 2 for your own slot is treated as observing. The resource texts are
		/// rewritten on every such call, but ObsMode is written only when its state changes, so the
		/// patch bytes are not rewritten on each call.
		/// </summary>
		public static void setState() {
			int slot = YourSlot;
			if (getPsi(slot) < 2) {
				setTexts();
				if (ObsMode==false) {
					ObsMode = true;
				}
				return;
			}
			if (ObsMode==true) ObsMode = false;
		}

		/// <summary>
		/// The getter reports the cached flag. The setter stores the flag first, then writes one
		/// byte per entry of the chosen list through a single handle.
		/// </summary>
		public static bool ObsMode {
			get { return stateHack; }
			set {
				stateHack = value;
				ArrayList al = null;
				if (value == false) {
					al = stateHackOff;
				} else {
					al = stateHackOn;
				}
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesWritten;
				byte[] buffer;
				foreach(Offset o in al) {
					buffer = new byte[1] { (byte)o.Value };
    				WriteProcessMemory(bwProcess, (IntPtr)o.Address, buffer, 1, out bytesWritten);
				}
				CloseHandle(bwProcess);
			}
		}
		/// <summary>
		/// One byte, so the result is 0 to 255.
		/// </summary>
		private static int YourSlot {
			get {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesRead;
				byte[] slot = new byte[1];
				ReadProcessMemory(bwProcess, (IntPtr)5229360, slot, 1, out bytesRead);
				CloseHandle(bwProcess);
				return slot[0];
			}
		}

		/// <summary>
		/// Reads a 4-byte pointer and then the byte 76 past it. A null pointer returns -1 even
		/// though the second read has already been tried.
		/// </summary>
		private static int SelectedSlot {
			get {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesRead;
				byte[] p = new byte[4];
				ReadProcessMemory(bwProcess, (IntPtr)6913736, p, (uint)p.Length, out bytesRead);
				int pointer = BitConverter.ToInt32(p, 0);
				byte[] slot = new byte[1];
				ReadProcessMemory(bwProcess, (IntPtr)(pointer + 76), slot, (uint)slot.Length, out bytesRead);
				CloseHandle(bwProcess);
				if (pointer == 0) return -1;
				return slot[0];
			}
		}
		/// <summary>
		/// Subtracts the second table's 4-byte entry from the first's, with four bytes per slot.
		/// For slot 3 the entries are at 5288736 and 5292096; values 10 and 4 return 6.
		/// </summary>
		public static int getPsi(int slot) {
			IntPtr bwProcess = getBwHandle();
			IntPtr bytesRead;
			byte[] psi = new byte[4];
			byte[] psiInUse = new byte[4];
			ReadProcessMemory(bwProcess, (IntPtr)(5288724 + (slot * psi.Length)), psi, (uint)psi.Length, out bytesRead);
			ReadProcessMemory(bwProcess, (IntPtr)(5292084 + (slot * psiInUse.Length)), psiInUse, (uint)psiInUse.Length, out bytesRead);
			CloseHandle(bwProcess);
			return BitConverter.ToInt32(psi, 0) - BitConverter.ToInt32(psiInUse, 0);
		}

		/// <summary>
		/// Race comes from 72-byte records per slot. Terran gives a*10 + b*8, Zerg a + b*8, and
		/// Toss a*9 + b*8. Any other race value leaves 0. Zerg with 3 and 10 gives 3 + 80 = 83.
		/// Terran with 20 and 30 gives 440, capped to 200.
		/// </summary>
		public static int getMaxPsi(int slot) {
			IntPtr bwProcess = getBwHandle(), bytesRead;
			int max = 0;
			byte[] race = new byte[4];
			ReadProcessMemory(bwProcess, (IntPtr)(6604084 + (slot * 72)), race, (uint)race.Length, out bytesRead);
			switch (BitConverter.ToInt32(race, 0)) {
				case 0x00://Terran
					byte[] comsats = new byte[4];
					ReadProcessMemory(bwProcess, (IntPtr)(5289444 + (slot * comsats.Length)), comsats, (uint)comsats.Length, out bytesRead);
					byte[] suppl = new byte[4];
					ReadProcessMemory(bwProcess, (IntPtr)(5292084 + (slot * suppl.Length)), suppl, (uint)suppl.Length, out bytesRead);
					max= BitConverter.ToInt32(comsats, 0)*10+(BitConverter.ToInt32(suppl, 0)*8);
					break;
				case 0x01://Zerg
					byte[] zhat = new byte[4];
					ReadProcessMemory(bwProcess, (IntPtr)(5306100 + (slot * zhat.Length)), zhat, (uint)zhat.Length, out bytesRead);
					byte[] zsuppl = new byte[4];
					ReadProcessMemory(bwProcess, (IntPtr)(5306244 + (slot * zsuppl.Length)), zsuppl, (uint)zsuppl.Length, out bytesRead);
					max= BitConverter.ToInt32(zhat, 0)+(BitConverter.ToInt32(zsuppl, 0)*8);
					break;
				case 0x02://Toss
					byte[] pylons = new byte[4];
					ReadProcessMemory(bwProcess, (IntPtr)(5308404 + (slot * pylons.Length)), pylons, (uint)pylons.Length, out bytesRead);
					byte[] psuppl = new byte[4];
					ReadProcessMemory(bwProcess, (IntPtr)(5308500 + (slot * psuppl.Length)), psuppl, (uint)psuppl.Length, out bytesRead);
					max= BitConverter.ToInt32(pylons, 0)*9+(BitConverter.ToInt32(psuppl, 0)*8);
					break;
			}
			CloseHandle(bwProcess);
			if (max > 200) max = 200;
			return max;
		}

		/// <summary>
		/// Minerals table with four bytes per slot; slot 2 is read at 5277224.
		/// </summary>
		public static int getMin(int slot) {
			IntPtr bwProcess = getBwHandle();
			IntPtr bytesRead;
			byte[] min = new byte[4];
			ReadProcessMemory(bwProcess, (IntPtr)(5277216 + (slot * min.Length)), min, (uint)min.Length, out bytesRead);
			CloseHandle(bwProcess);
			return BitConverter.ToInt32(min, 0);
		}

		/// <summary>
		/// Gas table, starting 48 bytes past the minerals table; slot 0 is read at 5277264.
		/// </summary>
		public static int getGas(int slot) {
			IntPtr bwProcess = getBwHandle();
			IntPtr bytesRead;
			byte[] gas = new byte[4];
			ReadProcessMemory(bwProcess, (IntPtr)(5277264 + (slot * gas.Length)), gas, (uint)gas.Length, out bytesRead);
			CloseHandle(bwProcess);
			return BitConverter.ToInt32(gas, 0);
		}

		/// <summary>
		/// Only slots 0 to 7 show real numbers. The -1 from SelectedSlot, or any larger slot,
		/// writes the fixed placeholder into all three texts.
		/// </summary>
		private static void setTexts() {
			int slot = SelectedSlot;
			// Each text ends with a NUL so the target string ends there. With supply 12 of 20, the
			// supply text is "12", then char 1, then "/20", then NUL.
			if (slot <= 7 && slot >= 0) {
				Gas = getGas(slot).ToString() + '\x00'; //Gas
				Mins = getMin(slot).ToString() + '\x00'; //Mins
				//Psi
				Psi = getPsi(slot).ToString() + '\x01' + "/" + getMaxPsi(slot).ToString() + '\x00';	
			} else { //Observing
				Gas = "BWS" + '\x00'; //Gas
				Mins = "BWS" + '\x00'; //Mins
				Psi = "BWS" + '\x00'; //Psi
			}
		}

		/// <summary>
		/// Writes the ASCII bytes of the whole value, NUL included, so the number of bytes written
		/// follows the string length.
		/// </summary>
		private static string Gas {
			set {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesWritten;
				byte[] buffer = System.Text.Encoding.ASCII.GetBytes(value);
				WriteProcessMemory(bwProcess, (IntPtr)6913560, buffer, (uint)buffer.Length, out bytesWritten);
				CloseHandle(bwProcess);
			}
		}

		/// <summary>
		/// Same write pattern as Gas, at the minerals text address.
		/// </summary>
		private static string Mins {
			set {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesWritten;
				byte[] buffer = System.Text.Encoding.ASCII.GetBytes(value);
				WriteProcessMemory(bwProcess, (IntPtr)6913592, buffer, (uint)buffer.Length, out bytesWritten);
				CloseHandle(bwProcess);
			}
		}

		/// <summary>
		/// Same write pattern as Gas, at the supply text address.
		/// </summary>
		private static string Psi {
			set {
				IntPtr bwProcess = getBwHandle();
				IntPtr bytesWritten;
				byte[] buffer = System.Text.Encoding.ASCII.GetBytes(value);
				WriteProcessMemory(bwProcess, (IntPtr)6913529, buffer, (uint)buffer.Length, out bytesWritten);
				CloseHandle(bwProcess);
			}
		}

        /// <summary>
        /// Asks the first matching process's main window to repaint a strip near the top. Any
        /// failure, such as no matching process, is swallowed.
        /// </summary>
        public static unsafe void redraw() {
            try {
                Process[] pa = Process.GetProcessesByName("Starcraft");
                Process bwp = pa[0];
#pragma warning disable
                // Left, top, right, bottom: 425, 0, 640, 20, giving a strip 215 wide and 20 high.
                // The array is pinned with fixed so its address stays valid for the call.
                int[] coordinates = { 4 * 100 + 25, 0, 4 * 100 + 200 + 25 + 15, 20 };
                fixed (int* posh = &coordinates[0]) {
                    InvalidateRect(bwp.MainWindowHandle.ToInt32(), (int)posh, true);
                }
#pragma warning restore
            } catch (Exception) { }
        }
    }
    #region Server Lists
    /// <summary>
    /// Immutable record of one server entry: name, port, address and the matching gateway name.
    /// </summary>
    public class bwsServer {
		private string _server;
		private string _name;
		private int _port;
		private string _bnetserver;
		public bwsServer (string ip, string name, int port, string bnetserver) {
			_server = ip;
			_name = name;
			_port = port;
			_bnetserver = bnetserver;
		}
		/// <summary>
		/// Fills the address with a fixed default and keeps the other three values as given.
		/// </summary>
		public bwsServer(string name, int port, string bnetserver) : this("203.0.113.15",name,port,bnetserver) { }
		public string Name { get { return _name; } }
		public int Port { get { return _port; } }
		public string Ip { get { return _server; } }
		public string BNetServer { get { return _bnetserver; } }
	}
	public class bwsServerList {
		public bwsServerList() { }
		/// <summary>
		/// Returns a fresh list of five entries on each access, so callers may change it without
		/// affecting later reads.
		/// </summary>
		public static ArrayList Servers {
			get {
				ArrayList r = new ArrayList();
				r.Add(new bwsServer("Asia", 4001,  "asia.battle.net"));
				r.Add(new bwsServer("Uswest", 4002,  "uswest.battle.net"));
				r.Add(new bwsServer("Useast", 4003,  "useast.battle.net"));
				r.Add(new bwsServer("Europe", 4004,  "europe.battle.net"));
				r.Add(new bwsServer("Netwars", 4006, "62.121.130.3"));
				return r;
			}
		}
	}
	#endregion
	public class logger {
		public logger() { }
		/// <summary>
		/// Appends one line, prefixed with the local time, to bwslog.txt in the current working
		/// directory. The file is opened and closed on each call.
		/// </summary>
		public static void log(string msg) {
			StreamWriter sw = new StreamWriter("./bwslog.txt", true);
			sw.WriteLine(System.DateTime.Now.ToString() + ": " + msg);
			sw.Close();
		}
	}
}
