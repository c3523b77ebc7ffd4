using System;

/// <summary>
/// Options handed to the CAD readers and writers (CadFileLoader, AutoCadExporter, CadImporter).
/// They read none of them.
/// </summary>
public class ConversionOptions
{
}

/// <summary>A CAD layer that a CadLayerSession works on.</summary>
public class CadLayer
{
}

/// <summary>What FileDescriptorFactory.Create tells about a CAD file.</summary>
public class FileDescriptor
{
    public string Description { get; set; }

    public string SourceName { get; set; }

    public long FileSize { get; set; }

    public DateTime FileTime { get; set; }

    public DateTime FileCreationTime { get; set; }
}

/// <summary>
/// The data that CadImporter turns into primitives: one vertex sequence per feature.
/// </summary>
public class ImportSource
{
    private readonly System.Collections.Generic.List<Solbetec.Geometry.Vertex3D[]> _features = new System.Collections.Generic.List<Solbetec.Geometry.Vertex3D[]>();

    public System.Collections.Generic.List<Solbetec.Geometry.Vertex3D[]> Features
    {
        get { return _features; }
    }
}
