using System.Drawing;
using System.Globalization;
using System.Text;
using SAPbouiCOM;

namespace SBO.UI.FormItems.Xml
{
    /// <summary>
    /// An item described as XML for a batch (see XmlGuiGenerator). Subclasses write their
    /// "specific" element into the $SPECIFIC$ placeholder of GetBaseXml.
    /// </summary>
    public abstract class XmlItem
    {
        protected XmlItem(BoFormItemTypes type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
            Width = 80;
            Height = 14;
            Visible = true;
            Enabled = true;
            AffectsFormMode = true;
            EditableInAddMode = true;
            EditableInFindMode = true;
            EditableInOkMode = true;
            Description = string.Empty;
            LinkTo = string.Empty;
        }

        public BoFormItemTypes Type { get; private set; }
        public string UniqueId { get; private set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public int FromPane { get; set; }
        public int ToPane { get; set; }
        public string LinkTo { get; set; }
        public string Description { get; set; }
        public bool AffectsFormMode { get; set; }
        public bool DisplayDesc { get; set; }
        public bool RightJustified { get; set; }

        /// <summary>
        /// The client's text style bits; 0 (normal) is not written.
        /// </summary>
        public int TextStyle { get; set; }

        /// <summary>
        /// The font size; 0 (the client's) is not written.
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// Fore and back colour as OLE colours; -1 (the client's) is not written.
        /// </summary>
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }

        /// <summary>
        /// Whether the user may edit the item in add, find and OK/update mode; a mode switched
        /// off is written as an auto-managed attribute.
        /// </summary>
        public bool EditableInAddMode { get; set; }
        public bool EditableInFindMode { get; set; }
        public bool EditableInOkMode { get; set; }

        public abstract string GetAsXml();

        /// <summary>
        /// The item element with its common attributes; the subclass replaces $SPECIFIC$ with its
        /// specific element. supp_zeros is written as "0" for edit fields to replace.
        /// </summary>
        protected string GetBaseXml()
        {
            // The look is written only where it differs from the client's.
            var look = new StringBuilder();
            if (TextStyle != 0) look.AppendFormat(CultureInfo.InvariantCulture, " text_style=\"{0}\"", TextStyle);
            if (FontSize > 0) look.AppendFormat(CultureInfo.InvariantCulture, " font_size=\"{0}\"", FontSize);
            if (!ForeColor.IsEmpty) look.AppendFormat(CultureInfo.InvariantCulture, " forecolor=\"{0}\"", ColorTranslator.ToOle(ForeColor));
            if (!BackColor.IsEmpty) look.AppendFormat(CultureInfo.InvariantCulture, " backcolor=\"{0}\"", ColorTranslator.ToOle(BackColor));

            var xml = new StringBuilder();
            xml.AppendFormat(CultureInfo.InvariantCulture,
                "<item uid=\"{0}\" type=\"{1}\" left=\"{2}\" top=\"{3}\" width=\"{4}\" height=\"{5}\" visible=\"{6}\" enabled=\"{7}\" from_pane=\"{8}\" to_pane=\"{9}\" linkto=\"{10}\" description=\"{11}\" AffectsFormMode=\"{12}\" disp_desc=\"{13}\" right_just=\"{14}\"{15} supp_zeros=\"0\">",
                TransformIllegalXmlChars(UniqueId), (int)Type, Left, Top, Width, Height, Flag(Visible), Flag(Enabled), FromPane, ToPane,
                TransformIllegalXmlChars(LinkTo), TransformIllegalXmlChars(Description), Flag(AffectsFormMode), Flag(DisplayDesc), Flag(RightJustified), look);
            var notEditable = 0;
            if (!EditableInAddMode) notEditable |= (int)BoAutoFormMode.afm_Add;
            if (!EditableInFindMode) notEditable |= (int)BoAutoFormMode.afm_Find;
            if (!EditableInOkMode) notEditable |= (int)BoAutoFormMode.afm_Ok;
            if (notEditable != 0)
                xml.AppendFormat(CultureInfo.InvariantCulture, "<AutoManagedAttribute><Attribute id=\"{0}\" frmModes=\"{1}\" val=\"0\"/></AutoManagedAttribute>", (int)BoAutoManagedAttr.ama_Editable, notEditable);
            xml.Append("$SPECIFIC$</item>");
            return xml.ToString();
        }

        /// <summary>
        /// Escapes a text for an XML attribute.
        /// </summary>
        protected static string TransformIllegalXmlChars(string text)
        {
            return (text ?? string.Empty).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        private static string Flag(bool value)
        {
            return value ? "1" : "0";
        }

        /// <summary>
        /// The databind element of a bound item, or nothing when unbound.
        /// </summary>
        protected static string GetDataBindXml(string table, string alias)
        {
            return string.IsNullOrEmpty(alias) ? string.Empty : string.Format("<databind databound=\"1\" table=\"{0}\" alias=\"{1}\"/>", TransformIllegalXmlChars(table), TransformIllegalXmlChars(alias));
        }
    }

    public class XmlStaticText : XmlItem
    {
        public XmlStaticText(string uniqueId, string caption) : base(BoFormItemTypes.it_STATIC, uniqueId)
        {
            Caption = caption;
        }

        public string Caption { get; set; }

        public override string GetAsXml()
        {
            return GetBaseXml().Replace("$SPECIFIC$", string.Format("<specific caption=\"{0}\"/>", TransformIllegalXmlChars(Caption)));
        }
    }

    /// <summary>
    /// A combo box with its valid values (value to description), in the order added.
    /// </summary>
    public class XmlComboBox : XmlItem
    {
        public XmlComboBox(string uniqueId) : this(BoFormItemTypes.it_COMBO_BOX, uniqueId)
        {
        }

        protected XmlComboBox(BoFormItemTypes type, string uniqueId) : base(type, uniqueId)
        {
            ValidValues = new System.Collections.Generic.Dictionary<string, string>();
        }

        public System.Collections.Generic.Dictionary<string, string> ValidValues { get; set; }
        public string DatabindAlias { get; set; }
        public string DataBindTable { get; set; }
        public int TabOrder { get; set; }

        protected virtual string SpecificAttributes()
        {
            return string.Format(CultureInfo.InvariantCulture, "TabOrder=\"{0}\" AffectsFormMode=\"{1}\"", TabOrder, AffectsFormMode ? 1 : 0);
        }

        public override string GetAsXml()
        {
            var specific = new StringBuilder();
            specific.AppendFormat("<specific {0}>", SpecificAttributes());
            specific.Append("<ValidValues><action type=\"add\">");
            if (ValidValues != null)
            {
                foreach (var validValue in ValidValues)
                    specific.AppendFormat("<ValidValue value=\"{0}\" description=\"{1}\"/>", TransformIllegalXmlChars(validValue.Key), TransformIllegalXmlChars(validValue.Value));
            }
            specific.Append("</action></ValidValues>");
            specific.Append(GetDataBindXml(DataBindTable, DatabindAlias));
            specific.Append("</specific>");
            return GetBaseXml().Replace("$SPECIFIC$", specific.ToString());
        }
    }

    /// <summary>
    /// A button with a drop-down list of choices.
    /// </summary>
    public class XmlButtonComboBox : XmlComboBox
    {
        public XmlButtonComboBox(string uniqueId, string caption) : base(BoFormItemTypes.it_BUTTON_COMBO, uniqueId)
        {
            Caption = caption;
        }

        public string Caption { get; set; }

        protected override string SpecificAttributes()
        {
            return string.Format("caption=\"{0}\" AffectsFormMode=\"{1}\"", TransformIllegalXmlChars(Caption), AffectsFormMode ? 1 : 0);
        }
    }

    /// <summary>
    /// A folder showing a pane; XmlGuiGenerator groups it with GroupWithUid.
    /// </summary>
    public class XmlFolder : XmlItem
    {
        public XmlFolder(string uniqueId, string caption, int pane, string groupWithUid) : base(BoFormItemTypes.it_FOLDER, uniqueId)
        {
            Caption = caption;
            Pane = pane;
            GroupWithUid = groupWithUid;
            Width = 100;
            Height = 19;
        }

        public string Caption { get; set; }
        public int Pane { get; set; }
        public string GroupWithUid { get; set; }

        public override string GetAsXml()
        {
            return GetBaseXml().Replace("$SPECIFIC$", string.Format(CultureInfo.InvariantCulture, "<specific caption=\"{0}\" pane=\"{1}\"/>", TransformIllegalXmlChars(Caption), Pane));
        }
    }

    /// <summary>
    /// An option button; the option buttons bound to one data source each hold their own ValOn.
    /// </summary>
    public class XmlOptionButton : XmlItem
    {
        public XmlOptionButton(string uniqueId, string caption) : base(BoFormItemTypes.it_OPTION_BUTTON, uniqueId)
        {
            Caption = caption;
            ValOn = "1";
            ValOff = "0";
        }

        public string Caption { get; set; }
        public string ValOn { get; set; }
        public string ValOff { get; set; }
        public string DatabindAlias { get; set; }
        public string DataBindTable { get; set; }

        public override string GetAsXml()
        {
            var specific = string.Format(CultureInfo.InvariantCulture, "<specific caption=\"{0}\" AffectsFormMode=\"{1}\" val_on=\"{2}\" val_off=\"{3}\">{4}</specific>",
                TransformIllegalXmlChars(Caption), AffectsFormMode ? 1 : 0, TransformIllegalXmlChars(ValOn), TransformIllegalXmlChars(ValOff), GetDataBindXml(DataBindTable, DatabindAlias));
            return GetBaseXml().Replace("$SPECIFIC$", specific);
        }
    }

    /// <summary>
    /// A linked button (golden arrow) that opens the record of the object type named by the item
    /// it is linked to (LinkTo).
    /// </summary>
    public class XmlLinkedButton : XmlItem
    {
        public XmlLinkedButton(string uniqueId, string linkedObjectType) : base(BoFormItemTypes.it_LINKED_BUTTON, uniqueId)
        {
            LinkedObjectType = linkedObjectType;
            Width = 12;
        }

        public string LinkedObjectType { get; set; }

        public override string GetAsXml()
        {
            return GetBaseXml().Replace("$SPECIFIC$", string.Format("<specific LinkedObjectType=\"{0}\"/>", TransformIllegalXmlChars(LinkedObjectType)));
        }
    }

    /// <summary>
    /// A user data source to add in a batch.
    /// </summary>
    public class XmlUserDatasource
    {
        public XmlUserDatasource(string uid, BoDataType type, int length = 0)
        {
            Uid = uid;
            Type = type;
            Length = length;
        }

        public string Uid { get; private set; }
        public BoDataType Type { get; private set; }
        public int Length { get; private set; }
    }

    /// <summary>
    /// A DB data source to add in a batch.
    /// </summary>
    public class XmlDBDataSource
    {
        public XmlDBDataSource(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
    }
}
