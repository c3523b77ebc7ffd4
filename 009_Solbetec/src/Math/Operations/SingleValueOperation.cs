/*
 * Applies the inherited PerformOperation to each source value and one stored number, SingleValue,
 * which also serves as its saved settings.
 */
using System;
using System.Collections.Generic;
using Solbetec.Geometry;

namespace Solbetec.Math.Operations
{
	public class SingleValueOperation : ValueOperation, ICloneable
	{
		public double SingleValue { get; set; }

		public override bool Init(IEnumerable<Vertex> operationArea)
		{
			return true;
		}

		public override double Execute(Vertex sourceVertex, double sourceValue)
		{
			return PerformOperation(sourceValue, SingleValue);
		}

		protected override object GetSettings()
		{
			return SingleValue;
		}

		protected override void SetSettings(object settings)
		{
			try
			{
				SingleValue = Convert.ToDouble(settings);
			}
			catch
			{
			}
		}

		public object Clone()
		{
			// Shallow copy.
			return this.MemberwiseClone();
		}
	}

}
