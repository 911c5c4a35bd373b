/*
 * A small dialog edits one username for a parent configuration form. OpenForm stores the parent's
 * unique ID and the current username in user datasources. Pressing OK in update mode writes the
 * username into the parent's U_BOY_USER field and puts the parent into update mode, so the value
 * is stored only when the parent is saved.
 */
namespace ExchangeRates.View
{
	using Control;
	using SAPbouiCOM;
	using SBO.AddonLogic;
	using SBO.AddonLogic.LRF;
	using SBO.UI;
	using SBO.UI.Events;
	using SBO.UI.FormItems;
	using static SBO.UI.FormItems.B1DBDatasource;

	public class CredentialsDialog : ModuleFormAdapter
	{
		public const string FormType = "BOY_EXCHANGE_CRE";

		private struct EditText
		{
			public const string Username = "BOY_E1";
		}

		private struct StaticText
		{
			public const string Username = "BOY_S1";
		}

		private struct UserdataSource
		{
			public const string Username = "BOY_U1";
			public const string ParentForm = "BOY_U2";
		}

		public CredentialsDialog(AddonData addonData)
			: base(addonData)
		{
		}

		public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
		{
			base.EventItem(pVal, eventForm);

			if (pVal.FormTypeEx == CredentialsDialog.FormType)
			{
				// The dialog reacts only to its own OK button ("1") in update mode, after the
				// event.
				if (pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.After))
				{
					this.UpdateConfiguration(pVal, eventForm);
				}
			}
		}

		/// <summary>
		/// The parent form ID and username are both read from the dialog's user datasources. Any
		/// failure to find or update the parent form is dropped, and the dialog closes either way.
		/// </summary>
		private void UpdateConfiguration(B1ItemEvent pVal, B1Form eventForm)
		{
			using (eventForm.Freeze())
			{
				var parentFormID = eventForm.UserDatasources[CredentialsDialog.UserdataSource.ParentForm].ValueAsString;
				var username = eventForm.UserDatasources[CredentialsDialog.UserdataSource.Username].ValueAsString;
				try
				{
					var parentForm = B1Form.GetForm(parentFormID);
					parentForm.DBDatasources["@BOY_EXCHANGE_CONFIG"].SetValue("U_BOY_USER", username);
					// Switching a parent that is in OK mode into update mode lets its OK button
					// save the new username.
					if (parentForm.Mode == BoFormMode.fm_OK_MODE)
					{
						parentForm.SwitchToUpdate();
					}
				}
				catch
				{
				}
			}

			eventForm.Close();
		}

		public static void OpenForm(string parentForm, string userName)
		{
			var form = CredentialsDialog.DesignForm();
			using (form.Freeze())
			{
				form.UserDatasources[CredentialsDialog.UserdataSource.ParentForm].ValueAsString = parentForm;
				form.UserDatasources[CredentialsDialog.UserdataSource.Username].ValueAsString = userName;
				form.Centrer();
			}
		}

		/// <summary>
		/// This returns the saved XML design or builds the dialog and saves it. The edit field
		/// binds to BOY_U1, the user datasource that UpdateConfiguration reads.
		/// </summary>
		public static B1Form DesignForm()
		{
			var form = B1Form.GetFromXml(CredentialsDialog.FormType);
			if (form == null)
			{
				form = new B1Form(LRF.Translation.Credentials, CredentialsDialog.FormType, BoFormBorderStyle.fbs_Fixed, 250, 90, true);

				form.UserDatasources.Add(CredentialsDialog.UserdataSource.Username, BoDataType.dt_SHORT_TEXT, 254);
				form.UserDatasources.Add(CredentialsDialog.UserdataSource.ParentForm, BoDataType.dt_SHORT_TEXT, 254);

				var lblUsername = form.StaticTexts.Add(CredentialsDialog.StaticText.Username, SboTranslation.Username, 60);
				var edUsername = form.EditTexts.Add(CredentialsDialog.EditText.Username, SboTranslation.Username, CredentialsDialog.UserdataSource.Username, 150);

				form.Buttons.AddOk();
				form.Buttons.AddCancel();
				// Place items
				lblUsername.Move(5, 5);
				edUsername.PlaceRightTo(lblUsername);

				form.AddSupportForHebrewLanguage();
				form.SaveToXML();
			}

			return form;
		}
	}
}
