/// <summary>One item of a ResultSet. No member of it is used.</summary>
public class ResultItem
{
}
