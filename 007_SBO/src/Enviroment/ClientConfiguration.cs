using System;
using System.Globalization;

namespace SBO.Enviroment
{
    /// <summary>
    /// Display settings of the client: its font size (10 is the client's default, the size forms
    /// are designed for) and its form scaling factor.
    /// </summary>
    public class ClientConfiguration
    {
        public const int DefaultFontSize = 10;

        private static readonly Lazy<ClientConfiguration> _current = new Lazy<ClientConfiguration>(() => new ClientConfiguration(DefaultFontSize));

        public ClientConfiguration(int fontSize)
        {
            FontSize = fontSize;
        }

        public static ClientConfiguration CurrentConfiguration
        {
            get { return _current.Value; }
        }

        public int FontSize { get; private set; }

        /// <summary>
        /// How much larger than designed forms are drawn: the font size relative to the default.
        /// </summary>
        public double FormScalingFactor
        {
            get { return Convert.ToDouble(FontSize, CultureInfo.InvariantCulture) / DefaultFontSize; }
        }
    }
}
