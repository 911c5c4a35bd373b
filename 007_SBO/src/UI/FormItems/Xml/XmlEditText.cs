/*
 * Serializes an edit text item. The tab order, the password flag and an optional choose-from-list
 * link go into a specific element, and an optional databind child binds the item to a table
 * column. The zero-suppression flag is then patched into the base item XML. Nothing is written
 * until GetAsXml is called, so properties may be set in any order.
 */
using System;
using System.Text;
using SBO.UI.FormItems.Xml;
using SAPbouiCOM;

namespace SBO.UI.FormItems.Xml
{
    public class XmlEditText : XmlItem
    {
        public XmlEditText(string uniqueId)
            : base(BoFormItemTypes.it_EDIT, uniqueId)
        {
            
        }

        private bool _suppressZeros;
        public bool SuppressZeros
        {
            get { return _suppressZeros; }
            set { _suppressZeros = value; }
        }

        private string _chooseFromListUid;
        public string ChooseFromListUid
        {
            get { return _chooseFromListUid; }
            set { _chooseFromListUid = value; }
        }

        private string _chooseFromListAlias;
        public string ChooseFromListAlias
        {
            get { return _chooseFromListAlias; }
            set { _chooseFromListAlias = value; }
        }

        private int _tabOrder;
        public int TabOrder
        {
            get { return _tabOrder; }
            set { _tabOrder = value; }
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

        private bool _isPassword;
        public bool IsPassword
        {
            get { return _isPassword; }
            set { _isPassword = value; }
        }
        
        public override string GetAsXml()
        {
            var specific = new StringBuilder();
            specific.Append("<specific ");
            // TabOrder defaults to 0 and IsPassword to false, which gives TabOrder="0"
            // IsPassword="0" when neither is set.
            specific.AppendFormat("TabOrder=\"{0}\" ", TabOrder);
            specific.AppendFormat("IsPassword=\"{0}\" ", IsPassword? "1" : "0");
            // The alias is written together with the uid whenever the uid is non-empty. A null
            // alias then appears as an empty attribute.
            if (!String.IsNullOrEmpty(ChooseFromListUid))
            {
                specific.AppendFormat("ChooseFromListUID=\"{0}\" ", ChooseFromListUid);
                specific.AppendFormat("ChooseFromListAlias=\"{0}\" ", ChooseFromListAlias);
            }
            specific.Append(">");


            if (!String.IsNullOrEmpty(DatabindAlias))
            {
                specific.AppendFormat("<databind databound=\"1\" table=\"{0}\" alias=\"{1}\"/>", DataBindTable, DatabindAlias);
            }

            specific.Append("</specific>");
            // Only a literal supp_zeros="0" in the base XML is rewritten. That text is replaced
            // with the current flag, so SuppressZeros = true yields supp_zeros="1", and if the
            // text is absent the flag has no effect.
            return GetBaseXml().Replace("supp_zeros=\"0\"", "supp_zeros=\"" + (SuppressZeros ? 1 : 0) + "\"").Replace("$SPECIFIC$", specific.ToString());
        }
    }
}
