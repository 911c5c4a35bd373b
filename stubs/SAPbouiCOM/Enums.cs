// Stand-in for the client's UI API (SAPbouiCOM): the enumerations the add-on uses.
// Member names are the ones the add-on's code uses; numbers are this stand-in's own, except where
// the code relies on them (item-pressed 1, form-load 16, the auto-form-mode bit set, linked-object
// codes equal to object types, and the tab key's character code).
namespace SAPbouiCOM
{
    /// <summary>Event types raised by the client.</summary>
    public enum BoEventTypes
    {
        et_ITEM_PRESSED = 1,
        et_KEY_DOWN = 2,
        et_GOT_FOCUS = 3,
        et_LOST_FOCUS = 4,
        et_COMBO_SELECT = 5,
        et_CLICK = 6,
        et_DOUBLE_CLICK = 7,
        et_MATRIX_LINK_PRESSED = 8,
        et_VALIDATE = 10,
        et_MATRIX_LOAD = 11,
        et_FORM_LOAD = 16,
        et_FORM_UNLOAD = 17,
        et_FORM_ACTIVATE = 18,
        et_FORM_CLOSE = 20,
        et_FORM_RESIZE = 21,
        et_FORM_KEY_DOWN = 22,
        et_PRINT = 23,
        et_PRINT_DATA = 24,
        et_CHOOSE_FROM_LIST = 27,
        et_RIGHT_CLICK = 28,
        et_MENU_CLICK = 32,
        et_FORM_DATA_ADD = 33,
        et_FORM_DATA_UPDATE = 34,
        et_FORM_DATA_DELETE = 35,
        et_FORM_DATA_LOAD = 36,
        et_PICKER_CLICKED = 37,
        et_FORM_VISIBLE = 40
    }

    /// <summary>Application-wide events (client shut-down, company or language change).</summary>
    public enum BoAppEventTypes
    {
        aet_ShutDown = 1,
        aet_CompanyChanged = 2,
        aet_LanguageChanged = 3,
        aet_ServerTermination = 4
    }

    public enum BoFormItemTypes
    {
        it_BUTTON = 4,
        it_STATIC = 8,
        it_EDIT = 16,
        it_FOLDER = 99,
        it_RECTANGLE = 100,
        it_COMBO_BOX = 113,
        it_LINKED_BUTTON = 116,
        it_PICTURE = 117,
        it_EXTEDIT = 118,
        it_CHECK_BOX = 121,
        it_OPTION_BUTTON = 122,
        it_MATRIX = 127,
        it_GRID = 128,
        it_PANE_COMBO_BOX = 104,
        it_WEB_BROWSER = 129,
        it_ACTIVE_X = 102,
        it_BUTTON_COMBO = 130
    }

    public enum BoFormMode
    {
        fm_FIND_MODE = 0,
        fm_OK_MODE = 1,
        fm_UPDATE_MODE = 2,
        fm_ADD_MODE = 3,
        fm_VIEW_MODE = 4,
        fm_PRINT_MODE = 5
    }

    /// <summary>Bit set of form modes (FormSpy reads 1 OK, 2 Add, 4 Find, 8 View, -1 all).</summary>
    public enum BoAutoFormMode
    {
        afm_All = -1,
        afm_Ok = 1,
        afm_Add = 2,
        afm_Find = 4,
        afm_View = 8
    }

    public enum BoAutoManagedAttr
    {
        ama_Editable = 1,
        ama_Visible = 2
    }

    public enum BoModeVisualBehavior
    {
        mvb_False = 0,
        mvb_True = 1,
        mvb_Default = 2
    }

    public enum BoFormBorderStyle
    {
        fbs_None = 0,
        fbs_Fixed = 1,
        fbs_Sizable = 2,
        fbs_Floating = 3,
        fbs_Modal = 4,
        fbs_FixedNoTitle = 5
    }

    public enum BoFormStateEnum
    {
        fs_Restore = 0,
        fs_Minimized = 1,
        fs_Maximized = 2
    }

    /// <summary>Object types to open a form for; the code casts object type codes to it.</summary>
    public enum BoFormObjectEnum
    {
    }

    /// <summary>Types of user data sources.</summary>
    public enum BoDataType
    {
        dt_SHORT_TEXT = 1,
        dt_LONG_TEXT = 2,
        dt_SHORT_NUMBER = 3,
        dt_LONG_NUMBER = 4,
        dt_DATE = 5,
        dt_PRICE = 6,
        dt_SUM = 7,
        dt_QUANTITY = 8,
        dt_PERCENT = 9,
        dt_RATE = 10,
        dt_MEASURE = 11
    }

    /// <summary>Types of data table columns and data source fields.</summary>
    public enum BoFieldsType
    {
        ft_AlphaNumeric = 1,
        ft_Text = 2,
        ft_Integer = 3,
        ft_ShortNumber = 4,
        ft_Float = 5,
        ft_Sum = 6,
        ft_Date = 7
    }

    public enum BoStatusBarMessageType
    {
        smt_None = 0,
        smt_Warning = 1,
        smt_Error = 2,
        smt_Success = 3
    }

    public enum BoMessageTime
    {
        bmt_Short = 0,
        bmt_Medium = 1,
        bmt_Long = 2
    }

    public enum BoLanguages
    {
        ln_English = 3,
        ln_Danish = 11,
        ln_Hebrew = 1
    }

    public enum BoMenuType
    {
        mt_STRING = 1,
        mt_POPUP = 2,
        mt_SEPERATOR = 3
    }

    public enum BoCreatableObjectType
    {
        cot_FormCreationParams = 1,
        cot_MenuCreationParams = 2,
        cot_ChooseFromListCreationParams = 3
    }

    /// <summary>Object a linked button opens; the numbers are the object type codes.</summary>
    public enum BoLinkedObject
    {
        lf_None = -1,
        lf_UserDefinedObject = 0,
        lf_BusinessPartner = 2,
        lf_Items = 4,
        lf_PaymentTermsTypes = 40,
        lf_DistributionRule = 62,
        lf_Projects = 63
    }

    public enum BoMatrixSelect
    {
        ms_None = 0,
        ms_Single = 1,
        ms_Auto = 2,
        ms_NotSupported = 3
    }

    public enum BoOrderType
    {
        ot_RowOrder = 0,
        ot_SelectionOrder = 1
    }

    public enum BoMatrixXmlSelect
    {
        mxs_All = 0
    }

    public enum BoDataTableXmlSelect
    {
        dxs_All = 0,
        dxs_DataOnly = 1
    }

    public enum BoGridColumnType
    {
        gct_EditText = 0,
        gct_ComboBox = 1,
        gct_CheckBox = 2,
        gct_Picture = 3
    }

    public enum BoExpandType
    {
        et_DescriptionOnly = 0,
        et_ValueOnly = 1,
        et_ValueDescription = 2
    }

    public enum BoComboDisplayType
    {
        cdt_Value = 0,
        cdt_Description = 1,
        cdt_both = 2
    }

    public enum BoSearchKey
    {
        psk_Index = 0,
        psk_ByValue = 1,
        psk_ByDescription = 2
    }

    public enum BoButtonTypes
    {
        bt_Caption = 0,
        bt_Image = 1
    }

    /// <summary>Keys as character codes (CharPressed).</summary>
    public enum BoKeyboardKeys
    {
        kk_TAB = 9
    }

    /// <summary>Key modifiers as a bit set.</summary>
    public enum BoModifiersEnum
    {
        mt_None = 0,
        mt_SHIFT = 1,
        mt_CTRL = 2,
        mt_ALT = 4
    }

    public enum BoColumnSumType
    {
        bst_None = 0,
        bst_Auto = 1
    }

    public enum BoScrollBars
    {
        sb_None = 0,
        sb_Horizontal = 1,
        sb_Vertical = 2,
        sb_Both = 3
    }

    /// <summary>Text style bits of an item.</summary>
    public enum BoTextStyle
    {
        ts_PLAIN = 0,
        ts_BOLD = 1
    }

    public enum BoCellClickType
    {
        ct_Regular = 0,
        ct_Double = 1
    }

    public enum BoConditionOperation
    {
        co_NONE = 0,
        co_EQUAL = 1,
        co_NOT_EQUAL = 2,
        co_GREATER_THAN = 3,
        co_GREATER_EQUAL = 4,
        co_LESS_THAN = 5,
        co_LESS_EQUAL = 6,
        co_BETWEEN = 7,
        co_NOT_BETWEEN = 8,
        co_CONTAIN = 9,
        co_NOT_CONTAIN = 10,
        co_START = 11,
        co_END = 12,
        co_IS_NULL = 13,
        co_NOT_NULL = 14
    }

    public enum BoConditionRelationship
    {
        cr_NONE = 0,
        cr_AND = 1,
        cr_OR = 2
    }

    public enum BoProgressBarEventTypes
    {
        pbet_ProgressBarCreated = 0,
        pbet_ProgressBarStopped = 1,
        pbet_ProgressBarReleased = 2
    }

    public enum BoWidgetEventTypes
    {
        wet_Created = 0,
        wet_SettingsPressed = 1,
        wet_AboutPressed = 2,
        wet_ContentSaved = 3
    }
}
