/*
 * Reads the plugin folder names from a UI XML file. Each Item element, at any depth and in
 * document order, contributes its Name attribute; elements without Name are skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Dashboard
{
    public class ItemsXML
    {
        private readonly string ELEMENT_ITEM = "Item";
        private readonly string ATTR_NAME = "Name";

        private IList<string> _ItemsDllNameList = new List<string>();
        public IList<string> ItemsDllNameList
        {
            get { return this._ItemsDllNameList; }
        }

        public bool LoadXML(string FilePath)
        {
            String tmpDllName = null;
            // The list is cleared first so each call reflects one file. After a read error, the
            // names read before it stay in the list.
            _ItemsDllNameList.Clear();
            try
            {
                using (XmlReader reader = XmlReader.Create(FilePath))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == ELEMENT_ITEM)
                            {
                                tmpDllName = reader.GetAttribute(ATTR_NAME);
                                if (tmpDllName != null)
                                {
                                    _ItemsDllNameList.Add(tmpDllName);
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

            // True only if at least one name was found, so a valid but empty file counts as a
            // failure.
            if(_ItemsDllNameList.Count!=0)
            {
                return true;
            }

            return false;
        }

    }
}
