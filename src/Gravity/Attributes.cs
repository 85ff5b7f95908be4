/*
 * Empty marker attributes derived from Unity's PropertyAttribute; they carry no data or logic, so
 * any effect comes from drawers that match their type.
 */
using UnityEngine;

namespace Gravity
{
    public class RotationAttribute : PropertyAttribute
    {
        public RotationAttribute()
        { }
    }

    public class EnumFlagAttribute : PropertyAttribute
    {
        public EnumFlagAttribute() { }
    }


    // tag selector
    public class TagAttribute : PropertyAttribute
    { }

    // sorting layer selector
    public class SortingLayerAttribute : PropertyAttribute
    { }

    public class WeaponAttributeNameAttribute : PropertyAttribute { }

    public class IgnoreInspectorAttribute : PropertyAttribute { }
}
