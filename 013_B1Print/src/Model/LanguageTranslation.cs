/*
 * Holds one translated text together with its numeric language and the kind of text it translates;
 * all values are fixed at construction.
 */
namespace B1Print.Model
{
    internal class LanguageTranslation
    {
        public int Language { get; private set; }
        public string Translation { get; private set; }
        public TranslationTypes TranslationType { get; private set; }

        public LanguageTranslation(int language, string translation, TranslationTypes translationTypes)
        {
            Language = language;
            Translation = translation;
            TranslationType = translationTypes;
        }
    }
}
