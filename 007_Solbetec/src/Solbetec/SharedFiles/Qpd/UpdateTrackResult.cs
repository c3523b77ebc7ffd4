/*
 * Track update results: zero is success, 6 is informational, the rest errors.
 */
namespace Solbetec.SharedFiles.Qpd
{
public enum UpdateTrackResult
{
	UPDATE_OK = 0x0,
	UPDATE_ERROR_GENERAL = 0x1,
	UPDATE_ERROR_INVALIDQPD = 0x2,
	UPDATE_ERROR_TRACKFILE = 0x3,
	UPDATE_ERROR_NOTIMEFIELD = 0x4,
	UPDATE_ERROR_NOPOSITIONFIELDS = 0x5,
	UPDATE_INFO_NOVERLAP = 0x6,
	UPDATE_ERROR_GEODETIC = 0x7
}
}
