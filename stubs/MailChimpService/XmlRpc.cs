// Stand-in for the mailing-list service: reading and writing XML-RPC values (struct → Hashtable,
// array → object[]), the service's side of the wire.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace MailChimpService
{
    /// <summary>A fault answered instead of a value.</summary>
    public class Fault : Exception
    {
        public Fault(int code, string message) : base(message) { Code = code; }
        public int Code { get; }
    }

    internal static class XmlRpc
    {
        public static object Read(XElement value)
        {
            var inner = value.Elements().FirstOrDefault();
            if (inner == null)
                return value.Value;
            switch (inner.Name.LocalName)
            {
                case "i4":
                case "int": return int.Parse(inner.Value, CultureInfo.InvariantCulture);
                case "boolean": return inner.Value.Trim() == "1";
                case "double": return double.Parse(inner.Value, CultureInfo.InvariantCulture);
                case "struct":
                    var h = new Hashtable();
                    foreach (var m in inner.Elements("member"))
                        h[m.Element("name").Value] = Read(m.Element("value"));
                    return h;
                case "array": return inner.Element("data").Elements("value").Select(Read).ToArray();
                // dateTime.iso8601 and base64 values come back here as their raw text, whereas
                // XML-RPC defines them as a date and as binary data.
                default: return inner.Value;
            }
        }

        public static XElement Write(object v)
        {
            switch (v)
            {
                case null: return new XElement("value", new XElement("string", ""));
                case string s: return new XElement("value", new XElement("string", s));
                case bool b: return new XElement("value", new XElement("boolean", b ? "1" : "0"));
                case int i: return new XElement("value", new XElement("int", i));
                case double d: return new XElement("value", new XElement("double", d.ToString(CultureInfo.InvariantCulture)));
                case IDictionary h:
                    return new XElement("value", new XElement("struct", h.Keys.Cast<object>().Select(k =>
                        new XElement("member", new XElement("name", k.ToString()), Write(h[k])))));
                case IEnumerable e:
                    return new XElement("value", new XElement("array", new XElement("data", e.Cast<object>().Select(Write))));
                default: return Write(v.ToString());
            }
        }

        public static string Response(object result)
        {
            return "<?xml version=\"1.0\"?>" + new XElement("methodResponse", new XElement("params", new XElement("param", Write(result))));
        }

        public static string FaultResponse(Fault fault)
        {
            return "<?xml version=\"1.0\"?>" + new XElement("methodResponse", new XElement("fault",
                Write(new Hashtable { { "faultCode", fault.Code }, { "faultString", fault.Message } })));
        }
    }
}
