/*
 * Adds four English framework texts; field names must be unique across every part of the class.
 */
namespace SBO.AddonLogic.LRF
{
    public static partial class SboTranslation
    {
        public static string Help = "Help";
        public static string Customization = "Customization";
        public static string Template = "Template";
        public static string Create = "Create";
    }
}
