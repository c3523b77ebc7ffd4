/*
 * Class with only an empty parameterless constructor and no fields or methods.
 */
using System.Runtime.CompilerServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;


public unsafe class ReservedHelper {

	public ReservedHelper() {
	}
}
