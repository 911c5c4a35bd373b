// Stand-in for the client's UI API (SAPbouiCOM): forms as XML. LoadBatchActions reads
// <Application><forms><action type="add|update"><form ...> with its data sources,
// choose-from-lists, items (actions add, update, remove, group) and settings; Form.GetAsXML writes
// the same shape, so a form saved as XML loads back with its items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace SAPbouiCOM
{
    internal static class XmlText
    {
        internal static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        /// <summary>The first of the attributes present (any letter case), or null.</summary>
        internal static string A(XmlElement e, params string[] names)
        {
            foreach (var name in names)
                foreach (XmlAttribute a in e.Attributes)
                    if (string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)) return a.Value;
            return null;
        }

        internal static IEnumerable<XmlElement> Children(XmlNode e, string name)
        {
            return e.ChildNodes.OfType<XmlElement>().Where(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal static void Int(XmlElement e, Action<int> set, params string[] names)
        {
            var v = A(e, names);
            if (v != null) set(Values.Int(v));
        }

        internal static void Flag(XmlElement e, Action<bool> set, params string[] names)
        {
            var v = A(e, names);
            if (v != null) set(Values.Flag(v));
        }

        internal static void Text(XmlElement e, Action<string> set, params string[] names)
        {
            var v = A(e, names);
            if (v != null) set(v);
        }
    }

    internal static class FormXml
    {
        /// <summary>Applies a batch; errors are collected (see GetLastBatchResults). Returns the UIDs of the forms touched.</summary>
        internal static List<string> Batch(Application application, string xml, string uidOverride, List<string> errors, string typeFallback = null)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            var touched = new List<string>();
            foreach (XmlElement action in doc.SelectNodes("//forms/action").OfType<XmlElement>())
                foreach (var formElement in XmlText.Children(action, "form"))
                {
                    try
                    {
                        var type = (XmlText.A(action, "type") ?? "add").ToLowerInvariant();
                        var uid = uidOverride ?? XmlText.A(formElement, "uid", "UniqueID") ?? string.Empty;
                        Form form;
                        if (type == "add")
                            form = application.Forms.Create(uid, XmlText.A(formElement, "FormType", "appformnumber") ?? typeFallback ?? string.Empty, false);
                        else
                            form = application.Forms.Item(uid);
                        if (type == "remove") { form.Close(); continue; }
                        ApplyForm(form, formElement, errors);
                        touched.Add(form.UniqueID);
                    }
                    catch (Exception e)
                    {
                        errors.Add(e.Message);
                    }
                }
            return touched;
        }

        /// <summary>Creates one form from XML (a form creation's XmlData); the first error is thrown.</summary>
        internal static string Load(Application application, string xml, string uid, string type)
        {
            var errors = new List<string>();
            var touched = Batch(application, xml, string.IsNullOrEmpty(uid) ? null : uid, errors, string.IsNullOrEmpty(type) ? null : type);
            if (errors.Count > 0) throw Errors.Com(errors[0]);
            // A form of a user-defined object starts on a new record, as one made from creation parameters.
            UdoForms.AddDataSources(application, application.Forms.Item(touched.Single()));
            return touched.Single();
        }

        private static void ApplyForm(Form form, XmlElement e, List<string> errors)
        {
            XmlText.Text(e, v => form.Title = v, "title");
            XmlText.Int(e, v => form.BorderStyle = (BoFormBorderStyle)v, "BorderStyle");
            XmlText.Int(e, v => form.Left = v, "left");
            XmlText.Int(e, v => form.Top = v, "top");
            XmlText.Int(e, v => form.Width = v, "width");
            XmlText.Int(e, v => form.Height = v, "height");
            XmlText.Int(e, v => form.ClientWidth = v, "client_width");
            XmlText.Int(e, v => form.ClientHeight = v, "client_height");
            XmlText.Int(e, v => form.PaneLevel = v, "pane");
            XmlText.Text(e, v => form.DefButton = v, "default_button");
            XmlText.Flag(e, v => form.AutoManaged = v, "AutoManaged");
            XmlText.Int(e, v => form.SupportedModes = v, "SupportedModes");
            XmlText.Text(e, v => form.BusinessObject.Type = v, "ObjectType");
            foreach (var sources in XmlText.Children(e, "datasources"))
            {
                foreach (var ds in Actions(sources, "dbdatasources"))
                    Try(errors, () => form.DataSources.DBDataSources.Add(XmlText.A(ds, "tablename")));
                foreach (var ds in Actions(sources, "userdatasources"))
                    Try(errors, () => form.DataSources.UserDataSources.Add(XmlText.A(ds, "uid"), (BoDataType)Values.Int(XmlText.A(ds, "type"), 1), Values.Int(XmlText.A(ds, "size"))));
                foreach (var tables in XmlText.Children(sources, "DataTables"))
                    foreach (var table in XmlText.Children(tables, "DataTable"))
                        Try(errors, () =>
                        {
                            var dt = form.DataSources.DataTables.Add(XmlText.A(table, "Uid"));
                            foreach (var columns in XmlText.Children(table, "Columns"))
                                foreach (var c in XmlText.Children(columns, "Column"))
                                    dt.Columns.Add(XmlText.A(c, "Uid"), (BoFieldsType)Values.Int(XmlText.A(c, "Type"), 1), Values.Int(XmlText.A(c, "MaxLength")));
                        });
            }
            foreach (var cfl in Actions(e, "ChooseFromListCollection"))
                Try(errors, () =>
                {
                    var list = form.ChooseFromLists.Add(new ChooseFromListCreationParams { UniqueID = XmlText.A(cfl, "UniqueID"), ObjectType = XmlText.A(cfl, "ObjectType"), MultiSelection = Values.Flag(XmlText.A(cfl, "MultiSelection") ?? "0") });
                    var conditions = new Conditions();
                    foreach (XmlElement c in cfl.SelectNodes(".//condition"))
                    {
                        var n = conditions.Add();
                        n.Alias = XmlText.A(c, "alias") ?? string.Empty;
                        n.Operation = (BoConditionOperation)Values.Int(XmlText.A(c, "operation"), 1);
                        n.CondVal = XmlText.A(c, "cond_value") ?? string.Empty;
                        n.CondEndVal = XmlText.A(c, "cond_end_val") ?? string.Empty;
                        n.Relationship = (BoConditionRelationship)Values.Int(XmlText.A(c, "relationship"));
                        n.BracketOpenNum = Values.Int(XmlText.A(c, "bracket_open_num"));
                        n.BracketCloseNum = Values.Int(XmlText.A(c, "bracket_close_num"));
                    }
                    list.SetConditions(conditions);
                });
            foreach (var items in XmlText.Children(e, "items"))
                foreach (var action in XmlText.Children(items, "action"))
                {
                    var type = (XmlText.A(action, "type") ?? "add").ToLowerInvariant();
                    var elements = XmlText.Children(action, "item").ToList();
                    if (type == "group")
                    {
                        Try(errors, () =>
                        {
                            var first = elements.Select(i => XmlText.A(i, "uid")).FirstOrDefault();
                            foreach (var other in elements.Skip(1))
                                ((GroupedItem)form.Items.Item(XmlText.A(other, "uid")).Specific).GroupWith(first);
                        });
                        continue;
                    }
                    foreach (var element in elements)
                        Try(errors, () =>
                        {
                            var uid = XmlText.A(element, "uid");
                            if (type == "remove") { form.Items.Remove(uid); return; }
                            var item = type == "add" ? form.Items.Add(uid, (BoFormItemTypes)Values.Int(XmlText.A(element, "type"), 16)) : form.Items.Item(uid);
                            ApplyItem(item, element);
                        });
                }
            foreach (var browser in XmlText.Children(e, "DataBrowser"))
                XmlText.Text(browser, v => form.DataBrowser.BrowseBy = v, "BrowseBy");
            foreach (var settings in XmlText.Children(e, "Settings"))
            {
                XmlText.Flag(settings, v => form.Settings.Enabled = v, "Enabled");
                XmlText.Text(settings, v => form.Settings.MatrixUID = v, "MatrixUID");
            }
            XmlText.Flag(e, v => form.Visible = v, "visible");
        }

        private static IEnumerable<XmlElement> Actions(XmlElement parent, string name)
        {
            return XmlText.Children(parent, name).SelectMany(c => XmlText.Children(c, "action")).SelectMany(a => a.ChildNodes.OfType<XmlElement>());
        }

        private static void Try(List<string> errors, Action action)
        {
            try { action(); }
            catch (Exception e) { errors.Add(e.Message); }
        }

        private static void ApplyItem(Item item, XmlElement e)
        {
            XmlText.Int(e, v => item.Left = v, "left");
            XmlText.Int(e, v => item.Top = v, "top");
            XmlText.Int(e, v => item.Width = v, "width");
            XmlText.Int(e, v => item.Height = v, "height");
            XmlText.Flag(e, v => item.Visible = v, "visible");
            XmlText.Flag(e, v => item.Enabled = v, "enabled");
            XmlText.Int(e, v => item.FromPane = v, "from_pane");
            XmlText.Int(e, v => item.ToPane = v, "to_pane");
            XmlText.Text(e, v => item.LinkTo = v, "linkto");
            XmlText.Text(e, v => item.Description = v, "description");
            XmlText.Flag(e, v => item.AffectsFormMode = v, "AffectsFormMode");
            XmlText.Flag(e, v => item.DisplayDesc = v, "disp_desc");
            XmlText.Flag(e, v => item.RightJustified = v, "right_just");
            XmlText.Int(e, v => item.TextStyle = v, "text_style");
            XmlText.Int(e, v => item.FontSize = v, "font_size");
            XmlText.Int(e, v => item.ForeColor = v, "forecolor");
            XmlText.Int(e, v => item.BackColor = v, "backcolor");
            foreach (XmlElement a in e.SelectNodes("AutoManagedAttribute/Attribute"))
                item.SetAutoManagedAttribute((BoAutoManagedAttr)Values.Int(XmlText.A(a, "id"), 1), Values.Int(XmlText.A(a, "frmModes")), BoModeVisualBehavior.mvb_False);
            var specific = XmlText.Children(e, "specific").FirstOrDefault();
            var s = item.Specific;
            if (s is EditText edit)
                XmlText.Flag(e, v => edit.SuppressZeros = v, "supp_zeros");
            if (specific == null) return;
            Bind(specific, (s as ItemSpecific)?.Slot.DataBind);
            ReadValidValues(specific, (s as ItemSpecific)?.Slot.ValidValues);
            switch (s)
            {
                case EditText t:
                    XmlText.Int(specific, v => t.TabOrder = v, "TabOrder");
                    XmlText.Flag(specific, v => t.IsPassword = v, "IsPassword");
                    XmlText.Text(specific, v => t.ChooseFromListUID = v, "ChooseFromListUID");
                    XmlText.Text(specific, v => t.ChooseFromListAlias = v, "ChooseFromListAlias");
                    XmlText.Int(specific, v => t.ScrollBars = (BoScrollBars)v, "ScrollBars");
                    break;
                case StaticText t:
                    XmlText.Text(specific, v => t.Caption = v, "caption");
                    break;
                case Button t:
                    XmlText.Text(specific, v => t.Caption = v, "caption");
                    XmlText.Text(specific, v => { t.Image = v; t.Type = BoButtonTypes.bt_Image; }, "image");
                    XmlText.Text(specific, v => t.ChooseFromListUID = v, "ChooseFromListUID");
                    break;
                case CheckBox t:
                    XmlText.Text(specific, v => t.Caption = v, "caption");
                    XmlText.Text(specific, v => t.ValOn = v, "val_on");
                    XmlText.Text(specific, v => t.ValOff = v, "val_off");
                    break;
                case ComboBox t:
                    XmlText.Int(specific, v => t.ExpandType = (BoExpandType)v, "ExpandType");
                    if (t is ButtonCombo bc) XmlText.Text(specific, v => bc.Caption = v, "caption");
                    break;
                case GroupedItem t:
                    XmlText.Text(specific, v => t.Caption = v, "caption");
                    XmlText.Text(specific, v => t.ValOn = v, "val_on");
                    XmlText.Text(specific, v => t.ValOff = v, "val_off");
                    if (t is Folder f) XmlText.Int(specific, v => f.Pane = v, "pane");
                    break;
                case PictureBox t:
                    XmlText.Text(specific, v => t.Picture = v, "Picture");
                    break;
                case LinkedButton t:
                    XmlText.Int(specific, v => t.LinkedObject = (BoLinkedObject)v, "LinkedObject");
                    XmlText.Text(specific, v => t.LinkedObjectType = v, "LinkedObjectType");
                    XmlText.Text(specific, v => t.LinkedFormXmlPath = v, "LinkedFormXmlPath");
                    break;
                case ActiveX t:
                    XmlText.Text(specific, v => t.ClassID = v, "ClassID");
                    break;
                case Grid t:
                    XmlText.Int(specific, v => t.SelectionMode = (BoMatrixSelect)v, "SelectionMode");
                    XmlText.Int(specific, v => t.CollapseLevel = v, "CollapseLevel");
                    XmlText.Text(specific, v => t.DataTable = item.Form.DataSources.DataTables.Item(v), "DataTable");
                    break;
                case Matrix t:
                    XmlText.Int(specific, v => t.SelectionMode = (BoMatrixSelect)v, "SelectionMode");
                    foreach (var c in Actions(specific, "columns"))
                    {
                        var column = t.Columns.Add(XmlText.A(c, "uid"), (BoFormItemTypes)Values.Int(XmlText.A(c, "type"), 16));
                        XmlText.Text(c, v => column.TitleObject.Caption = v, "title");
                        XmlText.Flag(c, v => column.TitleObject.Sortable = v, "sortable");
                        XmlText.Text(c, v => column.Description = v, "description");
                        XmlText.Flag(c, v => column.Visible = v, "visible");
                        XmlText.Flag(c, v => column.Editable = v, "editable");
                        XmlText.Int(c, v => column.Width = v, "width");
                        XmlText.Flag(c, v => column.AffectsFormMode = v, "AffectsFormMode");
                        XmlText.Flag(c, v => column.DisplayDesc = v, "disp_desc");
                        XmlText.Flag(c, v => column.RightJustified = v, "right_just");
                        XmlText.Text(c, v => column.ValOn = v, "val_on");
                        XmlText.Text(c, v => column.ValOff = v, "val_off");
                        XmlText.Text(c, v => column.ChooseFromListUID = v, "ChooseFromListUID");
                        XmlText.Text(c, v => column.ChooseFromListAlias = v, "ChooseFromListAlias");
                        XmlText.Int(c, v => column.ExpandType = (BoExpandType)v, "ExpandType");
                        Bind(c, column.DataBind);
                        ReadValidValues(c, column.ValidValues);
                    }
                    break;
            }
        }

        private static void Bind(XmlElement parent, DataBind bind)
        {
            var e = XmlText.Children(parent, "databind").FirstOrDefault();
            if (e == null || bind == null || !Values.Flag(XmlText.A(e, "databound") ?? "0")) return;
            bind.SetBound(true, XmlText.A(e, "table") ?? string.Empty, XmlText.A(e, "alias") ?? string.Empty);
        }

        private static void ReadValidValues(XmlElement parent, ValidValues values)
        {
            if (values == null) return;
            foreach (var v in Actions(parent, "ValidValues"))
                values.Add(XmlText.A(v, "value"), XmlText.A(v, "description") ?? string.Empty);
        }

        // ----- writing -----

        /// <summary>The form in the batch shape (an add action), with everything LoadBatchActions reads.</summary>
        internal static string Write(Form form)
        {
            var x = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-16\"?><Application><forms><action type=\"add\">");
            x.AppendFormat("<form appformnumber=\"{0}\" FormType=\"{0}\" uid=\"{1}\" title=\"{2}\" BorderStyle=\"{3}\" visible=\"{4}\" left=\"{5}\" top=\"{6}\" width=\"{7}\" height=\"{8}\" client_width=\"{9}\" client_height=\"{10}\" pane=\"{11}\" default_button=\"{12}\" AutoManaged=\"{13}\" SupportedModes=\"{14}\" ObjectType=\"{15}\">",
                E(form.TypeEx), E(form.UniqueID), E(form.Title), (int)form.BorderStyle, B(form.Visible), form.Left, form.Top, form.Width, form.Height,
                form.ClientWidth, form.ClientHeight, form.PaneLevel, E(form.DefButton), B(form.AutoManaged), form.SupportedModes, E(form.BusinessObject.Type));
            x.Append("<datasources><dbdatasources><action type=\"add\">");
            foreach (DBDataSource ds in form.DataSources.DBDataSources) x.AppendFormat("<datasource tablename=\"{0}\"/>", E(ds.TableName));
            x.Append("</action></dbdatasources><userdatasources><action type=\"add\">");
            foreach (UserDataSource ds in form.DataSources.UserDataSources) x.AppendFormat("<datasource uid=\"{0}\" type=\"{1}\" size=\"{2}\"/>", E(ds.UID), (int)ds.DataType, ds.Length);
            x.Append("</action></userdatasources><DataTables>");
            foreach (DataTable dt in form.DataSources.DataTables)
            {
                x.AppendFormat("<DataTable Uid=\"{0}\"><Columns>", E(dt.UniqueID));
                foreach (DataColumn c in dt.Columns) x.AppendFormat("<Column Uid=\"{0}\" Type=\"{1}\" MaxLength=\"{2}\"/>", E(c.Name), (int)c.Type, c.MaxLength);
                x.Append("</Columns></DataTable>");
            }
            x.Append("</DataTables></datasources><ChooseFromListCollection><action type=\"add\">");
            foreach (ChooseFromList cfl in form.ChooseFromLists)
            {
                x.AppendFormat("<ChooseFromList UniqueID=\"{0}\" ObjectType=\"{1}\" MultiSelection=\"{2}\" IsSystem=\"{3}\">", E(cfl.UniqueID), E(cfl.ObjectType), B(cfl.MultiSelection), B(cfl.IsSystem));
                var conditions = cfl.Current.GetAsXML();
                x.Append(conditions.Substring(conditions.IndexOf("<conditions>", StringComparison.Ordinal)));
                x.Append("</ChooseFromList>");
            }
            x.Append("</action></ChooseFromListCollection><items><action type=\"add\">");
            foreach (Item item in form.Items) WriteItem(x, item);
            x.Append("</action></items>");
            var groups = form.Items.List.Select(i => i.Specific).OfType<GroupedItem>().Select(g => g.Group).Where(g => g.Count > 1).Distinct().ToList();
            foreach (var group in groups)
            {
                x.Append("<items><action type=\"group\">");
                foreach (var member in group) x.AppendFormat("<item uid=\"{0}\"/>", E(member.UniqueID));
                x.Append("</action></items>");
            }
            x.AppendFormat("<Settings Enabled=\"{0}\" MatrixUID=\"{1}\"/>", B(form.Settings.Enabled), E(form.Settings.MatrixUID));
            if (form.DataBrowser.BrowseBy.Length > 0) x.AppendFormat("<DataBrowser BrowseBy=\"{0}\"/>", E(form.DataBrowser.BrowseBy));
            return x.Append("</form></action></forms></Application>").ToString();
        }

        private static void WriteItem(StringBuilder x, Item item)
        {
            var s = item.Specific;
            x.AppendFormat("<item uid=\"{0}\" type=\"{1}\" left=\"{2}\" top=\"{3}\" width=\"{4}\" height=\"{5}\" visible=\"{6}\" enabled=\"{7}\" from_pane=\"{8}\" to_pane=\"{9}\" linkto=\"{10}\" description=\"{11}\" AffectsFormMode=\"{12}\" disp_desc=\"{13}\" right_just=\"{14}\" text_style=\"{15}\" font_size=\"{16}\" forecolor=\"{17}\" backcolor=\"{18}\" supp_zeros=\"{19}\">",
                E(item.UniqueID), (int)item.Type, item.Left, item.Top, item.Width, item.Height, B(item.Visible), B(item.Enabled), item.FromPane, item.ToPane,
                E(item.LinkTo), E(item.Description), B(item.AffectsFormMode), B(item.DisplayDesc), B(item.RightJustified), item.TextStyle, item.FontSize,
                item.ForeColor, item.BackColor, B((s as EditText)?.SuppressZeros ?? false));
            x.Append("<AutoManagedAttribute>");
            foreach (var a in item.AutoManagedOff) x.AppendFormat("<Attribute id=\"{0}\" frmModes=\"{1}\" value=\"0\"/>", (int)a.Key, a.Value);
            x.Append("</AutoManagedAttribute><specific");
            switch (s)
            {
                case EditText t: x.AppendFormat(" TabOrder=\"{0}\" IsPassword=\"{1}\" ChooseFromListUID=\"{2}\" ChooseFromListAlias=\"{3}\" ScrollBars=\"{4}\"", t.TabOrder, B(t.IsPassword), E(t.ChooseFromListUID), E(t.ChooseFromListAlias), (int)t.ScrollBars); break;
                case StaticText t: x.AppendFormat(" caption=\"{0}\"", E(t.Caption)); break;
                case Button t: x.AppendFormat(t.Type == BoButtonTypes.bt_Image ? " image=\"{1}\"" : " caption=\"{0}\"", E(t.Caption), E(t.Image)); x.AppendFormat(" ChooseFromListUID=\"{0}\"", E(t.ChooseFromListUID)); break;
                case CheckBox t: x.AppendFormat(" caption=\"{0}\" val_on=\"{1}\" val_off=\"{2}\"", E(t.Caption), E(t.ValOn), E(t.ValOff)); break;
                case ButtonCombo t: x.AppendFormat(" caption=\"{0}\" ExpandType=\"{1}\"", E(t.Caption), (int)t.ExpandType); break;
                case ComboBox t: x.AppendFormat(" ExpandType=\"{0}\"", (int)t.ExpandType); break;
                case Folder t: x.AppendFormat(" caption=\"{0}\" val_on=\"{1}\" val_off=\"{2}\" pane=\"{3}\"", E(t.Caption), E(t.ValOn), E(t.ValOff), t.Pane); break;
                case GroupedItem t: x.AppendFormat(" caption=\"{0}\" val_on=\"{1}\" val_off=\"{2}\"", E(t.Caption), E(t.ValOn), E(t.ValOff)); break;
                case PictureBox t: x.AppendFormat(" Picture=\"{0}\"", E(item.DataBind.DataBound ? string.Empty : t.Picture)); break;
                case LinkedButton t: x.AppendFormat(" LinkedObject=\"{0}\" LinkedObjectType=\"{1}\" LinkedFormXmlPath=\"{2}\"", (int)t.LinkedObject, E(t.LinkedObjectType), E(t.LinkedFormXmlPath)); break;
                case ActiveX t: x.AppendFormat(" ClassID=\"{0}\"", E(t.ClassID)); break;
                case Grid t: x.AppendFormat(" SelectionMode=\"{0}\" CollapseLevel=\"{1}\" DataTable=\"{2}\"", (int)t.SelectionMode, t.CollapseLevel, E(t.DataTable?.UniqueID)); break;
                case Matrix t: x.AppendFormat(" SelectionMode=\"{0}\"", (int)t.SelectionMode); break;
            }
            x.Append(">");
            if (s is ItemSpecific specific && !(s is Matrix) && !(s is Grid))
            {
                WriteBind(x, item.DataBind);
                if (s is ComboBox) WriteValidValues(x, specific.Slot.ValidValues);
            }
            if (s is Matrix matrix)
            {
                x.Append("<columns><action type=\"add\">");
                foreach (Column c in matrix.Columns)
                {
                    x.AppendFormat("<column uid=\"{0}\" type=\"{1}\" title=\"{2}\" sortable=\"{3}\" description=\"{4}\" visible=\"{5}\" editable=\"{6}\" width=\"{7}\" AffectsFormMode=\"{8}\" disp_desc=\"{9}\" right_just=\"{10}\" val_on=\"{11}\" val_off=\"{12}\" ChooseFromListUID=\"{13}\" ChooseFromListAlias=\"{14}\" ExpandType=\"{15}\">",
                        E(c.UniqueID), (int)c.Type, E(c.TitleObject.Caption), B(c.TitleObject.Sortable), E(c.Description), B(c.Visible), B(c.Editable), c.Width, B(c.AffectsFormMode),
                        B(c.DisplayDesc), B(c.RightJustified), E(c.ValOn), E(c.ValOff), E(c.ChooseFromListUID), E(c.ChooseFromListAlias), (int)c.ExpandType);
                    WriteBind(x, c.DataBind);
                    WriteValidValues(x, c.ValidValues);
                    x.Append("</column>");
                }
                x.Append("</action></columns>");
            }
            x.Append("</specific></item>");
        }

        private static void WriteBind(StringBuilder x, DataBind bind)
        {
            if (bind.DataBound) x.AppendFormat("<databind databound=\"1\" table=\"{0}\" alias=\"{1}\"/>", E(bind.TableName), E(bind.Alias));
        }

        private static void WriteValidValues(StringBuilder x, ValidValues values)
        {
            if (values.Count == 0) return;
            x.Append("<ValidValues><action type=\"add\">");
            foreach (ValidValue v in values) x.AppendFormat("<ValidValue value=\"{0}\" description=\"{1}\"/>", E(v.Value), E(v.Description));
            x.Append("</action></ValidValues>");
        }

        private static string E(string s) => XmlText.Escape(s);

        private static string B(bool b) => b ? "1" : "0";
    }
}
