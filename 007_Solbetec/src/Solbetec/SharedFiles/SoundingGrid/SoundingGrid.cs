/*
 * Describes operations between two grid layers and stores lists of them in a binary stream. Each
 * definition names an operation type, a left and a right layer with one attribute each, and a
 * factor. The container is a list of definitions that serializes its count followed by each item's
 * own record. Every record starts with a marker string and version 1, and Deserialize returns
 * false when the marker differs.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using Solbetec.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.Core;
using Solbetec.Formats;


namespace Solbetec.SharedFiles.SoundingGrid
{
	public class SoundingGridLayerOperationDefinition : IDisposable
	{
		#region Props

		private SoundingGridLayerOperationTypes	_operationType;
		private int								_leftLayer;
		private int								_leftAttribute;
		private int								_rightLayer;
		private int								_rightAttribute;
		private double							_factor;
		#endregion

		public SoundingGridLayerOperationDefinition()
		{
			this._operationType = SoundingGridLayerOperationTypes.Add;
			// Layer and attribute indices start at -1, the factor at 1.0 and the type at Add until
			// they are set.
			this._leftLayer = -1;
			this._leftAttribute = -1;
			this._rightLayer = -1;
			this._rightAttribute = -1;
			this._factor = 1.0;
		}

		private void DisposeF()
		{ }

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeF();
			}
		}

		/// <summary>
		/// Freies Speicher.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#region Props

		public SoundingGridLayerOperationTypes OperationType
		{
			get { return _operationType; }
			set { _operationType = value; }
		}

		public int LeftLayer
		{
			get { return _leftLayer; }
			set { _leftLayer = value; }
		}

		public int LeftAttribute
		{
			get { return _leftAttribute; }
			set { _leftAttribute = value; }
		}

		public int RightLayer
		{
			get { return _rightLayer; }
			set { _rightLayer = value; }
		}

		public int RightAttribute
		{
			get { return _rightAttribute; }
			set { _rightAttribute = value; }
		}

		public double Factor
		{
			get { return _factor; }
			set { _factor = value; }
		}
		#endregion

		public void Serialize(BinaryWriter writer)
		{
			// Layout: marker, version 1, the operation type as an int, left layer, left attribute,
			// right layer, right attribute, then the factor as a double. Deserialize reads in the
			// same order.
			writer.Write("SoundingGridLayerOperationDefinition"); 
			writer.Write(1); // version

			writer.Write((int) _operationType);
			writer.Write(_leftLayer);
			writer.Write(_leftAttribute);
			writer.Write(_rightLayer);
			writer.Write(_rightAttribute);
			writer.Write(_factor);
		}

		public bool Deserialize(BinaryReader reader)
		{
			string marker = reader.ReadString();
			if (marker.Equals("SoundingGridLayerOperationDefinition"))
			{
				int version = reader.ReadInt32();
				// The int is cast straight back to the enum type, so any stored value is accepted.
				this._operationType = (SoundingGridLayerOperationTypes) reader.ReadInt32();
				this._leftLayer = reader.ReadInt32();
				this._leftAttribute = reader.ReadInt32();
				this._rightLayer = reader.ReadInt32();
				this._rightAttribute = reader.ReadInt32();
				_factor = reader.ReadDouble();

				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Names the list indexer as the type's default member.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	public class SoundingGridLayerOperationDefinitionContainer : List<SoundingGridLayerOperationDefinition>, IDisposable
	{
		public SoundingGridLayerOperationDefinitionContainer()
		{
		}

		private void DisposeF()
		{
			DisposingResources();
		}

		private void DisposingResources()
		{ }

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeF();
			}
			else
			{
				DisposingResources();
			}
		}

		/// <summary>
		/// Freies Speicher.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write("SoundingGridLayerOperationDefinitionContainer"); 
			writer.Write(1); // version

			// The count comes before the items so Deserialize knows how many records to read. Each
			// item writes its own marker and version.
			writer.Write(this.Count);
			for (int i = 0; i < this.Count; i++)
			{
				this[i].Serialize(writer);
			}
		}

		public bool Deserialize(BinaryReader reader)
		{
			// On a matching marker the version and the count are read, then that many records.
			string marker = reader.ReadString();
			if (marker.Equals("SoundingGridLayerOperationDefinitionContainer"))
			{
				int version = reader.ReadInt32();
				int numItems = reader.ReadInt32();
				for (int i = 0; i < numItems; i++)
				{
					// A record whose marker does not match is not added, but the loop still counts
					// it, so the result can hold fewer than numItems items.
					SoundingGridLayerOperationDefinition sgl = new SoundingGridLayerOperationDefinition();
					if (sgl.Deserialize(reader))
					{
						// Items are appended to whatever the list already holds; nothing is
						// cleared first.
						this.Add(sgl);
					}
				}
				return true;
			}
			return false;
		}
	}
}
