/*
 * Declares the single click callback that each tool button handler implements, shaped like a
 * routed click handler.
 */
using System.Windows;
using System.Xml.Serialization;

namespace Ui0034
{
    interface IUtilButtonClickHandler
    {
        void OnClick(object sender, RoutedEventArgs e);
    }
}
