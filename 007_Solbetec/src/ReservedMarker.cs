using Solbetec.SharedFiles.Qpd;

/// <summary>
/// Has no state or behaviour; construction does nothing.
/// </summary>
public unsafe class ReservedMarker {
	public ReservedMarker() {
	}
}
