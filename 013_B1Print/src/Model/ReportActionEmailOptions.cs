/*
 * String codes for sending an email directly, saving it as a draft, or saving and displaying the
 * draft.
 */
namespace B1Print.Model
{
    public class ReportActionEmailOptions
    {
        public const string SendDirectly = "N";
        public const string SaveAsDraft = "Y";
        public const string SaveAsDraftAndDisplay = "D";
    }
}
