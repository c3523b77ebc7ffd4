/*
 * Samples positions from a bathymetry session through a PatchEnumerable. The session is either
 * passed in by the caller or opened here from a file name. The Load overloads set bounds or
 * contours and the groups to use, and Restart creates a fresh enumerator. Disposal closes a
 * session opened here and leaves a borrowed one open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solbetec.Geometry;

public partial class LinkLoader : GridSamplerBase, IDisposable
{
    private Solbetec.Geometry.Vertex3D _position;
    private PatchEnumerable _patches;
    private IEnumerator _enumerator;
    private BathymetrySession _session;
    private bool _ownsSession;
    private bool _loaded;
    private bool _atStart;

    public LinkLoader(BathymetrySession session)
    {
        _session = session;
        _enumerator = null;
        _loaded = false;
        _atStart = true;
        _patches = new PatchEnumerable(session);
        _ownsSession = false;
    }

    public LinkLoader(string fileName)
    {
        _patches = null;
        _enumerator = null;
        _loaded = false;
        _atStart = true;
        BathymetrySession session = new BathymetrySession();
        _session = session;
        // If Open fails, _patches stays null: Restart then does nothing, and the Load overloads
        // need a non-null _patches.
        if (session.Open(fileName))
        {
            _patches = new PatchEnumerable(_session);
        }
        _ownsSession = true;
    }

    private void CloseSession()
    {
        if (_ownsSession)
        {
            _session.Close();
        }
    }

    public void Load(Dictionary<int, List<int>> groups, ContourSet contours)
    {
        _patches.Sequence = contours;
        // _loaded holds only the result of the most recent Load call.
        _loaded = _patches.SetGroups(groups);
    }

    public void Load(Dictionary<int, List<int>> groups, Envelope extent)
    {
        _patches.Bounds = extent;
        _loaded = _patches.SetGroups(groups);
    }

    public void Load(Dictionary<int, List<int>> groups)
    {
        _loaded = _patches.SetGroups(groups);
    }

    public void Load(int surface, int group, ContourSet contours)
    {
        _patches.Sequence = contours;
        _loaded = _patches.AddGroup(surface, group);
    }

    public void Load(int surface, int group, Envelope extent)
    {
        _patches.Bounds = extent;
        _loaded = _patches.AddGroup(surface, group);
    }

    public void Load(int surface, int group)
    {
        _loaded = _patches.AddGroup(surface, group);
    }

    public override Solbetec.Geometry.Vertex3D GetCurrentPosition()
    {
        return _position;
    }

    public override void Restart()
    {
        PatchEnumerable patches = _patches;
        if (patches != null)
        {
            _enumerator = patches.GetEnumerator();
        }
    }

    protected virtual void Dispose15(bool disposing)
    {
        if (disposing)
        {
            // The try/finally makes sure the base class is disposed even if closing the session
            // throws; the finalizer path only closes the session.
            try
            {
                CloseSession();
            }
            finally
            {
                base.Dispose();
            }
        }
        else
        {
            CloseSession();
        }
    }

    public void Dispose()
    {
        Dispose15(true);
        GC.SuppressFinalize(this);
    }
}
