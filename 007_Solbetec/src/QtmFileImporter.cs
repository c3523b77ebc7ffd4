public partial class QtmFileImporter
{
  /// <summary>
  /// Sets no state; QtmImportThread uses the class through its static DoImport.
  /// </summary>
  public QtmFileImporter()
  {
  }
}
