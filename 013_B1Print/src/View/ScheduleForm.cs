using SBO.UI;

namespace B1Print.View
{
    /// <summary>
    /// The print schedules (form BOY_85_SFPRINT). Its form is not in the first commit; a schedule
    /// keeps the properties filter of the partners it prints for as the account balance does.
    /// </summary>
    public static class ScheduleForm
    {
        public const string FormType = "BOY_85_SFPRINT";

        public static void SetPropertiesData(B1Form form, string properties, int propertiesCount, string ignoreProperties, string propertiesAndOr)
        {
            AccountBalanceForm.SetPropertiesData(form, properties, propertiesCount, ignoreProperties, propertiesAndOr);
        }
    }
}
