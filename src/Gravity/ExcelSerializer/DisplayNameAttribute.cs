/*
 * Names the spreadsheet column that a data-table field or property is exported from.
 */
using System;

namespace Gravity.ExcelSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
