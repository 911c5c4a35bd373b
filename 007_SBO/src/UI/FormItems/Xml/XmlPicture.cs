/*
 * Serializes a picture item. The Picture property becomes an attribute of a specific element, an
 * optional databind child is added when an alias is set, and the result replaces the $SPECIFIC$
 * placeholder in the base item XML.
 */
using System;
using System.Text;
using SBO.UI.FormItems.Xml;
using SAPbouiCOM;

namespace SBO.UI.FormItems.Xml
{
	public class XmlPicture : XmlItem
	{
		public XmlPicture(string uniqueId)
			: base(BoFormItemTypes.it_PICTURE, uniqueId)
		{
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
	   
		private string _picture;
		public string Picture
		{
			get { return _picture; }
			set { _picture = value; }
		}


		public override string GetAsXml()
		{
			var specific = new StringBuilder();
			specific.Append("<specific ");
			specific.AppendFormat("Picture=\"{0}\" ", Picture);
			specific.Append(">");

			// Without an alias no binding is written, even if a table is set.
			if (!String.IsNullOrEmpty(DatabindAlias))
			{
				specific.AppendFormat("<databind databound=\"1\" table=\"{0}\" alias=\"{1}\"/>", DataBindTable, DatabindAlias);
			}
			specific.Append("</specific>");

			return GetBaseXml().Replace("$SPECIFIC$", specific.ToString());
		}
	}
}
