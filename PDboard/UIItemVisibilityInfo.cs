/*
 * Plain record pairing a UI item path with its visibility setting.
 */
namespace Dashboard
{
    public class UIItemVisibilityInfo
    {
        public VisibilitySetting Setting { get; set; }
        public string UiItemPath { get; set; }
    }
}
