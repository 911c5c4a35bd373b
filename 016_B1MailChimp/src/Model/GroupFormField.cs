/*
 * Enumerates form control kinds, numbered from one.
 */
namespace B1MailChimp.Model
{
    public enum GroupFormField
    {
        CheckBox = 1,
        Radio = 2,
        Select = 3,
        DropDown = 4,
        Hidden = 5
    }
}
