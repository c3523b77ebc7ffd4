/*
 * Walks the samples of a SoundingGridDocument in rectangular cells of grid indices. TryAdd and
 * TryRemove pass layer changes to a RangeEnumerable over the document. When it reports success,
 * BuildCells recomputes _cells, and enumeration wraps the range's enumerator together with the
 * cell at _cellIndex. The value range is computed on first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;

public partial class SoundingGridSampler : IEnumerable, IDisposable
{
	private partial class SampleEnumerator : IEnumerator
	{
		private IEnumerator _inner;

		private Cell _cell;

		private SoundingGridBin _current;

		public virtual object Current
		{
			get
			{
				return this._current;
			}
		}

		/// <summary>
		/// Pairs the range's enumerator with the cell the sampler was on when enumeration started;
		/// Reset restarts only the inner enumerator.
		/// </summary>
		public SampleEnumerator(IEnumerator inner, Cell cell)
		{
			this._inner = inner;
			this._cell = cell;
		}

		public virtual void Reset()
		{
			this._inner.Reset();
		}
	}

	/// <summary>
	/// Rectangle of grid indices with half-open bounds: minX 10 and maxX 14 give Width 4 and
	/// contain x from 10 to 13 but not 14.
	/// </summary>
	public class Cell
	{
		private int _minX;

		private int _maxX;

		private int _minY;

		private int _maxY;

		/// <summary>
		/// The difference is cast to uint, so a maximum below its minimum wraps to a very large
		/// value instead of a negative one.
		/// </summary>
		public uint Height
		{
			get
			{
				return (uint)(this._maxY - this._minY);
			}
		}

		public uint Width
		{
			get
			{
				return (uint)(this._maxX - this._minX);
			}
		}

		public int MinX
		{
			get
			{
				return this._minX;
			}
		}

		public int MaxX
		{
			get
			{
				return this._maxX;
			}
		}

		public int MinY
		{
			get
			{
				return this._minY;
			}
		}

		public int MaxY
		{
			get
			{
				return this._maxY;
			}
		}

		public Cell(int minX, int maxX, int minY, int maxY)
		{
			this._minX = minX;
			this._maxX = maxX;
			this._minY = minY;
			this._maxY = maxY;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Contains(int x, int y)
		{
			int result;
			if (x >= this._minX && x < this._maxX && y >= this._minY && y < this._maxY)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return (byte)result != 0;
		}
	}

	private RangeEnumerable _range;

	private uint _blockSize;

	private uint _sampleCount;

	private List<Cell> _cells;

	private uint _cellIndex;

	private double _minimumValue;

	private double _maximumValue;

	private void DisposeManaged()
	{
	}

	private void DisposeUnmanaged()
	{
	}

	/// <summary>
	/// Reads _cells at _cellIndex, so it needs a built, non-empty cell list; the constructor does
	/// not create one.
	/// </summary>
	public virtual IEnumerator GetEnumerator()
	{
		return new SampleEnumerator(this._range.GetEnumerator(), this._cells[(int)this._cellIndex]);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool TryAdd(int layerId, Envelope envelope, SoundingGridLevelOfDetail levelOfDetail)
	{
		// Returns true only when the range accepted the layer and BuildCells produced at least one
		// cell.
		if (this._range.a(layerId, envelope, levelOfDetail))
		{
			this.BuildCells();
			return (byte)((this._cells.Count <= 0) ? 0 : 1) != 0;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool TryAdd(int layerId, Envelope envelope)
	{
		if (this._range.a(layerId, envelope))
		{
			this.BuildCells();
			return (byte)((this._cells.Count <= 0) ? 0 : 1) != 0;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool TryRemove(int layerId)
	{
		// Same rule as TryAdd, with MoveTo deciding whether the cells are rebuilt.
		if (this._range.MoveTo(layerId))
		{
			this.BuildCells();
			return (byte)((this._cells.Count <= 0) ? 0 : 1) != 0;
		}
		return false;
	}

	public uint BlockSize
	{
		get
		{
			return this._blockSize;
		}
		set
		{
			this._blockSize = value;
		}
	}

	public double MinimumValue
	{
		get
		{
			// NaN marks the range as not yet computed; the first read of either bound triggers
			// ComputeValueRange.
			if (double.IsNaN(this._minimumValue))
			{
				this.ComputeValueRange();
			}
			return this._minimumValue;
		}
	}

	public double MaximumValue
	{
		get
		{
			if (double.IsNaN(this._maximumValue))
			{
				this.ComputeValueRange();
			}
			return this._maximumValue;
		}
	}

	public Cell CurrentCell
	{
		get
		{
			return this._cells[(int)this._cellIndex];
		}
	}

	public SoundingGridSampler(SoundingGridDocument document)
	{
		// Defaults are blocks of 1000, no samples counted, and both bounds NaN so they are
		// computed on demand.
		this._blockSize = 1000u;
		this._sampleCount = 0u;
		this._minimumValue = double.NaN;
		this._maximumValue = double.NaN;
		this._range = new RangeEnumerable(document);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DisposeManaged();
		}
		else
		{
			this.DisposeUnmanaged();
		}
	}

	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
