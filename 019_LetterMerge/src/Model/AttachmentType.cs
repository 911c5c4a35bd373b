/*
 * Names two attachment kinds numbered from one, so zero matches neither.
 */
namespace LetterMerge.Model
{
    public enum AttachmentType
    {
        Template = 1,
        MergedDocument = 2
    }
}
