using System;
using System.IO;

namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// The add-on's folders: its install folder with the resource and documentation folders
    /// below it, and the user's folder (in the user's application data, per product) with the
    /// event log and cache folders below it. The user folders are created when asked for.
    /// </summary>
    public class FolderController
    {
        private readonly AddonData _addonData;

        public FolderController(AddonData addonData)
        {
            _addonData = addonData;
        }

        public string GetAddonFolder()
        {
            return _addonData.AddonPath;
        }

        public string GetAddonResourceFolder()
        {
            return Path.Combine(GetAddonFolder(), "Resources");
        }

        public string GetAddonDocumentationFolder()
        {
            return Path.Combine(GetAddonFolder(), "Documentation");
        }

        public string GetUserFolder()
        {
            return CreateIfMissing(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), _addonData.ProductIdentifier));
        }

        public string GetUserEventlogFolder()
        {
            return CreateIfMissing(Path.Combine(GetUserFolder(), "Eventlog"));
        }

        public string GetUserCachedDataFolder()
        {
            return CreateIfMissing(Path.Combine(GetUserFolder(), "Cache"));
        }

        private static string CreateIfMissing(string folder)
        {
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
