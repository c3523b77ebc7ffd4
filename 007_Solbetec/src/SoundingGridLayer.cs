/*
 * Mutable description of one grid layer, holding its id, name and type plus lists of attributes,
 * attribute ranges and element ids.
 */
using System;
using System.Collections.Generic;
using Solbetec.SharedFiles.SoundingGrid;

public class SoundingGridLayer : IDisposable
{
  private int _id;
  private string _name;
  private SoundingGridLayerType _type;
  private List<SoundingGridAttribute> _attributes;
  private List<int> _elements;
  private List<AttributeRange> _attributeRanges;

  public SoundingGridLayer()
  {
    _attributes = new List<SoundingGridAttribute>();
    _attributeRanges = new List<AttributeRange>();
    _elements = new List<int>();
  }

  public int Id
  {
    get { return _id; }
    set { _id = value; }
  }

  public string Name
  {
    get { return _name; }
    set { _name = value; }
  }

  public SoundingGridLayerType Type
  {
    get { return _type; }
    set { _type = value; }
  }

  /// <summary>
  /// The property is get-only, but each list is created once in the constructor and returned live,
  /// so callers fill it in place and never get null.
  /// </summary>
  public List<SoundingGridAttribute> Attributes
  {
    get { return _attributes; }
  }

  public List<AttributeRange> AttributeRanges
  {
    get { return _attributeRanges; }
  }

  public List<int> Elements
  {
    get { return _elements; }
  }

  public override string ToString()
  {
    // Returns null when Name was never set.
    return _name;
  }

  protected virtual void DisposeCore(bool disposing)
  {
  }

  public void Dispose()
  {
    DisposeCore(true);
    GC.SuppressFinalize(this);
  }
}
