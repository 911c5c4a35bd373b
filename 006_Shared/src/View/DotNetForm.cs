using System.Collections.Generic;
using SAPbouiCOM;
using SBO.UI;

namespace Shared.View
{
    /// <summary>
    /// A .NET window that stands in a client form of its own: the client form (of the given type)
    /// keeps the window's place among the client's forms and the window covers it. Registered
    /// under the client form's UID, the window follows the form's size and activation and closes
    /// with it; closing the window closes the form.
    /// </summary>
    public class DotNetForm : System.Windows.Forms.Form
    {
        private static readonly Dictionary<string, DotNetForm> Forms = new Dictionary<string, DotNetForm>();

        private string _uniqueId;

        /// <summary>
        /// Opens the client form with the title and shows the window over it.
        /// </summary>
        public void OpenForm(string formType, string title)
        {
            var form = new B1Form(title, formType, BoFormBorderStyle.fbs_Sizable, Width, Height, true);
            _uniqueId = form.UniqueID;
            Forms[_uniqueId] = this;
            Text = title;
            Resized();
            Show();
        }

        /// <summary>
        /// The window of a client form, or null.
        /// </summary>
        public static DotNetForm GetFormsByUniqueId(string uniqueId)
        {
            DotNetForm form;
            return Forms.TryGetValue(uniqueId, out form) ? form : null;
        }

        /// <summary>
        /// Takes the place and size of the client form.
        /// </summary>
        public void Resized()
        {
            B1Form form = B1Form.GetForm(_uniqueId);
            Bounds = new System.Drawing.Rectangle(form.Left, form.Top, form.Width, form.Height);
        }

        /// <summary>
        /// Comes to the front with the client form.
        /// </summary>
        public void Active()
        {
            Activate();
        }

        /// <summary>
        /// The client form was closed: its window closes.
        /// </summary>
        public static void FormClosed(string uniqueId)
        {
            DotNetForm form = GetFormsByUniqueId(uniqueId);
            if (form != null)
            {
                Forms.Remove(uniqueId);
                form.Close();
            }
        }

        protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (_uniqueId != null && Forms.Remove(_uniqueId))
            {
                B1Form.GetForm(_uniqueId).Close();
            }
        }
    }
}
