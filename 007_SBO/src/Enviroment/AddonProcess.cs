using System;

namespace SBO.Enviroment
{
    /// <summary>
    /// Facts of the add-on's own process.
    /// </summary>
    public static class AddonProcess
    {
        public static bool Is64BitProcess
        {
            get { return Environment.Is64BitProcess; }
        }
    }
}
