using System.Collections.Generic;
using Solbetec.Geometry;

public unsafe partial class QuadrantSplitter : GridFillOperation
{
	#region Members

	private bool _FindAllSets;
	private double _Width;
	private double _Height;
	private FixedPointScale* _Scale;
	#endregion

	public QuadrantSplitter()
	{
		// Same guard as the other constructors: if setup throws, the base is disposed before the
		// exception propagates.
		bool dropSelf = true;
		try
		{
			this._FindAllSets = false;
			// A new instance starts with width 160 and height 50 and no scale pointer.
			this._Width = 160;
			this._Height = 50;
			this._Scale = null;
			dropSelf = false;
		}
		finally
		{
			if (dropSelf)
				base.Dispose(true);
		}
	}

	private void DisposeF()
	{ }

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			try
			{
				DisposeF();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		else
		{
			try
			{
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}

	public bool FindAllSets
	{
		get { return this._FindAllSets; }
		set { this._FindAllSets = value; }
	}

	public double Width
	{
		get { return this._Width; }
		set { this._Width = value; }
	}

	/// <summary>
	/// INTERN: Bilde iterativ die minimalen Quad-Bäume
	/// </summary>
	private List<Envelope> MakeQuadTree(Envelope droppedTile)
	{
		List<Envelope> result = new List<Envelope>();

		// Body iterativ final erreicht?
		if (GetTileSize(droppedTile) < 2500 * 1000)
		{
			// ja, dann trage das Unterrechteck in die Ergebnisliste ein
			result.Add(droppedTile);
		}
		else
		{
			Envelope upper;
			Envelope lower;
			Vertex center = droppedTile.Center;
			// Teile das Unterrechteck zwischen zwei Paaren von Unterrechtecken
			if (droppedTile.Height > droppedTile.Width)
			{
				upper = new Envelope(droppedTile.West, droppedTile.North, droppedTile.East, center.Y);
				lower = new Envelope(droppedTile.West, center.Y, droppedTile.East, droppedTile.South);
			}
			else
			{
				upper = new Envelope(droppedTile.West, droppedTile.North, center.X, droppedTile.South);
				lower = new Envelope(center.X, droppedTile.North, droppedTile.East, droppedTile.South);
			}
			// Erzeuge den Baum für das erste children Paar
			result.AddRange(MakeQuadTree(upper));
			// Erzeuge zum zweiten Paar
			result.AddRange(MakeQuadTree(lower));
		}

		// Schließlich gebe das Ergebnis zurück
		return result;
	}
}
