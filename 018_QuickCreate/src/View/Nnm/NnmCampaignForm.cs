namespace QuickCreate.View.Nnm
{
    /// <summary>
    /// The NNM campaign form: only its form type is in the first commit (the module's event filter
    /// names it); the form itself is not rebuilt.
    /// </summary>
    public static class NnmCampaignForm
    {
        public const string FormType = "BOY_23_NNMCF";
    }
}
