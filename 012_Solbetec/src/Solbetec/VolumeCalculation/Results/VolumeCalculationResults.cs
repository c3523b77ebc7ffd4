/*
 * Reads a finished volume calculation straight from a native results block through fixed byte
 * offsets. The top-level object exposes area, sample count and a settings view, plus LayerResults
 * and LayerStatistics wrappers that each hold their own pointer into native data. None of these
 * wrappers copy values: every getter dereferences its pointer at call time, so results are only
 * readable while the native block lives.
 */
namespace Solbetec.VolumeCalculation.Results
{
    using Solbetec.VolumeCalculation.Settings;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class VolumeCalculationResults : IDisposable
    {
        /// <summary>
        /// Base of every offset read below; UsedArea sits at byte 456 and TotalSamples at byte 464.
        /// </summary>
        private unsafe NativeResultsHandle* _results;
        private LayerResults _Design;
        private LayerResults _ReferenceLower;
        private LayerResults _ReferenceUpper;
        private LayerStatistics _ActiveStats;
        private LayerStatistics _ReferenceStats;
        private LayerStatistics _DifferenceStats;

        private void DisposeManaged()
        {
            this.a();
        }

        /// <summary>
        /// Read fresh from native memory on every access.
        /// </summary>
        public unsafe double UsedArea
        {
            get
            {
                return *((double*)(((byte*)this._results) + 0x1c8));
            }
        }

        public unsafe uint TotalSamples
        {
            get
            {
                // The int is reinterpreted as unsigned, so a bit pattern of -1 reads as
                // 4294967295.
                return (uint)*((int*)(((byte*)this._results) + 0x1d0));
            }
        }

        public LayerResults Design
        {
            get
            {
                return this._Design;
            }
        }

        public LayerResults UpperTolerance
        {
            get
            {
                return this._ReferenceUpper;
            }
        }

        public LayerResults LowerTolerance
        {
            get
            {
                return this._ReferenceLower;
            }
        }

        public LayerStatistics ActiveLayerStatistics
        {
            get
            {
                return this._ActiveStats;
            }
        }

        public LayerStatistics ReferenceLayerStatistics
        {
            get
            {
                return this._ReferenceStats;
            }
        }

        public LayerStatistics DifferenceStatistics
        {
            get
            {
                return this._DifferenceStats;
            }
        }

        public unsafe VolumeCalculationSettings Settings
        {
            get
            {
                // Builds a new settings wrapper on every call, pointing 8 bytes into the results
                // block, so its setters write into the results' own native data; each call also
                // reruns the settings constructor and yields another IDisposable.
                return new VolumeCalculationSettings((NativeSettingsHandle*)(((byte*)this._results) + 8));
            }
        }

        public unsafe NativeResultsHandle* native
        {
            get
            {
                return this._results;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.a();
            }
            else
            {
                this.a();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// View over one layer's totals: each side is a 24-byte group of volume, area and count,
        /// with above at offsets 0, 8 and 16 and below at 24, 32 and 40.
        /// </summary>
        public class LayerResults
        {
            private unsafe NativeLayerResults* _Results;

            public unsafe LayerResults(NativeLayerResults* init)
            {
                this._Results = init;
            }

            public unsafe double AreaAbove
            {
                get
                {
                    return *((double*)(((byte*)this._Results) + 8));
                }
            }

            public unsafe double AreaBelow
            {
                get
                {
                    return *((double*)(((byte*)this._Results) + 0x20));
                }
            }

            public unsafe double VolumeAbove
            {
                get
                {
                    return *((double*)this._Results);
                }
            }

            public unsafe double VolumeBelow
            {
                get
                {
                    return *((double*)(((byte*)this._Results) + 0x18));
                }
            }

            public unsafe double CountAbove
            {
                get
                {
                    // Counts are stored as 32-bit ints, read as unsigned and widened to double, so
                    // every count is represented exactly.
                    return (uint)*((int*)(((byte*)this._Results) + 0x10));
                }
            }

            public unsafe double CountBelow
            {
                get
                {
                    return (uint)*((int*)(((byte*)this._Results) + 40));
                }
            }

            public override unsafe string ToString()
            {
                object[] values;
                values = new object[6];
                // Prints count, area then volume for each side, not the native order of volume,
                // area, count.
                values[0] = (uint)*((int*)(((byte*)this._Results) + 0x10));
                values[1] = *((double*)(((byte*)this._Results) + 8));
                values[2] = *((double*)this._Results);
                values[3] = (uint)*((int*)(((byte*)this._Results) + 40));
                values[4] = *((double*)(((byte*)this._Results) + 0x20));
                values[5] = *((double*)(((byte*)this._Results) + 0x18));
                return string.Format("Above (count, area, volume) {0} {1} {2} Below {3} {4} {5}", values);
            }
        }

        /// <summary>
        /// View over per-layer sums: Sigma at offset 0, Sigma2 at 8, the count at 16 and the area
        /// at 24.
        /// </summary>
        public class LayerStatistics
        {
            private unsafe NativeLayerStatistics* _statisticsPointer;

            public unsafe LayerStatistics(NativeLayerStatistics* init)
            {
                this._statisticsPointer = init;
            }

            public unsafe double Count
            {
                get
                {
                    return (uint)*((int*)(((byte*)this._statisticsPointer) + 0x10));
                }
            }

            public unsafe double Area
            {
                get
                {
                    return *((double*)(((byte*)this._statisticsPointer) + 0x18));
                }
            }

            public unsafe double Sigma
            {
                get
                {
                    return *((double*)this._statisticsPointer);
                }
            }

            public unsafe double Sigma2
            {
                get
                {
                    return *((double*)(((byte*)this._statisticsPointer) + 8));
                }
            }

            public unsafe double Mean
            {
                get
                {
                    NativeLayerStatistics* pointer = this._statisticsPointer;
                    // Mean is Sigma divided by count; Sigma 12.5 with count 5 gives 2.5, and a
                    // count of zero gives NaN or infinity instead of throwing, because the
                    // division is done in double.
                    return (*((double*)pointer) / ((double)((uint)*((int*)(((byte*)pointer) + 0x10)))));
                }
            }

            public override unsafe string ToString()
            {
                NativeLayerStatistics* pointer = this._statisticsPointer;
                // The count is read once and reused both as the printed count and as the mean
                // divisor.
                uint num = (uint)*((int*)(((byte*)pointer) + 0x10));
                return string.Format("Count {0}, area {1}, mean {2}", (uint)num, (double)(*((double*)(((byte*)pointer) + 0x18))), (double)(*((double*)pointer) / ((double)num)));
            }
        }
    }

}
