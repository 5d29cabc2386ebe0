/*
 * Reads and writes the administrator's per-item visibility list as XML: an Items root carrying
 * Name="DashboardAdminSettings", with one Item child per entry holding Name and Setting
 * attributes. RestoreDataFromXML accepts a file only when that marker is present, then appends one
 * UIItemVisibilityInfo per Item element to the context's _UIItemVisibilityInfoList. MakeXMLFile
 * writes that same list back in the same shape, so a saved file reads back as the same entries.
 * Both resolve a relative path against the application folder through the base class before
 * touching the file.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Dashboard
{
    class AdminSettingXML : BaseSettingXML
    {
        public AdminSettingXML()
        {
        }

        /// <summary>
        /// These strings are shared by reading and writing, so a change here alters the file format
        /// in both directions.
        /// </summary>
        private const string NODE_NAME_ITEMS = "Items";
        private const string NODE_NAME_ITEM = "Item";
        private const string ATTRIBUTE_NAME_NAME = "Name";
        private const string ATTRIBUTE_NAME_SETTING = "Setting";
        private const string SETTING_NAME_SHOW = "Show";
        private const string SETTING_NAME_HIDE = "Hide";
        private const string SETTING_NAME_GRAYOUT = "Grayout";
        private const string NODE_ITEM_NANE_VALUE = "DashboardAdminSettings";

        /// <summary>
        /// Returns true only when the file loads and an Items element carries the marker. A missing
        /// or malformed file returns false. Entries are appended without clearing the list first,
        /// so calling this twice on one context duplicates them. The ref parameter is never
        /// reassigned; only the list inside the context grows.
        /// </summary>
        public bool RestoreDataFromXML(ref DashboardDateContext aDashboardDateContext, String aFilePath)
        {
            bool isDashbordAdminSetting = false;

            XmlDocument xmldoc = new XmlDocument();

            // ファイルを読みにいく
            try
            {
                base.MakeAbsolutePath(ref aFilePath);
                xmldoc.Load(aFilePath);
            }
            catch (Exception /*e*/)
            {
                // A null document means the file could not be loaded, so the flag stays false and
                // the method falls through to return false.
                xmldoc = null;
            }
            if (xmldoc != null)
            {
                // ファイルが開けたらやる
                // まず Dashboard AdminSetting XML かチェック
                XmlNodeList nodeList = xmldoc.GetElementsByTagName(NODE_NAME_ITEMS);
                if (nodeList != null)
                {
                    // GetElementsByTagName matches Items elements at any depth, so the marker is
                    // accepted on any such element, not only the root, and one match is enough.
                    foreach (XmlNode node in nodeList)
                    {
                        if (node.Name == NODE_NAME_ITEMS)
                        {
                            // NODE_NAME_ITEM の属性チェック
                            foreach (XmlAttribute attr in node.Attributes)
                            {
                                if (attr.Name == ATTRIBUTE_NAME_NAME && attr.Value == NODE_ITEM_NANE_VALUE)
                                {
                                    isDashbordAdminSetting = true;
                                }
                            }
                        }
                    }
                }

                // まず Dashboard AdminSetting XML と判別
                if (!isDashbordAdminSetting)
                {
                    // Without the marker no entries are added, so a foreign XML file leaves the
                    // list untouched.
                    return false;
                }

                // AdminSetting の解析
                XmlNodeList nodeList2 = xmldoc.GetElementsByTagName(NODE_NAME_ITEM);
                if (nodeList2 != null)
                {
                    // Plugin 情報解析
                    foreach (XmlNode node in nodeList2)
                    {
                        // Each Item yields one entry even when its attributes are missing or
                        // unrecognised. An absent Name leaves UiItemPath as constructed, and so
                        // does any Setting other than the three exact, case-sensitive words for
                        // Setting.
                        UIItemVisibilityInfo info = new UIItemVisibilityInfo();

                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            try
                            {
                                switch (attr.Name)
                                {
                                    case ATTRIBUTE_NAME_NAME:
                                        // UserControlSubItemContent compares this value with the
                                        // full DLL path it builds, so Name must be that exact path
                                        // string.
                                        info.UiItemPath = attr.Value;
                                        break;
                                    case ATTRIBUTE_NAME_SETTING:
                                        switch (attr.Value)
                                        {
                                            case SETTING_NAME_SHOW:
                                                info.Setting = VisibilitySetting.Show;
                                                break;
                                            case SETTING_NAME_HIDE:
                                                info.Setting = VisibilitySetting.Hide;
                                                break;
                                            case SETTING_NAME_GRAYOUT:
                                                info.Setting = VisibilitySetting.Grayout;
                                                break;
                                        }
                                        break;
                                }
                            }
                            catch (Exception /*e*/)
                            {
                            }
                        }
                        aDashboardDateContext._UIItemVisibilityInfoList.Add(info);
                    }
                }
            }
            if (isDashbordAdminSetting)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false only when saving fails. When the list is null or empty nothing is written
        /// and true is returned, so any existing file keeps its old entries.
        /// </summary>
        public bool MakeXMLFile(DashboardDateContext aDashboardDateContext, String aFilePath)
        {
            // 必要なところを取ってくる
            if (aDashboardDateContext._UIItemVisibilityInfoList != null)
            {
                List<UIItemVisibilityInfo> list = aDashboardDateContext._UIItemVisibilityInfoList;

                // XML の雛形を作る
                XmlDocument xmldoc = new XmlDocument();

                // XML宣言書き込み
                XmlDeclaration dec = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmldoc.AppendChild(dec);

                // ルート要素の作成
                XmlElement root = xmldoc.CreateElement(NODE_NAME_ITEMS);
                XmlAttribute rootAttr = xmldoc.CreateAttribute(ATTRIBUTE_NAME_NAME);
                rootAttr.Value = NODE_ITEM_NANE_VALUE;
                root.SetAttributeNode(rootAttr);
                xmldoc.AppendChild(root);

                // 個々のファイルの生成をやる
                if (list.Count != 0)
                {
                    foreach (UIItemVisibilityInfo info in list)
                    {
                        XmlElement element = xmldoc.CreateElement(NODE_NAME_ITEM);
                        root.AppendChild(element);

                        // Attribute 追加
                        XmlAttribute xmlAttr = null;
                        xmlAttr = xmldoc.CreateAttribute(ATTRIBUTE_NAME_NAME);
                        xmlAttr.Value = info.UiItemPath;
                        element.SetAttributeNode(xmlAttr);

                        XmlAttribute xmlAttr2 = null;

                        xmlAttr2 = xmldoc.CreateAttribute(ATTRIBUTE_NAME_SETTING);
                        String tmpSetting = null;
                        // Maps the enum to the same words the reader accepts; for example,
                        // VisibilitySetting.Grayout is written as Setting="Grayout".
                        switch (info.Setting)
                        {
                            case VisibilitySetting.Show:
                                tmpSetting = SETTING_NAME_SHOW;
                                break;
                            case VisibilitySetting.Hide:
                                tmpSetting = SETTING_NAME_HIDE;
                                break;
                            case VisibilitySetting.Grayout:
                                tmpSetting = SETTING_NAME_GRAYOUT;
                                break;
                        }
                        xmlAttr2.Value = tmpSetting;
                        element.SetAttributeNode(xmlAttr2);
                    }

                    // XML出力
                    try
                    {
                        // Save replaces any existing file at the resolved path. Any exception,
                        // such as a missing folder or denied access, becomes a false return.
                        base.MakeAbsolutePath(ref aFilePath);
                        xmldoc.Save(aFilePath);
                    }
                    catch (Exception /*e*/)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
