using System.IO;
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using ValidationSystem.Control;
using ValidationSystem.Model;

namespace ValidationSystem.View
{
	/// <summary>
	/// Imports every rule file of a folder, or exports every rule into a folder (one XML file a
	/// rule, named after the rule).
	/// </summary>
	public class ImportExportForm : ModuleFormAdapter
	{
		public const string FormType = "BOY_40_IE";

		public enum Mode
		{
			Import,
			Export
		}

		private struct Item
		{
			public const string Folder = "BOY_1";
			public const string Browse = "BOY_2";
			public const string Ok = "1";
		}

		private struct UserDatasource
		{
			public const string Folder = "BOY_u1";
			public const string Mode = "BOY_u2";
		}

		public ImportExportForm(AddonData addonData) : base(addonData) {}

		public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
		{
			base.EventItem(pVal, eventForm);
			if (pVal.FormTypeEx != FormType)
				return;
			if (pVal.IsItemPressed(Item.Browse))
			{
				string folder = FolderBrowserDialog.ChooseFolder(SboTranslation.ChooseFolder);
				if (!string.IsNullOrEmpty(folder))
					eventForm.UserDatasources[UserDatasource.Folder].ValueAsString = folder;
			}
			else if (pVal.IsItemPressed(Item.Ok, EventState.Before))
			{
				string folder = eventForm.UserDatasources[UserDatasource.Folder].ValueAsString;
				if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
				{
					Notification.StatusbarError(SboTranslation.ChooseFolder);
					pVal.BubbleEvent = false;
					return;
				}
				if (eventForm.UserDatasources[UserDatasource.Mode].ValueAsString == Mode.Import.ToString())
					Import(folder);
				else
					Export(folder);
				eventForm.Close();
				pVal.BubbleEvent = false;
			}
		}

		private static void Import(string folder)
		{
			if (!ImportExportController.ImportAll(ImportExportController.GetConfigurationsFromFolder(folder)))
			{
				Addon.SetupEventFilter();
				Notification.StatusbarSuccess(SboTranslation.ImportComplete);
			}
		}

		private static void Export(string folder)
		{
			foreach (ValidationConfig configuration in ConfigurationController.GetConfigurations())
			{
				string name = Path.GetInvalidFileNameChars().Aggregate(configuration.Name, (n, c) => n.Replace(c, '_'));
				ImportExportController.Export(configuration, Path.Combine(folder, configuration.DocEntry + "_" + name + ".xml"));
			}
			Notification.StatusbarSuccess(SboTranslation.ExportComplete);
		}

		public static void OpenForm(Mode mode)
		{
			B1Form form = B1Form.GetFromXml(FormType);
			if (form == null)
			{
				form = new B1Form(SboTranslation.Import + " / " + SboTranslation.Export, FormType, BoFormBorderStyle.fbs_Fixed, 400, 120, true);
				form.UserDatasources.Add(UserDatasource.Folder, BoDataType.dt_LONG_TEXT);
				form.UserDatasources.Add(UserDatasource.Mode, BoDataType.dt_SHORT_TEXT);
				form.EditTexts.Add(Item.Folder, SboTranslation.Folder, UserDatasource.Folder, 250);
				form.Buttons.Add(Item.Browse, "...", 20, 14).Move(365, 5);
				form.Buttons.AddOk(Item.Ok, SboTranslation.Ok);
				form.SaveToXML();
			}
			form.Title = mode == Mode.Import ? SboTranslation.FolderToImportFrom : SboTranslation.FolderToExportTo;
			form.UserDatasources[UserDatasource.Mode].ValueAsString = mode.ToString();
			form.Visible = true;
		}
	}
}
