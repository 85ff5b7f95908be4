/*
 * Purchase request passed from the game to the provider and back through listener callbacks;
 * productID keys the catalog.
 */
namespace Gravity.Platform
{
    public class PurchaseArgs
    {
        public string productID;
        public string expireTime;
    }
}
