/*
 * Builds the add-on's identity data, registers two modules against it, and passes both to
 * Addon.Start. An exception thrown during setup goes to the add-on's own error display, then to a
 * plain message box if that display also fails. After either error path the process exits.
 */
using System;
using System.Windows.Forms;
using SBO.AddonLogic;
using SBO.Feedback.Control;

namespace SBO {
    public static class MainClass {
        private static AddonModules _addonModules;

        /// <summary>
        /// Windows Forms dialogs such as MessageBox need a single-threaded apartment on the entry
        /// thread.
        /// </summary>
        [System.STAThreadAttribute()]
        static void Main() {
            StartAddon();
        }

        /// <summary>
        /// Starts the addon.
        /// </summary>
        private static void StartAddon() {
            try {
                var addonData = new AddonData("TORLAVIK", "B1 Usability Package", true, true);
                var addonModules = new AddonModules();

                addonModules.Add(new Config.Module(addonData));
                addonModules.Add(new Shared.Module(addonData));
                
                _addonModules = addonModules;
            
                Addon.Start(addonData, _addonModules);
            } catch (Exception e) {
                ShowError(e);
            }
        }

        /// <summary>
        /// Shows an error window to the user and quits the application.
        /// </summary>
        /// <param name="e">The exception to show.</param>
        private static void ShowError(Exception e) {
            try {
                Addon.ShowError(e, AddonLogic.Model.ErrorSource.Application, SendErrorCategory.None);
            } catch {
                // Reached only when the add-on's error display itself throws. The original startup
                // exception is shown, not the display's own exception.
                HandleShowErrorException(e);
            }

            // Runs after either error path, so a failed startup still ends with exit code zero.
            Environment.Exit(0);
        }
        
        private static void HandleShowErrorException(Exception e) {
            MessageBox.Show($"An error prevented SOLVABEX from running: {e}. \r" + 
                            "\r" + 
                            " Please contact your SAP partner and include a screenshot of this error.");
        }
    }
}
