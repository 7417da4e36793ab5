// Stand-ins for Odin Inspector's attributes (Sirenix.OdinInspector): editor-only markers on
// serialized fields. Nothing reads them here.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string memberName, object value)
        {
        }
    }
}
