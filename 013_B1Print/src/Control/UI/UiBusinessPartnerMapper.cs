using B1Print.Model;
using SBO.UI;

namespace B1Print.Control.UI
{
    /// <summary>
    /// The business partner of the record a form shows: the form's CardCode (the partner itself on
    /// the partner form) and the partner's language.
    /// </summary>
    public static class UiBusinessPartnerMapper
    {
        public static BusinessPartnerModel GetBpModel(B1Form eventForm, EventParameters eventParameters)
        {
            string table = SBO.ID.Table.GetFromFormType(eventForm.TypeEx);
            if (table == null || !eventForm.DBDatasources.Contains(table))
            {
                return new BusinessPartnerModel(null, null);
            }

            string bpCode = eventForm.DBDatasources[table].GetValueAsString("CardCode").Trim();
            return string.IsNullOrEmpty(bpCode) ? new BusinessPartnerModel(null, null) : new BusinessPartnerModel(bpCode, LanguageController.GetLanguageFromBpCode(bpCode));
        }
    }
}
