/*
 * Loads and saves documents as ChildCollection trees, turning any exception into a Trace message
 * and a null or false result. BuildLayers creates numbered, coloured layers and hands them, with
 * the path, to CadDocumentReader.a. LoadByFormat picks a reader by CadFileFormats.
 * LoadExcludingIds loads through LoadByFormat and then prunes top-level containers by key.
 */
using Solbetec.Cad;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

public class CadFileLoader
{
    /// <summary>
    /// Layer keys are the 1-based positions in keyOrder, and each layer takes the colour at the
    /// same index of symbolOrder. For example, {"A","B"} with {Red, Green} gives key 1 "A" red and
    /// key 2 "B" green. If symbolOrder is shorter than keyOrder, the indexing throws and the catch
    /// turns that into null.
    /// </summary>
    public static ChildCollection BuildLayers(string pathname, string[] keyOrder, System.Drawing.Color[] symbolOrder)
    {
        ChildCollection entitys;
        ChildCollection Entity = new ChildCollection();
        try
        {
            uint num = 0;
            foreach (string str in keyOrder)
            {
                // A failure inside AddLayer is caught and traced there, so the loop goes on
                // without that layer.
                CadContainerHelper.AddLayer(Entity, num + 1, str, symbolOrder[num]);
                num++;
            }
            CadDocumentReader.a(pathname, Entity);
            entitys = Entity;
        }
        catch (Exception exception)
        {
            Trace.WriteLine($"{MethodBase.GetCurrentMethod().Name} threw an exception");
            Trace.WriteLine(exception.Message);
            Trace.WriteLine(exception.InnerException);
            entitys = null;
        }
        return entitys;
    }

    public static ChildCollection LoadSurveyLines(string pathname)
    {
        // Builds one layer with key 1, named SURVEYLINES and coloured blue.
        string[] keyOrder = new string[] { "SURVEYLINES" };
        System.Drawing.Color[] symbolOrder = new System.Drawing.Color[] { System.Drawing.Color.Blue };
        return BuildLayers(pathname, keyOrder, symbolOrder);
    }

    public static ChildCollection LoadDocument(string pathname)
    {
        ChildCollection topEntity = null;
        try
        {
            topEntity = CadDocumentReader.a(pathname);
        }
        catch (Exception exception)
        {
            Trace.WriteLine($"{MethodBase.GetCurrentMethod().Name} threw an exception");
            Trace.WriteLine(exception.Message);
            Trace.WriteLine(exception.InnerException);
            topEntity = null;
        }
        return topEntity;
    }

    public static bool SaveDocument(ChildCollection topEntity, string pathname)
    {
        try
        {
            CadDocumentReader.Write(pathname, topEntity);
        }
        catch (Exception exception)
        {
            Trace.WriteLine($"{MethodBase.GetCurrentMethod().Name} threw an exception");
            Trace.WriteLine(exception.Message);
            Trace.WriteLine(exception.InnerException);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Despite the name, keepIds lists the keys to keep. Every direct child container whose id
    /// attribute is not in keepIds is removed, and children that are not containers are left alone.
    /// An unsupported format gives null, which is returned unchanged.
    /// </summary>
    public static ChildCollection LoadExcludingIds(string filePath, CadFileFormats selFormat, IEnumerable<uint> keepIds, ConversionOptions drawBack)
    {
        ChildCollection topEntity = LoadByFormat(filePath, selFormat, drawBack);
        if (topEntity != null)
        {
            List<uint> list = new List<uint>();
            // Keys are gathered first and removal happens only after the enumerator is disposed,
            // so topEntity is not changed while it is being enumerated.
            using (IEnumerator<RecordBase> enumerator = topEntity.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ChildCollection current = enumerator.Current as ChildCollection;
                    if (current != null)
                    {
                        list.Add(RecordAttributes.GetRecordIdAttr(current));
                    }
                }
            }
            foreach (uint keepId in keepIds)
            {
                // List.RemoveAll drops every occurrence of each kept key, so containers sharing a
                // kept key are all kept.
                list.RemoveAll(id => id == keepId);
            }
            // The list holds one entry per container, and RemoveByKey drops one container per
            // call. For example, keys [1,1,2,3] with keepIds {2} leave [1,1,3], so both containers
            // keyed 1 and the one keyed 3 are removed.
            foreach (uint num in list)
            {
                CadContainerHelper.RemoveByKey(topEntity, num);
            }
        }
        return topEntity;
    }

    /// <summary>
    /// Terramodel, SolbetecGeometryFile and ASCII have no case and return null. DXF and DWG share one
    /// reader.
    /// </summary>
    public static ChildCollection LoadByFormat(string pathname, CadFileFormats selFormat, ConversionOptions drawBack)
    {
        ChildCollection topEntity = null;
        switch (selFormat)
        {
            case CadFileFormats.AutoCadDXF:
            case CadFileFormats.AutoCadDWG:
                topEntity = AutoCadExporter.a(pathname, drawBack, false);
                break;

            case CadFileFormats.LandXML:
                topEntity = LandXmlHandler.a(pathname, drawBack, false);
                break;

            case CadFileFormats.GoogleKML:
                topEntity = GoogleKmlHandler.a(pathname, drawBack, false);
                break;

            case CadFileFormats.EsriShape:
                topEntity = EsriShapeHandler.a(pathname, drawBack, false);
                break;

            case CadFileFormats.SOLBETECQxf:
                topEntity = SolbetecQxfHandler.a(pathname, drawBack, false);
                break;
        }
        return topEntity;
    }

    /// <summary>
    /// Only Source is set, so the layer gets the ImportSettings defaults: id 0, blue, named
    /// keyType, with Line primitives giving one segment per consecutive vertex pair.
    /// </summary>
    public static ChildCollection ImportPrimitives(string keyType, ImportSource dataSource, ConversionOptions drawBack, bool bLimitForView)
    {
        CadImporter.ImportSettings param = new CadImporter.ImportSettings {
            Source = dataSource
        };
        return CadImporter.a(keyType, param, drawBack, bLimitForView);
    }
}
