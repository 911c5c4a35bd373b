namespace AccountBalance.View
{
  using System.Collections.Generic;
  using System.Text;
  using AccountBalance.LRF;
  using SBO.DataAccess;
  using SBO.UI;
  using SBO.UI.Events;
  using SBO.UI.FormItems;

  /// <summary>
  /// The partner properties (QryGroup1–64) to select statements by: each property ticked or not,
  /// joined by and/or, or ignored. OK writes the choice back to the statement dialog it was opened
  /// from (MainForm.UpdateProperties) and closes.
  /// </summary>
  public class PropertiesForm : SBO.AddonLogic.ModuleFormAdapter
  {
    /// <summary>
    /// Form Type.
    /// </summary>
    public const string FormType = "BOY_10_KU_PROP";

    private const int NumberOfProperties = 64;

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertiesForm"/> class.
    /// </summary>
    /// <param name="addonData">The addonData to pass along.</param>
    public PropertiesForm(SBO.AddonLogic.AddonData addonData) : base(addonData)
    {
    }

    /// <summary>
    /// Opens the dialog with the choice the statement dialog holds now.
    /// </summary>
    /// <param name="parentForm">The statement dialog to write the choice back to.</param>
    public static void OpenForm(B1Form parentForm)
    {
      var eventForm = new B1Form(SBO.AddonLogic.LRF.SboTranslation.Properties, FormType, SAPbouiCOM.BoFormBorderStyle.fbs_Fixed, 560, 420);
      using (eventForm.Freeze())
      {
        eventForm.UserDatasources.Add(Userdatasource.ParentUid, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 50).ValueAsString = parentForm.UniqueID;
        eventForm.UserDatasources.Add(Userdatasource.Ignore, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.AndOr, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);

        B1CheckBox ignore = eventForm.CheckBoxes.Add(CheckBox.Ignore, Translation.IgnoreProperties, Userdatasource.Ignore, 200);
        B1OptionBtn and = eventForm.OptionBtns.Add(RadioButton.And, Translation.And, bindingDataSource: Userdatasource.AndOr);
        B1OptionBtn or = eventForm.OptionBtns.Add(RadioButton.Or, Translation.Or, group: RadioButton.And, bindingDataSource: Userdatasource.AndOr);
        ignore.Move(10, 10);
        and.PlaceBelow(ignore);
        or.PlaceRightTo(and);

        // The parent's choice: one Y/N per property, "N" when properties are not ignored, "A" for and.
        string properties = parentForm.UserDatasources[ParentUserdatasource.Properties].ValueAsString;
        ignore.SetDatasourceValue(parentForm.UserDatasources[ParentUserdatasource.IgnoreProperties].ValueAsString != "N");
        (parentForm.UserDatasources[ParentUserdatasource.AndOr].ValueAsString == "O" ? or : and).Selected = true;

        Dictionary<int, string> names = GetPropertyNames();
        var boxes = new List<B1Item>();
        for (int i = 1; i <= NumberOfProperties; i++)
        {
          string uds = "BOY_P" + i + "U";
          eventForm.UserDatasources.Add(uds, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
          string caption = names.ContainsKey(i) ? names[i] : SBO.AddonLogic.LRF.SboTranslation.Properties + " " + i;
          B1CheckBox box = eventForm.CheckBoxes.Add("BOY_P" + i, caption, uds, 130);
          box.SetDatasourceValue(properties.Length >= i && properties[i - 1] == 'Y');
          boxes.Add(box);
        }

        eventForm.PlaceItems(4, false, boxes.ToArray());
        foreach (B1Item box in boxes)
        {
          box.Top += and.Bottom + 10;
        }

        eventForm.Buttons.AddOk(Buttons.Ok, SBO.AddonLogic.LRF.SboTranslation.Ok);
        eventForm.Buttons.AddCancel();
      }
    }

    /// <summary>
    /// OK sends the ticked properties, the and/or choice and the ignore flag to the statement
    /// dialog.
    /// </summary>
    /// <param name="pVal">The B1item event.</param>
    /// <param name="eventForm">The form it belongs to.</param>
    public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
    {
      base.EventItem(pVal, eventForm);
      if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Buttons.Ok))
      {
        var properties = new StringBuilder();
        int numberChecked = 0;
        for (int i = 1; i <= NumberOfProperties; i++)
        {
          bool isChecked = eventForm.CheckBoxes["BOY_P" + i].Checked;
          properties.Append(isChecked ? 'Y' : 'N');
          numberChecked += isChecked ? 1 : 0;
        }

        string ignoreProperties = eventForm.CheckBoxes[CheckBox.Ignore].Checked ? "Y" : "N";
        string andOr = eventForm.OptionBtns[RadioButton.Or].Selected ? "O" : "A";
        MainForm.UpdateProperties(eventForm, properties.ToString(), numberChecked, eventForm.UserDatasources[Userdatasource.ParentUid].ValueAsString, ignoreProperties, andOr);
      }
    }

    // The names of the partner properties (OCQG) by number.
    private static Dictionary<int, string> GetPropertyNames()
    {
      var names = new Dictionary<int, string>();
      using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT \"GroupCode\", \"GroupName\" FROM \"OCQG\""))
      {
        foreach (var row in reader.Rows)
        {
          names[row.GetValueAsInteger(0)] = row.GetValueAsString(1);
        }
      }

      return names;
    }

    private struct Buttons
    {
      public const string Ok = "BOY_2";
    }

    private struct CheckBox
    {
      public const string Ignore = "BOY_3";
    }

    private struct RadioButton
    {
      public const string And = "BOY_4";
      public const string Or = "BOY_5";
    }

    private struct Userdatasource
    {
      public const string ParentUid = "BOY_1U";
      public const string Ignore = "BOY_3U";
      public const string AndOr = "BOY_4U";
    }

    /// <summary>
    /// The statement dialog's datasources that hold the choice.
    /// </summary>
    private struct ParentUserdatasource
    {
      public const string Properties = "BOY_46U";
      public const string AndOr = "BOY_47U";
      public const string IgnoreProperties = "BOY_48U";
    }
  }
}
