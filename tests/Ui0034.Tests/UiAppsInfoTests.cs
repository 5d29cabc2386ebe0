/*
 * Deserializes UiAppsInfo with XmlSerializer, from the ControlPanel.xml next to the test binaries
 * and from inline snippets. The tests check the launch fields, title lookup by language with the
 * untagged title as a fallback, and image lookup per skin, which gives null when nothing matches.
 */
using System.IO;
using System.Xml.Serialization;
using Dashboard;
using Ui0034;
using Xunit;

public class UiAppsInfoTests
{
    private static XmlUtilData.UiAppsInfo Read(string xml) =>
        (XmlUtilData.UiAppsInfo)new XmlSerializer(typeof(XmlUtilData.UiAppsInfo)).Deserialize(new StringReader(xml));

    [Fact]
    public void ShippedToolFile_GivesOneButtonPerSkin()
    {
        XmlUtilData.UiAppsInfo info = Read(File.ReadAllText(
            Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ControlPanel.xml")));

        Assert.Equal(@"C:\Windows\System32\control.exe", info.ExecuteFile);
        Assert.Null(info.ExecuteScheme);
        Assert.False(info.Administrator);
        Assert.Equal("Control Panel", info.GetTitle("en-US"));
        // Only the end of each image path is checked.
        Assert.EndsWith("/Images/Business/ControlPanel.png", info.GetImage(SkinType.SKIN_BUSINESS));
        Assert.EndsWith("/Images/Field/ControlPanel.png", info.GetImage(SkinType.SKIN_FIELD));
    }

    [Fact]
    public void GetTitle_PrefersTheLanguageThenTheUntaggedTitle()
    {
        XmlUtilData.UiAppsInfo info = Read(
            "<UiAppsInfo><Title lang=\"ja-JP\">Japanese</Title><Title>Default</Title></UiAppsInfo>");

        Assert.Equal("Japanese", info.GetTitle("ja-JP"));
        // There is no en-US title, so the untagged one is returned.
        Assert.Equal("Default", info.GetTitle("en-US"));
    }

    [Fact]
    public void MissingTitleOrImage_ReadsAsNull()
    {
        XmlUtilData.UiAppsInfo info = Read(
            "<UiAppsInfo><Image type=\"business\">b.png</Image><Title lang=\"ja-JP\">Japanese</Title></UiAppsInfo>");

        // There is no untagged title to fall back on, so the lookup yields null.
        Assert.Null(info.GetTitle("en-US"));
        // Only a business image is given, so the field skin has none.
        Assert.Null(info.GetImage(SkinType.SKIN_FIELD));
    }
}
