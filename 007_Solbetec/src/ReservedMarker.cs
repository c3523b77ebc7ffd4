using Solbetec.SharedFiles.Qpd;

/// <summary>
/// Has no state or behaviour; construction does nothing.
/// </summary>
public unsafe class ReservedMarker {
	public ReservedMarker() {
	}

	/// <summary>The text of a native string.</summary>
	public static string ToText(NativeBuffer* text) {
		return StdString.Get(text);
	}
}
