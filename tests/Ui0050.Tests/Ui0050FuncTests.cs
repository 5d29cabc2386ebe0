using System;
using System.Diagnostics;
using System.IO;
using Dashboard;
using Xunit;

// Under Mono, Program Files is an empty path, so the helpers are looked for under the current
// folder: each test runs in a folder of its own and places stand-in helpers there as scripts that
// answer each switch with an exit code of their own. Mono checks the file under the name
// "Lorvolin\WrnNotif" but starts it with the backslash read as a folder separator, so the script
// is placed at both.
public class Ui0050FuncTests : IDisposable
{
    private readonly string _Saved = Environment.CurrentDirectory;
    private readonly string _Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public Ui0050FuncTests()
    {
        Directory.CreateDirectory(_Root);
        Environment.CurrentDirectory = _Root;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = _Saved;
        Directory.Delete(_Root, true);
    }

    private static void Helper(string path, int first)
    {
        foreach (string file in new[] { path, path.Replace('\\', '/') })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, "#!/bin/sh\ncase \"$1\" in -default) exit " + first + ";; -current) exit " + (first + 1)
                + ";; -enable) exit " + (first + 2) + ";; -disable) exit " + (first + 3) + ";; esac\nexit 99\n");
            Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
        }
    }

    [Fact]
    public void EachCallRunsItsHelperWithItsSwitch()
    {
        Helper(Ui0050Func.ExecAppFilePath_Fan, 10);
        Helper(Ui0050Func.ExecAppFilePath_Dust, 20);
        Assert.True(Ui0050Func.IsExistExecApp_Fan() && Ui0050Func.IsExistExecApp_Dust());

        int n = 0;
        Assert.True(Ui0050Func.GetDefaultNotifyFan(ref n)); Assert.Equal(10, n);
        Assert.True(Ui0050Func.GetCurrentNotifyFan(ref n)); Assert.Equal(11, n);
        Assert.True(Ui0050Func.SetCurrentNotifyFan(true, ref n)); Assert.Equal(12, n);
        Assert.True(Ui0050Func.SetCurrentNotifyFan(false, ref n)); Assert.Equal(13, n);
        Assert.True(Ui0050Func.GetDefaultNotifyDust(ref n)); Assert.Equal(20, n);
        Assert.True(Ui0050Func.GetCurrentNotifyDust(ref n)); Assert.Equal(21, n);
        Assert.True(Ui0050Func.SetCurrentNotifyDust(true, ref n)); Assert.Equal(22, n);
        Assert.True(Ui0050Func.SetCurrentNotifyDust(false, ref n)); Assert.Equal(23, n);
    }

    [Fact]
    public void MissingHelperFailsAndLeavesTheResult()
    {
        Assert.False(Ui0050Func.IsExistExecApp_Dust());
        int n = Ui0050Func.CMD_RESULT_FAILED;
        Assert.False(Ui0050Func.GetCurrentNotifyDust(ref n));
        Assert.Equal(Ui0050Func.CMD_RESULT_FAILED, n);
    }
}
