/*
 * Abstract base that lets point readers be used in foreach. GetEnumerator calls Reset and wraps
 * this same instance, so every enumeration restarts the source, and all enumerators share the
 * parent's single position. Subclasses supply CurrentVertex, MoveNext and Reset, and Dispose
 * routes to Reset.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Solbetec.Geometry
{
	public abstract class Vertex3DEnumerator : IEnumerable<Vertex3D>, IDisposable
	{
		
		#region IEnumerable<Vertex3D> Members

		public IEnumerator<Vertex3D> GetEnumerator()
		{
			Reset();
			return new InternalEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			Reset();
			return new InternalEnumerator(this);
		}

		private class InternalEnumerator : IEnumerator<Vertex3D>
		{
			private Solbetec.Geometry.Vertex3DEnumerator _parentClass;

			public InternalEnumerator(Solbetec.Geometry.Vertex3DEnumerator parentClass)
			{
				_parentClass = parentClass;
			}

			#region IEnumerator Members

			/// <summary>
			/// Does nothing, so finishing a foreach leaves the subclass's stream open until Reset
			/// or the outer Dispose is called.
			/// </summary>
			public void Dispose() {}

			object IEnumerator.Current
			{
				get
				{
					return _parentClass.CurrentVertex();
				}
			}

			#endregion

			#region IEnumerator<Vertex3D> Members

			Vertex3D IEnumerator<Vertex3D>.Current
			{
				get
				{
					return _parentClass.CurrentVertex();
				}
			}

			#endregion

			#region IEnumerator Members

			public bool MoveNext()
			{
				return _parentClass.MoveNext();
			}

			public void Reset()
			{
				_parentClass.Reset();
			}
			
			#endregion

		}
		
		#endregion
		
		/// <summary>
		/// CurrentVertex is meaningful only after MoveNext has returned true.
		/// </summary>
		public abstract Vertex3D CurrentVertex();
		public abstract bool MoveNext();
		public abstract void Reset();

		public void Dispose()
		{
			Reset();
		}
	}
}
