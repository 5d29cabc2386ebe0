/*
 * Builds a small three-level item tree in a temporary folder and checks how AppSettings.Node loads
 * it, marks installed items, compacts it and carries a selection through a file. The setup folder
 * holds MainItems.xml, SubItems.xml and UI.xml lists, and the installed folder holds only some
 * empty DLLs. Each test instance gets its own GUID-named root, which Dispose deletes along with
 * everything in it.
 */
using System;
using System.IO;
using System.Linq;
using DashboardInstaller;
using Xunit;

public class AppSettingsTests : IDisposable
{
    private readonly string _Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    private string Setup => Path.Combine(_Root, "setup");
    private string Installed => Path.Combine(_Root, "installed");

    public AppSettingsTests()
    {
        // MiEmpty gets no SubItems.xml and SiNone no UI.xml, so they have no UI items beneath
        // them, which the Compact test relies on.
        Write(Setup, "MainItems.xml", "MiSettings", "MiEmpty");
        Write(Path.Combine(Setup, "MiSettings"), "SubItems.xml", "SiTouchPad", "SiNone");
        Write(Path.Combine(Setup, "MiSettings", "SiTouchPad"), "UI.xml", "Ui0014", "Ui0048");
        // Only MiSettings and Ui0048 get a DLL, so Ui0014 is expected to be marked not installed.
        foreach (string dll in new[] { @"MiSettings\MiSettings.dll", @"MiSettings\SiTouchPad\Ui0048\Ui0048.dll" })
        {
            // The paths are written with backslashes and converted here, so they also resolve
            // where the separator is '/'.
            string file = Path.Combine(Installed, dll.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "");
        }
    }

    public void Dispose() => Directory.Delete(_Root, true);

    private static void Write(string dir, string file, params string[] names)
    {
        Directory.CreateDirectory(dir);
        // Names are put into the XML without escaping, so they must be plain text with no quotes
        // or angle brackets.
        File.WriteAllText(Path.Combine(dir, file),
            "<Items>" + string.Concat(names.Select(n => "<Item Name=\"" + n + "\"/>")) + "</Items>");
    }

    /// <summary>
    /// Asserts that the load succeeds, so a test fails here rather than on a half-loaded tree.
    /// </summary>
    private AppSettings.Node Load()
    {
        AppSettings.Node tree = new AppSettings.Node();
        Assert.True(tree.Load(Setup, Installed));
        return tree;
    }

    [Fact]
    public void LoadReadsThreeLevelsAndMarksWhatTheInstalledFolderHolds()
    {
        AppSettings.Node mi = Load().Children[0];
        AppSettings.Node si = mi.Children[0];

        Assert.Equal("MiSettings", mi.Name);
        Assert.Equal(AppSettings.Node.UIITEM_INSTALLED.UIITEM_INSTALLED, mi.UiItemInstalled);
        Assert.Equal(new[] { "SiTouchPad", "SiNone" }, mi.Children.Select(n => n.Name));
        Assert.Equal(new[] { "Ui0014", "Ui0048" }, si.Children.Select(n => n.Name));
        Assert.Equal(new[] { false, true },
            si.Children.Select(n => n.UiItemInstalled == AppSettings.Node.UIITEM_INSTALLED.UIITEM_INSTALLED));
    }

    [Fact]
    public void LoadFailsWithoutMainItems()
    {
        File.Delete(Path.Combine(Setup, "MainItems.xml"));
        // With MainItems.xml gone, Load returns false even though no installed folder is given.
        Assert.False(new AppSettings.Node().Load(Setup, null));
    }

    [Fact]
    public void CompactDropsItemsWithNoUiItemUnderThem()
    {
        AppSettings.Node tree = Load();
        tree.Compact();

        // MiEmpty and SiNone are gone, while both UI items under SiTouchPad stay, whether
        // installed or not.
        AppSettings.Node mi = Assert.Single(tree.Children);
        Assert.Equal("SiTouchPad", Assert.Single(mi.Children).Name);
        Assert.Equal(2, mi.Children[0].Children.Count);
    }

    [Fact]
    public void ExportedSelectionIsWhatSlashIReadsBack()
    {
        AppSettings.Node tree = Load();
        tree.SelectInstalled();
        string file = Path.Combine(_Root, "info.xml");
        tree.SaveSelection(file);

        AppSettings.Node other = Load();
        // Everything is selected before the file is read, so the single name expected afterwards
        // shows that the file's selection replaces the existing one.
        other.Select(true);
        other.LoadSelection(file);

        Assert.Equal("Ui0048", other.SelectedUiItems());
    }
}
