/*
 * Holds field definitions keyed by an int; each definition gives a value type, an element count
 * and an element value type as plain ints, with no checks.
 */
using System;
using System.Collections.Generic;

namespace Solbetec.File.Generic
{
  /// <summary>
  /// Adds nothing to Dictionary, so Add throws on a duplicate key and indexing a missing key throws
  /// KeyNotFoundException.
  /// </summary>
  public class ObjectFieldContainer : Dictionary<int, ObjectFieldDefinition>
  {
  }

  public sealed class ObjectFieldDefinition
  {
    public int ValueType
    {
      get { return _valueType; }
      set { _valueType = value; }
    }
    private int _valueType;

    public int SizeInElements
    {
      get { return _sizeInElements; }
      set { _sizeInElements = value; }
    }
    private int _sizeInElements;

    public int ElementValueType
    {
      get { return _elementValueType; }
      set { _elementValueType = value; }
    }
    private int _elementValueType;

    public ObjectFieldDefinition(int valueType, int sizeInElements, int elementValueType)
    {
      _valueType = valueType;
      _sizeInElements = sizeInElements;
      _elementValueType = elementValueType;
    }
  }
}
