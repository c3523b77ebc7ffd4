/*
 * Null-tolerant static accessors for a record's identifier and attributes. Every setter does
 * nothing on a null record, and most getters return a fixed fallback when the record is null or
 * the attribute check fails. Values go through RecordBase's own members, paired by type: a with c
 * for ints, d with f for doubles, g with i for strings, and j with the indexer for colours.
 * Visibility lives in the hide attribute, which reads as visible when its a check fails or its
 * value is 0.
 */
using Solbetec.Cad;
using Solbetec.Canvas;
using System.Drawing;
using System.Drawing.Drawing2D;

public class RecordAttributes
{
    /// <summary>
    /// Writes the record's Id field, not the id attribute that SetRecordIdAttr sets.
    /// </summary>
    public static void SetId(RecordBase p_p, uint p_id)
    {
        if (p_p != null)
        {
            p_p.Id = p_id;
        }
    }

    /// <summary>
    /// Sets the line colour attribute, the colour that GetLineColor reads.
    /// </summary>
    public static void c(RecordBase p_p, Color p_color)
    {
        if (p_p != null)
        {
            // Writes through the record's indexer, the same one that GetLineColor and the other
            // colour getters read.
            p_p[Attr.line_color] = p_color;
        }
    }

    public static void SetRecordIdAttr(RecordBase p_p, uint p_id)
    {
        if (p_p != null)
        {
            // A uint above int.MaxValue is stored as a negative int, and GetRecordIdAttr's cast
            // back to uint restores it.
            p_p.a(Attr.id, (int)p_id);
        }
    }

    public static void SetName(RecordBase p_p, string p_name)
    {
        if (p_p != null)
        {
            // String setters store the value as given; the getters return string.Empty when the g
            // check fails.
            p_p.a(Attr.name, p_name);
        }
    }

    public static void SetTextLabel(RecordBase p_p, string p_label)
    {
        if (p_p != null)
        {
            p_p.a(Attr.text_label, p_label);
        }
    }

    public static void SetInfoText(RecordBase p_p, string p_infotext)
    {
        if (p_p != null)
        {
            p_p.a(Attr.infotext, p_infotext);
        }
    }

    public static void SetLineStyle(RecordBase p_p, LineStyle p_style)
    {
        if (p_p != null)
        {
            // Enum values are stored as their int values, and GetLineStyle and GetFillStyle cast
            // them back.
            p_p.a(Attr.line_style, (int)p_style);
        }
    }

    public static void SetLineWidth(RecordBase p_p, double p_width)
    {
        if (p_p != null)
        {
            p_p.a(Attr.line_width, p_width);
        }
    }

    public static void SetFillStyle(RecordBase p_p, HatchStyle p_style)
    {
        if (p_p != null)
        {
            p_p.a(Attr.fill_complex_style, (int)p_style);
        }
    }

    /// <summary>
    /// Stores the family, the size in points, the weight (700 bold, 400 regular) and the slant
    /// (1 italic, 0 upright).
    /// </summary>
    public static void SetFont(RecordBase p_p, Font p_font)
    {
        // p_font must not be null when the record is not, since its properties are read without a
        // check.
        if (p_p != null)
        {
            p_p.a(Attr.font_family, p_font.Name);
            // SizeInPoints is a float and is widened to double here.
            p_p.a(Attr.font_size, (double)p_font.SizeInPoints);
            p_p.a(Attr.font_weight, p_font.Bold ? 700 : 400);
            p_p.a(Attr.font_slant, p_font.Italic ? 1 : 0);
        }
    }

    public static void SetLabelAbsoluteSize(RecordBase p_p, double p_absSize)
    {
        if (p_p != null)
        {
            p_p.a(Attr.label_absolute_size, p_absSize);
        }
    }

    public static void SetLabelAngle(RecordBase p_p, double p_angleRadian)
    {
        if (p_p != null)
        {
            p_p.a(Attr.label_angle, p_angleRadian);
        }
    }

    public static void SetLabelLegible(RecordBase p_p, bool p_legible)
    {
        if (p_p != null)
        {
            // true stores 1; false calls b on the attribute instead.
            if (p_legible)
            {
                p_p.a(Attr.label_legible, 1);
            }
            else
            {
                p_p.b(Attr.label_legible);
            }
        }
    }

    public static void SetRadius1(RecordBase p_p, double p_r1)
    {
        if (p_p != null)
        {
            // Only positive radii go through a; zero, negatives and NaN, which fails the >
            // comparison, take the e branch.
            if (p_r1 > 0.0)
            {
                p_p.a(Attr.solbetec_radius_1, p_r1);
            }
            else
            {
                p_p.e(Attr.solbetec_radius_1);
            }
        }
    }

    public static void SetRadius2(RecordBase p_p, double p_r2)
    {
        if (p_p != null)
        {
            // Same positive-only rule as SetRadius1.
            if (p_r2 > 0.0)
            {
                p_p.a(Attr.solbetec_radius_2, p_r2);
            }
            else
            {
                p_p.e(Attr.solbetec_radius_2);
            }
        }
    }

    public static void SetGenericAttr1(RecordBase p_p, double p_value)
    {
        if (p_p != null)
        {
            p_p.a(Attr.solbetec_generic_attr_1, p_value);
        }
    }

    public static void SetGenericAttr2(RecordBase p_p, double p_value)
    {
        if (p_p != null)
        {
            p_p.a(Attr.solbetec_generic_attr_2, p_value);
        }
    }

    public static void SetIconId(RecordBase p_p, int p_iId)
    {
        if (p_p != null)
        {
            p_p.a(Attr.icon_predefined_id, p_iId);
        }
    }

    public static uint GetRecordId(RecordBase p_p)
    {
        uint id = 0;
        if (p_p != null)
        {
            // The Id field wins when it is nonzero, and only an Id of 0 falls back to the id
            // attribute. Id 7 returns 7, Id 0 with attribute 9 returns 9, and neither gives 0.
            if (p_p.Id == 0)
            {
                if (p_p.a(Attr.id))
                {
                    id = (uint)p_p.c(Attr.id);
                }
            }
            else
            {
                id = p_p.Id;
            }
        }
        return id;
    }

    public static uint GetRecordIdAttr(RecordBase p_p)
    {
        // Unlike GetRecordId, this ignores the Id field.
        if (p_p != null && p_p.a(Attr.id))
        {
            return (uint)p_p.c(Attr.id);
        }
        return 0;
    }

    public static string GetDisplayName(RecordBase p_p)
    {
        if (p_p != null)
        {
            if (p_p.g(Attr.name))
            {
                return p_p.i(Attr.name);
            }

            // Without a name this yields, for example, "Rec 12 (Point)" for a PointGeometry whose
            // id is 12.
            uint id = RecordAttributes.GetRecordId(p_p);
            PrimitiveType type = GeometryQueries.GetPrimitiveType(p_p);
            return string.Format("Rec {0} ({1})", id, type);
        }
        // A null record gives an empty string, not null.
        return string.Empty;
    }

    public static string GetTextLabel(RecordBase p_p)
    {
        if (p_p != null && p_p.g(Attr.text_label))
        {
            return p_p.i(Attr.text_label);
        }
        return string.Empty;
    }

    public static string GetInfoText(RecordBase p_p)
    {
        if (p_p != null && p_p.g(Attr.infotext))
        {
            return p_p.i(Attr.infotext);
        }
        return string.Empty;
    }

    public static string GetUrl(RecordBase p_p)
    {
        if (p_p != null && p_p.g(Attr.url))
        {
            return p_p.i(Attr.url);
        }
        return string.Empty;
    }

    public static Color GetLineColor(RecordBase p_p)
    {
        if (p_p != null && p_p.j(Attr.line_color))
        {
            return p_p[Attr.line_color];
        }
        // Colour getters fall back to Color.Empty.
        return Color.Empty;
    }

    public static LineStyle GetLineStyle(RecordBase p_p)
    {
        if (p_p != null && p_p.a(Attr.line_style))
        {
            return (LineStyle)p_p.c(Attr.line_style);
        }
        // default(LineStyle) is the enum's zero value.
        return default(LineStyle);
    }

    public static double GetLineWidth(RecordBase p_p)
    {
        if (p_p != null && p_p.d(Attr.line_width))
        {
            return p_p.f(Attr.line_width);
        }
        // The fallback width is 0.001, not 0.
        return 0.001;
    }

    public static Color GetFillColor(RecordBase p_p)
    {
        if (p_p != null && p_p.j(Attr.fill_color))
        {
            return p_p[Attr.fill_color];
        }
        return Color.Empty;
    }

    public static HatchStyle GetFillStyle(RecordBase p_p)
    {
        if (p_p != null && p_p.a(Attr.fill_complex_style))
        {
            return (HatchStyle)p_p.c(Attr.fill_complex_style);
        }
        // The fallback is DiagonalCross, not the enum's zero value.
        return HatchStyle.DiagonalCross;
    }

    public static Color GetFontColor(RecordBase p_p)
    {
        if (p_p != null && p_p.j(Attr.font_color))
        {
            return p_p[Attr.font_color];
        }
        return Color.Empty;
    }

    public static double GetLabelAbsoluteSize(RecordBase p_p)
    {
        if (p_p != null && p_p.d(Attr.label_absolute_size))
        {
            return p_p.f(Attr.label_absolute_size);
        }
        // Falls back to 0.0, as GetLabelAngle does.
        return 0.0;
    }

    public static double GetLabelAngle(RecordBase p_p)
    {
        if (p_p != null && p_p.d(Attr.label_angle))
        {
            return p_p.f(Attr.label_angle);
        }
        return 0.0;
    }

    public static bool GetLabelLegible(RecordBase p_p)
    {
        if (p_p != null && p_p.a(Attr.label_legible))
        {
            // Any stored value other than 1 reads as not legible.
            return p_p.c(Attr.label_legible) == 1;
        }
        return false;
    }

    public static double GetRadius1(RecordBase p_p)
    {
        if (p_p != null && p_p.d(Attr.solbetec_radius_1))
        {
            return p_p.f(Attr.solbetec_radius_1);
        }
        return 0.0;
    }

    public static double GetRadius2(RecordBase p_p)
    {
        if (p_p != null && p_p.d(Attr.solbetec_radius_2))
        {
            return p_p.f(Attr.solbetec_radius_2);
        }
        return 0.0;
    }

    public static double GetGenericAttr1(RecordBase p_p)
    {
        if (p_p != null && p_p.d(Attr.solbetec_generic_attr_1))
        {
            return p_p.f(Attr.solbetec_generic_attr_1);
        }
        return 0.0;
    }

    public static double GetGenericAttr2(RecordBase p_p)
    {
        if (p_p != null && p_p.d(Attr.solbetec_generic_attr_2))
        {
            return p_p.f(Attr.solbetec_generic_attr_2);
        }
        return 0.0;
    }

    public static int GetIconId(RecordBase p_p)
    {
        if (p_p != null && p_p.a(Attr.icon_predefined_id))
        {
            return p_p.c(Attr.icon_predefined_id);
        }
        return 0;
    }

    public static void ClearHidden(RecordBase p_p)
    {
        // The b call runs only when the a check on hide passes.
        if (p_p != null && p_p.a(Attr.hide))
        {
            p_p.b(Attr.hide);
        }
    }

    public static void SetHidden(RecordBase p_p)
    {
        if (p_p != null)
        {
            // Same effect as SetVisible with false.
            p_p.a(Attr.hide, 1);
        }
    }

    public static void SetVisible(RecordBase p_p, bool p_visible)
    {
        // true follows ClearHidden's steps, and false follows SetHidden's.
        if (p_visible)
        {
            if (p_p != null && p_p.a(Attr.hide))
            {
                p_p.b(Attr.hide);
            }
        }
        else if (p_p != null)
        {
            p_p.a(Attr.hide, 1);
        }
    }

    public static bool IsVisible(RecordBase p_p)
    {
        // Null records and records that fail the hide check count as visible; otherwise only a
        // stored 0 is visible, so SetHidden's 1 reads as hidden.
        if (p_p != null && p_p.a(Attr.hide))
        {
            return p_p.c(Attr.hide) == 0;
        }
        return true;
    }
}
