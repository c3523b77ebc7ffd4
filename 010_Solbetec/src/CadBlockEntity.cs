/// <summary>
/// Wraps a native block record as a GeometryBase. Two constructors reinterpret an existing record
/// pointer, one of them also passing a marker, while the parameterless one takes a new element from
/// Module1.NewElement(Step5). BlockRecord casts the shared handle back to the block record type,
/// and Accept dispatches to VisitRecordGroup.
/// </summary>
public class CadBlockEntity : GeometryBase
{
    public unsafe CadBlockEntity(NativeBlockRecord* instancePtr, GeometryBase.NativeMarker marker)
        : base((NativeEntityData*) instancePtr, marker)
    {
    }

    public unsafe CadBlockEntity(NativeBlockRecord* instancePtr)
        : base((NativeEntityData*) instancePtr)
    {
    }

    public unsafe CadBlockEntity()
        : base(Module1.NewElement(OperationStep.Step5))
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitRecordGroup(this);
    }

    public unsafe NativeBlockRecord* BlockRecord
    {
        get
        {
            return (NativeBlockRecord*) this.nativeHandle;
        }
    }

    public class BlockDefinition
    {
    }
}
