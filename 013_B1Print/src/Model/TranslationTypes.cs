namespace B1Print.Model
{
    /// <summary>
    /// The texts of an action that can be translated per language.
    /// </summary>
    public enum TranslationTypes
    {
        MailSubject,
        MailBody,
        MailAttachmentFile,
        SaveFile
    }
}
