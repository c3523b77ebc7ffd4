/*
 * Exercises the p013 native wrappers against memory set up with the C runtime and the native
 * string helpers. The cases are a resource reading a native record, a holder writing a pair of
 * ints, disposal through a base class, the default values of two holders, and a native string
 * being copied and reset.
 */
extern alias p013;
using Xunit;
using NativeBuffer = p013::NativeBuffer;
using NativeResource = p013::NativeResource;
using PointerHolder = p013::PointerHolder;

namespace Tests.Part013
{
    public unsafe class Part013Tests
    {
        [Fact]
        public void ResourceReadsTheNativeStateAndFreesItOnDispose()
        {
            var data = (p013::fn7*)Crt.operator_new((uint)sizeof(p013::fn7));
            // operator_new returns raw memory, so the native string is initialized in place before
            // Set writes to it.
            StdString.Tidy(&data->Text, false, 0);
            StdString.Set(&data->Text, "a text longer than fifteen");
            data->Number = 7;
            data->Value = 2.5;
            data->Open = 1;
            data->Flag = 1;
            var resource = new NativeResource(data);
            Assert.Equal("a text longer than fifteen", resource.Text);
            Assert.Equal(7, resource.Number);
            Assert.Equal(2.5, resource.Value);
            Assert.True(resource.IsOpen && resource.IsFlagSet);
            // Only Open and Flag were set in the record, and the four other flags are expected to
            // read false.
            Assert.False(resource.IsValid || resource.IsEnabled || resource.IsVisible || resource.IsReady);
            resource.Dispose();
            // Dispose clears the pointer, and FreeHandle is still called afterwards on the
            // disposed resource.
            Assert.True(resource.NativePointer == null);
            resource.FreeHandle();
        }

        [Fact]
        public void SetRangeReachesTheNativeObject()
        {
            // The eight bytes hold the two ints First and Second, which SetRange writes.
            using (var holder = new PointerHolder((p013::foo*)Crt.operator_new(8)))
            {
                holder.SetRange(-3, 9);
                Assert.Equal(-3, holder.NativePointer->First);
                Assert.Equal(9, holder.NativePointer->Second);
            }
        }

        [Fact]
        public void DerivedObjectDisposesThroughTheBase()
        {
            var derived = new p013::DerivedNativeObject();
            derived.Dispose();
            Assert.True(derived.NativePointer == null);
        }

        [Fact]
        public void HoldersStartUnset()
        {
            var holder = new p013::ResourceHolder();
            var label = new p013::ResourceLabel();
            Assert.Equal(-1, holder.Index);
            Assert.Equal(p013::ResourceMode.Unset, holder.Mode);
            Assert.Null(holder.Data);
            Assert.Equal(p013::LabelKind.Empty, label.Kind);
            Assert.Equal("", label.Text);
        }

        [Fact]
        public void NativeStringCopiesAndResets()
        {
            void* source = StdString.New("a native string of some length");
            var copy = new NativeBuffer();
            // The copy is made before the source is deleted, and reading it afterwards shows that
            // it holds its own characters.
            NativeBuffer.Initialize(&copy, (NativeBuffer*)source);
            StdString.Delete(source);
            Assert.Equal("a native string of some length", StdString.Get(&copy));
            // Reset leaves an empty string, of length 0, in the buffer.
            NativeBuffer.Reset(&copy);
            Assert.Equal(0u, StdString.Length(&copy));
        }
    }
}
