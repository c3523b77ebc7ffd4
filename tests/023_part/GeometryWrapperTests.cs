/*
 * Checks the p023 wrappers against native memory laid out by hand. Raw blocks come from Crt.malloc
 * and addresses are written into them. Each test then asserts what the wrappers read back from
 * those bytes or write into them. Wrappers are compared through their Pointer values, so a match
 * means the same native address.
 */
extern alias p023;
using System.Linq;
using Solbetec.Geometry;
using Xunit;
using NativeBlock = p023::NativeBlock;
using NativeBuffer = p023::NativeBuffer;
using NativeEdge = p023::NativeEdge;
using NativeLayer = p023::NativeLayer;
using NativeList = p023::NativeList;
using NativeListHeader = p023::NativeListHeader;
using NativeListOwner = p023::NativeListOwner;
using NativeObject = p023::NativeObject;
using NativeShape = p023::NativeShape;
using NativeShapeRef = p023::NativeShapeRef;
using NativeTopology = p023::NativeTopology;
using NativeTopologyOwner = p023::NativeTopologyOwner;

namespace Tests.Part023
{
    public unsafe class GeometryWrapperTests
    {
        [Fact]
        public void MatrixBufferStoresColumnByColumn()
        {
            using (var matrix = new NativeBuffer())
            {
                matrix[1, 2] = 6;
                matrix[0, 1] = 2;
                // Elements are stored column by column with two rows: [1,2] lands at 2×2+1 = 5,
                // and [0,1] at 1×2+0 = 2.
                Assert.Equal(6, ((double*)matrix.Data)[5]);
                Assert.Equal(2, ((double*)matrix.Data)[2]);
                Assert.Equal(0, matrix[1, 0]);
            }
        }

        [Fact]
        public void ListHoldsBorrowedObjectsAndOwnerClearsIt()
        {
            var owner = new NativeListOwner();
            // The list works on the header held by the owner, which is why clearing the owner
            // later empties it.
            var list = new NativeList((NativeListHeader*)owner.Pointer, 0);
            // Each edge wraps a raw 16-byte block. The list only stores these addresses, and the
            // test disposes the wrappers itself at the end.
            var items = Enumerable.Range(0, 5).Select(i => new NativeEdge((NativeShapeRef*)Crt.malloc(16))).ToList();
            items.ForEach(list.Add);
            Assert.Equal(5, list.Count);
            Assert.Equal(items.Select(i => (long)i.Pointer), list.Select(i => (long)i.Pointer));

            list[0] = items[4];
            list.RemoveAt(4);
            list.Insert(1, items[4]);
            Assert.True(list.Remove(items[2]));
            Assert.False(list.Remove(items[2]));
            // Trace: [0,1,2,3,4], then set [0] gives [4,1,2,3,4], RemoveAt(4) gives [4,1,2,3],
            // Insert(1) gives [4,4,1,2,3], and Remove(items[2]) gives [4,4,1,3]. The second Remove
            // finds nothing and returns false.
            Assert.Equal(new[] { 4, 4, 1, 3 }, list.Select(o => items.FindIndex(i => i.Pointer == o.Pointer)));
            // A list built from it copies every element through CopyTo(array, 0).
            var copies = new System.Collections.Generic.List<NativeObject>(list);
            Assert.Equal(list.Select(o => (long)o.Pointer), copies.Select(o => (long)o.Pointer));
            Assert.Equal(3, list.IndexOf(items[3]));
            Assert.True(copies.All(list.Contains));
            // After the removals the Count is 4, so index 4 is out of range and the setter throws
            // instead of appending.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => list[4] = items[0]);

            owner.Clear();
            Assert.Empty(list);
            // The owner is disposed before the items it listed. Disposing an edge leaves its
            // Pointer null.
            owner.Dispose();
            items.ForEach(i => i.Dispose());
            Assert.True(items[0].Pointer == null);
        }

        [Fact]
        public void ShapeAttachesCopiesAndTransforms()
        {
            using (var topology = new NativeTopologyOwner())
            using (var shape = new NativeShape())
            {
                var point = new Vertex3D(1, -2, 3);
                // A fresh shape maps points by identity in both directions.
                Assert.Equal(point, shape.Transform(point));
                Assert.Equal(point, shape.InverseTransform(point));
                shape.Attach(topology);
                Assert.True(shape.IsAttached());
                // Free leaves the attachment in place, and a clone keeps it as well. Detaching the
                // clone leaves the original attached.
                shape.Free();
                Assert.True(shape.IsAttached());
                using (var copy = (NativeShape)shape.Clone())
                {
                    Assert.True(copy.IsAttached());
                    copy.Attach(null);
                    Assert.False(copy.IsAttached());
                }
                Assert.True(shape.IsAttached());

                // Flags at +0 of the native shape: SetFlags(true) is first, fourth and fifth.
                shape.SetFlags(true);
                shape.ApplyMaskHigh();
                shape.UpdateFlags(false, true, false, false, false);
                Assert.Equal(1 | 2 | 8 | 16 | 512, *(int*)shape.ShapePointer);
                shape.SetFlags(false, false, true, false, false);
                // The five-argument SetFlags replaces the low bits 1, 2, 8 and 16 with only the
                // third flag, 4, while 512 stays set.
                Assert.Equal(4 | 512, *(int*)shape.ShapePointer);
                shape.Reset();
                Assert.False(shape.IsAttached());
                // Reset both detaches the shape and zeroes the whole flag word.
                Assert.Equal(0, *(int*)shape.ShapePointer);
            }
            // A shape constructed from another shape reports a Z factor of 1.
            Assert.Equal(1, new NativeShape(new NativeShape()).GetFactorZ());
        }

        [Fact]
        public void ShapeFindsViewportsThroughItsTopologyLayers()
        {
            // A scene as the native side holds it: a topology with one layer, whose primary and
            // secondary scene nodes carry their viewports at +248.
            byte* primary = (byte*)Crt.malloc(296), secondary = (byte*)Crt.malloc(296);
            ((double*)(primary + 248))[3] = 7;
            ((double*)(secondary + 248))[5] = 9;
            int* layer = (int*)Crt.malloc(8);
            // The layer holds the primary node's address first and the secondary node's second.
            layer[0] = (int)primary;
            layer[1] = (int)secondary;
            int* topology = (int*)Crt.malloc(16);
            int* layers = (int*)Crt.malloc(4);
            layers[0] = (int)layer;
            topology[1] = (int)layers;
            // Slot 1 points at the single layer entry, and slots 2 and 3 point one past it, so the
            // range holds exactly one layer.
            topology[2] = topology[3] = (int)(layers + 1);

            using (var owner = new NativeTopologyOwner((NativeTopology*)topology))
            using (var shape = new NativeShape())
            {
                // Without an attached topology there are no layers to search, so there is no
                // viewport.
                Assert.Null(shape.PrimaryViewport);
                shape.Attach(owner);
                var viewport = shape.PrimaryViewport;
                // The primary viewport's X reads the double at index 3 (7), and the secondary
                // viewport's Z reads the one at index 5 (9).
                Assert.Equal(7, viewport.GetCoordinateX());
                viewport.Dispose();
                // Disposing the viewport wrapper leaves the node's native data unchanged.
                Assert.Equal(7, ((double*)(primary + 248))[3]);
                Assert.Equal(9, shape.SecondaryViewport.GetCoordinateZ());
                // The shape and each owner keep their own copy of the layers.
                owner.Free();
                Assert.NotNull(shape.SecondaryViewport);
                var emptied = (NativeTopologyOwner)owner.Clone();
                shape.Attach(emptied);
                // The clone of a freed owner has no layers, and the shape sees that only after it
                // is attached again.
                Assert.Null(shape.PrimaryViewport);
                emptied.Topology = (NativeTopology*)topology;
                shape.Attach(emptied);
                // Setting Topology alone is not enough: another Attach is needed before the shape
                // finds the layers.
                Assert.NotNull(shape.PrimaryViewport);
                emptied.Dispose();
            }
        }

        [Fact]
        public void NativeStringCopiesLongText()
        {
            var source = (NativeBlock*)StdString.New("a text longer than the sixteen bytes in place");
            var copy = (NativeBlock*)Crt.malloc(24);
            NativeBlock.CopyConstruct(copy, source);
            NativeBlock.Destruct(source);
            // The copy still holds its text after the source is destructed, so CopyConstruct gave
            // it separate storage.
            Assert.Equal("a text longer than the sixteen bytes in place", StdString.Get(copy));
            NativeBlock.Destruct(copy);
            // A destructed block reports a length of 0.
            Assert.Equal(0u, StdString.Length(copy));
        }
    }
}
