/*
 * Static entry points that evaluate a layer of a SoundingGridDocument at a level of detail over an
 * envelope into a GridResult<double>, with a result envelope returned through an out parameter.
 * The overloads shown all forward to the eight-argument Evaluate and supply a cell limit of
 * 2000000 unless one is given. The attribute overloads build default render options whose only set
 * value is the active attribute.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Geometry;
using Solbetec.Math.Operations;
using Solbetec.SharedFiles.SoundingGrid;

public partial class SoundingGridEvaluator : IDisposable
{
	/// <summary>
	/// Private, so outside code reaches the class only through its static methods.
	/// </summary>
	private SoundingGridEvaluator()
	{
	}

	private void DisposeManaged()
	{
	}

	private void DisposeUnmanaged()
	{
	}

	public static GridResult<double> Evaluate(SoundingGridDocument document, int layerId, SoundingGridLevelOfDetail levelOfDetail, SoundingGridRenderOptions renderOptions, Envelope envelope, ValueOperation valueOperation, out Envelope resultEnvelope)
	{
		return SoundingGridEvaluator.Evaluate(document, layerId, levelOfDetail, renderOptions, envelope, valueOperation, out resultEnvelope, 2000000);
	}

	public static GridResult<double> EvaluateAttribute(SoundingGridDocument document, int layerId, SoundingGridAttribute attribute, SoundingGridLevelOfDetail levelOfDetail, Envelope envelope, ValueOperation valueOperation, out Envelope resultEnvelope)
	{
		SoundingGridRenderOptions soundingGridRenderOptions = new SoundingGridRenderOptions();
		soundingGridRenderOptions.ActiveGridAttribute = SoundingGridColumn.FromAttribute(attribute);
		return SoundingGridEvaluator.Evaluate(document, layerId, levelOfDetail, soundingGridRenderOptions, envelope, valueOperation, out resultEnvelope, 2000000);
	}

	public static GridResult<double> EvaluateAttribute(SoundingGridDocument document, int layerId, SoundingGridAttribute attribute, SoundingGridLevelOfDetail levelOfDetail, Envelope envelope, ValueOperation valueOperation, out Envelope resultEnvelope, int maxCells)
	{
		SoundingGridRenderOptions soundingGridRenderOptions = new SoundingGridRenderOptions();
		soundingGridRenderOptions.ActiveGridAttribute = SoundingGridColumn.FromAttribute(attribute);
		return SoundingGridEvaluator.Evaluate(document, layerId, levelOfDetail, soundingGridRenderOptions, envelope, valueOperation, out resultEnvelope, maxCells);
	}

	/// <summary>
	/// World position of a grid cell: origin plus whole cells plus offset on each axis. With origin
	/// (100, 200), cellSize 2 and offset 1, column 3 and row 4 give (107, 209).
	/// </summary>
	private static Vertex GetCellPosition(int column, int row, Vertex origin, double cellSize, double offset)
	{
		Vertex result = new Vertex(origin.X + column * cellSize + offset, origin.Y + row * cellSize + offset);
		return result;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			DisposeManaged();
		}
		else
		{
			DisposeUnmanaged();
		}
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
