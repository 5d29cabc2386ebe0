using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

namespace DashboardInstaller
{
    /// <summary>
    /// Settings shared by the windows of the setup program. Holds no WPF type, so the tree can be
    /// used without a window.
    /// </summary>
    public static class AppSettings
    {
        public enum INSTALL_TYPE
        {
            AUTO,
            _PARAM,
            GUI_CUSTOM_INSTALL,
            GUI_MODIFY,
            GUI_UNINSTALL,
            SILENT_INSTALL,
            SILENT_UNINSTALL,
            XML_INSTALL,
            XML_MODIFY,
        }

        public static class CommonSettings
        {
            /// <summary>
            /// Stays AUTO when no switch sets it; MainWindow then picks custom install or modify.
            /// </summary>
            public static INSTALL_TYPE InstallType = INSTALL_TYPE.AUTO;
            public static bool ExportButtonEnable = false;
            public static Node UiItemTree = new Node();
        }

        public static class InstallSettings
        {
            public static string XMLPath = "";
        }

        // The uninstall key that PDboard's BaseSettingXML reads its folder from.
        private const string REG_PATH_UNINSTALL = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{CA459F65-AD2E-4DD7-A669-47C4FF64357F}";
        private const string REG_VALUE_INSTALL_LOCATION = @"InstallLocation";

        /// <summary>
        /// The installed program's folder, or null when it is not installed.
        /// </summary>
        public static string InstalledFolder()
        {
            try
            {
                using (RegistryKey regKey = RegistryKey.OpenBaseKey(
                    RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(REG_PATH_UNINSTALL, false))
                {
                    string strTemp = regKey?.GetValue(REG_VALUE_INSTALL_LOCATION) as string;
                    if (strTemp != null && Directory.Exists(strTemp))
                    {
                        return strTemp;
                    }
                }
            }
            catch (Exception /*e*/)
            {
            }
            return null;
        }

        /// <summary>
        /// One item of the tree: the root holds the main items, a main item its sub items and a sub
        /// item its UI items, as MainItems.xml, SubItems.xml and UI.xml list them.
        /// </summary>
        public class Node
        {
            public enum UIITEM_INSTALLED
            {
                UIITEM_INSTALLED,
                UIITEM_NOTINSTALLED,
            }

            private const string ELEMENT_ITEMS = "Items";
            private const string ELEMENT_ITEM = "Item";
            private const string ATTR_NAME = "Name";

            // The list read at each level: the root reads MainItems.xml, and so on.
            private static readonly string[] XML_FILE_NAMES =
            {
                CommonConstant.XML_FILE_NAME_MAIN_ITEMS,
                CommonConstant.XML_FILE_NAME_SUB_ITEMS,
                CommonConstant.XML_FILE_NAME_UI_SETTINGS,
            };

            private readonly int _Level;

            public string Name;
            public List<Node> Children = new List<Node>();
            public UIITEM_INSTALLED UiItemInstalled = UIITEM_INSTALLED.UIITEM_NOTINSTALLED;
            public bool Selected;

            public Node()
            {
            }

            private Node(string name, int level)
            {
                Name = name;
                _Level = level;
            }

            /// <summary>
            /// UI items are the leaves; setup installs them by name.
            /// </summary>
            public bool IsUiItem
            {
                get { return _Level == XML_FILE_NAMES.Length; }
            }

            /// <summary>
            /// Reads the tree from setupFolder laid out as PDboard reads its own folder
            /// (MainItems.xml, &lt;Mi&gt;\SubItems.xml, &lt;Mi&gt;\&lt;Si&gt;\UI.xml). An item is
            /// installed when installFolder (null if none) holds its dll at the same place.
            /// False when no main item is listed.
            /// </summary>
            public bool Load(string setupFolder, string installFolder)
            {
                Children.Clear();
                AddChildren(setupFolder, installFolder, "");
                return Children.Count != 0;
            }

            private void AddChildren(string setupFolder, string installFolder, string strPath)
            {
                foreach (string name in ReadItemNames(Path.Combine(setupFolder, strPath, XML_FILE_NAMES[_Level])))
                {
                    string strItemPath = Path.Combine(strPath, name);
                    Node node = new Node(name, _Level + 1);
                    if (installFolder != null && File.Exists(Path.Combine(installFolder, strItemPath, name + ".dll")))
                    {
                        node.UiItemInstalled = UIITEM_INSTALLED.UIITEM_INSTALLED;
                    }
                    if (!node.IsUiItem)
                    {
                        node.AddChildren(setupFolder, installFolder, strItemPath);
                    }
                    Children.Add(node);
                }
            }

            // The Name of every Item element, as PDboard's ItemsXML reads them; none if the file
            // is missing or broken.
            private static List<string> ReadItemNames(string strFile)
            {
                List<string> names = new List<string>();
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(strFile);
                    foreach (XmlElement element in doc.GetElementsByTagName(ELEMENT_ITEM))
                    {
                        if (element.HasAttribute(ATTR_NAME))
                        {
                            names.Add(element.GetAttribute(ATTR_NAME));
                        }
                    }
                }
                catch (Exception /*e*/)
                {
                }
                return names;
            }

            /// <summary>
            /// Drops the main and sub items that have no UI item under them.
            /// </summary>
            public void Compact()
            {
                foreach (Node child in Children)
                {
                    child.Compact();
                }
                Children.RemoveAll(child => !child.IsUiItem && child.Children.Count == 0);
            }

            public void Select(bool selected)
            {
                Selected = selected;
                foreach (Node child in Children)
                {
                    child.Select(selected);
                }
            }

            public void SelectInstalled()
            {
                Selected = (UiItemInstalled == UIITEM_INSTALLED.UIITEM_INSTALLED);
                foreach (Node child in Children)
                {
                    child.SelectInstalled();
                }
            }

            /// <summary>
            /// Names of the selected UI items, comma separated: the list after -UiItem.
            /// </summary>
            public string SelectedUiItems()
            {
                return String.Join(",", SelectedLeaves().Select(node => node.Name));
            }

            private IEnumerable<Node> SelectedLeaves()
            {
                if (IsUiItem)
                {
                    return Selected ? new[] { this } : new Node[0];
                }
                return Children.SelectMany(child => child.SelectedLeaves());
            }

            /// <summary>
            /// Writes the selected UI items, nested in their main and sub items as Item elements:
            /// the file that /i reads.
            /// </summary>
            public void SaveSelection(string strFile)
            {
                using (XmlWriter writer = XmlWriter.Create(strFile, new XmlWriterSettings { Indent = true }))
                {
                    writer.WriteStartElement(ELEMENT_ITEMS);
                    WriteSelected(writer);
                    writer.WriteEndElement();
                }
            }

            private void WriteSelected(XmlWriter writer)
            {
                foreach (Node child in Children.Where(child => child.SelectedLeaves().Any()))
                {
                    writer.WriteStartElement(ELEMENT_ITEM);
                    writer.WriteAttributeString(ATTR_NAME, child.Name);
                    child.WriteSelected(writer);
                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Selects exactly the items that the file written by SaveSelection names at the same
            /// place in the tree.
            /// </summary>
            public void LoadSelection(string strFile)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strFile);
                ReadSelected(doc.DocumentElement);
            }

            private void ReadSelected(XmlElement element)
            {
                foreach (Node child in Children)
                {
                    XmlElement match = element?.ChildNodes.OfType<XmlElement>().FirstOrDefault(
                        e => e.Name == ELEMENT_ITEM && e.GetAttribute(ATTR_NAME) == child.Name);
                    child.Selected = (match != null);
                    child.ReadSelected(match);
                }
            }
        }
    }
}
