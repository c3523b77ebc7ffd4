/// <summary>The value type of a grid attribute column.</summary>
public enum PropertyType
{
    Byte,
    Integer,
    Double
}

/// <summary>
/// Describes one attribute column of a sounding grid: its name, its id and its value type.
/// </summary>
public class GridPropertyDescriptor
{
    private string _name = string.Empty;
    private int _id;
    private PropertyType _type = PropertyType.Double;

    public string GetName()
    {
        return _name;
    }

    public void SetName(string name)
    {
        _name = name ?? string.Empty;
    }

    public int GetId()
    {
        return _id;
    }

    public void SetId(int id)
    {
        _id = id;
    }

    public PropertyType GetPropertyType()
    {
        return _type;
    }

    public void SetType(PropertyType type)
    {
        _type = type;
    }
}
