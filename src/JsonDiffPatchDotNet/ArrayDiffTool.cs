/*
 * Mode enums for JSON diffing. DiffOperation's explicit values skip 1, so casting 1 yields no
 * named member.
 */
using Newtonsoft.Json.Linq;

namespace JsonDiffPatchDotNet
{
    public enum ArrayDiffMode
    {
        Efficient = 0,
        Simple = 1,
    }

    internal enum DiffOperation
    {
        Deleted = 0,
        TextDiff = 2,
        ArrayMove = 3,
    }

    public enum TextDiffMode
    {
        Efficient = 0,
        Simple = 1,
    }
}
