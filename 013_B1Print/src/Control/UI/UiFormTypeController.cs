/*
 * Maps form type "60020" to "85" and leaves every other form type unchanged.
 */
namespace B1Print.Control.UI
{
    class UiFormTypeController
    {
        public static string CorrectFormtypeForUse(string formtype)
        {
            return formtype == "60020" ? "85" : formtype;
        }
    }
}
