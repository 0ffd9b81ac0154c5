/*
 * Class-level attribute holding a resource path string, set only through its constructor; classes
 * deriving from a marked class inherit it.
 */
using System;

[AttributeUsage(
    AttributeTargets.Class,
    Inherited = true
)]
public class GUI_TownB_AlertAttribute : Attribute
{
    public string ResourcePath
    {
        get
        {
            return this.resourcePath;
        }
        private set
        {
            this.resourcePath = value;
        }
    }
    private string resourcePath;

    public GUI_TownB_AlertAttribute(string resourcePath)
    {
        this.ResourcePath = resourcePath;
    }
}
