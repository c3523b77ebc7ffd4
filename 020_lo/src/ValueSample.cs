/*
 * Pairs a boxed value of any struct type with a double timestamp.
 */
using System;

public class ValueSample
{
    public ValueType Value;
    public double Timestamp;

    public ValueSample(ValueType value, double timestamp)
    {
        this.Value = value;
        this.Timestamp = timestamp;
    }
}
