/*
 * Reads a binary contour file into a list of Entity objects. A header is skipped, then each
 * layer's entities are read as an elevation followed by a run of coordinate pairs. Only contours
 * with more than two points are kept, each as an Entity holding one ContourSet and an Elevation
 * attribute. The layer grouping from the file is not kept in the result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Solbetec.Geometry;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public class BinaryGeometryReader
{
    /// <summary>
    /// Opens with File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), which requests
    /// read access only and lets other programs keep the file open. A truncated file throws
    /// EndOfStreamException.
    /// </summary>
    public static List<Entity> ReadGeometry(String fileName)
    {
        using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            List<Entity> returnList = new List<Entity>();
            Entity entity;
            uint numLayer;

            // The header fields before the layer count are read only to move past them: an int, a
            // length-prefixed run of chars, then two uints.
            reader.ReadInt32();

            int nameLength = reader.ReadInt32();
            // ReadChars counts characters, not bytes, using the reader's default UTF-8 decoding.
            reader.ReadChars(nameLength);

            reader.ReadUInt32();

            reader.ReadUInt32();

            uint numLayers = reader.ReadUInt32();

            // These count checks guard the do-while loops, so a count of 0 skips a loop instead of
            // running it once.
            if (0u < numLayers)
            {
                numLayer = numLayers;

                do
                {
                    // Each layer starts with an int that is skipped, followed by its entity count.
                    reader.ReadInt32();

                    uint numEntities = reader.ReadUInt32();
                    if (0u < numEntities)
                    {
                        uint numEntity;
                        numEntity = numEntities;
                        do
                        {
                            entity = new Entity();
                            ContourSet contour = new ContourSet();
                            double level = reader.ReadDouble();
                            uint npoints = reader.ReadUInt32();
                            for (uint j = npoints; j > 0; --j)
                            {
                                double yyyy = reader.ReadDouble();
                                double xxxx = reader.ReadDouble();

                                Vertex point = new Vertex(yyyy, xxxx);
                                contour.GetVertices().Add(point);
                            }
                            // Short runs are still read in full so the stream stays aligned. With
                            // npoints 2, the two pairs (32 bytes) are consumed and the entity is
                            // discarded.
                            if (npoints > 2)
                            {
                                entity.GetAttributes().Add(AttributeKey.Elevation, level);
                                entity.Boundaries().Add(contour);
                                returnList.Add(entity);
                            }
                            --numEntity;
                        }
                        while (numEntity > 0);
                    }
                    --numLayer;
                }
                while (numLayer > 0);
            }
            return returnList;
        }
    }
}
