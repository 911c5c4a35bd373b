/*
 * Hoster form that fills its parent: it initializes components, docks with DockStyle.Fill, then
 * signals FormLoaded.
 */
using System.Windows.Forms;

namespace SBO.UI.HostedForm.View
{
    public class DockedHosterForm : AbstractHosterForm
    {
        public override void InitializeForm()
        {
            CallInitializeComponents();
            Dock = DockStyle.Fill;
            FormLoaded();
        }
    }
}
