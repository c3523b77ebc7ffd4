/*
 * Exposes a native line record as a list of 2D vertices with outline styling. Outline style, line
 * width and the vertex range are read at fixed byte offsets from nativePointer, with 16 bytes per
 * vertex in the range at byte 184. Outline color goes through Module1.GetColorValue.
 * VertexEnumerator holds a native cursor that Dispose frees only once.
 */
using Solbetec.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class StyledVertexList : NativeObject, IList<Vertex>
{
	public unsafe System.Drawing.Color OutlineColor
	{
		get
		{
			// The native value is cast to int, and FromArgb reads it as alpha, red, green and blue
			// bytes.
			return System.Drawing.Color.FromArgb((int)Module1.GetColorValue((NativeHeader*)((byte*)this.nativePointer + 196)));
		}
	}

	public unsafe Solbetec.Canvas.LineStyle OutlineStyle
	{
		get
		{
			return (Solbetec.Canvas.LineStyle)(*(int*)((byte*)this.nativePointer + 224));
		}
		set
		{
			*(int*)((byte*)this.nativePointer + 224) = (int)value;
		}
	}
	public unsafe double LineWidth
	{
		get
		{
			return *(double*)((byte*)this.nativePointer + 216);
		}
		set
		{
			*(double*)((byte*)this.nativePointer + 216) = value;
		}
	}

	public unsafe NativeLineHandle* native
	{
		get
		{
			return (NativeLineHandle*)this.nativePointer;
		}
	}

	public virtual unsafe int Count
	{
		get
		{
			HandleRecord* verticesPtr = (HandleRecord*)((byte*)this.nativePointer + 184);
			// Byte span shifted right by 4, two doubles per vertex: begin 400 and end 464 give 4.
			return (*(int*)((byte*)verticesPtr + 4) - *(int*)verticesPtr) >> 4;
		}
	}

	public virtual object SyncRoot
	{
		get
		{
			return this;
		}
	}

	public virtual bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	[System.Runtime.CompilerServices.IndexerName("Item")]
	public virtual unsafe Vertex this[int index]
	{
		set
		{
			// A negative index, or one at or past Count, falls through to the throw.
			if (index >= 0)
			{
				NativeHandle* handle = this.nativePointer;
				NativeLineHandle* line = (NativeLineHandle*)handle;
				if (index < (*(int*)((byte*)line + 184 + 4) - *(int*)((byte*)line + 184)) >> 4)
				{
					// The slot is begin plus index times 16. X goes at offset 0 and
					// Y at 8.
					NativeSlot2* nativePtr = (NativeSlot2*)(index * 16 + *(int*)((byte*)handle + 184));
					double latitude = value.X;
					double longitude = value.Y;
					*(double*)nativePtr = latitude;
					*(double*)((byte*)nativePtr + 8) = longitude;
					return;
				}
			}
			throw new ArgumentOutOfRangeException("index");
		}
	}
	public virtual unsafe void Clear()
	{
		// Only the vertex range at byte 184 is passed on; the style and width fields are left as
		// they are.
		Module1.ResetVectorEnd((HandleRecord*)((byte*)this.nativePointer + 184));
	}
	public virtual IEnumerator<Vertex> GetEnumerator()
	{
		return new VertexEnumerator(this);
	}
	public virtual IEnumerator GetEnumeratorUntyped()
	{
		return new VertexEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumeratorUntyped();
	}

	public partial class VertexEnumerator : IEnumerator<Vertex>
	{
		private unsafe void FreeNative()
		{
			Module1.Free((void*)this.cursor);
		}

		public unsafe NativeVertexCursor* native
		{
			get
			{
				return this.cursor;
			}
		}

		protected virtual unsafe void Dispose8(bool disposing)
		{
			if (disposing)
			{
				// The null check makes a second Dispose do nothing.
				if (this.cursor != null)
				{
					Module1.Free((void*)this.cursor);
					this.cursor = null;
				}
			}
		}

		public void Dispose()
		{
			this.Dispose8(true);
			GC.SuppressFinalize(this);
		}
	}
}
