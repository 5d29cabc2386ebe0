/*
 * Types shared by the power plan UI: the Windows power broadcast payload, the accessor codes of
 * the Windows power setting API, the enums kept in the UI's registry settings and the PPlanEx DLL
 * error codes. The struct layout and the enum numbers mirror fixed values outside this code, so
 * members must not be reordered or renumbered.
 */
using System;

namespace Ui0004
{
    /// <summary>
    /// Pack = 4 after a 16-byte Guid puts DataLength at offset 16 and Data at offset 20, the header
    /// layout of the Windows POWERBROADCAST_SETTING.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct POWERBROADCAST_SETTING
    {
        public Guid PowerSetting;
        public uint DataLength;
        /// <summary>
        /// Only the first byte of a payload DataLength bytes long; the rest follows this field in
        /// the native buffer and is not part of a managed copy.
        /// </summary>
        public byte Data;
    };

    public enum POWER_DATA_ACCESSOR
    {
        ACCESS_AC_POWER_SETTING_INDEX = 0,
        ACCESS_DC_POWER_SETTING_INDEX = 1,
        ACCESS_FRIENDLY_NAME = 2,
        ACCESS_DESCRIPTION = 3,
        ACCESS_POSSIBLE_POWER_SETTING = 4,
        ACCESS_POSSIBLE_POWER_SETTING_FRIENDLY_NAME = 5,
        ACCESS_POSSIBLE_POWER_SETTING_DESCRIPTION = 6,
        ACCESS_DEFAULT_AC_POWER_SETTING = 7,
        ACCESS_DEFAULT_DC_POWER_SETTING = 8,
        ACCESS_POSSIBLE_VALUE_MIN = 9,
        ACCESS_POSSIBLE_VALUE_MAX = 10,
        ACCESS_POSSIBLE_VALUE_INCREMENT = 11,
        ACCESS_POSSIBLE_VALUE_UNITS = 12,
        ACCESS_ICON_RESOURCE = 13,
        ACCESS_DEFAULT_SECURITY_DESCRIPTOR = 14,
        ACCESS_ATTRIBUTES = 15,
        ACCESS_SCHEME = 16,
        ACCESS_SUBGROUP = 17,
        ACCESS_INDIVIDUAL_SETTING = 18,
        ACCESS_ACTIVE_SCHEME = 19,
        ACCESS_CREATE_SCHEME = 20,
        ACCESS_AC_POWER_SETTING_MAX = 21,
        ACCESS_DC_POWER_SETTING_MAX = 22,
        ACCESS_AC_POWER_SETTING_MIN = 23,
        ACCESS_DC_POWER_SETTING_MIN = 24,
    }
    public enum SETTING_CHANGE_NOTIFY
    {
        UNNOTIFY = 0, // 0x0000
        NOTIFY = 1, // 0x0001
        UNDEFINED = 2, // 0x0002
    }
    public enum MAIN_SLIDER_MODE
    {
        UNDEFINED = 0, // 0x0000
        LIGHT_MODE = 1, // 0x0001
        TOUGH_MODE = 2, // 0x0002
        INSTANG_GO = 3, // 0x0003
    }
    /// <summary>
    /// UI0004REGDATA(int) casts one number into both this and SETTING_CHANGE_NOTIFY, so 2 yields
    /// CUSTOM_MODE together with an UNDEFINED notify.
    /// </summary>
    public enum PWRSETTING_MODE
    {
        UNDEFINED = 0, // 0x0000
        EASY_MODE = 1, // 0x0001
        CUSTOM_MODE = 2, // 0x0002
        FORCED_CUSTOM_MODE = 3, // 0x0003

    }
    public enum REG_TYPE
    {
        DEFAULT = 0, // 0x0000
        CURRENT = 1, // 0x0001
    }

    /// <summary>
    /// Values are implicit, 0 to 4 in order, so inserting a member shifts every code after it.
    /// </summary>
    public enum PPLANEX_DLL_ERROR
    {
        DLL_SUCCESS, // 0x0000
        DLL_UNKNOWN, // 0x0001
        DLL_INVALID_PARAMETER, // 0x0002
        DLL_UNSUPPORTED_MACHINE, // 0x0003
        DLL_UNSUPPORTED_METHOD // 0x0004
    };
}
