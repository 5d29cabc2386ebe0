/*
 * Checks ItemsXML.LoadXML on temporary files: it collects the Name of each Item element in
 * document order, including nested ones and repeats, skips nameless items, and returns false for a
 * file with no names, a missing file or malformed XML.
 */
using System.IO;
using Dashboard;
using Xunit;

namespace PDboard.Tests
{
    public class ItemsXMLTests
    {
        private static string Write(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void NamesAreReadInOrderAtAnyDepthAndNamelessItemsSkipped()
        {
            // The Item inside Group is read, and the second B is kept.
            string path = Write("<Items><Item Name=\"B\"/><Group><Item Name=\"A\"/><Item/></Group><Item Name=\"B\"/></Items>");
            ItemsXML xml = new ItemsXML();

            Assert.True(xml.LoadXML(path));
            Assert.Equal(new[] { "B", "A", "B" }, xml.ItemsDllNameList);
        }

        [Fact]
        public void EmptyMissingOrBrokenFilesGiveFalse()
        {
            ItemsXML xml = new ItemsXML();

            Assert.False(xml.LoadXML(Write("<Items><Item/></Items>")));
            Assert.False(xml.LoadXML(Path.Combine(Path.GetTempPath(), "no-such-dir", "MainItems.xml")));
            // The root element is never closed, so the XML cannot be parsed.
            Assert.False(xml.LoadXML(Write("<Items><Item Name=\"A\"/>")));
        }
    }
}
