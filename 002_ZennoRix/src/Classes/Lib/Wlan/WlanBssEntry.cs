namespace ZennoRix.Classes.Lib.Wlan
{
    /// <summary>
    /// The BSS entry that IEUtils.WlanBssEntryToBytes marshals to raw bytes (it reads no field of it).
    /// </summary>
    public struct WlanBssEntry
    {
    }
}
