// Stand-in for the settings library (SsSettings.SerializableColor): a Color that XmlSerializer can store.
using System;
using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;

namespace SsSettings
{
    [Serializable]
    public class SerializableColor
    {
        [XmlIgnore]
        public Color Value { get; set; }

        /// <summary>
        /// The stored form: a colour name for named colours, else "#AARRGGBB".
        /// </summary>
        [XmlElement("Color")]
        public string ColorText
        {
            get
            {
                if (Value.IsNamedColor)
                {
                    return Value.Name;
                }
                return "#" + Value.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Value = Color.Empty;
                }
                else if (value.StartsWith("#"))
                {
                    Value = Color.FromArgb(int.Parse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                }
                else
                {
                    Value = Color.FromName(value);
                }
            }
        }

        public SerializableColor()
        {
        }

        public SerializableColor(Color color)
        {
            Value = color;
        }
    }
}
