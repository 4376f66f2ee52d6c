/*
 * Reads or writes a property by name through runtime reflection on the object's actual type, so
 * the name must match a public property of that type.
 */
using System.Reflection;

namespace Geometry.Core
{
    public static class ReflectionTools
    {
        public static object GetProperty(object obj, string name)
        {
            var type = obj.GetType();
            var info = type.GetRuntimeProperty(name);
            return info.GetValue(obj);
        }

        public static void SetProperty(object obj, string name, object value)
        {
            var type = obj.GetType();
            var info = type.GetRuntimeProperty(name);
            info.SetValue(obj, value);
        }
    }
}
