using System.Collections.Generic;

namespace SBO.UI.Cockpit
{
    public enum CockpitColumns
    {
        One = 1,
        Two = 2
    }

    public enum CockpitRows
    {
        One = 1,
        Two = 2,
        Three = 3
    }

    /// <summary>
    /// A cockpit widget the add-on offers: its name, the form type that draws it, its size in
    /// cockpit cells, its image and the widget group it is listed under.
    /// </summary>
    public class WidgetRegistration
    {
        public string Name { get; set; }
        public string FormType { get; set; }
        public CockpitColumns Columns { get; set; }
        public CockpitRows Rows { get; set; }
        public string Image { get; set; }
        public string Group { get; set; }
    }

    /// <summary>
    /// The add-on's widgets, registered by the modules at start (SetupWidgets). A widget
    /// registered twice under one form type keeps the last registration.
    /// </summary>
    public static class WidgetRegistrator
    {
        private static readonly Dictionary<string, WidgetRegistration> _widgets = new Dictionary<string, WidgetRegistration>();

        public static IEnumerable<WidgetRegistration> Widgets => _widgets.Values;

        public static void RegisterWidget(string name, string formType, CockpitColumns columns, CockpitRows rows, string image, string group)
        {
            _widgets[formType] = new WidgetRegistration { Name = name, FormType = formType, Columns = columns, Rows = rows, Image = image, Group = group };
        }
    }
}
