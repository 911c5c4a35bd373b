/*
 * Keeps the .NET user controls hosted on one form and hands each new control to the main hoster
 * form. The first Add starts a one-second thread-pool timer that calls HandleActivated on each
 * visible control. When the owning form switches panes, each control is shown or hidden according
 * to its placement's pane range. Controls is locked while a control is added and while the timer
 * copies the list, so the timer never iterates the live list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SBO.Logging;
using SBO.UI.HostedForm.Control;

namespace SBO.AddonLogic
{
    public class DotNetUserControlCollection
    {
        readonly ModuleFormAdapterEx _parent;
        internal readonly List<DotNetUserControl> Controls;
        private System.Threading.Timer _timer;

        public DotNetUserControlCollection(ModuleFormAdapterEx parent)
        {
            _parent = parent;
            Controls = new List<DotNetUserControl>();
        }

        public void Add(UserControl userControl, DotNetUserControlPlacement placement)
        {
            var dot = new DotNetUserControl(userControl, placement);
            lock (Controls)
            {
                Controls.Add(dot);
            }
            HosterController.MainHosterForm.InitiateDotNetUserControl(_parent, dot);

            // The timer is created once per collection, on the first Add. A due time of 0 fires
            // the first refresh at once, and it then repeats every 1000 ms on a thread-pool
            // thread.
            if (_timer == null)
            {
                //ensures that the windows resuming activity after not being the main window for some time issue is solved
                _timer = new System.Threading.Timer(RefreshWindowCallback, null, 0, 1000);
            }
        }

        private void RefreshWindowCallback(object state)
        {
            DotNetUserControl[] snapshot;
            lock (Controls)
            {
                // Copying under the lock lets Add proceed while the callback is calling into
                // controls outside the lock.
                snapshot = Controls.ToArray();
            }
            foreach (DotNetUserControl dotNetUserControl in snapshot)
            {
                // Each control gets its own try block, so a failure in one is logged and the rest
                // are still refreshed. An exception escaping a System.Threading.Timer callback
                // would end the process.
                try
                {
                    if (dotNetUserControl.Control.Visible)
                    {
                        dotNetUserControl.Control.HandleActivated();
                    } 
                }
                catch (System.Exception ex)
                {
                    Log.WriteDefaultLogEntry("Exception reloading Hosted Windows: " + ex);
                }
            }
        }

        internal void HandlePanelevelSwitch(int newPane)
        {
            foreach (var dot in Controls)
            {
                SwitchPane(dot, newPane);
            }
        }

        private void SwitchPane(DotNetUserControl dotNetUserControl, int newPane)
        {
            //Normal UserControl Placement got always PANE 0 - by this it will stay visible when panes are switched
            if (dotNetUserControl.Placement.FromPane == 0 || dotNetUserControl.Placement.ToPane == 0 ||
                (newPane >= dotNetUserControl.Placement.FromPane && newPane <= dotNetUserControl.Placement.ToPane))
            {
                dotNetUserControl.Control.HandleShow();
            }
            else
            {
                dotNetUserControl.Control.HandleHide();
            }
        }
    }
}
