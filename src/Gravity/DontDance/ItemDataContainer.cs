/*
 * Holds the list of ItemData rows in one object.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class ItemDataContainer
    {
        public List<ItemData> Items;
    }
}
