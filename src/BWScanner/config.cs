/*
 * Reads and writes the program's settings in ./bwscanner.xml through static properties. Each
 * access opens a new Xml object on that path instead of keeping one between calls. Boolean options
 * are stored as the strings "true" and "false" under the options section. Most getters fall back
 * to a default when reading throws. Some setters also push the change into BWScanner at once:
 * BWMPpath hands the new directory to setMaps, and turning BWOBS off clears ObsMode.
 */
namespace BWScanner
{
    /// <summary>
    /// Class to determine global vars and stuff
    /// </summary>
    public class config
    {
        /// <summary>
        /// Returns the current version
        /// </summary>
        public static string Version
        {
            // A fixed literal; nothing here reads it from the settings file.
            get { return "2.0E1"; }
        }

        /// <summary>
        /// Gets/sets the default server
        /// </summary>
        public static bwsServer DefaultServer
        {
            get
            {
                // The server is kept as four entries under the Server section, and the port is
                // read back through int.Parse, so a missing or non-numeric port lands in the catch
                // below.
                Xml xml = new Xml("./bwscanner.xml");
                try
                {
                    return new bwsServer((string) xml.GetValue("Server", "ip"),
                                         (string) xml.GetValue("Server", "name"),
                                         int.Parse((string) xml.GetValue("Server", "port")),
                                         (string) xml.GetValue("Server", "bnetip"));
                }
                catch (System.Exception)
                {
                    // Any failure, such as a bad cast or an unparsable port, yields a built-in
                    // europe server. That server is then passed to the setter below, so its Ip,
                    // Name, Port and BNetServer get stored. If that write throws, the exception
                    // leaves this getter.
                    var bwsserver = new bwsServer("europe", 4004, "europe.battle.net");
                    DefaultServer = bwsserver;
                    return bwsserver;
                }
            }
            set
            {
                // Each field is written with its own SetValue call, and value's properties are
                // read directly, so a null value throws NullReferenceException.
                Xml xml = new Xml("./bwscanner.xml");
                xml.SetValue("Server", "ip", value.Ip);
                xml.SetValue("Server", "name", value.Name);
                xml.SetValue("Server", "port", value.Port);
                xml.SetValue("Server", "bnetip", value.BNetServer);
            }
        }

        /// <summary>
        /// Should we set the resolution?
        /// </summary>
        public static bool RSM
        {
            get
            {
                try
                {
                    Xml xml = new Xml("./bwscanner.xml");
                    // Only the exact string "true" turns this on, so "True" or "1" read as false.
                    // If the entry comes back null, the Equals call throws and the catch returns
                    // false.
                    return ((string) xml.GetValue("options", "rsm")).Equals("true");
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            set
            {
                Xml xml = new Xml("./bwscanner.xml");
                if (value)
                    xml.SetValue("options", "rsm", "true");
                else
                    xml.SetValue("options", "rsm", "false");
            }
        }

        /// <summary>
        /// View logging?
        /// </summary>
        public static bool LOG
        {
            get
            {
                try
                {
                    Xml xml = new Xml("./bwscanner.xml");
                    // Same case-sensitive test as RSM, applied to the log entry.
                    return ((string) xml.GetValue("options", "log")).Equals("true");
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            set
            {
                Xml xml = new Xml("./bwscanner.xml");
                if (value)
                    xml.SetValue("options", "log", "true");
                else
                    xml.SetValue("options", "log", "false");
            }
        }

        /// <summary>
        /// Should bwmp be used?
        /// </summary>
        public static bool BWMP
        {
            get
            {
                try
                {
                    Xml xml = new Xml("./bwscanner.xml");
                    // Same pattern again for the bwmp entry, defaulting to false on any read
                    // failure.
                    return ((string) xml.GetValue("options", "bwmp")).Equals("true");
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            set
            {
                Xml xml = new Xml("./bwscanner.xml");
                if (value)
                    xml.SetValue("options", "bwmp", "true");
                else
                    xml.SetValue("options", "bwmp", "false");
            }
        }

        /// <summary>
        /// Should bwscanner auto connect on launch
        /// </summary>
        public static bool AutoConnect
        {
            get
            {
                try
                {
                    Xml xml = new Xml("./bwscanner.xml");
                    return ((string) xml.GetValue("options", "autoconnect")).Equals("true");
                }
                catch (System.Exception)
                {
                    // Unlike the other flags, a failed read defaults to true, so an unreadable
                    // autoconnect entry counts as enabled.
                    return true;
                }
            }
            set
            {
                Xml xml = new Xml("./bwscanner.xml");
                if (value)
                    xml.SetValue("options", "autoconnect", "true");
                else
                    xml.SetValue("options", "autoconnect", "false");
            }
        }

        /// <summary>
        /// BWOBS
        /// </summary>
        public static bool BWOBS
        {
            get
            {
                try
                {
                    Xml xml = new Xml("./bwscanner.xml");
                    return ((string) xml.GetValue("options", "bwobs")).Equals("true");
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            set
            {
                Xml xml = new Xml("./bwscanner.xml");
                if (value)
                    xml.SetValue("options", "bwobs", "true");
                else
                {
                    xml.SetValue("options", "bwobs", "false");
                    // Switching BWOBS off also forces BWScanner.ObsMode off, while switching it on
                    // leaves ObsMode as it was.
                    BWScanner.ObsMode = false;
                }
            }
        }

        /// <summary>
        /// Gets/sets bwmp dir
        /// </summary>
        public static string BWMPpath
        {
            get
            {
                Xml xml = new Xml("./bwscanner.xml");
                // There is no try here, so a read failure or a non-string value throws to the
                // caller instead of giving a default. A null entry casts to string and comes back
                // as null.
                return (string) xml.GetValue("bwmp", "dir");
            }
            set
            {
                Xml xml = new Xml("./bwscanner.xml");
                xml.SetValue("bwmp", "dir", value);
                // BWScanner.setMaps receives the new directory only after it has been stored.
                BWScanner.setMaps(value);
            }
        }

        /// <summary>
        /// Gets/sets starexe path
        /// </summary>
        public static string StarExePath
        {
            get
            {
                Xml xml = new Xml("./bwscanner.xml");
                // Like BWMPpath, this has no fallback, so read errors reach the caller.
                return (string) xml.GetValue("options", "starexepath");
            }
            set
            {
                Xml xml = new Xml("./bwscanner.xml");
                xml.SetValue("options", "starexepath", value);
            }
        }

        public static int NickMode
        {
            get
            {
                try
                {
                    Xml xml = new Xml("./bwscanner.xml");
                    // ToString is used instead of a cast, so any stored value whose text is an
                    // integer parses. A null entry or text such as "abc" throws, and the catch
                    // returns 0.
                    return int.Parse(xml.GetValue("options", "mode").ToString());
                }
                catch (System.Exception)
                {
                    return 0;
                }
            }
            set
            {
                int vals = value;
                // Negative modes are stored as their magnitude; for example, -2 is saved as 2.
                if (vals < 0)
                    vals = vals * -1;
                Xml xml = new Xml("./bwscanner.xml");
                xml.SetValue("options", "mode", vals);
            }
        }
    }
}
