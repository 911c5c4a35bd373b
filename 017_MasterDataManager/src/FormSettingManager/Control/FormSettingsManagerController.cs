/*
 * Copies form column preferences from one source to one target. The source is either a folder of
 * XML files or one user's stored preferences, and the target is either a folder or a list of
 * users. Execute checks the options, asks for confirmation, and then calls GetSourceCols followed
 * by SetTarget on one shared FormPreferencesService. The two steps pass data through a dictionary
 * that maps each form type to its ColumnsPreferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MasterDataManager.FormSettingManager.Model;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.DataAccess;
using SBO.DI;
using SBO.UI;

namespace MasterDataManager.FormSettingManager.Control
{
    public static class FormSettingsManagerController
    {
        /// <summary>
        /// Each problem is added to errMsg as a bracketed message instead of returning early, so
        /// every misconfiguration is reported in one status bar error. The copy runs only when
        /// errMsg is still empty.
        /// </summary>
        public static void Execute(FormSettingSource sourceOption, FormSettingTarget targetOption, string sourcePath, string sourceUser, string targetFolder, List<User> targetUsers, List<string> dataFormTypes)
        {
            string errMsg = string.Empty;

            // Folder to folder is rejected, but the checks below still run, so their messages are
            // added after this one.
            if (sourceOption == FormSettingSource.Folder && targetOption == FormSettingTarget.Folder)
            {
                errMsg += "[" + LRF.Translation.FilesAsBothSourceAndTargetIsNotAnOption + "] ";
            }

            switch (sourceOption)
            {
                case FormSettingSource.Folder: //File
                    // The usage counter goes up before any check, so it is counted even when the
                    // run is rejected or the user declines the prompt.
                    FeedbackController.UsageOfFormFromFolder++;

                    // Because of the else-if, each folder gets at most one message. A null path is
                    // not equal to string.Empty and falls through to Directory.Exists, which
                    // returns false for null, so it is reported as a missing folder.
                    if (sourcePath == string.Empty)
                    {
                        errMsg += "[" + LRF.Translation.NoSourceFolderSelected + "] ";
                    }
                    else if (!Directory.Exists(sourcePath))
                    {
                        errMsg += "[" + LRF.Translation.SourceFolderDoesNotExist + "] ";
                    }

                    break;
                case FormSettingSource.User: //User
                    FeedbackController.UsageOfFormFromUser++;

                    if (sourceUser == string.Empty)
                    {
                        errMsg += "[" + LRF.Translation.NoSourceUserSelected + "] ";
                    }
                    break;
                default:
                    throw new Exception("Unknown source");
            }

            switch (targetOption)
            {
                case FormSettingTarget.Folder: //File
                    FeedbackController.UsageOfFormToFolder++;
                    if (targetFolder == string.Empty)
                    {
                        errMsg += "[" + LRF.Translation.NoTargetFolderSelected + "] ";
                    }
                    else if (!Directory.Exists(targetFolder))
                    {
                        errMsg += "[" + LRF.Translation.TargetFolderDoesNotExist + "] ";
                    }
                    break;
                case FormSettingTarget.Users: //User
                    FeedbackController.UsageOfFormToUser++;
                    if (targetUsers.Count == 0)
                    {
                        errMsg += "[" + LRF.Translation.NoTargetUsersSelected + "] ";
                    }
                    break;
                default:
                    throw new Exception("Unknown source");
            }

            // This list is required for both sources, although only the User branch of
            // GetSourceCols reads it.
            if (dataFormTypes.Count == 0)
            {
                errMsg += "[" + LRF.Translation.NoFormtypesSelected + "] ";
            }

            if (errMsg == string.Empty)
            {
                // Declining the prompt ends the method without any message.
                if (Notification.Prompt(LRF.Translation.AreYouSureYouWishToContinueThisCanTakeSeveralMinutes))
                {
                    FormPreferencesService service = (FormPreferencesService)SBO.DI.Connection.SboCompany.GetCompanyService().GetBusinessService(ServiceTypes.FormPreferencesService);

                    // For a user source the result holds only form types that have stored
                    // preferences, so form types without them are never written to the target.
                    var sourceFormPrefs = GetSourceCols(service, sourceOption, sourcePath, sourceUser, dataFormTypes);

                    SetTarget(service, targetOption, targetFolder, targetUsers, sourceFormPrefs);

                    Notification.StatusbarClear();
                    Notification.MessageBox(LRF.Translation.CopyComplete);
                }
            }
            else
            {
                Notification.StatusbarError(LRF.Translation.OneOrMoreOptionsAreNotConfiguredCorrectly + ": " +
                                            errMsg);
            }

        }

        /// <summary>
        /// Writes each dictionary entry either as one XML file per form type or, for every target
        /// user, as that user's column preferences for each form type.
        /// </summary>
        private static void SetTarget(FormPreferencesService service, FormSettingTarget targetOption,
            string targetFolder, List<User> targetUsers, Dictionary<string, ColumnsPreferences> sourceCols)
        {
            switch (targetOption)
            {
                case FormSettingTarget.Folder: //File
                    // Execute has already checked that the folder exists, and this line creates it
                    // again if it is missing.
                    if (!Directory.Exists(targetFolder))
                    {
                        Directory.CreateDirectory(targetFolder);
                    }

                    // Status counter starting at 1. For example, three keys show (1/3), (2/3) and
                    // (3/3).
                    int i = 1;
                    foreach (var key in sourceCols.Keys)
                    {
                        Notification.StatusbarWarning(LRF.Translation.SavingFormType + " " + key + " (" + i + "/" + sourceCols.Keys.Count + ")");
                        i++;
                        // The file name is the form type, so key "139" becomes
                        // targetFolder\139.xml. GetSourceCols reads such files back, but it takes
                        // the form type from the file content, not from the name.
                        sourceCols[key].ToXMLFile(targetFolder + "\\" + key + ".xml");
                    }

                    break;
                case FormSettingTarget.Users: //User

                    for (int j = 0; j < targetUsers.Count; j++)
                    {
                        // One params object per user is reused for every form type by changing
                        // only FormID.
                        ColumnsPreferencesParams prefsParams = (ColumnsPreferencesParams)service.GetDataInterface(FormPreferencesServiceDataInterfaces.fpsdiColumnsPreferencesParams);

                        prefsParams.User = targetUsers[j].Id;

                        int k = 1;

                        foreach (string dataFormtype in sourceCols.Keys)
                        {
                            // Progress is shown only on every fifth form type (k = 5, 10, …), so a
                            // run with four form types shows no progress message for that user.
                            if (k % 5 == 0)
                            {
                                Notification.StatusbarWarning(LRF.Translation.SettingDataForUser + " " + targetUsers[j].Username + " (" + (j + 1) + "/" + targetUsers.Count + ") - " + SBO.AddonLogic.LRF.SboTranslation.Formtype + " (" + k + "/" + sourceCols.Keys.Count + ")");
                            }

                            k++;

                            prefsParams.FormID = dataFormtype;

                            // Every target user receives the same source preferences object for
                            // each form type.
                            service.UpdateColumnsPreferences(prefsParams, sourceCols[dataFormtype]);
                        }

                    }

                    break;
            }
        }

        /// <summary>
        /// Builds the form type to preferences dictionary, either from XML files in sourcePath or
        /// from sourceUser's stored preferences for each requested form type.
        /// </summary>
        private static Dictionary<string, ColumnsPreferences> GetSourceCols(FormPreferencesService service, FormSettingSource sourceOption,
            string sourcePath, string sourceUser, List<string> dataFormTypes)
        {
            Dictionary<string, ColumnsPreferences> colsPrefs = new Dictionary<string, ColumnsPreferences>();

            switch (sourceOption)
            {
                case FormSettingSource.Folder: //File

                    // Only *.xml files directly in the folder are read. Subfolders are not
                    // searched.
                    string[] formSettingFiles = Directory.GetFiles(sourcePath, "*.xml");
                    for (int i = 0; i < formSettingFiles.Length; i++)
                    {
                        Notification.StatusbarWarning(LRF.Translation.GettingDataFromSourcefile + " (" + (i + 1) + "/" + formSettingFiles.Length + ")");
                        // XmlDocument.Load throws on a file that is not well-formed XML, and that
                        // exception ends the whole read.
                        if (ValidateXmlFile(formSettingFiles[i]))
                        {
                            ColumnsPreferences formSettings = (ColumnsPreferences)service.GetDataInterfaceFromXMLFile(formSettingFiles[i]);

                            // The form type comes from the first row's FormID, and files with no
                            // rows are skipped. When two files hold the same form type, the one
                            // returned first by Directory.GetFiles is kept, and that order is not
                            // guaranteed.
                            if (formSettings.Count != 0)
                            {
                                string formType = formSettings.Item(0).FormID;
                                if (!colsPrefs.ContainsKey(formType))
                                {
                                    colsPrefs.Add(formType, formSettings);
                                }
                            }
                        }
                    }
                    break;
                case FormSettingSource.User: //User

                    DataLayerCommand command = new DataLayerCommand(@"SELECT INTERNAL_K FROM OUSR WHERE USER_CODE = @UserCode");

                    command.AddParameter("@UserCode", sourceUser);

                    // The user code is turned into the internal user key, which is what the
                    // preferences service expects in User.
                    int userKey = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(command);

                    ColumnsPreferencesParams prefsParams = (ColumnsPreferencesParams)service.GetDataInterface(FormPreferencesServiceDataInterfaces.fpsdiColumnsPreferencesParams);

                    prefsParams.User = userKey;

                    //Get data for all the registed forms/tables
                    for (int i = 0; i < dataFormTypes.Count; i++)
                    {
                        Notification.StatusbarWarning(LRF.Translation.GettingDataFromSource + " (" + (i + 1) + "/" + dataFormTypes.Count + ")");

                        string dataFormtype = dataFormTypes[i];

                        prefsParams.FormID = dataFormtype;

                        // Duplicate entries in dataFormTypes are read only once. An empty result
                        // is not added.
                        if (!colsPrefs.ContainsKey(dataFormtype))
                        {
                            ColumnsPreferences cols = service.GetColumnsPreferences(prefsParams);

                            if (cols.Count != 0)
                            {
                                colsPrefs.Add(dataFormtype, cols);
                            }
                        }
                    }
                    break;
            }

            return colsPrefs;
        }

        /// <summary>
        /// Accepts a file only if its root element is named columnspreferences in any letter case,
        /// for example &lt;ColumnsPreferences&gt;. Setting XmlResolver to null stops Load from
        /// resolving external references.
        /// </summary>
        private static bool ValidateXmlFile(string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            return xmlDoc.DocumentElement.LocalName.ToLowerInvariant() == "columnspreferences";
        }
    }
}
