/*
 * Kinds of operation settings; the two settings classes report FlagOnCubeSurface (6) and ShiftData
 * (7).
 */
namespace Solbetec.Qpd2.Operations
{
	public enum OperationSettingsType
	{
		FlagOnHeight = 0,
		FlagOnArea = 1,
		FlagOnDataStatus = 2,
		FlagOnSurfaceSpline = 3,
		ApplyRawData = 4,
		RefractionCorrection = 5,
		FlagOnCubeSurface = 6,
		ShiftData = 7,
		FlagOnRange = 8,
		Unknown = 9
	}
}
