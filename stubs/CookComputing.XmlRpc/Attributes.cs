// Stand-in for CookComputing.XmlRpc: the attributes that name a proxy's URL and methods and tell
// how to map response structs onto classes.
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace CookComputing.XmlRpc
{
    /// <summary>What to do with a class member the response struct lacks.</summary>
    public enum MappingAction
    {
        Ignore,
        Error
    }

    [AttributeUsage(AttributeTargets.Interface)]
    public class XmlRpcUrlAttribute : Attribute
    {
        public XmlRpcUrlAttribute(string uri) { Uri = uri; }
        public string Uri { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method) { Method = method; }
        public string Method { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field)]
    public class XmlRpcMissingMappingAttribute : Attribute
    {
        public XmlRpcMissingMappingAttribute(MappingAction action) { Action = action; }
        public MappingAction Action { get; }
    }

    /// <summary>The struct member name a class member is read from, where the two differ.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class XmlRpcMemberAttribute : Attribute
    {
        public XmlRpcMemberAttribute(string member) { Member = member; }
        public string Member { get; }
    }

    /// <summary>An XML-RPC struct: member name to value.</summary>
    public class XmlRpcStruct : Hashtable
    {
    }

    /// <summary>A fault answered by the server.</summary>
    [Serializable]
    public class XmlRpcFaultException : Exception
    {
        public XmlRpcFaultException(int faultCode, string faultString) : base("Server returned a fault exception: [" + faultCode + "] " + faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        protected XmlRpcFaultException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            FaultCode = info.GetInt32("FaultCode");
            FaultString = info.GetString("FaultString");
        }

        public int FaultCode { get; }
        public string FaultString { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("FaultCode", FaultCode);
            info.AddValue("FaultString", FaultString);
        }
    }

    /// <summary>The settings of a proxy made by XmlRpcProxyGen.</summary>
    public interface IXmlRpcProxy
    {
        string Url { get; set; }
        string UserAgent { get; set; }
        int Timeout { get; set; }
    }
}
