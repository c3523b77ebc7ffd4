/*
 * Owns an ordered list of render options plus the one marked active, and hands out increasing Ids
 * from _lastRenderOptionsKey as options are added. It saves in two forms. In XML, written through
 * the ordered public properties, the active entry is stored by Id. In the binary form written by
 * Serialize, it is stored by list index. Clone and Deserialize rebuild the list and point the
 * active entry at the matching new object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Solbetec.SharedFiles.SoundingGrid
{
	[Serializable]
	public class SoundingGridRenderOptionsContainer : ICloneable, IDisposable
	{
		private List<SoundingGridRenderOptions> _renderOptions;

		private SoundingGridRenderOptions _activeRenderOptions;

		private int _lastRenderOptionsKey;

		// Written after the list (Order), so that reading finds the options it names.
		[XmlElement(Order = 3)]
		public int ActiveRenderOptionsId
		{
			// Returns 0 when nothing is active; 0 is also the first Id AddRenderOptions hands out.
			get
			{
				SoundingGridRenderOptions activeRenderOptions = _activeRenderOptions;
				if (activeRenderOptions != null)
				{
					return activeRenderOptions.Id;
				}
				return 0;
			}
			set
			{
				// Searches by Id; with no match the active options stay as they were.
				foreach (SoundingGridRenderOptions current in _renderOptions)
				{
					if (current.Id == value)
					{
						_activeRenderOptions = current;
						break;
					}
				}
			}
		}

		[XmlElement(Order = 1)]
		public int LastRenderOptionsKey
		{
			get
			{
				return _lastRenderOptionsKey;
			}
			set
			{
				_lastRenderOptionsKey = value;
			}
		}

		[XmlArray(Order = 2)]
		public List<SoundingGridRenderOptions> RenderOptions
		{
			get
			{
				return _renderOptions;
			}
			set
			{
				_renderOptions = value;
			}
		}

		[XmlIgnore]
		public SoundingGridRenderOptions ActiveRenderOptions
		{
			get
			{
				return _activeRenderOptions;
			}
			set
			{
				// Ignores null and options that are not already in the list.
				if (value != null && _renderOptions.Contains(value))
				{
					_activeRenderOptions = value;
				}
			}
		}

		public SoundingGridRenderOptionsContainer()
		{
			_activeRenderOptions = null;
			_lastRenderOptionsKey = 0;
			_renderOptions = new List<SoundingGridRenderOptions>();
		}

		private void DisposeManaged()
		{
		}

		private void DisposeUnmanaged()
		{
		}

		public void Serialize(BinaryWriter writer)
		{
			// Format number for this layout, which Deserialize reads and discards. The active
			// entry is saved as its index, which is -1 from IndexOf when none is active.
			int value = 1;
			writer.Write(value);
			writer.Write(_lastRenderOptionsKey);
			writer.Write(_renderOptions.IndexOf(_activeRenderOptions));
			writer.Write(_renderOptions.Count);
			foreach (SoundingGridRenderOptions current in _renderOptions)
			{
				current.Serialize(writer);
			}
		}

		public void Deserialize(BinaryReader reader)
		{
			reader.ReadInt32();
			_lastRenderOptionsKey = reader.ReadInt32();
			int activeIndex = reader.ReadInt32();
			int count = reader.ReadInt32();
			// Entries are rebuilt in saved order, so the stored index picks the same position; -1
			// matches no index.
			_renderOptions.Clear();
			int index = 0;
			if (0 < count)
			{
				do
				{
					SoundingGridRenderOptions soundingGridRenderOptions = new SoundingGridRenderOptions();
					soundingGridRenderOptions.Deserialize(reader);
					_renderOptions.Add(soundingGridRenderOptions);
					if (activeIndex == index)
					{
						_activeRenderOptions = soundingGridRenderOptions;
					}
					index++;
				}
				while (index < count);
			}
		}

		public virtual object Clone()
		{
			SoundingGridRenderOptionsContainer soundingGridRenderOptionsContainer = new SoundingGridRenderOptionsContainer();
			soundingGridRenderOptionsContainer._lastRenderOptionsKey = _lastRenderOptionsKey;
			foreach (SoundingGridRenderOptions current in _renderOptions)
			{
				// Each entry is cloned shallowly by its own Clone, and the active entry maps to
				// the clone at the same position.
				SoundingGridRenderOptions soundingGridRenderOptions = current.Clone() as SoundingGridRenderOptions;
				if (soundingGridRenderOptions != null)
				{
					soundingGridRenderOptionsContainer._renderOptions.Add(soundingGridRenderOptions);
					if (current == _activeRenderOptions)
					{
						soundingGridRenderOptionsContainer.ActiveRenderOptions = soundingGridRenderOptions;
					}
				}
			}
			return soundingGridRenderOptionsContainer;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddRenderOptions(SoundingGridRenderOptions options, [MarshalAs(UnmanagedType.U1)] bool makeActive)
		{
			// Options already in the list, by List.Contains, are refused with false and keep their
			// Id.
			if (!_renderOptions.Contains(options))
			{
				// Takes the current key as the Id and advances it: with key 3 the options get Id 3
				// and the key becomes 4. RemoveRenderOptions does not lower the key, so this
				// method does not reissue removed Ids.
				int lastRenderOptionsKey = _lastRenderOptionsKey;
				int id = lastRenderOptionsKey;
				_lastRenderOptionsKey = lastRenderOptionsKey + 1;
				options.Id = id;
				_renderOptions.Add(options);
				if (makeActive)
				{
					ActiveRenderOptions = options;
				}
				return true;
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RemoveRenderOptions(SoundingGridRenderOptions options)
		{
			if (_renderOptions.Contains(options))
			{
				_renderOptions.Remove(options);
				// After any removal the first remaining entry becomes active, whether or not the
				// removed one was active; an empty list leaves none.
				if (_renderOptions.Count > 0)
				{
					ActiveRenderOptions = _renderOptions[0];
				}
				else
				{
					_activeRenderOptions = null;
				}
				return true;
			}
			return false;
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
}
