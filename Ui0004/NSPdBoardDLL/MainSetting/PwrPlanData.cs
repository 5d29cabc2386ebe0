using System;
using Ui0004;

namespace NSPdBoardDLL.MainSetting
{
    /// <summary>
    /// The extended settings of one power plan, one code for each PPlanEx DLL. The codes start at
    /// 1 (uRetPlan at 0); a setting whose DLL is missing stays 0.
    /// </summary>
    public struct EX_SETTINGS
    {
        public uint uFan;
        public uint uDisplay;
        public uint uVideo;
        public uint uScrSaver;
        public uint uAero;
        public uint uRetPlan;
    }

    /// <summary>
    /// The extended settings of one power plan as they are now and as the PPlanEx DLLs give
    /// them for factory state.
    /// </summary>
    public struct PWRSCHME_EX_SETTINGS
    {
        public EX_SETTINGS exCurrent;
        public EX_SETTINGS exDefault;
    }

    /// <summary>
    /// Which extended settings this machine supports.
    /// </summary>
    public struct PWRSCHME_EX_SETTINGS_SUPPPORT
    {
        public bool bFan;
        public bool bDisplay;
        public bool bVideo;
        public bool bScrSaver;
        public bool bAero;
        public bool bRetPlan;

        public PWRSCHME_EX_SETTINGS_SUPPPORT(bool bSupport)
        {
            bFan = bSupport;
            bDisplay = bSupport;
            bVideo = bSupport;
            bScrSaver = bSupport;
            bAero = bSupport;
            bRetPlan = bSupport;
        }
    }

    /// <summary>
    /// The UI settings kept in the registry under Software\Lorvolin\PDboard\Ui0004\Default and
    /// \Current.
    /// </summary>
    public struct UI0004REGDATA
    {
        public SETTING_CHANGE_NOTIFY Notification;
        public PWRSETTING_MODE PwrSettingMode;

        public UI0004REGDATA(int iValue)
        {
            Notification = (SETTING_CHANGE_NOTIFY)iValue;
            PwrSettingMode = (PWRSETTING_MODE)iValue;
        }
    }

    /// <summary>
    /// One power plan of Windows with its extended settings.
    /// </summary>
    public class PwrPlanItem
    {
        public Guid PwrPlanGuid;
        public string PwrPlanName;
        public PWRSCHME_EX_SETTINGS ExData;
    }
}
