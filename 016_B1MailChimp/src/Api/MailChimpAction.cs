/*
 * Names the request kinds the API manager switches on, numbered from one.
 */
namespace B1MailChimp.Api
{
    public enum MailChimpAction
    {
        Get = 1,
        Post = 2,
        Patch = 3,
        Delete = 4
    }
}
