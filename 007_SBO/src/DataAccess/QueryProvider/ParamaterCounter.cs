/*
 * Mutable integer shared by reference to number generated SQL parameters.
 */
namespace SBO.DataAccess.QueryProvider
{
    internal class ParamaterCounter
    {
        public int Counter { get; set; }
    }
}
