/*
 * Marks an enum whose cells the table export does not check against the enum's member names.
 */
using System;

namespace Gravity.ExcelSerializer
{
    [AttributeUsage(AttributeTargets.Enum)]
    public class IgnoreEnumValidationAttribute : Attribute
    {
    }
}
