/*
 * Settings for the ShiftData operation, holding a Vertex3D translation. ToString formats its X, Y
 * and Z components. Equals compares translations through Vertex3D.Equals and returns false for
 * null or for any other type.
 */
using System;
using Solbetec.Geometry;
using Solbetec.Qpd2.Operations;

public class ShiftDataSettings : OperationSetting
{
	private Vertex3D translation;

	public Vertex3D Translation
	{
		get
		{
			return translation;
		}
		set
		{
			translation = value;
		}
	}

	public override OperationSettingsType OperationType => OperationSettingsType.ShiftData;

	public override object Clone()
	{
		return MemberwiseClone();
	}

	public override string ToString()
	{
		return string.Format("Shift data x:{0} y:{1} z:{2}", translation.X, translation.Y, translation.Z);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool HasSameTranslation(ShiftDataSettings other)
	{
		return translation.Equals(other.translation);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public override bool Equals(object obj)
	{
		ShiftDataSettings other = obj as ShiftDataSettings;
		if (other != null)
		{
			return HasSameTranslation(other);
		}
		return false;
	}
}
