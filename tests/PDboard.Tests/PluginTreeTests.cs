/*
 * Each level's names come from ItemsXML, and each name must have a folder of its own holding a DLL
 * of the same name. The walk then reads the next list from that folder, down to the UI items.
 * Failures name the list file or folder involved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dashboard;
using Xunit;

namespace PDboard.Tests
{
    /// <summary>
    /// Walks the shipped item lists in the output folder as the host does (MainItems.xml, each
    /// main item's SubItems.xml, each sub item's UI.xml) and finds each named plug-in's DLL.
    /// </summary>
    public class PluginTreeTests
    {
        /// <summary>
        /// Goes up two levels from the test's base directory, then into PDboard, so the host's
        /// output must sit at that place relative to the test output.
        /// </summary>
        private static readonly string OutFolder =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "PDboard"));

        private static IList<string> Names(string folder, string fileName)
        {
            ItemsXML xml = new ItemsXML();
            Assert.True(xml.LoadXML(Path.Combine(folder, fileName)), Path.Combine(folder, fileName));
            return xml.ItemsDllNameList;
        }

        private static string PluginFolder(string parent, string name)
        {
            string folder = Path.Combine(parent, name);
            // The DLL is expected to carry the same name as its folder, e.g.
            // MiSettings\MiSettings.dll.
            Assert.True(File.Exists(Path.Combine(folder, name + ".dll")), "not built: " + folder);
            return folder;
        }

        [Fact]
        public void EveryListedItemIsBuiltWhereTheHostLoadsIt()
        {
            int uiItems = 0;
            foreach (string mainItem in Names(OutFolder, CommonConstant.XML_FILE_NAME_MAIN_ITEMS))
            {
                string mainFolder = PluginFolder(OutFolder, mainItem);
                foreach (string subItem in Names(mainFolder, CommonConstant.XML_FILE_NAME_SUB_ITEMS))
                {
                    string subFolder = PluginFolder(mainFolder, subItem);
                    foreach (string uiItem in Names(subFolder, CommonConstant.XML_FILE_NAME_UI_SETTINGS))
                    {
                        // UI items are the last level, so only their DLL is checked.
                        PluginFolder(subFolder, uiItem);
                        uiItems++;
                    }
                }
            }
            // Without this, an empty MainItems.xml would let the test pass without checking
            // anything.
            Assert.True(uiItems > 0);
        }
    }
}
