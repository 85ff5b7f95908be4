/*
 * Read-only purchase details: product, vendor, numeric and formatted price, currency code.
 */
namespace Gravity.DontDance
{
    public interface IReceipt
    {
        string CurrencyCode { get; }
        string FormattedPrice { get; }
        double Price { get; }
        string ProductID { get; }
        string Vendor { get; }
    }
}
