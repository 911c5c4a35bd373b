/*
 * Lists three update sources with explicit values 0, 1 and 2.
 */
namespace Config.Controller
{
    public enum UpdateSource
    {
        Startup = 0,
        MainConfiguration = 1,
        Wizard = 2
    }
}
