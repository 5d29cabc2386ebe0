/*
 * Saves and restores three user choices as attributes of one Setting element under a UserSettings
 * root: the selected main item, the selected sub item, and the skin as an integer. The user file
 * lives in a per-user folder under the common application data folder; GetAppDataFolderFilePath
 * builds that path once and caches it. ResotreDataFromDafaultSettingsXML reads the same format
 * from DefaultSettings.xml beside the application instead. When saving, a newly created user
 * folder gets its access rules adjusted before the file is written.
 */
using System;
using System.Xml;
using System.IO;
using Dashboard.Common;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Dashboard
{
    class UserSettingXML : BaseSettingXML
    {
        public UserSettingXML()
        {
        }

        private const string NODE_NAME_ITEMS = "UserSettings";
        private const string NODE_NAME_ITEM = "Setting";
        private const string ATTRIBUTE_NAME_SELECTED_MI = "SelectedMainItem";
        private const string ATTRIBUTE_NAME_SELECTED_SI = "SelectedSubItem";
        private const string ATTRIBUTE_NAME_SELECTED_SKIN = "SelectedSkin";
        private const string USERSETTINGS_DIR = "Lorvolin PC Settings Utility";
        private const string XML_FILE_NAME_USERSETTINGS = "UserSettings.xml";
        /// <summary>
        /// Cached full path of the user file, filled on the first call to GetAppDataFolderFilePath.
        /// </summary>
        private String _AppDataFolderPath;

        /// <summary>
        /// Returns false only when writing the file fails; the context is only read. Each save
        /// writes all three attributes and replaces any earlier file.
        /// </summary>
        public bool MakeXMLFile(DashboardDateContext aDashboardDateContext)
        {
            XmlDocument xmldoc = new XmlDocument();

            //XML宣言書き込み
            XmlDeclaration dec = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmldoc.AppendChild(dec);

            //ルート要素の作成
            XmlElement root = xmldoc.CreateElement(NODE_NAME_ITEMS);
            xmldoc.AppendChild(root);

            //ルート要素の作成2(Settingタグ)
            XmlElement settingElement = xmldoc.CreateElement(NODE_NAME_ITEM);
            root.AppendChild(settingElement);

            // Attribute 追加
            XmlAttribute selectedMainItemAttribute = null;
            XmlAttribute selectedSubItemAttribute = null;
            XmlAttribute selectedSkinAttribute = null;

            selectedMainItemAttribute = xmldoc.CreateAttribute(ATTRIBUTE_NAME_SELECTED_MI);
            selectedMainItemAttribute.Value = aDashboardDateContext.SelectedMainItemName;
            settingElement.SetAttributeNode(selectedMainItemAttribute);

            selectedSubItemAttribute = xmldoc.CreateAttribute(ATTRIBUTE_NAME_SELECTED_SI);
            selectedSubItemAttribute.Value = aDashboardDateContext.SelectedSubItemName;
            settingElement.SetAttributeNode(selectedSubItemAttribute);

            selectedSkinAttribute = xmldoc.CreateAttribute(ATTRIBUTE_NAME_SELECTED_SKIN);
            // The skin is stored as its enum's integer value, such as "1", which
            // RestoreDataFromXML parses back with Int32.Parse.
            selectedSkinAttribute.Value = ((int)aDashboardDateContext.Skin).ToString();
            settingElement.SetAttributeNode(selectedSkinAttribute);

            String tmpAppDataPath = GetAppDataFolderFilePath();
            // This is the per-user SID folder. CreateDirectory also creates missing parents, but
            // only this leaf gets its access rules changed, and only when it did not exist before.
            String tmpFolderName = Path.GetDirectoryName(tmpAppDataPath);
            if (Directory.Exists(tmpFolderName) == false)
            {
                // ディレクトリがないので作る
                Directory.CreateDirectory(tmpFolderName);
                // The leaf folder stops inheriting from its parent and keeps the inherited rules
                // as explicit copies. The signed-in user, whose SID names the folder, gets full
                // control, passed down to subfolders and files. A failure here is ignored and the
                // file is still saved.
                try
                {
                    // セキュリティをくれる
                    DirectorySecurity ds = Directory.GetAccessControl(tmpFolderName);
                    // 親フォルダからの継承を断つ
                    ds.SetAccessRuleProtection(true, true);  // 親の継承を無効。現在の継承アクセス許可は保持する
                    // フルアクセス許可を与える
                    FileSystemAccessRule fsar = new FileSystemAccessRule(new SecurityIdentifier(Path.GetFileName(tmpFolderName)), FileSystemRights.FullControl, (InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit), PropagationFlags.None, AccessControlType.Allow);
                    bool modified;
                    ds.ModifyAccessRule(AccessControlModification.Add, fsar, out modified);
                    Directory.SetAccessControl(tmpFolderName, ds);
                }
                catch (Exception /*e*/)
                {
                }
            }

            try
            {
                xmldoc.Save(tmpAppDataPath);
            }
            catch (Exception /*e*/)
            {
                return false;
            }

            return true;
        }

        private const string XML_FILE_NAME_DEFAULTSETTING = "DefaultSettings.xml";
        /// <summary>
        /// The bare file name is relative, so MakeAbsolutePath resolves it against the application
        /// folder when that folder exists.
        /// </summary>
        public bool ResotreDataFromDafaultSettingsXML(ref DashboardDateContext aDashboardDateContext)
        {
            return RestoreDataFromXML(ref aDashboardDateContext , XML_FILE_NAME_DEFAULTSETTING);
        }

        public bool ResotreDataFromUserSettingsXML(ref DashboardDateContext aDashboardDateContext)
        {
            // This path is already rooted, so MakeAbsolutePath leaves it unchanged.
            return RestoreDataFromXML(ref aDashboardDateContext, GetAppDataFolderFilePath());
        }

        /// <summary>
        /// Copies only the attributes that are present onto the context and leaves the rest as they
        /// were; later Setting elements overwrite earlier ones. Returns false for a missing or
        /// malformed file or an unparsable skin, but values applied before the failure stay
        /// applied.
        /// </summary>
        private bool RestoreDataFromXML(ref DashboardDateContext aDashboardDateContext, String aFilePath)
        {
            String tmpSelectedMI = null;
            String tmpSelectedSI = null;
            String tmpSelectedSkin = null;

            try
            {
                base.MakeAbsolutePath(ref aFilePath);
                using (XmlReader reader = XmlReader.Create(aFilePath))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == UserSettingXML.NODE_NAME_ITEM)
                            {
                                tmpSelectedMI = reader.GetAttribute(ATTRIBUTE_NAME_SELECTED_MI);
                                if (tmpSelectedMI != null)
                                {
                                    aDashboardDateContext.SelectedMainItemName = tmpSelectedMI;
                                }
                                tmpSelectedSI = reader.GetAttribute(ATTRIBUTE_NAME_SELECTED_SI);
                                if (tmpSelectedSI != null)
                                {
                                    aDashboardDateContext.SelectedSubItemName = tmpSelectedSI;
                                }
                                tmpSelectedSkin = reader.GetAttribute(ATTRIBUTE_NAME_SELECTED_SKIN);
                                if (tmpSelectedSkin != null)
                                {
                                    // For example, SelectedSkin="2" sets Skin to (SkinType)2. A
                                    // non-number throws here, after both item names have already
                                    // been set.
                                    aDashboardDateContext.Skin = (SkinType)(Int32.Parse(tmpSelectedSkin));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception /*e*/)
            {
                return false;
            }

            return true;
        }

        private String GetAppDataFolderFilePath()
        {
            if (_AppDataFolderPath == null)
            {
                // SigninUser supplies the SID that names the per-user folder, so each signed-in
                // user gets a separate file.
                SigninUser tmpSigninUser = new SigninUser();
                string commonAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				// <CommonAppData>\Lorvolin PC Settings Utility\<UserSID>\UserSettings.xml
				_AppDataFolderPath = Path.Combine(commonAppData, USERSETTINGS_DIR, tmpSigninUser.UserSID, XML_FILE_NAME_USERSETTINGS);
            }
            return _AppDataFolderPath;
        }
    }
}
