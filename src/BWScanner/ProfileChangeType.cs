namespace BWScanner
{
    /// <summary>
    /// The kind of settings change reported by Xml's Changing and Changed events.
    /// </summary>
    public enum ProfileChangeType
    {
        SetValue
    }
}
