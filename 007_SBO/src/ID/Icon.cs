using System.IO;
using SBO.AddonLogic;

namespace SBO.ID
{
    /// <summary>
    /// The menu icons shipped in the add-on's resource folder. An icon whose file is missing is
    /// given as an empty path, so the menu entry is made without a picture.
    /// </summary>
    public static class Icon
    {
        public static string Information
        {
            get { return FromResourceFolder("Information.bmp"); }
        }

        private static string FromResourceFolder(string fileName)
        {
            if (Addon.AddonData == null)
            {
                return string.Empty;
            }

            string path = Path.Combine(Addon.AddonData.GetAddonResourceFolder(), fileName);
            return File.Exists(path) ? path : string.Empty;
        }
    }
}
