using System;
using System.Windows.Forms;
using BWScanner;
using chat;

namespace Example {
	/// <summary>
	/// An example of the library: reads its values once and shows them, one message each, in a
	/// MultiLineListBox until the window is closed.
	/// </summary>
	static class Program {
		[STAThread]
		static void Main() {
			bwsServer server = config.DefaultServer;
			MultiLineListBox box = new MultiLineListBox();
			box.Dock = DockStyle.Fill;
			box.Items.Add("Version: " + config.Version);
			box.Items.Add("Default server: " + server.Name + " on port " + server.Port);
			box.Items.Add("Battle.net server: " + BWScanner.BWScanner.BNetServer);
			box.Items.Add("Nick: " + BWScanner.BWScanner.Nick);
			box.Items.Add("Game: " + BWScanner.BWScanner.GameName);
			box.Items.Add("In game: " + BWScanner.BWScanner.inGame);
			box.Items.Add("Map hack: " + BWScanner.BWScanner.Hack + " " + BWScanner.BWScanner.MapHackInfo);
			Form form = new Form();
			form.Text = "BWScanner example";
			form.Controls.Add(box);
			Application.Run(form);
		}
	}
}
