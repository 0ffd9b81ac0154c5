using System;

/// <summary>
/// 呼び出すコンテンツ用属性
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class GUI_TownB_ContentsAttribute : Attribute
{
    /// <summary>
    /// コンテンツ情報
    /// </summary>
    private string _TypeName;
    public string typeName { get { return _TypeName; } private set { _TypeName = value; } }

    /// <summary>
    /// コンテンツ情報(プレハブのパス)
    /// </summary>
    public GUI_TownB_ContentsAttribute(string type) { typeName = type; }
}
