using System.Collections.Generic;

namespace FunctionButtons.Model
{
    // SKELETON (helper fb-multi replaces this file)
    public class MultiButtonConfiguration
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public List<MultiButtonConfigurationLine> Lines { get; set; }
        public static MultiButtonConfiguration CreateEmptyConfiguration() { return new MultiButtonConfiguration { Lines = new List<MultiButtonConfigurationLine>() }; }
    }

    public class MultiButtonConfigurationLine
    {
        public string Caption { get; set; }
        public string Function { get; set; }
        public string UniversalFunction { get; set; }
        public static MultiButtonConfigurationLine CreateEmpty() { return new MultiButtonConfigurationLine(); }
    }
}
