public partial class OwnedSoundingGridWalker : SoundingGridWalker
{
  private bool _ownsDocument;

  /// <summary>
  /// The flag only records whether the walker was given ownership of the document, while the
  /// document itself is passed to the base walker.
  /// </summary>
  public OwnedSoundingGridWalker(SoundingGridDocument document, bool ownsDocument) : base(document)
  {
    _ownsDocument = ownsDocument;
  }

  protected override void DisposeCore(bool disposing)
  {
    base.DisposeCore(disposing);
  }
}
