/*
 * Keeps a view's size, center vertex, scale, rotation, zoom and pan factors and enabled flag,
 * starting from fixed constructor values; four properties read and write these without checks, and
 * Dispose runs DisposeCore(true) then suppresses finalization.
 */
using System;
using System.Drawing;
using Solbetec.Geometry;

public class ViewportController : IDisposable
{
	private Size viewSize;
	private Vertex center;
	private double scale;
	private double rotation;
	private double zoomFactor;
	private double panFactor;
	private bool enabled;

	public ViewportController()
	{
		viewSize = Size.Empty;
		center = new Vertex(4d, 52d);
		scale = 1000d;
		rotation = 0d;
		zoomFactor = 0.1;
		panFactor = 0.1;
		enabled = true;
	}

	private void ReleaseManaged()
	{
	}

	private void ReleaseUnmanaged()
	{
	}

	public Size ViewSize
	{
		get { return viewSize; }
		set { viewSize = value; }
	}

	public Vertex Center
	{
		get { return center; }
		set { center = value; }
	}

	public double Scale
	{
		get { return scale; }
		set { scale = value; }
	}

	public bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>
	/// True runs only the managed release and false only the unmanaged one, never both.
	/// </summary>
	protected virtual void DisposeCore(bool disposing)
	{
		if (disposing)
		{
			ReleaseManaged();
		}
		else
		{
			ReleaseUnmanaged();
		}
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
