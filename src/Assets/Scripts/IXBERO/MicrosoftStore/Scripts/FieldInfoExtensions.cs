/*
 * Returns a field's runtime handle through an extension method on FieldInfo.
 */
using System.Reflection;

namespace LanvoRix
{
    public static class FieldInfoExtensions
    {
        public static System.RuntimeFieldHandle GetFieldHandle(this FieldInfo field)
        {
            return field.FieldHandle;
        }
    }
}
