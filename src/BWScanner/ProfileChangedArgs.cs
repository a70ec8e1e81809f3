/*
 * Carries the data for a profile change event: the kind of change, the section and entry names and
 * the value. The constructor fixes all four, and read-only properties expose them.
 */
using System;

namespace BWScanner
{
    public class ProfileChangedArgs : EventArgs
    {
        private readonly string m_entry;
        private readonly ProfileChangeType m_changeType;

        private readonly string m_section;
        private readonly object m_value;

        /// <summary>
        /// No argument is checked, so a null section, entry or value is stored and returned as
        /// given.
        /// </summary>
        public ProfileChangedArgs(ProfileChangeType changeType, string section, string entry, object value)
        {
            this.m_changeType = changeType;
            this.m_section = section;
            this.m_entry = entry;
            this.m_value = value;
        }

        public ProfileChangeType ChangeType
        {
            get { return this.m_changeType; }
        }

        public string Section
        {
            get { return this.m_section; }
        }

        public string Entry
        {
            get { return this.m_entry; }
        }

        public object Value
        {
            get { return this.m_value; }
        }
    }
}
