/*
 * Reads a public property by name through reflection, either as an object or cast to T.
 */
using System;

namespace iTimeKeep.Client
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// A null value gives default(T). Otherwise the cast throws if the value is not a T.
        /// </summary>
        public static T GetPropValue<T>(this object obj, string name)
        {
            var retval = GetPropValue(obj, name) ?? null;
            if (retval == null)
                return default(T);
            return (T)retval;
        }

        public static object GetPropValue(this object obj, string name)
        {
            var type = obj.GetType();
            // An unknown name throws MissingFieldException instead of returning null.
            var pi = type.GetProperty(name);
            if (pi == null)
                throw new MissingFieldException("Property " + name + " not found for object of type " + type.Name);

            return pi.GetValue(obj, null);
        }
    }
}
