// Stand-in for CookComputing.XmlRpc's proxy generation: XmlRpcProxyGen.Create<T>() gives a proxy
// of the interface whose [XmlRpcMethod] calls are posted as XML-RPC method calls to its Url and
// whose answers (or faults) are mapped back onto the method's return type.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    public static class XmlRpcProxyGen
    {
        public static T Create<T>()
        {
            return (T)new Proxy(typeof(T)).GetTransparentProxy();
        }

        private class Proxy : RealProxy
        {
            private string _url;
            private string _userAgent;
            private int _timeout = 100000;

            public Proxy(Type type) : base(type)
            {
                var url = (XmlRpcUrlAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRpcUrlAttribute));
                _url = url?.Uri;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                try
                {
                    switch (method.Name)
                    {
                        case "get_Url": return new ReturnMessage(_url, null, 0, null, call);
                        case "set_Url": _url = (string)call.Args[0]; return new ReturnMessage(null, null, 0, null, call);
                        case "get_UserAgent": return new ReturnMessage(_userAgent, null, 0, null, call);
                        case "set_UserAgent": _userAgent = (string)call.Args[0]; return new ReturnMessage(null, null, 0, null, call);
                        case "get_Timeout": return new ReturnMessage(_timeout, null, 0, null, call);
                        case "set_Timeout": _timeout = (int)call.Args[0]; return new ReturnMessage(null, null, 0, null, call);
                    }
                    var name = ((XmlRpcMethodAttribute)Attribute.GetCustomAttribute(method, typeof(XmlRpcMethodAttribute)))?.Method ?? method.Name;
                    var answer = Send(name, call.Args);
                    return new ReturnMessage(XmlRpcValue.Map(answer, method.ReturnType), null, 0, null, call);
                }
                catch (Exception ex)
                {
                    return new ReturnMessage(ex, call);
                }
            }

            /// <summary>Posts one method call and reads the answer's value; a fault is thrown.</summary>
            private object Send(string methodName, object[] args)
            {
                var body = new XElement("methodCall", new XElement("methodName", methodName),
                    new XElement("params", args.Select(a => new XElement("param", XmlRpcValue.Write(a)))));
                // When the interface has no XmlRpcUrl and no Url was set, _url is null and
                // WebRequest.Create throws an ArgumentNullException in this stub, where
                // CookComputing.XmlRpc raises its own missing-URL exception.
                var request = (HttpWebRequest)WebRequest.Create(_url);
                request.Method = "POST";
                request.ContentType = "text/xml";
                request.UserAgent = _userAgent;
                request.Timeout = _timeout;
                var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>" + body);
                request.ContentLength = bytes.Length;
                using (var s = request.GetRequestStream())
                    s.Write(bytes, 0, bytes.Length);
                XDocument answer;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    answer = XDocument.Parse(reader.ReadToEnd());
                var fault = answer.Root.Element("fault");
                if (fault != null)
                {
                    var f = (Hashtable)XmlRpcValue.Read(fault.Element("value"));
                    throw new XmlRpcFaultException(Convert.ToInt32(f["faultCode"]), Convert.ToString(f["faultString"]));
                }
                return XmlRpcValue.Read(answer.Root.Element("params").Element("param").Element("value"));
            }
        }
    }

    /// <summary>XML-RPC values to and from .NET values.</summary>
    internal static class XmlRpcValue
    {
        public static XElement Write(object v)
        {
            XElement inner;
            switch (v)
            {
                // A null argument is sent as an empty string in this stub, unlike
                // CookComputing.XmlRpc, which rejects a null parameter with an exception instead
                // of sending it.
                case null: inner = new XElement("string", ""); break;
                case string s: inner = new XElement("string", s); break;
                case bool b: inner = new XElement("boolean", b ? "1" : "0"); break;
                case int i: inner = new XElement("int", i); break;
                case double d: inner = new XElement("double", d.ToString(CultureInfo.InvariantCulture)); break;
                case DateTime t: inner = new XElement("dateTime.iso8601", t.ToString("yyyyMMdd'T'HH:mm:ss")); break;
                case IDictionary h:
                    inner = new XElement("struct", h.Keys.Cast<object>().Select(k =>
                        new XElement("member", new XElement("name", k.ToString()), Write(h[k]))));
                    break;
                case IEnumerable e:
                    inner = new XElement("array", new XElement("data", e.Cast<object>().Select(Write)));
                    break;
                default:
                    var st = new XmlRpcStruct();
                    foreach (var p in v.GetType().GetProperties())
                        st[p.Name] = p.GetValue(v);
                    return Write(st);
            }
            return new XElement("value", inner);
        }

        /// <summary>Struct → XmlRpcStruct, array → object[], scalars to their .NET types.</summary>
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
                case "dateTime.iso8601": return DateTime.ParseExact(inner.Value, "yyyyMMdd'T'HH:mm:ss", CultureInfo.InvariantCulture);
                case "struct":
                    var st = new XmlRpcStruct();
                    foreach (var m in inner.Elements("member"))
                        st[m.Element("name").Value] = Read(m.Element("value"));
                    return st;
                case "array":
                    return inner.Element("data").Elements("value").Select(Read).ToArray();
                default: return inner.Value;
            }
        }

        /// <summary>Maps a read value onto the type the proxy method returns.</summary>
        public static object Map(object v, Type type)
        {
            if (type == typeof(void))
                return null;
            if (v == null || type.IsInstanceOfType(v) && !(v is object[] && type.IsArray && type != typeof(object[])))
                return v;
            if (type.IsArray && v is object[] items)
            {
                var element = type.GetElementType();
                var array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Map(items[i], element), i);
                return array;
            }
            if (v is XmlRpcStruct st && !typeof(IDictionary).IsAssignableFrom(type))
            {
                var o = Activator.CreateInstance(type);
                var ignore = ((XmlRpcMissingMappingAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRpcMissingMappingAttribute)))?.Action == MappingAction.Ignore;
                foreach (var p in type.GetProperties().Where(p => p.CanWrite))
                {
                    var name = ((XmlRpcMemberAttribute)Attribute.GetCustomAttribute(p, typeof(XmlRpcMemberAttribute)))?.Member ?? p.Name;
                    if (st.ContainsKey(name))
                        p.SetValue(o, Map(st[name], p.PropertyType));
                    else if (!ignore)
                        throw new XmlRpcFaultException(0, "Response lacks member " + p.Name + " of " + type.Name);
                }
                foreach (var f in type.GetFields().Where(f => st.ContainsKey(f.Name)))
                    f.SetValue(o, Map(st[f.Name], f.FieldType));
                return o;
            }
            if (type.IsEnum)
                return Enum.Parse(type, v.ToString());
            return Convert.ChangeType(v, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
