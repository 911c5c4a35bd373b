using System;
using System.IO;
using System.Windows.Forms;

namespace SBO.UI.HostedForm.View
{
    public abstract class FreePlacementHosterFormExport : FreePlacementHosterForm, IExportToFormat
    {
        /// <summary>
        /// This is only called on the UI thread, because ExportToExcel marshals there first.
        /// </summary>
        protected abstract void ConcreteExportToExcel();

        protected FreePlacementHosterFormExport()
        {
        }

        protected FreePlacementHosterFormExport(int top, int left, int width, int height,
            System.Drawing.Point widthFromSideAndHeightFromBottom)
            : base(top, left, width, height, widthFromSideAndHeightFromBottom)
        {
        }

        protected FreePlacementHosterFormExport(int top, int left, int bottom, int right)
            : base(top, left, bottom, right)
        {
        }

        /// <summary>
        ///     Exports the data displayed to Excel and ensures that this is done on the correct thread
        /// </summary>
        public void ExportToExcel()
        {
            if (InvokeRequired)
            {
                // This re-enters ExportToExcel on the UI thread, so the caller returns before the
                // export has run.
                BeginInvoke(new MethodInvoker(ExportToExcel));
            }
            else
            {
                ConcreteExportToExcel();
            }
        }

        ///<summary>
        ///    Gets a file path to a temp file, to ensure that that a filepath don't collide with another instances
        ///    use of the temp path.
        ///</summary>
        protected string GetTempPathWithGuid(string extension)
        {
            // The temp path ends with a separator, so plain concatenation works. The extension
            // must include its dot, for example ".xlsx".
            return Path.GetTempPath() + Guid.NewGuid() + extension;
        }
    }
}
