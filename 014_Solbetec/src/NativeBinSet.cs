/*
 * Exposes a native state pointer through IsValid and two zones, PrimaryZone and SecondaryZone.
 * Each zone is a Zone object holding a name, latitude, longitude, three parameters and a zone
 * number. Every dispose path, including both branches of ReleaseResources, goes to ReleaseNative.
 * Zone is plain managed data: its coordinates become Latitude and Longitude values through
 * UnitConverter.f on each read, and its ReleaseResources body is empty.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Format.Geo;

public partial class NativeBinSet : IDisposable
{
	private unsafe NativeState* state;

	private NativeBinSet.Zone primaryZone;

	private NativeBinSet.Zone secondaryZone;

	/// <summary>
	/// True only when the state pointer is non-null and the 32-bit integer at byte offset 6192 of
	/// the block is non-zero; a null pointer short-circuits before any read.
	/// </summary>
	public unsafe bool IsValid
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			IntPtr intPtr = new IntPtr(state);
			return intPtr != IntPtr.Zero && Marshal.ReadInt32(intPtr, 6192) != 0;
		}
	}

	public NativeBinSet.Zone PrimaryZone
	{
		get
		{
			return primaryZone;
		}
	}

	public NativeBinSet.Zone SecondaryZone
	{
		get
		{
			return secondaryZone;
		}
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseNative();
		}
		else
		{
			this.ReleaseNative();
		}
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	public class Zone : IDisposable
	{
		private string name;

		private double latitude;

		private double longitude;

		private double parameter1;

		private double parameter2;

		private double parameter3;

		private int zoneNumber;

		/// <summary>
		/// Stores every argument as given, with no range checks.
		/// </summary>
		public Zone(string name, double latitude, double longitude, double parameter1, double parameter2, double parameter3, int zoneNumber)
		{
			this.name = name;
			this.latitude = latitude;
			this.longitude = longitude;
			this.parameter1 = parameter1;
			this.parameter2 = parameter2;
			this.parameter3 = parameter3;
			this.zoneNumber = zoneNumber;
		}

		private void ReleaseManaged()
		{
		}

		private void ReleaseNative()
		{
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		/// <summary>
		/// A new Longitude is built from the stored raw value on every read; nothing is cached.
		/// </summary>
		public Longitude Longitude
		{
			get
			{
				return new Longitude(UnitConverter.f(this.longitude));
			}
		}

		public Latitude Latitude
		{
			get
			{
				return new Latitude(UnitConverter.f(this.latitude));
			}
		}

		public double Parameter1
		{
			get
			{
				return this.parameter1;
			}
		}

		public double Parameter2
		{
			get
			{
				return this.parameter2;
			}
		}

		public double Parameter3
		{
			get
			{
				return this.parameter3;
			}
		}

		public int ZoneNumber
		{
			get
			{
				return this.zoneNumber;
			}
		}

		/// <summary>
		/// A zone number of -999 prints only the name; any other number prints, for example, "Grid
		/// Zone 33" for name Grid and zone 33.
		/// </summary>
		public override string ToString()
		{
			int zone = this.zoneNumber;
			if (zone == -999)
			{
				return this.name;
			}
			return string.Format("{0} Zone {1}", this.name, zone);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			this.ReleaseResources(true);
			GC.SuppressFinalize(this);
		}
	}
}
