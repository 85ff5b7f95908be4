/*
 * Holds the list of ProductData entries in one object.
 */
using System.Collections.Generic;

namespace Gravity.DontDance
{
    public class ProductContainer
    {
        public List<ProductData> Products;
    }
}
