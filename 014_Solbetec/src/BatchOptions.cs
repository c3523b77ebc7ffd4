/// <summary>Options of a batch (BatchContext.Options). No member of it is used.</summary>
public class BatchOptions
{
}

/// <summary>Filter of a batch (BatchContext.Filter). No member of it is used.</summary>
public class BatchFilter
{
}
