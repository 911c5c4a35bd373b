/*
 * Names two merge sources numbered from one, so zero matches neither.
 */
namespace LetterMerge.Model
{
    public enum LetterMergeSource
    {
        Template = 1,
        File = 2
    }
}
