/// <summary>
/// Plain value type grouping a numeric id with name, path and extension strings.
/// </summary>
public struct ResourceEntry
{
  public uint Id;
  public string Name;
  public string Path;
  public string Extension;
}
