using System;

namespace Gui
{
    /// <summary>
    /// Describes where in the Resources folder to load the prefab.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PrefabPathAttribute : Attribute
    {
        public string Path { get; private set; }

        // The same path under the name the callers read.

        public PrefabPathAttribute(string path)
        {
            Path = path;
        }

        // Attribute helpers

        public static PrefabPathAttribute GetAttr<T>() { return GetAttr(typeof(T)); }
        public static PrefabPathAttribute GetAttr(Type Type)
        {
            // Returns null when neither the class nor any base class carries the attribute,
            // because this lookup also searches ancestors.
            return Attribute.GetCustomAttribute(Type, typeof(PrefabPathAttribute)) as PrefabPathAttribute;
        }
    }
}
