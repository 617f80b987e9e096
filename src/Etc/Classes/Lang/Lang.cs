using System.Collections;
using System.Xml;
using UnityEngine;

namespace Etc.Classes.Lang
{
    /// <summary>
    /// Key/value text read from an XML TextAsset in Resources. The root holds one element per
    /// language, and that element's children map names to text.
    /// </summary>
    public class Lang
    {
        private Hashtable Strings;

        public Lang(string path, string language)
        {
            this.setLanguage(path, language);
        }

        public void setLanguage(string file_name, string language)
        {
            TextAsset lang_xml = Resources.Load<TextAsset>(file_name);
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while parsing.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(lang_xml.text);

            Strings = new Hashtable();

            XmlElement xRoot = xDoc.DocumentElement;
            // The root's own element with the language tag is read (an entry deeper down may share
            // its name, as seat_configuration's option_2). If the tag is missing, this line throws
            // NullReferenceException.
            XmlNodeList xList = xRoot[language].ChildNodes;
            foreach (XmlNode xNode in xList)
            {
                // Hashtable.Add throws on a duplicate name, so each key may appear only once per
                // language.
                Strings.Add(xNode.Name, xNode.InnerText);
            }
        }

        public string getString(string name)
        {
            // A missing key returns an empty string instead of throwing.
            if (!Strings.ContainsKey(name))
            {
                return string.Empty;
            }
            return Strings[name].ToString();
        }
    }
}
