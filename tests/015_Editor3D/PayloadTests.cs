/*
 * Checks the managed wrappers for the 3D editor socket payloads. The command enum must keep fixed
 * numeric codes, and native payload objects must start cleared and keep the values assigned to
 * them. A label must read text written straight into its native memory, and ByteMarshal must copy
 * byte arrays to and from native buffers. Each payload is a disposable wrapper, so the tests
 * create it in a using block and read it before disposal.
 */
extern alias p015;
using System.Collections.Generic;
using Solbetec.Geometry;
using p015::Solbetec.QINSy.SocketCommunication.Editor3D;
using Xunit;
using ByteMarshal = p015::ByteMarshal;
using NativeCounter = p015::NativeCounter;
using NativeCursor = p015::NativeCursor;
using NativeFlagged = p015::NativeFlagged;
using NativeGroup = p015::NativeGroup;
using NativeKind = p015::NativeKind;
using NativeLabel = p015::NativeLabel;
using NativeLayer = p015::NativeLayer;
using NativeRecord = p015::NativeRecord;
using NativeStringValue = p015::NativeStringValue;
using NativeVertexSet = p015::NativeVertexSet;

namespace Tests.Editor3D
{
    public class PayloadTests
    {
        [Fact]
        public void CommandCodesFollowTheHandshakeOrder()
        {
            // The codes are compared as int arrays, so one assertion reports the whole sequence. A
            // renumbered member would change the value sent over the socket for that command.
            Assert.Equal(new[] { 0, 1, 2, 13, 14, 17 }, new[] { (int)SocketCommands.requestIdentification, (int)SocketCommands.identification,
                (int)SocketCommands.connected, (int)SocketCommands.saveChanges, (int)SocketCommands.changesSaved, (int)SocketCommands.colormapSettings });
        }

        [Fact]
        public void PayloadsStartClearAndKeepWhatIsSet()
        {
            using (var group = new NativeGroup())
            using (var flagged = new NativeFlagged())
            using (var record = new NativeRecord())
            using (var cursor = new NativeCursor())
            using (var layer = new NativeLayer())
            using (var kind = new NativeKind())
            using (var set = new NativeVertexSet())
            using (var counter = new NativeCounter())
            {
                // Fresh payloads must read false, 0.0 and a zero count before any setter has run.
                Assert.False(group.Flag);
                Assert.False(flagged.Flag);
                Assert.Equal(0.0, record.Value);
                Assert.Equal(0, counter.GetCount());
                group.Flag = true;
                flagged.Flag = true;
                record.Kind = NativeRecord.RecordKind.Option10;
                // -12.625 is exactly representable in binary, so the exact Assert.Equal on the
                // read-back value needs no tolerance.
                record.Value = -12.625;
                record.Number = 48;
                cursor.Number = 7;
                layer.Mode = NativeLayer.LayerMode.On;
                kind.Kind = NativeKind.NativeKindValue.Option5;
                // Vertices takes a whole list, and index 0 is read back to show the vertex
                // survived the trip through the set.
                set.Vertices = new List<Vertex> { new Vertex(1, 2) };
                Assert.True(group.Flag && flagged.Flag);
                Assert.Equal(NativeRecord.RecordKind.Option10, record.Kind);
                Assert.Equal(-12.625, record.Value);
                Assert.Equal(48, record.Number);
                Assert.Equal(7, cursor.Number);
                Assert.Equal(NativeLayer.LayerMode.On, layer.Mode);
                Assert.Equal(NativeKind.NativeKindValue.Option5, kind.Kind);
                Assert.Equal(new Vertex(1, 2), set.Vertices[0]);
            }
        }

        [Fact]
        public void LabelReadsTheTextCopiedIn()
        {
            // The constructor writes the text into native memory, and Text must return it
            // unchanged even when it is longer than fifteen characters.
            using (var label = new ReceivedLabel("a label longer than fifteen characters"))
                Assert.Equal("a label longer than fifteen characters", label.Text);
        }

        [Fact]
        public unsafe void BytesRoundTripThroughANativeBuffer()
        {
            // ToNativeBytes allocates native memory that the caller releases with Crt.free. The
            // count 3 tells ToManagedBytes how many bytes to copy, and 200 checks that a value
            // above 127 comes back unchanged.
            byte* native = ByteMarshal.ToNativeBytes(new byte[] { 1, 200, 3 });
            Assert.Equal(new byte[] { 1, 200, 3 }, ByteMarshal.ToManagedBytes(native, 3));
            Crt.free(native);
            // On empty input, an empty array yields a null pointer instead of an allocation. A
            // null pointer yields an empty array even when a count of 3 is passed.
            Assert.True(ByteMarshal.ToNativeBytes(new byte[0]) == null);
            Assert.Empty(ByteMarshal.ToManagedBytes(null, 3));
        }

        /// <summary>
        /// Test-only subclass that fills the label's native text directly, as received data would,
        /// instead of going through a setter.
        /// </summary>
        private sealed unsafe class ReceivedLabel : NativeLabel
        {
            public ReceivedLabel(string text)
            {
                // StdString.New creates a temporary native string. Assign copies it into the field
                // 4 bytes past the label's native handle, so deleting the temporary afterwards
                // leaves the label's copy intact.
                void* received = StdString.New(text);
                NativeStringValue.Assign((NativeStringValue*)((byte*)this.nativeHandle + 4), (NativeStringValue*)received);
                StdString.Delete(received);
            }
        }
    }
}
