/*
 * Registry change kinds, each a distinct bit so several can be OR-combined.
 */
namespace ControlPanels
{
    public enum RegChangeNotifyFilter
    {
        REG_NOTIFY_CHANGE_NAME = 0x1,
        REG_NOTIFY_CHANGE_ATTRIBUTES = 0x2,
        REG_NOTIFY_CHANGE_LAST_SET = 0x4,
        REG_NOTIFY_CHANGE_SECURITY = 0x8,
    }
}
