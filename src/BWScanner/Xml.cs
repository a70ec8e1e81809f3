using System;
using System.IO;
using System.Xml;

namespace BWScanner
{
    /// <summary>
    /// Settings kept in an XML file, each entry under its section:
    /// &lt;profile&gt;&lt;section name="..."&gt;&lt;entry name="..."&gt;value&lt;/entry&gt;&lt;/section&gt;&lt;/profile&gt;
    /// </summary>
    public class Xml
    {
        private readonly string m_fileName;

        public event EventHandler<ProfileChangingArgs> Changing;
        public event EventHandler<ProfileChangedArgs> Changed;

        public Xml(string fileName)
        {
            this.m_fileName = fileName;
        }

        private static string XPath(string section)
        {
            return "/profile/section[@name='" + section + "']";
        }

        private static string XPath(string section, string entry)
        {
            return XPath(section) + "/entry[@name='" + entry + "']";
        }

        /// <summary>
        /// Returns the stored text, or null when the file, the section or the entry is absent.
        /// A file that is not XML throws.
        /// </summary>
        public object GetValue(string section, string entry)
        {
            if (!File.Exists(this.m_fileName))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(this.m_fileName);
            XmlNode node = doc.SelectSingleNode(XPath(section, entry));
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// Raises Changing, whose Cancel leaves the file as it was, then stores the value and
        /// raises Changed. The file is created on the first call.
        /// </summary>
        public void SetValue(string section, string entry, object value)
        {
            ProfileChangingArgs changing = new ProfileChangingArgs(ProfileChangeType.SetValue, section, entry, value);
            if (this.Changing != null)
                this.Changing(this, changing);
            if (changing.Cancel)
                return;

            XmlDocument doc = new XmlDocument();
            if (File.Exists(this.m_fileName))
                doc.Load(this.m_fileName);
            else
                doc.AppendChild(doc.CreateElement("profile"));
            XmlNode node = doc.SelectSingleNode(XPath(section, entry));
            if (node == null)
            {
                XmlNode sectionNode = doc.SelectSingleNode(XPath(section));
                if (sectionNode == null)
                    sectionNode = Append(doc.DocumentElement, "section", section);
                node = Append(sectionNode, "entry", entry);
            }
            node.InnerText = value.ToString();
            doc.Save(this.m_fileName);

            if (this.Changed != null)
                this.Changed(this, new ProfileChangedArgs(ProfileChangeType.SetValue, section, entry, value));
        }

        private static XmlNode Append(XmlNode parent, string element, string name)
        {
            XmlElement child = parent.OwnerDocument.CreateElement(element);
            child.SetAttribute("name", name);
            return parent.AppendChild(child);
        }
    }
}
