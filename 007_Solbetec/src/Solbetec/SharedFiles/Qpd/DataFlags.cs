/*
 * Bit flags for a record's status, validation and resolution, combined by OR in one int.
 */
namespace Solbetec.SharedFiles.Qpd
{
public enum DataFlags
{
	statusOK = 0x0,
	statusRecBlockedDepth = 0x1,
	statusRecBlockedRange = 0x2,
	statusRecBlockedSector = 0x4,
	statusRecBlockedHeave = 0x8,
	statusRecExcluded = 0x10,
	statusRecFailedBrightness = 0x20,
	statusRecFailedColinearity = 0x40,
	statusRecDespiked = 0x80,
	statusRecReduced = 0x100,
	statusRecBlockedTPE_XY = 0x200,
	statusRecBlockedTPE_Z = 0x400,
	statusRecBlockedQuality = 0x800,
	/// <summary>
	/// 0xfff covers all twelve flags from 0x1 to 0x800, so one mask test finds any of them.
	/// </summary>
	statusInvalid = 0xfff,
	statusValManual_XY = 0x1000,
	statusValManual_Z = 0x2000,
	statusValAutomatic_XY = 0x4000,
	statusValAutomatic_Z = 0x8000,
	statusValDeSelect_XY = 0x10000,
	statusValDeSelect_Z = 0x20000,
	statusValAccepted = 0x40000,
	statusAppliedTide = 0x80000,
	statusValInserted = 0x100000,
	statusSelected = 0x200000,
	statusInsideScrollWindow = 0x400000,
	resolutionDecimeter = 0x800000,
	resolutionMeter = 0x1000000,
	statusAppliedCalibration = 0x2000000,
	statusCalibrating = 0x4000000,
	statusDetected = 0x8000000,
	resolutionMilliMeter = 0x10000000,
	statusPlotted = 0x20000000,
	statusFeature = 0x40000000,
	/// <summary>
	/// The sign bit 0x80000000, written as int.MinValue because the enum is int.
	/// </summary>
	statusManualEdit = -2147483648,
	/// <summary>
	/// Equals resolutionDecimeter, resolutionMeter and resolutionMilliMeter ORed together.
	/// </summary>
	resolutionAll = 0x11800000,
	/// <summary>
	/// Shares bits with resolutionDecimeter and resolutionMeter, being exactly both.
	/// </summary>
	resolutionNanoTesla = 0x1800000,
	statusDoNotUse = -0x1
}
}
