namespace Shared.Model
{
    /// <summary>
    /// How the add-on's right-click entries are shown: straight in the context menu
    /// (ConfigurationMode) or in a submenu of their own (SubmenuMode). Stored in OUSR.U_BOY_SOLVABEX_RCS.
    /// </summary>
    public enum UserRightClickStyle
    {
        ConfigurationMode = 0,
        SubmenuMode = 1
    }

    /// <summary>
    /// The language of a .NET snippet (U_BOY_DOTDYCOL).
    /// </summary>
    public enum DotNetProgrammingLanauge
    {
        CSharp = 0,
        VbNet = 1
    }

    /// <summary>
    /// How a list of users (and user groups) of a setting is read: the setting is for the listed
    /// users (an empty list: for everyone), for everyone but them, or for the listed users only.
    /// </summary>
    public enum UserSetting
    {
        Include = 0,
        Exclude = 1,
        MeOnly = 2
    }
}
