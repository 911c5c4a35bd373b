namespace B1Search.View
{
    /// <summary>
    /// The search customisations' window. The search window and its toolbar are not part of this
    /// add-on's first commit, so after an import there is no toolbar open to reload.
    /// </summary>
    public static class SearchCustomizationForm
    {
        public static void ReloadToolbarForm()
        {
        }
    }
}
