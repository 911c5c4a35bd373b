using System;
using System.Reflection;
using System.Windows.Forms;

namespace SBO.UI.HostedForm.View
{
    /// <summary>
    /// A WinForms control hosted on a client form (see HosterController): it knows the form it
    /// sits on and is laid out by its subclass (docked or at free placement).
    /// </summary>
    public abstract class AbstractHosterForm : UserControl
    {
        private bool _componentsInitialized;

        /// <summary>
        /// The client form the control is hosted on.
        /// </summary>
        public B1Form ParentB1Form { get; internal set; }

        /// <summary>
        /// The window handle of the client form; dialogs of the control are owned by it. Zero when
        /// the client gives no window handle.
        /// </summary>
        public IntPtr ParentFormIntPtr { get; internal set; }

        /// <summary>
        /// Raised once the control is laid out on its form.
        /// </summary>
        public event EventHandler Loaded;

        /// <summary>
        /// Builds and lays out the control on ParentB1Form; called once when it is hosted.
        /// </summary>
        public abstract void InitializeForm();

        /// <summary>
        /// Called when the client form is resized.
        /// </summary>
        public virtual void Resized()
        {
        }

        /// <summary>
        /// Runs the subclass's designer method (InitializeComponent) once.
        /// </summary>
        protected void CallInitializeComponents()
        {
            if (_componentsInitialized)
                return;
            _componentsInitialized = true;
            var method = GetType().GetMethod("InitializeComponent", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (method != null && method.GetParameters().Length == 0)
                method.Invoke(this, null);
        }

        /// <summary>
        /// Marks the control as laid out and raises Loaded.
        /// </summary>
        protected void FormLoaded()
        {
            var loaded = Loaded;
            if (loaded != null)
                loaded(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A hosted control that can export what it shows.
    /// </summary>
    public interface IExportToFormat
    {
        void ExportToExcel();
    }
}
