/*
 * Applies one set of edits to many SAP Business One activities through the DI API activities
 * service, one activity key at a time. For each key, Update loads the activity, copies over only
 * the header and general fields the caller marked as changed, and writes advanced properties and
 * user-defined fields through the shared setters. It then saves the activity and records one
 * result entry. A progress event is raised after every key, whether it succeeded or not. When
 * transactions are on, the whole batch commits only if no key failed; otherwise it rolls back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MasterDataManager.ActivityDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO;
using SBO.DI;
using Udf = SBO.Businesslogic.UdfHelper.Udf;
using Log=SBO.Logging.Log;

namespace MasterDataManager.ActivityDataManager.Control
{
    /// <summary>
    /// The base class holds the integer activity codes to update and the transaction flag.
    /// </summary>
    public sealed class ActivityUpdater : DatabaseOperationBase<int>
    {
        #region Felter

        /// <summary>
        /// Edit values for each field; a value of ActiveInactive.Undefined or "X" means leave the
        /// field as it is.
        /// </summary>
        private readonly ActivityHeader _header;
        private readonly ActivityGeneral _general;
        private readonly List<AdvancedProperty> _advancedProperties;
        private readonly List<Udf> _udfs;

        #endregion

        #region Konstruktører

        /// <summary>
        /// The same edit objects are applied unchanged to every key in primaryKeys.
        /// </summary>
        public ActivityUpdater(List<int> primaryKeys, ActivityHeader activityHeader, ActivityGeneral activityGeneral, List<AdvancedProperty> advancedProperties, List<Udf> udfs, bool useTransactions)
            : base(primaryKeys, useTransactions)
        {
            _header = activityHeader;
            _general = activityGeneral;
            _advancedProperties = advancedProperties;
            _udfs = udfs;
        }

        #endregion

        #region Metoder

        public Task<ResultEntryCollection> UpdateAsync()
        {
            // Runs the whole batch on a task, so the caller awaits all results together rather
            // than key by key.
            return Task<ResultEntryCollection>.Factory.StartNew(Update);
        }

        private ResultEntryCollection Update()
        {
            if (UseTransactions)
                Transactions.Start();
            var results = new ResultEntryCollection();
            var service = GetService();
            // Progress counts from 1, so three keys report 1/3, 2/3 and 3/3.
            int lineCount = 1;
            foreach (int primaryKey in PrimaryKeys)
            {
                // Stays empty in the result if loading the activity throws before the CardCode is
                // read.
                string cardCode = string.Empty;
                try
                {
                    var sapObject = GetSapObject(service, primaryKey);
                    cardCode = sapObject.CardCode;
                    SetHeader(sapObject);
                    SetGeneral(sapObject);
                    // The key is passed in invariant-culture form, so a code such as 1234 never
                    // gets a group separator.
                    SetterAdvanced.Write(new SettingsAdvanced(_advancedProperties), sapObject, primaryKey.ToString(CultureInfo.InvariantCulture));
                    SetterUdf.Write(new ManagerSettingsUdf(_udfs), sapObject, sapObject.UserFields.Fields, primaryKey.ToString(CultureInfo.InvariantCulture));
                    
                    // Nothing is saved until every setter has run, so a setter exception leaves
                    // this activity unchanged.
                    UpdateSapObject(service, sapObject);

                    results.Add(new ResultEntry(true, Translation.ExecutedSuccessfully, primaryKey.ToString(),
                                                 cardCode, primaryKey));
                }
                catch (Exception exception)
                {
                    // The exception is logged, its message becomes this key's result, and the loop
                    // goes on to the next key.
                    Log.WriteDefaultLogEntry("Could not update activity: " + exception);
                    results.Add(new ResultEntry(false, exception.Message, primaryKey.ToString(), cardCode, primaryKey));
                    if (UseTransactions)
                        Transactions.Start();
                }
                OnNotifyProgress(new ProgressEventArgs(lineCount, PrimaryKeys.Count, ProgressEventArgsType.Update, null));
                lineCount++;
            }
            if (UseTransactions)
            {
                // Any single failure decides the outcome for the whole batch.
                if (results.CountError == 0)
                    Transactions.EndAndCommit();
                else
                {
                    foreach (var r in results.Where(t => t.Success))
                    {
                        // Successful entries get a note suffix, giving "<note> (<rollback text>)",
                        // because their changes are undone by the rollback.
                        r.Note = string.Format("{0} ({1})", r.Note, Translation.RollbackDueToTransaction);
                    }
                    Transactions.EndAndRollback();
                }
            }

            return results;
        }

        /// <summary>
        /// Date fields take only the date part, while time fields take the full DateTime value.
        /// Integer options are cast straight to the SAP enums, so their values must match those
        /// enums.
        /// </summary>
        private void SetGeneral(IActivity sapObject)
        {
            if (_general.StartDateChange)
                sapObject.StartDate = _general.StartDateAndTime.Date;
            if (_general.StartTimeChange)
                sapObject.StartTime = _general.StartDateAndTime;
            if (_general.EndDateChange)
                sapObject.EndDuedate = _general.EndDateAndTime.Date;
            if (_general.EndTimeChange)
                sapObject.EndTime = _general.EndDateAndTime;
            if (_general.Priority != (int) ActiveInactive.Undefined)
                sapObject.Priority = (BoMsgPriorities)_general.Priority;
            if (_general.MeetingLocation != (int)ActiveInactive.Undefined)
                sapObject.Location = _general.MeetingLocation;
            if (_general.Reminder != (int)ActiveInactive.Undefined)
                sapObject.Reminder = (BoYesNoEnum) _general.Reminder;
            if (_general.ReminderValueChange)
                sapObject.ReminderPeriod =  _general.ReminderValue;
            if (_general.ReminderValueType != (int)ActiveInactive.Undefined)
                sapObject.ReminderType = (BoDurations) _general.ReminderValueType;
            if (_general.Inactive != (int)ActiveInactive.Undefined)
                sapObject.Inactiveflag = (BoYesNoEnum) _general.Inactive;
            if (_general.Closed != (int)ActiveInactive.Undefined)
                sapObject.Closed = (BoYesNoEnum) _general.Closed;
        }

        private void SetHeader(IActivity sapObject)
        {
            // "X" is the no-change marker for the activity kind. Any other value goes through the
            // database-value converter.
            if (_header.Activity != "X")
            {
                BoActivities activity = SBO.Businesslogic.DiValueConverter.Activity.ConvertActivityDatabaseValueToBoActivitiesEnum(_header.Activity);
                sapObject.Activity = activity;
            }
            if (_header.Personal != (int)ActiveInactive.Undefined)
                sapObject.Personalflag = (BoYesNoEnum)_header.Personal;
            if (_header.Type != (int)ActiveInactive.Undefined)
                sapObject.ActivityType = _header.Type;
            if (_header.Subject != (int)ActiveInactive.Undefined)
                sapObject.Subject = _header.Subject;
            // The assignee is applied only for AssignTo "U" (user) or "E" (employee). Any other
            // code sets nothing, even when a selection is present.
            if (_header.AssignToSelection != (int)ActiveInactive.Undefined)
            {
                switch (_header.AssignTo)
                {
                    case "U":
                        sapObject.HandledBy = _header.AssignToSelection;
                        break;
                    case "E":
                        sapObject.HandledByEmployee = _header.AssignToSelection;
                        break;
                }
            }

        }

        private void UpdateSapObject(ActivitiesService service, IActivity sapObject)
        {
            service.UpdateActivity((SAPbobsCOM.Activity)sapObject);
        }

        private IActivity GetSapObject(ActivitiesService activityService, int primaryKey)
        {
            // The params object is created by the service itself and then filled with the activity
            // code to fetch.
            var activityParams = (ActivityParams)activityService.GetDataInterface(ActivitiesServiceDataInterfaces.asActivityParams);
            activityParams.ActivityCode = primaryKey;
            return activityService.GetActivity(activityParams);
        }

        private static ActivitiesService GetService()
        {
            // Uses the company connection that is already open; each Update call fetches the
            // service once and reuses it for every key.
            return (ActivitiesService)Connection.SboCompany.GetCompanyService().GetBusinessService(ServiceTypes.ActivitiesService);
        }

        #endregion
    }
}
