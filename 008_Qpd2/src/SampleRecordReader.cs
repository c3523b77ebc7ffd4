public partial class SampleRecordReader : System.IDisposable {
    /// <summary>
    /// Native reader handle. Free deletes it and sets it to null, after which HasSample returns
    /// false.
    /// </summary>
    private unsafe fdu* __reader;
    /// <summary>
    /// Native record buffer that NextRecord fills and CurrentSample reads at fixed byte offsets.
    /// </summary>
    private unsafe fdv* __record;

    public unsafe void Free()
        {
            fdu* ptr = this.__reader;
            if (ptr != null)
            {
                Module1.DYNAMIC_QPDF_ALIGNMENT_UNCERTAINTY_Delete(ptr);
                this.__reader = null;
            }
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public unsafe bool HasSample()
    {
        fdu* ptr = this.__reader;
        // Advances the reader and fills the record buffer. Callers must get true here before
        // reading CurrentSample, because that getter reads the buffer without any check.
        if (ptr != null && Module1.DYNAMIC_QPDF_ALIGNMENT_UNCERTAINTY_NextRecord(ptr, this.__record))
        {
            return true;
        }
        return false;
    }
    public unsafe SampleRecord CurrentSample
    {
        get
        {
            SampleRecord result = new SampleRecord();
            fdv* ptr2 = this.__record;
            // Each call builds a new SampleRecord from the buffer. The doubles at offsets 24, 32
            // and 40 form the reference position, and those at 0, 8 and 16 form the position.
            Solbetec.Geometry.Vertex3D value = new Solbetec.Geometry.Vertex3D(*(double*)((nint)ptr2 + 24), *(double*)((nint)ptr2 + 32), *(double*)((nint)ptr2 + 40));
            result.ReferencePosition = value;
            fdv* ptr3 = this.__record;
            Solbetec.Geometry.Vertex3D value2 = new Solbetec.Geometry.Vertex3D(*(double*)ptr3, *(double*)((nint)ptr3 + 8), *(double*)((nint)ptr3 + 16));
            result.Position = value2;
            result.Intensity = *(int*)((nint)this.__record + 72);
            result.Dynamic = *(int*)((nint)this.__record + 64);
            // The line number is read as a signed int and then cast, so a negative stored value
            // wraps to a large uint.
            result.LineNumber = (uint)(*(int*)((nint)this.__record + 76));
            result.TPUHorizontal = *(int*)((nint)this.__record + 56);
            result.TPUVertical = *(int*)((nint)this.__record + 60);
            fdv* ptr4 = this.__record;
            Solbetec.Geometry.Vertex value3 = new Solbetec.Geometry.Vertex(*(double*)((nint)ptr4 + 96), *(double*)((nint)ptr4 + 104));
            result.SatelliteNumbers = value3;
            return result;
        }
    }

    protected virtual void Dispose6([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Release is called whatever the disposing flag is.
            this.Release();
        }
    public void Dispose()
        {
            this.Dispose6(true);
            System.GC.SuppressFinalize(this);
        }
}
