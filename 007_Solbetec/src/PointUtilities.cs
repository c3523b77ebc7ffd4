/// <summary>
/// Has only an empty constructor and holds no state.
/// </summary>
public class PointUtilities
{
  public PointUtilities()
  {
  }
}
