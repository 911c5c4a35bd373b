using System;

namespace SBO.Enviroment
{
    /// <summary>
    /// The .NET runtime the add-on runs on.
    /// </summary>
    public static class DotNetFrameworkVersion
    {
        /// <summary>
        /// The runtime's version, e.g. v4.0.30319.
        /// </summary>
        public static string GetHighestInstalledVersion()
        {
            return "v" + Environment.Version.ToString(3);
        }
    }
}
