/*
 * Pins the numeric values of the CAD binary operation enum and the native layout of a vertex
 * record. NativePointMarshaller must put the Pan vertex into the doubles at byte offsets 56 and
 * 64, leave the first double zero, and read Pan back from the same place.
 */
extern alias p018;
using Solbetec.Geometry;
using p018::Solbetec.Qernel.Cad;
using Xunit;
using NativePointMarshaller = p018::NativePointMarshaller;
using NativeVertexRecord = p018::NativeVertexRecord;
using VertexHolder = p018::VertexHolder;

namespace Tests.ModuleLoading
{
    public class PanTests
    {
        [Fact]
        public void OperationsKeepTheirNumbers()
        {
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { (int)BinaryOperationsTypes.Intersection, (int)BinaryOperationsTypes.Difference,
                (int)BinaryOperationsTypes.ExclusiveOr, (int)BinaryOperationsTypes.Union });
        }

        [Fact]
        public unsafe void PanGoesToOffsets56And64AndBack()
        {
            NativeVertexRecord* record = NativePointMarshaller.ToNative(new VertexHolder { Pan = new Vertex(-3.5, 1e6) });
            Assert.Equal(-3.5, *(double*)((byte*)record + 56));
            Assert.Equal(1e6, *(double*)((byte*)record + 64));
            Assert.Equal(0.0, *(double*)record);
            Assert.Equal(new Vertex(-3.5, 1e6), NativePointMarshaller.FromNative(record).Pan);
            // The record is native memory from ToNative and is released with Crt.operator_delete.
            Crt.operator_delete(record);
        }
    }
}
