public partial class UnixTimeConverter
{
    /// <summary>
    /// The epoch (1970-01-01 00:00 UTC) is stored boxed as a ValueType and unboxed through object
    /// on each use.
    /// </summary>
    private static System.ValueType epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    public static double ToUnixSeconds(
      System.DateTime dateTime)
    {
      // DateTime subtraction ignores Kind, so a local time is measured as is; for example,
      // 1970-01-01 00:01 gives 60.0.
      System.TimeSpan timeSpan = dateTime - (System.DateTime) (object) UnixTimeConverter.epoch;
      return timeSpan.TotalSeconds;
    }

    public static System.DateTime FromUnixSeconds(double seconds)
    {
      System.DateTime dateTime = (System.DateTime) (object) UnixTimeConverter.epoch;
      return dateTime.AddSeconds(seconds);
    }
}
