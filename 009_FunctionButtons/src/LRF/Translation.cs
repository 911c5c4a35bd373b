namespace FunctionButtons.LRF
{
    /// <summary>
    /// The function buttons' user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        // Function buttons: setup, placing and right-click entries


        // Multi-buttons: setup, import and export


        // Running a button's function and the data launcher


    }
}
