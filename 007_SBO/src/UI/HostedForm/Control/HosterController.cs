using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SBO.AddonLogic;
using SBO.Logging;
using SBO.UI.HostedForm.View;

namespace SBO.UI.HostedForm.Control
{
    /// <summary>
    /// Gives access to the one host of .NET controls shown on client forms.
    /// </summary>
    public static class HosterController
    {
        private static readonly Lazy<HosterForm> _mainHosterForm = new Lazy<HosterForm>(() => new HosterForm());

        public static HosterForm MainHosterForm
        {
            get { return _mainHosterForm.Value; }
        }
    }

    /// <summary>
    /// Keeps the .NET controls hosted on client forms, by form uid: places them, follows the
    /// form's resizing, activation and closing, and shows them only on their panes.
    /// </summary>
    public class HosterForm
    {
        private readonly Dictionary<string, List<UserControl>> _controls = new Dictionary<string, List<UserControl>>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();

        public bool IsUserControlAlreadyLoaded(string formUid)
        {
            lock (_lock)
            {
                return _controls.ContainsKey(formUid);
            }
        }

        /// <summary>
        /// Hosts a control of a module form at its placement and on its panes.
        /// </summary>
        internal void InitiateDotNetUserControl(ModuleFormAdapterEx form, DotNetUserControl dotNetUserControl)
        {
            var control = dotNetUserControl.Control;
            Add(form.UniqueID, control);
            var hoster = control as AbstractHosterForm;
            if (hoster != null)
            {
                hoster.ParentB1Form = form;
                hoster.InitializeForm();
            }
            control.HandleResize(dotNetUserControl.Placement, form);
            var onPane = dotNetUserControl.Placement.FromPane == 0 || dotNetUserControl.Placement.ToPane == 0 ||
                         (form.PaneLevel >= dotNetUserControl.Placement.FromPane && form.PaneLevel <= dotNetUserControl.Placement.ToPane);
            if (onPane)
                control.HandleShow();
            else
                control.HandleHide();
        }

        /// <summary>
        /// Hosts the control of a hosted form on a client form; with no form given, the hosted
        /// form designs a new one. Returns the form.
        /// </summary>
        public B1Form CreateHostedWindow(B1Form b1Form, HostedB1Form hostedB1Form)
        {
            var form = b1Form ?? hostedB1Form.DesignForm;
            var control = hostedB1Form.HostedUserControl;
            Add(form.UniqueID, control);
            control.ParentB1Form = form;
            control.InitializeForm();
            control.HandleShow();
            hostedB1Form.FormLoaded(form);
            return form;
        }

        public void HandleResize(string formUid)
        {
            foreach (var control in ControlsOf(formUid))
            {
                var hoster = control as AbstractHosterForm;
                if (hoster != null)
                    hoster.Resized();
            }
        }

        public void HandleActivate(string formUid)
        {
            foreach (var control in ControlsOf(formUid))
                control.HandleActivated();
        }

        /// <summary>
        /// Drops and disposes the controls of a closing form.
        /// </summary>
        public void HandleClose(string formUid)
        {
            List<UserControl> controls;
            lock (_lock)
            {
                if (!_controls.TryGetValue(formUid, out controls))
                    return;
                _controls.Remove(formUid);
            }
            foreach (var control in controls)
            {
                try
                {
                    control.Dispose();
                }
                catch (Exception e)
                {
                    Log.WriteDefaultLogEntry("Could not dispose a hosted control of form " + formUid + ": " + e.Message, LogEntryType.Warning);
                }
            }
        }

        private void Add(string formUid, UserControl control)
        {
            lock (_lock)
            {
                List<UserControl> controls;
                if (!_controls.TryGetValue(formUid, out controls))
                    _controls[formUid] = controls = new List<UserControl>();
                if (!controls.Contains(control))
                    controls.Add(control);
            }
        }

        private List<UserControl> ControlsOf(string formUid)
        {
            lock (_lock)
            {
                List<UserControl> controls;
                return _controls.TryGetValue(formUid, out controls) ? controls.ToList() : new List<UserControl>();
            }
        }
    }

    /// <summary>
    /// What a hosted control does when its form is activated, shown, hidden or resized; calls
    /// from other threads are passed to the control's own thread.
    /// </summary>
    public static class HostedUserControlExtensions
    {
        public static void HandleActivated(this UserControl control)
        {
            OnControlThread(control, () =>
            {
                if (control.Visible)
                    control.Refresh();
            });
        }

        public static void HandleShow(this UserControl control)
        {
            OnControlThread(control, control.Show);
        }

        public static void HandleHide(this UserControl control)
        {
            OnControlThread(control, control.Hide);
        }

        /// <summary>
        /// Lays the control out on the form: docked fills the form's client area, free placement
        /// keeps its distances from the edges.
        /// </summary>
        public static void HandleResize(this UserControl control, DotNetUserControlPlacement placement, B1Form form)
        {
            OnControlThread(control, () =>
            {
                var free = placement as FreePlacement;
                if (free != null)
                    control.SetBounds(free.Left, free.Top, Math.Max(0, form.ClientWidth - free.Left - free.Right), Math.Max(0, form.ClientHeight - free.Top - free.Bottom));
                else
                    control.SetBounds(0, 0, form.ClientWidth, form.ClientHeight);
            });
        }

        private static void OnControlThread(UserControl control, Action action)
        {
            if (control.IsDisposed)
                return;
            if (control.IsHandleCreated && control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
