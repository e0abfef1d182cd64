// Stand-in for the Seal utility library (Seal.General.Encoder): escapes ',' and '|' so values fit in a
// comma/bar separated header field.
using System.Text;

namespace Seal.General
{
    /// <summary>
    /// Encode replaces '%' with "%25", ',' with "%2C" and '|' with "%7C", so the result holds no ','
    /// and no '|'. Decode reverses it. Null stays null.
    /// </summary>
    public class Encoder
    {
        public string Encode(string text)
        {
            if (text == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '%': sb.Append("%25"); break;
                    case ',': sb.Append("%2C"); break;
                    case '|': sb.Append("%7C"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public string Decode(string text)
        {
            if (text == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '%' && i + 2 < text.Length)
                {
                    string code = text.Substring(i + 1, 2).ToUpperInvariant();
                    if (code == "25") { sb.Append('%'); i += 2; continue; }
                    if (code == "2C") { sb.Append(','); i += 2; continue; }
                    if (code == "7C") { sb.Append('|'); i += 2; continue; }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
