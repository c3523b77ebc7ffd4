/// <summary>
/// Used through its static DoImport. The instance holds no state.
/// </summary>
public class QtmFileImporter
{
  public QtmFileImporter()
  {
  }
}
