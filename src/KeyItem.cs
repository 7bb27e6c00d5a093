/// <summary>
/// A list item: key, shown name and the object it stands for.
/// </summary>
public class KeyItem
{
    public KeyItem(long id, string name, object value = null)
    {
        Id = id;
        Name = name;
        Value = value;
    }

    public long Id { get; private set; }
    public string Name { get; private set; }
    public object Value { get; private set; }

    public override string ToString()
    {
        return Name;
    }
}
