/// <summary>
/// Result codes, with Ok as zero, the default value.
/// </summary>
public enum StatusCode
{
	Ok,
	Info = 1,
	Notice = 2,
	Warning = 3,
	Retry = 4,
	Timeout = 5,
	Denied = 6,
	Missing = 7,
	Failed = 8
}
