using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SBO.UI
{
    /// <summary>
    /// An item of a form as the form's XML describes it: its panes and its data binding.
    /// </summary>
    public class XmlItemInfo
    {
        public string UniqueId { get; private set; }
        public int FromPane { get; private set; }
        public int ToPane { get; private set; }
        public bool DataBound { get; private set; }
        public string DataTable { get; private set; }
        public string DataAlias { get; private set; }

        public XmlItemInfo(string uniqueId, int fromPane, int toPane, bool dataBound, string dataTable, string dataAlias)
        {
            UniqueId = uniqueId;
            FromPane = fromPane;
            ToPane = toPane;
            DataBound = dataBound;
            DataTable = dataTable ?? string.Empty;
            DataAlias = dataAlias ?? string.Empty;
        }
    }

    /// <summary>
    /// Reads the items of a form from the form's XML (the client gives no other way to read all
    /// of an item's settings at once).
    /// </summary>
    public static class XmlItemController
    {
        public static IEnumerable<XmlItemInfo> GetAllItems(B1Form form)
        {
            var document = XDocument.Parse(form.GetAsXml());
            return document.Descendants("item").Where(i => i.Attribute("type") != null).Select(i =>
            {
                var bind = i.Descendants("databind").FirstOrDefault();
                return new XmlItemInfo((string)i.Attribute("uid"), Number(i, "from_pane"), Number(i, "to_pane"),
                    bind != null && (string)bind.Attribute("databound") == "1", bind == null ? null : (string)bind.Attribute("table"), bind == null ? null : (string)bind.Attribute("alias"));
            }).ToList();
        }

        private static int Number(XElement item, string attribute)
        {
            int value;
            return int.TryParse((string)item.Attribute(attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
