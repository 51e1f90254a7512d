// Stand-in for the suite's platform: the localized strings, read from the .resx files of the web root.
namespace Welririx.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class LocalStrings
    {
        private Dictionary<string, string> m_strings;

        private Dictionary<string, string> Table
        {
            get
            {
                if (m_strings == null)
                {
                    Dictionary<string, string> strings = new Dictionary<string, string>();
                    foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.resx"))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(file);
                        foreach (XmlElement data in document.SelectNodes("/root/data"))
                        {
                            XmlNode value = data.SelectSingleNode("value");
                            strings[data.GetAttribute("name")] = value == null ? "" : value.InnerText;
                        }
                    }
                    m_strings = strings;
                }
                return m_strings;
            }
        }

        /// <summary>The string of the key, or the key itself when there is none.</summary>
        public string LoadLocalString(string key, object owner)
        {
            string text;
            return Table.TryGetValue(key, out text) ? text : key;
        }

        public Result LoadLocalString(ref string text, object owner, string key)
        {
            string found;
            if (!Table.TryGetValue(key, out found))
            {
                return new Result(owner, CommonResultCodes.Unknown, ResultSeverity.Error, "No localized string " + key + ".");
            }
            text = found;
            return Result.Success;
        }
    }
}
