/*
 * Serializes a checkbox item. The caption, the form-mode flag and the on and off values become
 * attributes of a specific element, an optional databind child is added, and the result replaces
 * the placeholder in the base item XML. The constructor sets the on and off values to Y and N by
 * default.
 */
using System;
using System.Text;
using SBO.UI.FormItems.Xml;
using SAPbouiCOM;

namespace SBO.UI.FormItems.Xml
{
    public class XmlCheckBox : XmlItem
    {
        public XmlCheckBox(string uniqueId, string caption)
            : base(BoFormItemTypes.it_CHECK_BOX, uniqueId)
        {
            Caption = caption;

            ValOn = "Y";
            ValOff = "N";
        }

        #region Properties

        private string _caption;
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        private string _valOn;
        public string ValOn
        {
            get { return _valOn; }
            set { _valOn = value; }
        }

        private string _valOff;
        public string ValOff
        {
            get { return _valOff; }
            set { _valOff = value; }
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
	   

        #endregion properties

        public override string GetAsXml()
        {
            // This is assigned on every call, before the base XML is built, so any DisplayDesc
            // value a caller set is overwritten when the checkbox is serialized.
            DisplayDesc = false;

            var specific = new StringBuilder();
            specific.Append("<specific ");
            specific.AppendFormat("caption=\"{0}\" ", TransformIllegalXmlChars(Caption));
            // The boolean is written as 1 or 0, so true gives AffectsFormMode="1".
            specific.AppendFormat("AffectsFormMode=\"{0}\" ", AffectsFormMode ? 1: 0);
            specific.AppendFormat("val_on=\"{0}\" ", ValOn);
            specific.AppendFormat("val_off=\"{0}\" ", ValOff);
            specific.Append(">");

            // The binding is written only when an alias is given. A null table then appears as an
            // empty table attribute, because String.Format renders null as an empty string.
            if (!String.IsNullOrEmpty(DatabindAlias))
            {
                specific.AppendFormat("<databind databound=\"1\" table=\"{0}\" alias=\"{1}\"/>", DataBindTable, DatabindAlias);
            }
            specific.Append("</specific>");

            return GetBaseXml().Replace("$SPECIFIC$", specific.ToString());
        }
    }
}
