/*
 * Checks PwrManager's UI settings in the Ui0004 registry key, whose Current values are read back
 * exactly as set and whose Default values overlay factory values, and its check of the extended
 * power scheme settings. The constructor deletes the key before each test and Dispose deletes it
 * again, so no values carry over.
 */
using System;
using System.IO;
using Lorvolin.Misc;
using Microsoft.Win32;
using NSPdBoardDLL.MainSetting;
using Ui0004;
using Xunit;

// The parts of the power plan library that run under Mono: the UI settings in the registry
// (Mono's emulated HKLM, written through the CPFunction stand-in) and the support flags.
public class PwrManagerTests : IDisposable
{
    private const string KEY = @"Software\Lorvolin\PDboard\Ui0004";
    /// <summary>
    /// Built from an empty byte array, shared by ref with PwrManager, and disposed after each test.
    /// </summary>
    private CMiscDLL _Misc = new CMiscDLL(new byte[0]);
    private readonly PwrManager _PwrMng;

    public PwrManagerTests()
    {
        // Passing false keeps a missing key from throwing.
        HKLM().DeleteSubKeyTree(KEY, false);
        _PwrMng = new PwrManager(null, ref _Misc);
    }

    public void Dispose()
    {
        _Misc.Dispose();
        HKLM().DeleteSubKeyTree(KEY, false);
    }

    private static RegistryKey HKLM() => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

    [Fact]
    public void SetUISettingsIsReadBackFromCurrent()
    {
        UI0004REGDATA data = new UI0004REGDATA(0);
        data.Notification = SETTING_CHANGE_NOTIFY.NOTIFY;
        data.PwrSettingMode = PWRSETTING_MODE.CUSTOM_MODE;
        Assert.True(_PwrMng.SetUISettings(data));

        UI0004REGDATA read = new UI0004REGDATA(0);
        Assert.True(_PwrMng.GetUISettings(ref read, REG_TYPE.CURRENT));
        // Compares the whole struct, so every field must survive the round trip.
        Assert.Equal(data, read);
    }

    [Fact]
    public void DefaultKeyValuesOverlayTheFactoryValues()
    {
        // Only Notification is written under Default, so PwrSettingMode must come from the factory
        // values.
        using (RegistryKey key = HKLM().CreateSubKey(KEY + @"\Default"))
        {
            key.SetValue("Notification", (int)SETTING_CHANGE_NOTIFY.UNNOTIFY, RegistryValueKind.DWord);
        }
        UI0004REGDATA read = new UI0004REGDATA(0);
        Assert.True(_PwrMng.GetUISettings(ref read, REG_TYPE.DEFAULT));
        Assert.Equal(SETTING_CHANGE_NOTIFY.UNNOTIFY, read.Notification);
        Assert.Equal(PWRSETTING_MODE.EASY_MODE, read.PwrSettingMode);
    }

    [Fact]
    public void MissingCurrentKeyFailsAndLeavesTheSettings()
    {
        UI0004REGDATA read = new UI0004REGDATA(0);
        read.PwrSettingMode = PWRSETTING_MODE.CUSTOM_MODE;
        // The failed read must leave CUSTOM_MODE in place rather than reset the struct.
        Assert.False(_PwrMng.GetUISettings(ref read, REG_TYPE.CURRENT));
        Assert.Equal(PWRSETTING_MODE.CUSTOM_MODE, read.PwrSettingMode);
    }

    [Fact]
    public void MissingPPlanExDllsLeaveEverySettingUnsupported()
    {
        // Starts with every flag set, and the temp folder holds none of the DLLs, so every flag
        // must end up cleared.
        PWRSCHME_EX_SETTINGS_SUPPPORT support = new PWRSCHME_EX_SETTINGS_SUPPPORT(true);
        _PwrMng.GetExSettingSupportedInfo(ref support, Path.GetTempPath(), ref _Misc);
        Assert.Equal(new PWRSCHME_EX_SETTINGS_SUPPPORT(false), support);
    }
}
