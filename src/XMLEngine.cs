using System;
using System.IO;
using System.Xml;

namespace Dungeon_Dive {
    /// <summary>
    /// Writes an XML file element by element, and reads one element by element. Paths are relative
    /// to the working folder.
    /// </summary>
    public class XMLEngine {

        XmlWriter writer;
        XmlReader reader;

        /// <summary>
        /// Begins a new, indented file, making its folder where it is missing.
        /// </summary>
        public void CreateFile(string path) {
            path = LocalPath(path);
            string folder = Path.GetDirectoryName(path);
            if (folder != "") Directory.CreateDirectory(folder);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            writer = XmlWriter.Create(path, settings);
            writer.WriteStartDocument();
        }

        public void StartElement(string name) {
            writer.WriteStartElement(name);
        }

        public void AddAttribute(string name, string value) {
            writer.WriteAttributeString(name, value);
        }

        public void EndElement() {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Closes every element still open, and the file.
        /// </summary>
        public void EndDocument() {
            writer.WriteEndDocument();
            writer.Close();
        }

        /// <summary>
        /// Closes any file still open and opens the given one.
        /// </summary>
        /// <returns>false where the file can't be opened</returns>
        public bool OpenFile(string path) {
            CloseFile();
            try {
                reader = XmlReader.Create(LocalPath(path));
            }
            catch (Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The name of the next start or end tag; an empty element is reported once. "" at the end.
        /// </summary>
        public string NextElement() {
            while (reader.Read()) {
                if (reader.NodeType == XmlNodeType.Element || reader.NodeType == XmlNodeType.EndElement)
                    return reader.Name;
            }
            return "";
        }

        public string GetAttribute(string name) {
            return reader.GetAttribute(name);
        }

        /// <summary>
        /// The text inside the current element.
        /// </summary>
        public string GetContent() {
            return reader.ReadInnerXml();
        }

        /// <summary>
        /// The current node's value.
        /// </summary>
        public string GetValue() {
            return reader.Value;
        }

        public void CloseFile() {
            if (reader != null) reader.Close();
            reader = null;
        }

        private static string LocalPath(string path) {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
