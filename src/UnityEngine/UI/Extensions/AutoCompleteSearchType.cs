/*
 * Two autocomplete search strategies, with ArraySort as the default value 0.
 */
namespace UnityEngine.UI.Extensions
{
public enum AutoCompleteSearchType
{
    ArraySort,
    Linq
}
}
