/*
 * Holds one server's connection and polling settings and converts them to and from a
 * SpServerProperties XML element. The thread count and depth are kept as strings so they
 * round-trip exactly as written, and CountThread and Depth turn them into integers with fallbacks.
 * Each instance takes a creation sequence number, which CompareTo uses to sort.
 */
using System;
using System.Xml.Linq;


namespace ObvaTo.Data
{
    public class SpServerProperties: IComparable
    {
        /// <summary>
        /// Shared sequence source; every constructed instance takes the next value, including
        /// instances built by FromXml.
        /// </summary>
        private static int _counter;

        public string url { get; set; }
        public string login { get; set; }
        public string password { get; set; }
        public string name { get; set; } = "Безымянный";
				public string countThread { get; set; } = "3";
				public string depth {get; set; } = "7";
				public SpServerTypeEnum type { get; set; }
        public SpServerProtocolEnum Protocol {get;set;}
				public bool enable {get;set;} = true;

				/// <summary>
				/// Set at construction, so sorting with CompareTo keeps creation order; for
				/// example, the first instance built gets 0 and the third gets 2, so the third
				/// sorts after the first.
				/// </summary>
				private int counter = _counter++;

      public int CountThread
      {
        get {
          int result;
          // Null or unparsable text falls back to 3; for example, "abc" gives 3 and "8" gives 8.
          return int.TryParse(this.countThread, out result) ? result : 3;
        }
      }
      public int Depth
      {
        get {
          int result;
          // Same fallback rule as CountThread, with 7 as the default depth.
          return int.TryParse(this.depth, out result) ? result : 7;
      }
    }
    public override string ToString()
    {
        return ToXml().ToString();
    }
    public XElement ToXml()
    {
        XElement result = new XElement("SpServerProperties");

        {
            // Null strings are left out as attributes. FromXml then restores the defaults for
            // name, countThread and depth, and null for url, login and password.
            if (this.name != null)
            {
                result.Add(new XAttribute("name", this.name));
            }
            if (this.countThread != null)
            {
                result.Add(new XAttribute("countThread", this.countThread));
            }
            if (this.url != null)
            {
                result.Add(new XAttribute("url", this.url));
            }
            if (this.login != null)
            {
                result.Add(new XAttribute("login", this.login));
            }
            if (this.password != null)
            {
                result.Add(new XAttribute("password", this.password));
            }
            if (this.depth != null)
            {
                result.Add(new XAttribute("depth", this.depth));
            }

            // Type, enable and Protocol are always written, with the enums written as their
            // integer values.
            result.Add(new XAttribute("type", ((int)this.type).ToString()));
            result.Add(new XAttribute("enable", this.enable));
						result.Add(new XAttribute("Protocol",((int)this.Protocol).ToString()));
        }


        return result;
    }
    public static SpServerProperties FromXml(XElement xObject)
    {
        if (xObject.Name != "SpServerProperties")
        {
            throw new ArgumentException(xObject.Name.LocalName);
        }
        XAttribute xAttribute = null;
        SpServerProperties result = new SpServerProperties();
        {
            result.name = (xAttribute = xObject.Attribute("name")) != null ? xAttribute.Value : "Безымянный";
            result.countThread = (xAttribute = xObject.Attribute("countThread")) != null ? xAttribute.Value : "3";
            result.url = (xAttribute = xObject.Attribute("url")) != null ? xAttribute.Value : null;
            result.login = (xAttribute = xObject.Attribute("login")) != null ? xAttribute.Value : null;
            result.password = (xAttribute = xObject.Attribute("password")) != null ? xAttribute.Value : null;
            result.depth = (xAttribute = xObject.Attribute("depth")) != null ? xAttribute.Value : "7";
            string typeValue;
            // A missing attribute leaves the constructor default. A present one goes through
            // Parse, which throws FormatException on non-numeric or non-boolean text.
            if (xObject.TryGetAttributeValue("type", out typeValue))
            {
                result.type = (SpServerTypeEnum)(int.Parse(typeValue));

            }
            if (xObject.TryGetAttributeValue("enable", out typeValue))
            {
                result.enable = bool.Parse(typeValue);
            }
            if (xObject.TryGetAttributeValue("Protocol", out typeValue))
            {
                result.Protocol = (SpServerProtocolEnum)int.Parse(typeValue);
            }
        }

        return result;
    }

    public int CompareTo(object obj)
    {
        SpServerProperties sp1 = obj as SpServerProperties;
        // Any argument that is not a SpServerProperties, including null, returns -1, so this
        // instance sorts first.
        if(sp1==null)
            return -1;
        return counter.CompareTo(sp1.counter);
    }
}
}
