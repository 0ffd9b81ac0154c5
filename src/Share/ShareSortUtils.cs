/*
 * Supplies sort helpers: an attribute that gives enum fields a display name read back through
 * reflection, and OrderVal, which turns enum values into integers used as sort keys.
 */
namespace Share
{


/// <summary>ソート用の表示名</summary>
[System.AttributeUsage( System.AttributeTargets.Field )]
public class SortNameAttribute : System.Attribute
{
    public SortNameAttribute( string name )
    {
        Name = name;
    }

    /// <summary>表示名</summary>
    public string Name
    {
        get { return name; }
        private set { name = value; }
    }

    /// <summary>列挙値に付けられた表示名を取得</summary>
    /// <param name="value">列挙値</param>
    /// <returns>表示名（無い場合は空文字）</returns>
    public static string GetName( System.Enum value )
    {
        // Looks up the field named after the value. A value with no defined name makes
        // Enum.GetName return null, and GetField then throws ArgumentNullException. A field
        // without the attribute gives an empty string.
        System.Type t_type = value.GetType();
        string t_name = System.Enum.GetName( t_type, value );
        SortNameAttribute t_attr = System.Attribute.GetCustomAttribute( t_type.GetField( t_name ), typeof( SortNameAttribute ) ) as SortNameAttribute;

        string t_result;
        if( t_attr == null ) t_result = string.Empty;
        else t_result = t_attr.Name;

        return t_result;
    }

    private string name;
}


/// <summary>ソート順の値</summary>
public static class OrderVal
{
    public static int ToInt( ELEMENT_TYPE type )
    {
        // LEAF sorts as 2 and WATER as 1; other elements use their underlying integer.
        if( type == ELEMENT_TYPE.LEAF ) return 2;
        if( type == ELEMENT_TYPE.WATER ) return 1;

        return (int)type;
    }

    public static int ToInt( UNIT_TYPE type )
    {
        return (int)type;
    }

    public static int ToInt( GUARDIAN_TYPE type )
    {
        return (int)type;
    }

    public static int ToInt( ATTACK_ICON_TYPE type )
    {
        return (int)type;
    }

    public static int ToInt( RECEIVED_ITEM_TYPE type )
    {
        switch( type )
        {
            // JEWEL, WEAPON_MATERIAL, EVOLUTION_MATERIAL and TICKET get the fixed keys 0, 6, 5 and
            // 10; the rest use their integer.
            case RECEIVED_ITEM_TYPE.JEWEL:
                return 0;
            case RECEIVED_ITEM_TYPE.WEAPON_MATERIAL:
                return 6;
            case RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL:
                return 5;
            case RECEIVED_ITEM_TYPE.TICKET:
                return 10;
            default:
                return (int)type;
        }
    }
}
}
