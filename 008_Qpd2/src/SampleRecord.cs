/*
 * Holds one sample record as settable properties: two 3D positions, intensity, dynamic, line
 * number, two TPU values and satellite numbers.
 */
using Solbetec.Geometry;

/// <summary>One per-sample record, as SampleRecordReader.CurrentSample reads it.</summary>
public class SampleRecord
{
	public Vertex3D Position { get; set; }

	public Vertex3D ReferencePosition { get; set; }

	public int Intensity { get; set; }

	public int Dynamic { get; set; }

	public uint LineNumber { get; set; }

	public int TPUHorizontal { get; set; }

	public int TPUVertical { get; set; }

	public Vertex SatelliteNumbers { get; set; }
}
