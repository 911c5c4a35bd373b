using System.Drawing;
using System.Resources;

namespace B1Print.Properties
{
    /// <summary>
    /// Print and delivery's images (Properties/Resources.resx); an image the file lacks is null.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("B1Print.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The image of the viewer's e-mail button.
        /// </summary>
        internal static Bitmap email
        {
            get { return (Bitmap)ResourceManager.GetObject("email"); }
        }
    }
}
