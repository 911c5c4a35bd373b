/*
 * Replaces a plugin's user-folder copy with a zip's contents: the folder is deleted recursively,
 * recreated empty and unzipped into.
 */
using System;
using Config.LRF;

namespace Config.Controller.Plugin
{
    public static class PluginZipController
    {
        public static void ExtractPluginToUserFolder(string pluginIdentifier, byte[] data)
        {
            try
            {
                var pluginDestination = PluginHelperController.GetPluginFolder(pluginIdentifier);

                if (System.IO.Directory.Exists(pluginDestination))
                {
                    System.IO.Directory.Delete(pluginDestination, true);
                }
                System.IO.Directory.CreateDirectory(pluginDestination);

                Elderix.Zip.Control.ZipController.UnzipToFolder(data, pluginDestination);
            }
            catch (Exception e)
            {
                // Failures are shown rather than rethrown, so callers continue and may find a
                // partial or empty folder.
                SBO.UI.Notification.MessageBox(Translation.CouldNotExtractPlugin, pluginIdentifier, e.Message);
            }
        }
    }
}
