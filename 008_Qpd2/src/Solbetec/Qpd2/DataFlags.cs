/*
 * Per-point status bits: bits 0 to 11 are record rejection reasons and bits 12 to 18 are
 * validation state, with statusValAccepted at bit 18. Higher bits mark further status and
 * resolution.
 */
namespace Solbetec.Qpd2
{
	public enum DataFlags
	{
		statusOK = 0,
		statusRecBlockedDepth = 1,
		statusRecBlockedRange = 2,
		statusRecBlockedSector = 4,
		statusRecBlockedHeave = 8,
		statusRecExcluded = 16,
		statusRecFailedBrightness = 32,
		statusRecFailedColinearity = 64,
		statusRecDespiked = 128,
		statusRecReduced = 256,
		statusRecBlockedTPE_XY = 512,
		statusRecBlockedTPE_Z = 1024,
		statusRecBlockedQuality = 2048,
		/// <summary>
		/// Union of the twelve record bits, 1 through 2048.
		/// </summary>
		statusInvalid = 4095,
		statusValManual_XY = 4096,
		statusValManual_Z = 8192,
		statusValAutomatic_XY = 16384,
		statusValAutomatic_Z = 32768,
		statusValDeSelect_XY = 65536,
		statusValDeSelect_Z = 131072,
		statusValAccepted = 262144,
		statusAppliedTide = 524288,
		statusValInserted = 1048576,
		statusSelected = 2097152,
		statusInsideScrollWindow = 4194304,
		resolutionDecimeter = 8388608,
		resolutionMeter = 16777216,
		statusAppliedCalibration = 33554432,
		statusCalibrating = 67108864,
		statusDetected = 134217728,
		resolutionMilliMeter = 268435456,
		statusPlotted = 536870912,
		statusFeature = 1073741824,
		/// <summary>
		/// Bit 31, which is negative as an int.
		/// </summary>
		statusManualEdit = -2147483648,
		/// <summary>
		/// 8388608 | 16777216 | 268435456, the three resolution bits together.
		/// </summary>
		resolutionAll = 293601280,
		/// <summary>
		/// The decimeter and meter bits together.
		/// </summary>
		resolutionNanoTesla = 25165824,
		statusDoNotUse = -1
	}
}
