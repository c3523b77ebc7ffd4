/// <summary>
/// A context's or entry list's parameters: owns the native parameter block that b() hands out.
/// </summary>
public unsafe class ParameterBlock
{
    private readonly f5b* block;

    public ParameterBlock()
    {
        block = (f5b*)Crt.operator_new((uint)sizeof(f5b));
    }

    ~ParameterBlock()
    {
        Crt.operator_delete(block);
    }

    internal void* b()
    {
        return block;
    }
}
