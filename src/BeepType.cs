namespace DradeZa
{
    /// <summary>
    /// MB_OK is zero, so each icon member equals its flag alone, e.g. MB_ICONWARNING is 0x30.
    /// Default has all bits set (0xFFFFFFFF), the code of the simple beep.
    /// </summary>
    public enum BeepType
    {
        MB_OK = 0,
        Default = -1,
        MB_ICONERROR = MB_OK | 0x00000010,
        MB_ICONQUESTION = MB_OK | 0x00000020,
        MB_ICONWARNING = MB_OK | 0x00000030,
        MB_ICONINFORMATION = MB_OK | 0x00000040
    }
}
