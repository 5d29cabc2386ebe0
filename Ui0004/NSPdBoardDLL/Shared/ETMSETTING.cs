namespace NSPdBoardDLL.Shared
{
    /// <summary>
    /// Bits of the BIOS ETM (thermal management) settings read with CMiscDLL.GetETMSettings. The
    /// ETM_GET_* bits choose what the call returns; the ETM_USE_FAN_* bits are the fan levels in
    /// the supported settings it gives back. They must match the BIOS's ETM interface.
    /// </summary>
    public enum ETMSETTING : ushort
    {
        ETM_GET_SUPPORT_SETTINGS = 0x0001,
        ETM_GET_PERMISSION = 0x0002,

        ETM_USE_FAN_STD = 0x0001,
        ETM_USE_FAN_HIGH = 0x0002,
        ETM_USE_FAN_LOW = 0x0004,
    }
}
