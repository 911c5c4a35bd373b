/*
 * Serializes a button item by building a specific element and inserting it into the base item XML
 * from XmlItem, for use in the form generator's batch. Caption, button type, image and the
 * optional choose-from-list link are plain properties that the caller sets before GetAsXml runs.
 */
using System;
using System.Text;
using SBO.UI.FormItems.Xml;
using SAPbouiCOM;

namespace SBO.UI.FormItems.Xml
{
    public class XmlButton : XmlItem
    {
        public XmlButton(string uniqueId, string caption)
            : base(BoFormItemTypes.it_BUTTON, uniqueId)
        {
            Caption = caption;
        }

        private string _caption;
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        private BoButtonTypes _buttonType;
        public BoButtonTypes ButtonType
        {
            get { return _buttonType; }
            set { _buttonType = value; }
        }

        private string _image;
        public string Image
        {
            get { return _image; }
            set { _image = value; }
        }

        private string _chooseFromListUid;
        public string ChooseFromListUid
        {
            get { return _chooseFromListUid; }
            set { _chooseFromListUid = value; }
        }

        public override string GetAsXml()
        {
            var specific = new StringBuilder();
            specific.Append("<specific ");
            // ButtonType is not set by the constructor, so it holds the enum's zero value until it
            // is assigned. Only bt_Image and bt_Caption are handled, and any other type throws
            // ArgumentOutOfRangeException.
            switch (ButtonType)
            {
            	case BoButtonTypes.bt_Image:
            		specific.AppendFormat("image=\"{0}\" ", Image);
                    break;
            	case BoButtonTypes.bt_Caption:
            		specific.AppendFormat("caption=\"{0}\" ", TransformIllegalXmlChars(Caption));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The attribute is left out when the uid is null or empty, so a button without a list
            // gets no link attribute at all.
            if (!String.IsNullOrEmpty(ChooseFromListUid))
            {
                specific.AppendFormat("ChooseFromListUID=\"{0}\" ", ChooseFromListUid);
            }

            specific.Append("/>");
            // String.Replace swaps every occurrence of the $SPECIFIC$ placeholder in the base XML.
            // If the placeholder is absent, the specific element is dropped.
            return GetBaseXml().Replace("$SPECIFIC$", specific.ToString());
        }
    }
}
