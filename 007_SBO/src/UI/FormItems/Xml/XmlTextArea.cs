/*
 * Serializes an extended edit item. The scroll bar setting and an optional databind child form the
 * specific element, which is inserted into the base item XML in place of the $SPECIFIC$
 * placeholder.
 */
using System;
using System.Text;
using SBO.UI.FormItems.Xml;
using SAPbouiCOM;

namespace SBO.UI.FormItems.Xml
{
    public class XmlTextArea : XmlItem
    {
        public XmlTextArea(string uniqueId)
            : base(BoFormItemTypes.it_EXTEDIT, uniqueId)
        {
        }

        private BoScrollBars _scrollBars;
        public BoScrollBars ScrollBars
        {
            get { return _scrollBars; }
            set { _scrollBars = value; }
        }

        private string _databindAlias;
        public string DatabindAlias
        {
            get { return _databindAlias; }
            set { _databindAlias = value; }
        }

        private string _databindTable;
        public string DataBindTable
        {
            get { return _databindTable; }
            set { _databindTable = value; }
        }
	   


        public override string GetAsXml()
        {
            var specific = new StringBuilder();
            specific.Append("<specific ");
            // Convert.ToInt32 writes the enum's numeric value. ScrollBars is not set by the
            // constructor, so it holds the enum's zero value unless assigned.
            specific.AppendFormat("ScrollBars=\"{0}\" ", Convert.ToInt32(ScrollBars));
            specific.Append(">");

            // A binding is written only when an alias is present. The table value is inserted as
            // given, and a null table becomes an empty attribute.
            if (!String.IsNullOrEmpty(DatabindAlias))
            {
                specific.AppendFormat("<databind databound=\"1\" table=\"{0}\" alias=\"{1}\"/>", DataBindTable, DatabindAlias);
            }
            specific.Append("</specific>");

            return GetBaseXml().Replace("$SPECIFIC$", specific.ToString());
        }
    }
}
