/*
 * Extends the profile change data with a writable Cancel flag, which a handler can set and the
 * code raising the event can read back.
 */
namespace BWScanner
{
    public class ProfileChangingArgs : ProfileChangedArgs
    {
        private bool m_cancel;

        public ProfileChangingArgs(ProfileChangeType changeType, string section, string entry, object value)
            : base(changeType, section, entry, value)
        {
        }

        public bool Cancel
        {
            get { return this.m_cancel; }
            set { this.m_cancel = value; }
        }
    }
}
