/*
 * Detects the running Windows version once, in the constructor, from Environment.OSVersion, and
 * stores it in OSType as one of the OS_TYPE constants. Only the Win32NT platform is examined. For
 * any other platform, and for NT versions not matched below, OSType keeps its default value of 0,
 * which equals OS_TYPE_UNKNOWN.
 */
using System;

namespace Dashboard
{
    /// <summary>
    /// WindowsVersionを調べるクラス
    /// </summary>
    class WinVersion
    {
        //OS
        public const uint OS_TYPE_UNKNOWN = 0;
        public const uint OS_TYPE_WIN32S = 1;
        public const uint OS_TYPE_WIN95 = 2;
        public const uint OS_TYPE_WIN98 = 3;
        public const uint OS_TYPE_WIN_NT = 4;
        public const uint OS_TYPE_WIN_2K = 5;
        public const uint OS_TYPE_WIN_XP = 6;
        public const uint OS_TYPE_WINME = 7;
        public const uint OS_TYPE_WIN_VISTA = 8;
        public const uint OS_TYPE_WIN_S_LH = 9;
        public const uint OS_TYPE_WIN_S_2003 = 10;
        public const uint OS_TYPE_WIN_7 = 11;
        public const uint OS_TYPE_WIN_S_2008R2 = 12;
        public const uint OS_TYPE_WIN_8 = 13;
        public const uint OS_TYPE_WIN_S_2012 = 14;
        public const uint OS_TYPE_WIN_8_1 = 15;
        public const uint OS_TYPE_WIN_S_2012R2 = 16;
        public const uint OS_TYPE_WIN_10 = 17;

        //OSタイプ
        public uint OSType
        {
            get;
            set;
        }

        //コンストラクタ
        public WinVersion()
        {
            OperatingSystem osInfo = Environment.OSVersion;
            PlatformID pID = osInfo.Platform;

            //Windowsの場合
            if (pID == PlatformID.Win32NT)
            {
                // PlatformID.Win32NTの場合は、VersionプロパティのMajorで判定可能。

                //12以降を弾く。未知のOSの場合、別の判断方法で判定してほしい。
                if (osInfo.Version.Major > 11)
                {
                    // Any major version above 11 is reported as unknown here.
                    OSType = OS_TYPE_UNKNOWN;
                    return;
                }

                //Windows10
                if (osInfo.Version.Major == 10)
                {
                    // Major version 10 maps to Windows 10 whatever the minor version is.
                    OSType = OS_TYPE_WIN_10;
                    return;
                }

                //Windows6.x
                if (osInfo.Version.Major == 6)
                {
                    //Windows 8.1
                    if (osInfo.Version.Minor >= 3)
                    {
                        // The minor checks run from highest to lowest, so 6.3 or above gives
                        // Windows 8.1, 6.2 gives Windows 8 and 6.1 gives Windows 7.
                        OSType = OS_TYPE_WIN_8_1;
                        return;
                    }

                    //Windows 8
                    if (osInfo.Version.Minor >= 2)
                    {
                        OSType = OS_TYPE_WIN_8;
                        return;
                    }

                    //Windows 7
                    if (osInfo.Version.Minor >= 1)
                    {
                        OSType = OS_TYPE_WIN_7;
                        return;
                    }

                    // Major 6 with minor 0 ends here with OSType still 0.
                    return;
                }

                // Other major versions, such as 5 or 11, also end with OSType still 0.
                return;
            }
        }
    }


}
