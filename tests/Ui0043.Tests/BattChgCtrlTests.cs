/*
 * Checks how BattChgCtrl reads and writes the battery charge mode through the EC and under the
 * Ui0043 registry key, where 1 stands for standard (true) and 0 for slow (false). Dispose deletes
 * the key after each test.
 */
using System;
using Lorvolin.Misc;
using Microsoft.Win32;
using Ui0043;
using Xunit;

// Over the CPFunction stand-in: its EC starts at 0 (slow) and keeps what is written; the registry
// is Mono's emulated HKLM.
public class BattChgCtrlTests : IDisposable
{
    private const string KEY = @"Software\Lorvolin\PDboard\Ui0043";
    private CMiscDLL _Misc = new CMiscDLL(new byte[0]);
    private readonly BattChgCtrl _Ctrl = new BattChgCtrl();

    public void Dispose()
    {
        _Misc.Dispose();
        HKLM().DeleteSubKeyTree(KEY, false);
    }

    private static RegistryKey HKLM() => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

    /// <summary>
    /// Writes the charge mode value under the Default or Current subkey.
    /// </summary>
    private static void Write(string sub, object value)
    {
        using (RegistryKey key = HKLM().CreateSubKey(KEY + "\\" + sub))
        {
            key.SetValue(BattChgCtrl.REG_BATCHARGE_MODE, value);
        }
    }

    [Fact]
    public void SupportedEcGivesTheModeItHolds()
    {
        bool mode = true;
        Assert.True(_Ctrl.IsSupportedBatteryMode(ref _Misc, ref mode));
        // The EC starts at 0, so the mode reads as slow (false).
        Assert.False(mode);
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void SetModeIsReadBackFromTheEcAndTheCurrentValue(bool standard, int stored)
    {
        // The opposite mode is written first, so the second call is a real change. For example,
        // with standard true, false is written and then true, and Current ends up holding 1.
        Assert.True(_Ctrl.SetBatteryMode(ref _Misc, !standard));
        Assert.True(_Ctrl.SetBatteryMode(ref _Misc, standard));

        bool mode = !standard;
        Assert.True(_Ctrl.GetBatteryMode(ref _Misc, ref mode));
        Assert.Equal(standard, mode);
        Assert.Equal(stored, HKLM().OpenSubKey(KEY + @"\Current").GetValue(BattChgCtrl.REG_BATCHARGE_MODE));

        // The field is flipped here, so only reading Current from the registry can restore it.
        _Ctrl.bCurrentBatteryMode = !standard;
        _Ctrl.GetBatteryModeReg();
        Assert.Equal(standard, _Ctrl.bCurrentBatteryMode);
    }

    [Fact]
    public void DefaultValueZeroReadsAsSlow()
    {
        Write("Default", 0);
        _Ctrl.GetBatteryModeReg();
        Assert.False(_Ctrl.bDefaultBatteryMode);
        // With no Current value written, the current mode is expected to stay true.
        Assert.True(_Ctrl.bCurrentBatteryMode);
    }

    [Theory]
    [InlineData(2)]
    [InlineData("x")]
    public void CurrentValueNeitherZeroNorOneLeavesTheMode(object value)
    {
        // 2 and "x" are neither 0 nor 1, so reading them must leave the mode at the false set just
        // before.
        Write("Current", value);
        _Ctrl.bCurrentBatteryMode = false;
        _Ctrl.GetBatteryModeReg();
        Assert.False(_Ctrl.bCurrentBatteryMode);
    }
}
