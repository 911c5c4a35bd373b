namespace UniversalFunctions.Model
{
    /// <summary>
    /// The presets of the external launcher's program combo; each (but CommonPrograms, the neutral
    /// first entry) fills in a program and an argument template. The combo holds the number.
    /// </summary>
    public enum CommonExternalLauncherPrograms
    {
        CommonPrograms = 0,
        WebPage,
        InternetExplorer,
        GoogleChrome,
        FireFox,
        Word,
        Excel,
        PowerPoint,
        TerminalServer,
        AcrobatReader,
        Skype,
        Mail,
        WindowsExplorer,
        Notepad,
        Paint
    }
}
