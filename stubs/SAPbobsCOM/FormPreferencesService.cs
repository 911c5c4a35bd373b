// Stand-in for the client's DI API (SAPbobsCOM): the form preferences service of CompanyService
// (GetBusinessService): a user's column layout of a form (CPRF rows), read and replaced, and kept
// in or read from an XML file (root ColumnsPreferences).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SAPbobsCOM
{
    public enum FormPreferencesServiceDataInterfaces { fpsdiColumnsPreferencesParams = 0, fpsdiColumnsPreferences = 1 }

    public class ColumnsPreferencesParams
    {
        public int User { get; set; }
        public string FormID { get; set; } = string.Empty;
    }

    public class ColumnPreferences
    {
        public string FormID { get; set; } = string.Empty;
        public string ItemNumber { get; set; } = string.Empty;
        public string Column { get; set; } = string.Empty;
        public int User { get; set; }
        public BoYesNoEnum VisibleInForm { get; set; } = BoYesNoEnum.tYES;
        public int Width { get; set; }
    }

    public class ColumnsPreferences
    {
        internal readonly List<ColumnPreferences> Items = new List<ColumnPreferences>();

        public int Count => Items.Count;

        public ColumnPreferences Item(object index) => Items[Convert.ToInt32(index)];

        /// <summary>Writes the layout as XML.</summary>
        public void ToXMLFile(string fileName)
        {
            new XElement("ColumnsPreferences", Items.Select(c => new XElement("ColumnPreferences",
                new XElement("FormID", c.FormID), new XElement("ItemNumber", c.ItemNumber), new XElement("Column", c.Column), new XElement("User", c.User),
                new XElement("VisibleInForm", Company.YN(c.VisibleInForm)), new XElement("Width", c.Width)))).Save(fileName);
        }

        internal static ColumnsPreferences FromXml(XElement root)
        {
            var prefs = new ColumnsPreferences();
            prefs.Items.AddRange(root.Elements("ColumnPreferences").Select(e => new ColumnPreferences
            {
                FormID = (string)e.Element("FormID") ?? string.Empty, ItemNumber = (string)e.Element("ItemNumber") ?? string.Empty,
                Column = (string)e.Element("Column") ?? string.Empty, User = (int?)e.Element("User") ?? 0,
                VisibleInForm = Company.YN((string)e.Element("VisibleInForm")), Width = (int?)e.Element("Width") ?? 0
            }));
            return prefs;
        }
    }

    public class FormPreferencesService
    {
        private readonly Company _company;

        internal FormPreferencesService(Company company)
        {
            _company = company;
        }

        public object GetDataInterface(FormPreferencesServiceDataInterfaces dataInterface) =>
            dataInterface == FormPreferencesServiceDataInterfaces.fpsdiColumnsPreferencesParams ? (object)new ColumnsPreferencesParams() : new ColumnsPreferences();

        public object GetDataInterfaceFromXMLFile(string fileName) => ColumnsPreferences.FromXml(XElement.Load(fileName));

        /// <summary>The user's column layout of the form.</summary>
        public ColumnsPreferences GetColumnsPreferences(ColumnsPreferencesParams prefsParams)
        {
            var prefs = new ColumnsPreferences();
            prefs.Items.AddRange(_company.Rows("SELECT * FROM \"CPRF\" WHERE \"UserSign\" = @p0 AND \"FormID\" = @p1 ORDER BY \"ItemID\", \"ColID\"", prefsParams.User, prefsParams.FormID)
                .Select(r => new ColumnPreferences
                {
                    FormID = Convert.ToString(r["FormID"]), ItemNumber = Convert.ToString(r["ItemID"]), Column = Convert.ToString(r["ColID"]),
                    User = prefsParams.User, VisibleInForm = Company.YN(r["VisInForm"]), Width = Convert.ToInt32(r["Width"])
                }));
            return prefs;
        }

        /// <summary>Replaces the user's column layout of the form; an unknown user throws.</summary>
        public void UpdateColumnsPreferences(ColumnsPreferencesParams prefsParams, ColumnsPreferences prefs)
        {
            if (_company.Scalar("SELECT 1 FROM \"OUSR\" WHERE \"INTERNAL_K\" = @p0", prefsParams.User) == null) throw _company.Error(-2028, "User " + prefsParams.User + " not found");
            _company.Exec("DELETE FROM \"CPRF\" WHERE \"UserSign\" = @p0 AND \"FormID\" = @p1", prefsParams.User, prefsParams.FormID);
            foreach (var c in prefs.Items)
            {
                _company.Exec("INSERT INTO \"CPRF\" (\"FormID\", \"ItemID\", \"ColID\", \"UserSign\", \"VisInForm\", \"Width\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    prefsParams.FormID, c.ItemNumber, c.Column, prefsParams.User, Company.YN(c.VisibleInForm), c.Width);
            }
        }
    }
}
