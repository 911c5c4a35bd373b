using SAPbouiCOM;

namespace SBO.UI
{
    /// <summary>
    /// The client events a form handles, as named in its B1Form attribute; each is the client's
    /// event type of the same meaning.
    /// </summary>
    public enum B1EventTypes
    {
        ItemPressed = BoEventTypes.et_ITEM_PRESSED,
        ComboSelect = BoEventTypes.et_COMBO_SELECT,
        DoubleClick = BoEventTypes.et_DOUBLE_CLICK,
        Validate = BoEventTypes.et_VALIDATE,
        MatrixLinkPressed = BoEventTypes.et_MATRIX_LINK_PRESSED,
        FormResize = BoEventTypes.et_FORM_RESIZE,
        FormActivate = BoEventTypes.et_FORM_ACTIVATE,
        FormData = BoEventTypes.et_FORM_DATA_LOAD,
        ChooseFromList = BoEventTypes.et_CHOOSE_FROM_LIST
    }
}
