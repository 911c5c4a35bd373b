namespace UniversalFunctions.Functions.ContentCreator.Model
{
    /// <summary>
    /// The kinds of item a content creator line adds to a window (U_BOY_TYP on @BOY_41_FUNC_L02
    /// holds the number).
    /// </summary>
    public enum ItemType
    {
        EditText = 0,
        StaticText = 1,
        ComboBox = 2,
        CheckBox = 3,
        Button = 4,
        LinkedButton = 5,
        TextArea = 6,
        OptionButton = 7,
        Folder = 8
    }
}
