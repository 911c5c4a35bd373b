using System.Linq;
using SBO.ID;
using SBO.UI;

namespace SBO.Businesslogic.FormInfo
{
    /// <summary>
    /// A form type with its description: the title of an open form of that type, or the name of
    /// the client object the form type shows.
    /// </summary>
    public class TypeAndDescription
    {
        public string FormType { get; private set; }
        public string Description { get; private set; }

        public TypeAndDescription(string formType)
        {
            FormType = formType;
            var form = B1Form.GetFormsOfType(formType).FirstOrDefault();
            var entry = ClientObjectMap.Entries.FirstOrDefault(e => e.FormType == formType);
            Description = form != null ? form.Title : entry != null ? entry.Description : string.Empty;
        }
    }
}
