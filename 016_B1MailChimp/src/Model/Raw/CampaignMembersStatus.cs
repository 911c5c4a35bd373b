/*
 * Status values for campaign members, with NotSpecified as the zero default.
 */
namespace B1MailChimp.Model.Raw
{
    public enum CampaignMembersStatus
    {
        NotSpecified,
        sent,
        hard,
        soft
    }
}
