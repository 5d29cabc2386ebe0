/*
 * Reads the launcher app entries. LoadData deserializes each top-level .xml file in the directory
 * of the given path into a UiAppsInfo, keeps the entries whose executable exists, and sorts them
 * by ascending Priority. UiAppsInfo then picks a title for a language and an image path for a skin
 * from its XML-mapped lists. The result lives in the public _appsInfo list, which each LoadData
 * call clears and refills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Dashboard;

namespace Ui0034
{
    public class XmlUtilData
    {
        public void LoadData(string rootPath)
        {
            // read all apps files
            if (_appsInfo != null)
                _appsInfo.Clear();
            else
                _appsInfo = new List<UiAppsInfo>();

            // Only the top directory is searched, and every matching entry is handled on its own
            // inside the try.
            foreach (string appFile in Directory.EnumerateFileSystemEntries(path: Path.GetDirectoryName(rootPath), searchPattern: "*.xml", searchOption: System.IO.SearchOption.TopDirectoryOnly))
            {
                try
                {
                    UiAppsInfo info;
                    using (FileStream fs = new FileStream(appFile, FileMode.Open, FileAccess.Read))
                    {
                        var serializer = new XmlSerializer(typeof(UiAppsInfo));
                        // A file that is not a valid UiAppsInfo document throws here; the catch
                        // writes its path to debug output and moves on to the next file.
                        info = (UiAppsInfo)serializer.Deserialize(fs);
                    }

                    // A relative ExecuteFile is checked against the process's current directory,
                    // and entries whose executable is missing are left out.
                    if (File.Exists(info.ExecuteFile))
                    {
                        bool success = true;
                        // An image path that makes the Uri constructor throw drops the whole entry
                        // through the catch.
                        foreach (var image in info.Images)
                        {
                            BitmapImage skinImage = new BitmapImage(new Uri(image.File, UriKind.RelativeOrAbsolute));
                            if (null == skinImage)
                            {
                                success = false;
                                break;
                            }
                        }
                        if (success)
                        {
                            _appsInfo.Add(info);
                        }
                    }
                }
                catch
                {
                    System.Diagnostics.Debug.WriteLine(appFile);
                }
            }

            // Sorts by ascending Priority; an entry with 1 comes before one with 5 because 1 - 5
            // is negative. List.Sort is not stable, so entries with equal priorities can come out
            // in any order.
            _appsInfo.Sort(delegate (UiAppsInfo a, UiAppsInfo b)
            {
                return a.Priority - b.Priority;
            });
        }

        public List<UiAppsInfo> _appsInfo = new List<UiAppsInfo>();

        [XmlRoot("UiAppsInfo")]
        public class UiAppsInfo
        {
            [XmlElement("ExecuteFile")]
            public string ExecuteFile { get; set; }
            [XmlElement("ExecuteParams")]
            public string ExecuteParams { get; set; }
            [XmlElement("Image")]
            public List<ImageData> Images { get; set; }
            [XmlElement("Title")]
            public List<TitleData> Titles { get; set; }
            [XmlElement("Priority")]
            public Int32 Priority { get; set; }
            [XmlElement("Display")]
            public Boolean Display { get; set; }
            [XmlElement("Administrator")]
            public Boolean Administrator { get; set; }

            public string GetTitle(string lang)
            {
                // Tries an exact language match first, then an entry with no or empty lang
                // attribute, then an empty TitleData whose Title is null. For example, lang "ja"
                // with titles tagged "en" and one untagged title returns the untagged one.
                TitleData info = Titles.Find(item => item.Lang == lang);
                if (null == info)
                {
                    info = Titles.Find(item => item.Lang == null || item.Lang == "");
                    if (null == info)
                    {
                        info = new TitleData();
                    }
                }
                return info.Title;
            }

            public string GetImage(SkinType skin)
            {
                // Maps the skin to the text of the type attribute; Business looks for images whose
                // type is "business".
                Dictionary<SkinType, string> typeDic = new Dictionary<SkinType, string>();
                typeDic.Add(SkinType.Business, "business");
                typeDic.Add(SkinType.Field, "field");
                ImageData info = Images.Find(item => item.Type == typeDic[skin]);
                // Returns null when no image has the requested type.
                if (null == info) return null;
                return info.File;
            }
        }

        public class TitleData : IComparable
        {
            [XmlAttribute("lang")]
            public string Lang { get; set; }
            [XmlText]
            public string Title { get; set; }

            public int CompareTo(object obj)
            {
                // Orders by Title text, and the cast throws if obj is not a TitleData.
                return Title.CompareTo(((TitleData)obj).Title);
            }
        }

        public class ImageData : IComparable
        {
            [XmlAttribute("type")]
            public string Type { get; set; }
            [XmlText]
            public string File { get; set; }

            public int CompareTo(object obj)
            {
                // Orders by the type attribute text, and the cast throws if obj is not an
                // ImageData.
                return Type.CompareTo(((ImageData)obj).Type);
            }
        }

    }
}
