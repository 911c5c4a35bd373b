/*
 * Window for production orders. A condition header finds orders, a result grid lets the user tick
 * them, and tabs collect header, UDF and advanced changes. A special tab holds a cancel button and
 * a footer starts the update. Find runs the condition SQL into the grid. Execute packs the tab
 * options into a ProductionUpdater and Cancel builds a ProductionCancellation, both for the ticked
 * keys. While either runs on its background task, the header, footer and cancel button are
 * disabled; afterwards the result form or the error is shown and they are enabled again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MasterDataManager.ProductionDataManager.Control;
using MasterDataManager.ProductionDataManager.Model;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;
using SAPbouiCOM;
using SBO;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using Udf = SBO.Businesslogic.UdfHelper.Udf;
using SBO.DI;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace MasterDataManager.ProductionDataManager.View
{
	[B1Form(FormType, B1EventTypes.ItemPressed, B1EventTypes.Validate, B1EventTypes.FormActivate, B1EventTypes.FormData, B1EventTypes.ChooseFromList, B1EventTypes.FormResize)]
	public class ProductionDataManagerForm : ModuleFormAdapterEx
	{
		private struct Folder
		{
			public const string Prefix = "BOY_F1";
		}

		private struct Button
		{
			public const string CancelSelected = "BOY_B8";
		}

		/// <summary>
		/// Pane numbers of the folders; DesignForm and the constructor use the same values as
		/// literals, so they must be changed together.
		/// </summary>
		private struct Panelevel
		{
			public const int Header = 1;

			public const int Udf = 7;

			public const int Special = 8;

			public const int Advanced = 9;
		}

		public const string FormType = "BOY_81_PRDDM";

		private readonly ManagerResultUserControl _resultUserControl;

		private readonly UdfTabUserControl _udfTabUserControl;

		private readonly HeaderUserControl _headerUserControl;

		private readonly FooterUserControl _footerUserControl;

		private readonly AdvancedTabUserControl _advancedTabUserControl;

		/// <summary>
		/// Object type string handed to the header control, the UDF tab and the result form; set
		/// once in the constructor.
		/// </summary>
		private readonly string _objectType;

		private readonly HeaderTabUserControl _headerTabUserControl;

		private B1Button ButtonCancelSelected
		{
			get
			{
				return base.Buttons["BOY_B8"];
			}
		}

		public ProductionDataManagerForm()
			: base(LRF.Translation.ProductionDataManager, BoFormBorderStyle.fbs_None, 1028, 540)
		{
			ConditionController.AddDefaultConditions();
			_objectType = "202";
			_resultUserControl = new ProductionManagerResultUserControl(this);
			_headerUserControl = new ProductionHeaderUserControl(this, Find, _objectType);
			_udfTabUserControl = new UdfTabUserControl(this, _objectType);
			_headerTabUserControl = new HeaderTabUserControl(this);
			_advancedTabUserControl = new AdvancedTabUserControl(this);
			_footerUserControl = new FooterUserControl(this, Execute, ResetAllSettings);
			base.B1UserControls.Add(_resultUserControl);
			base.B1UserControls.Add(_udfTabUserControl);
			base.B1UserControls.Add(_advancedTabUserControl);
			base.B1UserControls.Add(_headerUserControl);
			base.B1UserControls.Add(_headerTabUserControl);
			base.B1UserControls.Add(_footerUserControl);
			// DesignForm creates items only when no saved layout is loaded; the fill and format
			// calls below run in both cases.
			DesignForm();
			using (base.Freeze())
			{
				AddEnviromentInformationToTitle();
				_headerUserControl.Fill();
				_resultUserControl.Format();
				_udfTabUserControl.Fill();
				_headerTabUserControl.Fill();
				_udfTabUserControl.Format();
				_advancedTabUserControl.Fill<SAPbobsCOM.IProductionOrders>();
				_advancedTabUserControl.Format();
				// Starts the condition field with the default production order SQL, after the
				// header control has been filled.
				_headerUserControl.UserDatasourceConditionSql.ValueAsString = ConditionController.GetDefaultProductionOrderConditionSql();
				// Opens the header folder and pane 1 as the start page.
				base.Folders["BOY_F1_" + 1].Click();
				base.PaneLevel = 1;
			}
		}

		public override void EventItem(B1ItemEvent pVal)
		{
			base.EventItem(pVal);
			// The shared helper switches panes when a folder with the BOY_F1 prefix is clicked.
			pVal.HandleFolderPaneSwitch(this, "BOY_F1");
			if (pVal.IsItemPressed("BOY_B8"))
			{
				Cancel();
			}
		}

		private void Find()
		{
			_resultUserControl.Fill(_headerUserControl.EditTextConditionSql.ValueAsString, ResetAllSettings);
		}

		private void ResetAllSettings()
		{
			using (base.Freeze())
			{
				_udfTabUserControl.Reset();
				_advancedTabUserControl.Reset();
				_headerTabUserControl.Reset();
			}
		}

		private void Cancel()
		{
			List<int> selectedPrimaryKeys = _resultUserControl.GetSelectedPrimaryKeys<int>();
			if (selectedPrimaryKeys.Count == 0)
			{
				Notification.StatusbarWarning(LRF.Translation.NothingSelected);
			}
			else
			{
				// Declining the prompt returns before the usage counter or any item state is
				// touched.
				if (!Notification.Prompt(string.Format(LRF.Translation.AreYouSureYouWishToCancelTheSelectedXProductionOrders, selectedPrimaryKeys.Count)))
				{
					return;
				}
				FeedbackController.UsageOfProductionDataManager++;
				// Read on the UI thread before the items are disabled and the background task
				// starts.
				bool useTransactions = _footerUserControl.UseTansactions;
				EnableDisableItems(false);
				ProductionCancellation cancellation = new ProductionCancellation(selectedPrimaryKeys, useTransactions);
				cancellation.NotifyProgress += ActivitynotifyProgress;
				// The first continuation shows the results or the error. The second has no
				// options, so it runs however the first ends and always re-enables the items and
				// clears the status bar.
				cancellation.CancelAsync().ContinueWith(OperationCompleted).ContinueWith(delegate
				{
					EnableDisableItems(true);
					Notification.StatusbarClear();
				});
			}
		}

		private void Execute()
		{
			List<int> selectedPrimaryKeys = _resultUserControl.GetSelectedPrimaryKeys<int>();
			if (selectedPrimaryKeys.Count == 0)
			{
				Notification.StatusbarWarning(LRF.Translation.NothingSelected);
				return;
			}
			if (!Notification.Prompt(string.Format(LRF.Translation.AreYouSureYouWishToUpdateXSelectedActivities, selectedPrimaryKeys.Count)))
			{
				return;
			}
			FeedbackController.UsageOfProductionDataManager++;
			// All tab options and the transaction flag are read before the items are disabled and
			// the updater starts.
			List<AdvancedProperty> options = _advancedTabUserControl.GetOptions();
			List<Udf> options2 = _udfTabUserControl.GetOptions();
			bool useTransactions = _footerUserControl.UseTansactions;
			EnableDisableItems(false);
			ProductionHeader options3 = _headerTabUserControl.GetOptions();
			ProductionUpdater productionUpdater = new ProductionUpdater(selectedPrimaryKeys, options3, options, options2, useTransactions);
			productionUpdater.NotifyProgress += ActivitynotifyProgress;
			productionUpdater.UpdateAsync().ContinueWith(OperationCompleted).ContinueWith(delegate
			{
				EnableDisableItems(true);
				Notification.StatusbarClear();
			});
		}

		/// <summary>
		/// Called as a continuation after the task ends. A faulted task shows its exception and
		/// skips the result form.
		/// </summary>
		private void OperationCompleted(Task<ResultEntryCollection> task)
		{
			if (task.IsFaulted)
			{
				Addon.ShowError(task.Exception, SBO.AddonLogic.Model.ErrorSource.Addon, SBO.Feedback.Control.SendErrorCategory.Addon);
				return;
			}
			UpdateResultForm.OpenForm(task.Result, _objectType);
			Notification.StatusbarClear();
		}

		/// <summary>
		/// Updates the status bar only on every tenth item; for 25 keys the text appears at 10 and
		/// at 20 only. A progress type other than Update or Cancel throws.
		/// </summary>
		private void ActivitynotifyProgress(ProgressEventArgs obj)
		{
			if (obj.ProgressCurrentCount % 10 != 0)
			{
				return;
			}
			string text;
			switch (obj.ProgressType)
			{
			case ProgressEventArgsType.Update:
				text = string.Format(LRF.Translation.UpdatingProductionOrdersXofYPleaseWait, obj.ProgressCurrentCount, obj.ProgressTotalCount);
				break;
			case ProgressEventArgsType.Cancel:
				text = string.Format(LRF.Translation.CancellingProductionOrdersXofYPleaseWait, obj.ProgressCurrentCount, obj.ProgressTotalCount);
				break;
			default:
				throw new ArgumentException("Not supported progresstype", "obj");
			}
			Notification.StatusbarWarning(text);
		}

		/// <summary>
		/// Locks the header, footer and cancel button together, so no new find, update or cancel
		/// can start while a run is active.
		/// </summary>
		private void EnableDisableItems(bool enabled)
		{
			_headerUserControl.EnableDisableItems(enabled);
			_footerUserControl.EnableDisableItems(enabled);
			ButtonCancelSelected.Enabled = enabled;
		}

		private void DesignForm()
		{
			if (!base.LoadedFromXml())
			{
				_headerUserControl.Design(new B1UserControlPlacement(5, 5));
				_resultUserControl.Design(new B1UserControlPlacement(5, 40));
				// Keys are pane levels matching Panelevel: Header 1, Udf 7, Special 8, Advanced 9.
				Dictionary<int, string> folderTitles = new Dictionary<int, string>
				{
					{
						1,
						LRF.Translation.Header
					},
					{
						7,
						SboTranslation.Udf
					},
					{
						9,
						SboTranslation.Advanced
					},
					{
						8,
						LRF.Translation.Special
					}
				};
				base.Folders.AddRangeEx("BOY_F1", folderTitles, 535, 400, 470, 47);
				// The UDF and advanced tabs share one position and size on their own panes; the
				// header tab gets only a position and pane 1.
				_udfTabUserControl.Design(new B1UserControlPlacement(480, 75, 7, 510, 360));
				_advancedTabUserControl.Design(new B1UserControlPlacement(480, 75, 9, 510, 360));
				_headerTabUserControl.Design(new B1UserControlPlacement(480, 75, 1));
				_footerUserControl.Design(null);
				// The cancel button sits alone on the Special pane, 8.
				base.Buttons.AddToPane(8, "BOY_B8", LRF.Translation.CancelSelectedProductionOrders, 475).Move(490, 100);
				AddSupportForHebrewLanguage();
				// The layout is saved after all design steps; when LoadedFromXml reports a loaded
				// layout this whole block is skipped.
				SaveToXML();
			}
		}
	}
}
