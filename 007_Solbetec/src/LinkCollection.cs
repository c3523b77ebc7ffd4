/*
 * Maps surface keys to lists of ints and hands that map to an enumerator. The enumerator walks the
 * session's native surface table, reading counts and survey types straight from native memory at
 * fixed byte offsets. It picks each surface that has elements and whose survey type is a key of
 * the map, and exposes a TrackPoint as Current. Iteration starts on the first MoveNext.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Collections;

public partial class LinkCollection : System.Collections.IEnumerable, System.IDisposable
{
    private BathymetrySession _grid;
    private Dictionary<int, List<int>> _includeSurfaced;

    public LinkCollection(BathymetrySession grid)
    {
        _grid = grid;
        _includeSurfaced = new Dictionary<int, List<int>>();
    }
    public bool AddLink(int surface, int bit)
    {
        var bits = new List<int>();
        bits.Add(bit);
        // Dictionary.Add throws ArgumentException when the surface is already present, so each
        // surface can be added only once, with a single value.
        _includeSurfaced.Add(surface, bits);
        return true;
    }

    public bool ReplaceLinks(Dictionary<int, List<int>> surfaces)
    {
        // The caller's dictionary is kept by reference, not copied: later changes to it show up
        // here and in enumerators made afterwards, while enumerators created earlier keep the
        // dictionary they were given.
        _includeSurfaced = surfaces;
        return true;
    }

    #region Enumerator
    private unsafe partial class LinkEnumerator : System.Collections.IEnumerator, System.IDisposable
    {
        private const int SurfaceTableOffset = 300;
        private const int SurveyTypeOffset = 44;
        private const int ElementTableOffset = 80;

        private Dictionary<int, List<int>> _includeSurfaces;
        private BathymetrySession _grid;
        private TrackPoint _sounding;

        private bool _valid;
        private bool _started;

        private int _surfaceIndex;
        private int _soundingIndex;
        private int _dimensionIndex;

        private ModuleRecord* _inputGrid;
        private InputSurface* _surface;
        private ElementBlock* _dimension;

        public LinkEnumerator(BathymetrySession grid, Dictionary<int, List<int>> surfaces)
        {
            // Reset runs before the fields are assigned; it touches only iteration state, so the
            // grid and dictionary set afterwards are not cleared.
            Reset();

            _grid = grid;
            _includeSurfaces = surfaces;
        }
        #region Enumerator
        #region Reset
        public void Reset()
        {
            _valid = false;
            _started = false;
            _surfaceIndex = -1;
            _soundingIndex = -1;
            _dimensionIndex = -1;
            _sounding = new TrackPoint();
            _inputGrid = null;
            _surface = null;
            _dimension = null;
        }
        #endregion

        #region Surface table access
        private uint SurfaceCount()
        {
            int* table = (int*)((byte*)_grid.NativeSystem.GetPointer() + SurfaceTableOffset);
            // The two ints at the table's start are subtracted and the difference is shifted right
            // by 2, which divides it by 4; values 100 and 140 give a count of 10.
            return (uint)((table[1] - table[0]) >> 2);
        }

        private static bool HasDimensions(ModuleRecord* surface)
        {
            int* elements = (int*)((byte*)surface + ElementTableOffset);
            // Uses the same difference-over-four count on the surface's element table, and is true
            // when that count is above zero.
            return (uint)((elements[1] - elements[0]) >> 2) > 0u;
        }

        private static int SurveyType(ModuleRecord* surface)
        {
            return *(int*)((byte*)surface + SurveyTypeOffset);
        }
        #endregion

        #region FindFirstSurface
        private bool FindFirstSurface()
        {
            if (_includeSurfaces.Count == 0)
            {
                return false;
            }
            int i = 0;
            while ((uint)i < SurfaceCount())
            {
                ModuleRecord* inputGrid = Module1.GetGridSurface(_grid.NativeSystem.GetPointer(), i);

                // A surface qualifies only when the lookup returned a record, the record has
                // elements, and its survey type is a dictionary key; the && order keeps the later
                // reads off a null record.
                if (inputGrid != null &&
                    HasDimensions(inputGrid) &&
                    _includeSurfaces.ContainsKey(SurveyType(inputGrid)))
                {
                    _surfaceIndex = i;
                    _inputGrid = inputGrid;
                    return true;
                }
                i = i + 1;
            }
            return false;
        }
        #endregion

        #region FindNextSurface
        private bool FindNextSurface()
        {
            if (_includeSurfaces.Count == 0)
            {
                return false;
            }
            // While _surfaceIndex is still -1 there is no earlier surface to continue from, so the
            // method returns false; otherwise the scan resumes one past the current surface.
            if (_surfaceIndex != -1)
            {
                int i;
                _surfaceIndex++;
                if ((uint)_surfaceIndex >= SurfaceCount())
                {
                    return false;
                }
                i = _surfaceIndex;
                while ((uint)i < SurfaceCount())
                {
                    ModuleRecord* inputGrid = Module1.GetGridSurface(_grid.NativeSystem.GetPointer(), i);

                    if (inputGrid != null &&
                        HasDimensions(inputGrid) &&
                        _includeSurfaces.ContainsKey(SurveyType(inputGrid)))
                    {
                        _soundingIndex = 0;
                        _surfaceIndex = i;
                        _inputGrid = inputGrid;
                        return true;
                    }
                    i = i + 1;
                }
            }
            return false;
        }
        #endregion
        #endregion
        public object Current
        {
            // Returns the one TrackPoint held by the enumerator, not a new object for each step.
            get { return _sounding; }
        }

        #region Move to next function
        public bool MoveNext()
        {
            // The first call prepares and starts the iteration and remembers whether the start
            // succeeded. Later calls go straight to the validity check, so after a failed start
            // every call returns false until Reset.
            if (!_started)
            {
                PrepareIteration();
                _valid = StartIteration();
                _started = true;
            }
            if (!_valid)
            {
                return false;
            }
            if (MoveToNextSounding())
            {
                ReadSounding();
                return true;
            }

            return false;
        }
        #endregion


        #region Dispose
        protected virtual void Dispose13(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose13(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    public virtual System.Collections.IEnumerator GetEnumerator()
    {
        // Each call creates a fresh enumerator over the current grid and dictionary.
        return new LinkEnumerator(_grid, _includeSurfaced);
    }
    #endregion

    #region Dispose
    protected virtual void Dispose12(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose12(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
