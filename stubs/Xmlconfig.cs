// Stand-in for the Xmlconfig library (namespace VAkos), which is not in this repository: reads
// settings from a plain XML file, sections as elements holding keys as elements, for example
// <configuration><Fahrzeug><Square>true</Square></Fahrzeug></configuration>.
using System.IO;
using System.Xml;

namespace VAkos
{
    public class Xmlconfig
    {
        private readonly XmlDocument _doc = new XmlDocument();

        /// <summary>create writes an empty file when there is none.</summary>
        public Xmlconfig(string path, bool create)
        {
            if (!File.Exists(path) && create)
                File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration />\n");
            if (File.Exists(path))
                _doc.Load(path);
            Settings = new Setting(_doc.DocumentElement);
        }

        public Setting Settings { get; private set; }
    }

    /// <summary>A section or key; a missing one reads false, 0 and "".</summary>
    public class Setting
    {
        private readonly XmlElement _element;

        public Setting(XmlElement element)
        {
            _element = element;
        }

        public Setting this[string name]
        {
            get { return new Setting(_element == null ? null : _element[name]); }
        }

        public string Value
        {
            get { return _element == null ? "" : _element.InnerText.Trim(); }
        }

        public bool boolValue
        {
            get { bool b; return bool.TryParse(Value, out b) && b; }
        }

        public int intValue
        {
            get { int i; return int.TryParse(Value, out i) ? i : 0; }
        }
    }
}
