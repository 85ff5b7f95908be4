/*
 * Product catalog keyed by productID, searchable by that ID or by App Store ID; a failed lookup
 * logs a warning and returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Gravity.DontDance;
using UnityEngine;

namespace Gravity.Platform
{
    public class ProductDataCollection
    {
        private Dictionary<string, ProductData> products;
        public Dictionary<string, ProductData> Products { get { return products; } }

        public ProductDataCollection()
        {
            products = new Dictionary<string, ProductData>();
        }

        public void AddProductData(ProductData data)
        {
            // Dictionary.Add throws on a duplicate or null productID.
            products.Add(data.productID, data);
        }

        public ProductData GetProductDataByProductID(string productID)
        {
            ProductData data;
            // On a miss, TryGetValue leaves data null, which is returned after the warning.
            if (!products.TryGetValue(productID, out data))
            {
                Debug.LogWarningFormat("Invalid product ID {0}", productID);
            }
            return data;
        }

        public ProductData GetProductDataByIOSProductID(string productIOSID)
        {
            // Linear scan over all products; if several share an App Store ID, the first in
            // enumeration order wins.
            var data = products.Values.FirstOrDefault(x => x.appleAppStoreID == productIOSID);
            if (data == null)
            {
                Debug.LogWarningFormat("Invalid product ID {0}", productIOSID);
            }
            return data;
        }
    }
}
