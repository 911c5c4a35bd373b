using System.Runtime.CompilerServices;
using SBO.Enviroment;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Some static methods to help to handle different font sizes
    /// for SBO.
    /// </summary>
    public static class FontHelper
    {
        /// <summary>
        /// Corrects a size given for the default font size (10)
        /// to the font size of the current client configuration.
        /// </summary>
        /// <param name="wantedSizeInDefaultFont">Wanted size in SBO default size.</param>
        /// <returns>Size correted for the current font size.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CorrectForFontSize(int wantedSizeInDefaultFont)
        {
            // The configured font size is treated as a factor relative to 10, so 10 leaves sizes
            // unchanged.
            int sizeFactorForCorrectFontSize = ClientConfiguration.CurrentConfiguration.FontSize;

            if (sizeFactorForCorrectFontSize != 10)
            {
                double divver;
                // Example: font size 12 gives a factor of 1.2, so a wanted size of 100 becomes
                // 120.
                divver = System.Convert.ToDouble(sizeFactorForCorrectFontSize) / System.Convert.ToDouble(10);
                // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
                wantedSizeInDefaultFont = System.Convert.ToInt32(wantedSizeInDefaultFont * divver);
            }

            return wantedSizeInDefaultFont;
        }
    }
}
