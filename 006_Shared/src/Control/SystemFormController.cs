using SBO.UI;

namespace Shared.Control
{
    /// <summary>
    /// Tells the client's own forms from the add-on's by their form type.
    /// </summary>
    public static class SystemFormController
    {
        /// <summary>
        /// Whether the form type is one of the client's own forms (a number).
        /// </summary>
        public static bool IsSystemForm(string formType)
        {
            return B1Form.IsSystemForm(formType);
        }
    }
}
