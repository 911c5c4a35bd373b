namespace B1MailChimp.Control
{
    /// <summary>
    /// Forgets everything read from the mailing-list service and the stored configuration, so the
    /// next read asks again (after the API key changed, or lists were changed at the service).
    /// </summary>
    public static class CacheController
    {
        /// <summary>
        /// Clears the list, interest group, member and merge var caches, the configuration and the
        /// merge tag mappings.
        /// </summary>
        public static void ClearAllCache()
        {
            ListController.RefreshCache();
            GroupController.RefreshCache();
            MemberController.RefreshCache();
            MailChimpMergeVarsController.RefreshCache();
            ConfigurationController.RefreshCache();
            MergeTagsMapperController.ResetCache();
        }
    }
}
