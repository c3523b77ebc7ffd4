/*
 * Resolves drawing properties for a native entity (visibility, colours, text height, pen width and
 * hatch) by looking up numbered attribute codes. The lookups use attribute blocks on the entity,
 * its parent and the native list, each at a fixed byte offset. Most resolvers try the entity
 * first, then the parent, then the list, and fall back to a default. The two flag tests check the
 * list first and return true as soon as any level holds 1. When the highlight flag is set, colour
 * and hatch switch to highlight attributes and pen width doubles. ReadAttributes copies one
 * entity's attributes into a Hashtable, and TryGetText reads from a managed CadEntity.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Solbetec.SharedFiles.CadLib;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public unsafe partial class AttributeResolver
{
    /// <summary>
    /// An entity counts as shown unless its own block has code 2000001 with a value other than 1,
    /// so a missing attribute means visible and a value of 0 or 2 hides it. Only the entity is
    /// checked, never its parent or the list.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsShown(NativeEntity* entity)
    {
        // The attribute block starts 4 bytes into a native entity, and every resolver below uses
        // this offset for entities and parents alike.
        NativeAttributeBlock* attributes = (NativeAttributeBlock*)((byte*)entity + 4);
        // HasAttribute is tested first so GetAttribute is only called for a code that exists;
        // AsInt then reads the stored value as an int.
        if (Module1.HasAttribute(attributes, 2000001) && *Module1.AsInt(Module1.GetAttribute(attributes, 2000001)) != 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true when code 2000017 equals 1 at any of the three levels. Unlike the colour
    /// resolvers, the list is checked first. A level set to something other than 1 does not stop a
    /// later level from turning text on: list 0, parent absent and entity 1 gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsTextShown(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        // The list's attribute block starts 56 bytes into the native list.
        if (Module1.HasAttribute((NativeAttributeBlock*)((byte*)list + 56), 2000017) && *Module1.AsInt(Module1.GetAttribute((NativeAttributeBlock*)((byte*)list + 56), 2000017)) == 1)
        {
            return true;
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000017) && *Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000017)) == 1)
        {
            return true;
        }
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000017) && *Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000017)) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same three-level test as IsTextShown, on code 2000004. ResolveColour,
    /// ResolveTextColour and ResolveHatchStyle use the result to switch to highlight attributes,
    /// and ResolvePenWidth uses it to double the width.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsHighlighted(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        if (Module1.HasAttribute((NativeAttributeBlock*)((byte*)list + 56), 2000004) && *Module1.AsInt(Module1.GetAttribute((NativeAttributeBlock*)((byte*)list + 56), 2000004)) == 1)
        {
            return true;
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000004) && *Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000004)) == 1)
        {
            return true;
        }
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000004) && *Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000004)) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// HasZValue, HasFill and HasHatch are presence tests only. They look at the entity itself,
    /// ignore parent and list, and say nothing about the stored value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool HasZValue(NativeEntity* entity)
    {
        return Module1.HasAttribute((NativeAttributeBlock*)((byte*)entity + 4), 2000071);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool HasFill(NativeEntity* entity)
    {
        return Module1.HasAttribute((NativeAttributeBlock*)((byte*)entity + 4), 2000050);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool HasHatch(NativeEntity* entity)
    {
        return Module1.HasAttribute((NativeAttributeBlock*)((byte*)entity + 4), 2000052);
    }

    /// <summary>
    /// Resolves line colour from the nearest level: entity, then parent, then list. At each level
    /// an RGB value (2000002) beats a VGA index (2000005), so an entity with only a VGA index still
    /// beats a parent with RGB. Returns Color.Empty when no level sets either.
    /// </summary>
    public static Color ResolveColour(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        // Highlight is checked before any normal colour and its result is returned as is. A
        // highlighted entity with no highlight colour anywhere therefore gets Color.Empty, even if
        // a normal colour is set.
        if (IsHighlighted(list, parent, entity))
        {
            return ResolveHighlightColour(list, parent, entity);
        }
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000002))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000002)));
        }
        if (Module1.HasAttribute(entityAttributes, 2000005))
        {
            // The stored int is cast straight to ColourIndex and mapped through
            // ColourTable.VGAIndexToColor, with no range check here.
            return ColourTable.VGAIndexToColor((ColourIndex)(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000005))));
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000002))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000002)));
        }
        if (Module1.HasAttribute(parentAttributes, 2000005))
        {
            return ColourTable.VGAIndexToColor((ColourIndex)(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000005))));
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000002))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000002)));
        }
        if (Module1.HasAttribute(listAttributes, 2000005))
        {
            return ColourTable.VGAIndexToColor((ColourIndex)(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000005))));
        }
        return Color.Empty;
    }

    /// <summary>
    /// Looks for code 2000006 on the entity, then the parent, then the list. The highlight colour
    /// has only an RGB form, and the fallback is Color.Empty.
    /// </summary>
    public static Color ResolveHighlightColour(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000006))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000006)));
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000006))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000006)));
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000006))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000006)));
        }
        return Color.Empty;
    }

    /// <summary>
    /// Works like ResolveColour, including the highlight override, but on the text codes 2000019
    /// (RGB) and 2000020 (VGA index), so text can differ in colour from its lines.
    /// </summary>
    public static Color ResolveTextColour(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        if (IsHighlighted(list, parent, entity))
        {
            return ResolveHighlightColour(list, parent, entity);
        }
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000019))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000019)));
        }
        if (Module1.HasAttribute(entityAttributes, 2000020))
        {
            return ColourTable.VGAIndexToColor((ColourIndex)(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000020))));
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000019))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000019)));
        }
        if (Module1.HasAttribute(parentAttributes, 2000020))
        {
            return ColourTable.VGAIndexToColor((ColourIndex)(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000020))));
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000019))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000019)));
        }
        if (Module1.HasAttribute(listAttributes, 2000020))
        {
            return ColourTable.VGAIndexToColor((ColourIndex)(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000020))));
        }
        return Color.Empty;
    }

    /// <summary>
    /// Fill colour has no highlight override and no VGA form. The first level with code 2000051
    /// wins, otherwise Color.Empty is returned.
    /// </summary>
    public static Color ResolveFillColour(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000051))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000051)));
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000051))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000051)));
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000051))
        {
            return ColourFromRgb(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000051)));
        }
        return Color.Empty;
    }

    /// <summary>
    /// Text height is code 2000013, read as a float from the nearest level that has it; when no
    /// level does, 3.6 is returned.
    /// </summary>
    public static float ResolveTextHeight(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000013))
        {
            return *Module1.AsFloat(Module1.GetAttribute(entityAttributes, 2000013));
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000013))
        {
            return *Module1.AsFloat(Module1.GetAttribute(parentAttributes, 2000013));
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000013))
        {
            return *Module1.AsFloat(Module1.GetAttribute(listAttributes, 2000013));
        }
        return 3.6f;
    }

    /// <summary>
    /// The nearest width from code 2000030 is multiplied by a factor of 2 when highlighted, so 0.5
    /// becomes 1.0 and 1.5 becomes 3.0. When no level sets a width, 1.0 is returned whether or not
    /// the entity is highlighted.
    /// </summary>
    public static float ResolvePenWidth(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        float widthFactor = 1.0f;
        if (IsHighlighted(list, parent, entity))
        {
            widthFactor = 2.0f;
        }
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000030))
        {
            float* entityWidth = Module1.AsFloat(Module1.GetAttribute(entityAttributes, 2000030));
            return widthFactor * *entityWidth;
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000030))
        {
            float* parentWidth = Module1.AsFloat(Module1.GetAttribute(parentAttributes, 2000030));
            return widthFactor * *parentWidth;
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000030))
        {
            float* listWidth = Module1.AsFloat(Module1.GetAttribute(listAttributes, 2000030));
            return widthFactor * *listWidth;
        }
        return 1.0f;
    }

    public static DashStyle ResolvePenStyle(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        return DashStyle.Solid;
    }

    /// <summary>
    /// Hatch style comes from code 2000053, entity first, cast straight from the stored int to
    /// HatchStyle. When highlighted, the highlight hatch replaces it entirely, and both paths fall
    /// back to HatchStyle.Cross.
    /// </summary>
    public static HatchStyle ResolveHatchStyle(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        if (IsHighlighted(list, parent, entity))
        {
            return ResolveHighlightHatch(list, parent, entity);
        }
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000053))
        {
            return (HatchStyle)(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000053)));
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000053))
        {
            return (HatchStyle)(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000053)));
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000053))
        {
            return (HatchStyle)(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000053)));
        }
        return HatchStyle.Cross;
    }

    /// <summary>
    /// The highlight hatch reads code 2000007 on entity, parent and list. It returns Cross when
    /// none sets it, whatever the normal hatch style is.
    /// </summary>
    public static HatchStyle ResolveHighlightHatch(NativeList* list, NativeEntity* parent, NativeEntity* entity)
    {
        NativeAttributeBlock* entityAttributes = (NativeAttributeBlock*)((byte*)entity + 4);
        if (Module1.HasAttribute(entityAttributes, 2000007))
        {
            return (HatchStyle)(*Module1.AsInt(Module1.GetAttribute(entityAttributes, 2000007)));
        }
        NativeAttributeBlock* parentAttributes = (NativeAttributeBlock*)((byte*)parent + 4);
        if (Module1.HasAttribute(parentAttributes, 2000007))
        {
            return (HatchStyle)(*Module1.AsInt(Module1.GetAttribute(parentAttributes, 2000007)));
        }
        NativeAttributeBlock* listAttributes = (NativeAttributeBlock*)((byte*)list + 56);
        if (Module1.HasAttribute(listAttributes, 2000007))
        {
            return (HatchStyle)(*Module1.AsInt(Module1.GetAttribute(listAttributes, 2000007)));
        }
        return HatchStyle.Cross;
    }

    /// <summary>
    /// Copies the entity's own attributes, not those of its parent or list, into a new Hashtable
    /// keyed by AttributeNames. Each code is tried on its own and added only when TryGetAttribute
    /// succeeds, so the table holds just the codes present. An entity with none gives an empty
    /// table, and codes not listed, such as 2000009, are never copied.
    /// </summary>
    public static Hashtable ReadAttributes(NativeEntity* entity)
    {
        Hashtable table;
        // One variable is reused for every lookup; its value only matters on branches where
        // TryGetAttribute returned true.
        object value = null;

        table = new Hashtable();
        if (TryGetAttribute(entity, 2000001, out value))
        {
            table.Add(AttributeNames.SHOW, value);
        }
        if (TryGetAttribute(entity, 2000002, out value))
        {
            table.Add(AttributeNames.COLOUR, value);
        }
        if (TryGetAttribute(entity, 2000003, out value))
        {
            table.Add(AttributeNames.NAME, value);
        }
        if (TryGetAttribute(entity, 2000004, out value))
        {
            table.Add(AttributeNames.HIGHLIGHT, value);
        }
        if (TryGetAttribute(entity, 2000005, out value))
        {
            table.Add(AttributeNames.VGA_INDEX, value);
        }
        if (TryGetAttribute(entity, 2000006, out value))
        {
            table.Add(AttributeNames.HIGHLIGHT_COLOR, value);
        }
        if (TryGetAttribute(entity, 2000007, out value))
        {
            table.Add(AttributeNames.HIGHLIGHT_HATCH, value);
        }
        if (TryGetAttribute(entity, 2000008, out value))
        {
            table.Add(AttributeNames.ORIGINAL_COLOUR, value);
        }
        if (TryGetAttribute(entity, 2000010, out value))
        {
            table.Add(AttributeNames.TEXT, value);
        }
        if (TryGetAttribute(entity, 2000011, out value))
        {
            table.Add(AttributeNames.TEXT_HALIGN, value);
        }
        if (TryGetAttribute(entity, 2000012, out value))
        {
            table.Add(AttributeNames.TEXT_VALIGN, value);
        }
        if (TryGetAttribute(entity, 2000013, out value))
        {
            table.Add(AttributeNames.TEXT_HEIGHT, value);
        }
        if (TryGetAttribute(entity, 2000014, out value))
        {
            table.Add(AttributeNames.TEXT_FIXED_HEIGHT, value);
        }
        if (TryGetAttribute(entity, 2000015, out value))
        {
            table.Add(AttributeNames.TEXT_ORIENTATION, value);
        }
        if (TryGetAttribute(entity, 2000016, out value))
        {
            table.Add(AttributeNames.TEXT_STYLE, value);
        }
        if (TryGetAttribute(entity, 2000017, out value))
        {
            table.Add(AttributeNames.TEXT_SHOW, value);
        }
        if (TryGetAttribute(entity, 2000018, out value))
        {
            table.Add(AttributeNames.TEXT_LEGIBLE, value);
        }
        if (TryGetAttribute(entity, 2000019, out value))
        {
            table.Add(AttributeNames.TEXT_COLOR, value);
        }
        if (TryGetAttribute(entity, 2000020, out value))
        {
            table.Add(AttributeNames.TEXT_VGA_INDEX, value);
        }
        if (TryGetAttribute(entity, 2000030, out value))
        {
            table.Add(AttributeNames.PEN_WIDTH, value);
        }
        if (TryGetAttribute(entity, 2000031, out value))
        {
            table.Add(AttributeNames.PEN_STYLE, value);
        }
        if (TryGetAttribute(entity, 2000040, out value))
        {
            table.Add(AttributeNames.LINE_IS_WAYPOINT, value);
        }
        if (TryGetAttribute(entity, 2000041, out value))
        {
            table.Add(AttributeNames.POINT_IS_SOUNDING, value);
        }
        if (TryGetAttribute(entity, 2000050, out value))
        {
            table.Add(AttributeNames.FILL, value);
        }
        if (TryGetAttribute(entity, 2000051, out value))
        {
            table.Add(AttributeNames.FILL_COLOR, value);
        }
        if (TryGetAttribute(entity, 2000052, out value))
        {
            table.Add(AttributeNames.HATCH, value);
        }
        if (TryGetAttribute(entity, 2000053, out value))
        {
            table.Add(AttributeNames.HATCH_STYLE, value);
        }
        if (TryGetAttribute(entity, 2000060, out value))
        {
            table.Add(AttributeNames.INFO_COMMENT, value);
        }
        if (TryGetAttribute(entity, 2000061, out value))
        {
            table.Add(AttributeNames.INFO_HYPERLINK, value);
        }
        if (TryGetAttribute(entity, 2000070, out value))
        {
            table.Add(AttributeNames.S57_FEAT_TYPE, value);
        }
        if (TryGetAttribute(entity, 2000071, out value))
        {
            table.Add(AttributeNames.Z_VALUE, value);
        }
        return table;
    }

    /// <summary>
    /// Reads the TEXT entry from a managed CadEntity's attribute table. t is set to an empty string
    /// first so it has a value when the key is missing and false is returned. A stored value that
    /// is not a string throws InvalidCastException at the cast.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool TryGetText(CadEntity entity, out string t)
    {
        t = string.Empty;
        if (entity.GetAttributes().Contains(AttributeNames.TEXT))
        {
            t = (string)entity.GetAttributes()[AttributeNames.TEXT];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unpacks red from the low byte, green from the next and blue from the third; the top byte is
    /// dropped and alpha is always 255. For 0x00FF8000 this gives red 0x00, green 0x80 and blue
    /// 0xFF, an opaque (0, 128, 255).
    /// </summary>
    private static Color ColourFromRgb(int rgb)
    {
        return Color.FromArgb(255, (byte)rgb, (byte)(rgb >> 8), (byte)(rgb >> 16));
    }
}
