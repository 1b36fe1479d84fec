using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixlelin.Framework.Util
{
    /// <summary>
    /// A string-to-string map whose indexer gives "" for a missing key.
    /// </summary>
    public class VContexts : Dictionary<string, string>
    {
        public VContexts()
        {
        }

        public VContexts(IDictionary<string, string> values) : base(values)
        {
        }

        public new string this[string key]
        {
            get { string value; return key != null && TryGetValue(key, out value) ? value ?? "" : ""; }
            set { base[key] = value ?? ""; }
        }

        public string getValue(string key)
        {
            return this[key];
        }

        public int getInteger(string key)
        {
            int value;
            int.TryParse(this[key], out value);
            return value;
        }

        public bool getBoolean(string key)
        {
            string value = this[key].ToUpperInvariant();
            return value == "YES" || value == "Y" || value == "1" || value == "TRUE";
        }

        /// <summary>
        /// The Base64 of each "key=value" joined by '|', which a Spliter with DecodeBase64 reads
        /// back.
        /// </summary>
        public string Encode()
        {
            return string.Join("|", this.Select(kv => ZZGeneral.Base64Encoder(kv.Key + "=" + kv.Value)));
        }
    }

    /// <summary>
    /// Splits text on Separator (each part Base64-decoded first when DecodeBase64), then each part
    /// at its first Separatorb into key and value.
    /// </summary>
    public class Spliter : VContexts
    {
        private string _Text;

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public char Separator { get; set; } = '|';
        public char Separatorb { get; set; } = '=';
        public bool DecodeBase64 { get; set; }

        public void Split()
        {
            foreach (string part in _Text.Split(Separator))
            {
                if (part == "") continue;
                string text = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(part)) : part;
                int at = text.IndexOf(Separatorb);
                if (at < 0) this[text] = "";
                else this[text.Substring(0, at)] = text.Substring(at + 1);
            }
        }
    }
}
