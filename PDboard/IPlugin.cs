using System.Windows;

namespace Dashboard
{
    /// <summary>
    /// Raised by a UI item when one of its settings changes, so the host can refresh the
    /// restore-default button.
    /// </summary>
    public delegate void SettingChangedEventHandler(object sender, RoutedEventArgs e);

    /// <summary>
    /// What every plug-in's Dashboard.PluginDLL offers the host. The host creates it by reflection
    /// with (string dllPath, DashboardDateContext context).
    /// </summary>
    public interface IPlugin
    {
        ItemDLLInfo DLLInfo { get; }

        event SettingChangedEventHandler SettingChangedEvent;

        bool RestoreDefault();

        bool IsDefault();

        bool ExportSettings(object targetResource);

        bool ImportSettings(object targetResource);
    }

    /// <summary>
    /// A plug-in's shared state, handed to the host's item controls.
    /// </summary>
    public interface ICommonControl
    {
        string DllFilePath();

        string ItemName();

        DashboardDateContext GetDashboardDataContext();

        ItemButtonDataCotext GetItemButtonDataContext();
    }

    /// <summary>
    /// The program's skins; images are picked by (int)Skin in this order.
    /// </summary>
    public enum SkinType
    {
        SKIN_BUSINESS = 0,
        SKIN_FIELD = 1
    }

    /// <summary>
    /// How a sub item is listed: in the sub-item menu, or directly.
    /// </summary>
    public enum ListViewType
    {
        SUB,
        DIRECT
    }

    /// <summary>
    /// The administrator's choice for a UI item; the admin ComboBox index is the value.
    /// </summary>
    public enum VisibilitySetting
    {
        Show = 0,
        Hide = 1,
        Grayout = 2
    }
}
