using Solbetec.VolumeCalculation;
using Solbetec.VolumeCalculation.Settings;

/// <summary>
/// The native functions 012's wrappers call: the std::string shims, delete, the settings and
/// layer blocks (allocated from Crt; a settings block points at its layer blocks), the layer
/// wrapper factory and the results block the calculation fills.
/// </summary>
internal static unsafe partial class Module1
{
    internal static void a(NativeSampleBuffer* buffer, bool built, uint newSize)
    {
        StdString.Tidy(buffer, built, newSize);
    }

    internal static void a(NativeSampleBuffer* target, NativeSampleBuffer* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    internal static void a(NativeRangeBuffer* buffer, bool built, uint newSize)
    {
        StdString.Tidy(buffer, built, newSize);
    }

    internal static void a(NativeRangeBuffer* target, NativeRangeBuffer* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    /// <summary>Copies an entry: its text (the first 24 bytes) and the 8-byte value after it.</summary>
    internal static void a(NativeVolumeRecord.NativeRecordEntry* target, NativeVolumeRecord.NativeRecordEntry* source)
    {
        NativeRangeBuffer.Initialize((NativeRangeBuffer*)target, (NativeRangeBuffer*)source);
        *(long*)((byte*)target + 24) = *(long*)((byte*)source + 24);
    }

    internal static void b(void* block)
    {
        Crt.operator_delete(block);
    }

    internal static void a(NativeSurveySettings* layer, NativeGridAttribute attribute)
    {
        layer->Attribute = attribute;
    }

    internal static void a(NativeGridSettings* layer, NativeGridAttribute attribute)
    {
        layer->Attribute = attribute;
    }

    /// <summary>The active layer block, or null.</summary>
    internal static NativeLayerSettings* b(NativeSettingsHandle* settings)
    {
        return (NativeLayerSettings*)settings->Active;
    }

    /// <summary>The reference layer block, or null.</summary>
    internal static NativeLayerSettings* a(NativeSettingsHandle* settings)
    {
        return (NativeLayerSettings*)settings->Reference;
    }

    /// <summary>Makes the layer block the active layer; the settings use it, the caller keeps it.</summary>
    internal static void a(NativeSettingsHandle* settings, NativeLayerSettings* layer)
    {
        settings->Active = (int)layer;
    }

    /// <summary>Makes the layer block the reference layer.</summary>
    internal static void b(NativeSettingsHandle* settings, NativeLayerSettings* layer)
    {
        settings->Reference = (int)layer;
    }

    /// <summary>A wrapper of the kind the block's LayerType names; null for no block or an unknown type.</summary>
    internal static ILayerSettings iz(NativeLayerSettings* layer)
    {
        if (layer == null)
            return null;
        switch ((LayerType)layer->Type)
        {
            case LayerType.Survey: return new LayerSettingsSurvey((NativeSurveySettings*)layer);
            case LayerType.Grid: return new LayerSettingsGrid((NativeGridSettings*)layer);
            case LayerType.Gis: return new LayerSettingsCad((NativeCadSettings*)layer);
            case LayerType.Reference: return new LayerSettingsReference((NativeReferenceSettings*)layer);
        }
        return null;
    }

    internal static NativeSettingsHandle* NewSettings()
    {
        return (NativeSettingsHandle*)Crt.operator_new((uint)sizeof(NativeSettingsHandle));
    }

    private static uint LayerSize(LayerType type)
    {
        switch (type)
        {
            case LayerType.Survey: return (uint)sizeof(NativeSurveySettings);
            case LayerType.Grid: return (uint)sizeof(NativeGridSettings);
            case LayerType.Gis: return (uint)sizeof(NativeCadSettings);
            default: return (uint)sizeof(NativeReferenceSettings);
        }
    }

    /// <summary>The file name of a survey, grid or CAD layer (a std::string at +8).</summary>
    internal static NativeRangeBuffer* FileName(NativeLayerSettings* layer)
    {
        return (LayerType)layer->Type == LayerType.Reference ? null : (NativeRangeBuffer*)((byte*)layer + 8);
    }

    /// <summary>A new layer block of the type; survey, grid and CAD blocks hold the file name.</summary>
    internal static NativeLayerSettings* NewLayer(LayerType type, string fileName)
    {
        NativeLayerSettings* layer = (NativeLayerSettings*)Crt.operator_new(LayerSize(type));
        layer->Type = (int)type;
        NativeRangeBuffer* name = FileName(layer);
        if (name != null)
        {
            StdString.Tidy(name, false, 0u);
            StdString.Set(name, fileName);
        }
        return layer;
    }

    /// <summary>A copy of the layer block with its own file name.</summary>
    internal static NativeLayerSettings* CloneLayer(NativeLayerSettings* layer)
    {
        if (layer == null)
            return null;
        uint size = LayerSize((LayerType)layer->Type);
        NativeLayerSettings* copy = (NativeLayerSettings*)Crt.operator_new(size);
        Crt.memcpy(copy, layer, size);
        if (FileName(copy) != null)
            NativeRangeBuffer.Initialize(FileName(copy), FileName(layer));
        return copy;
    }

    internal static void FreeLayer(NativeLayerSettings* layer)
    {
        if (layer == null)
            return;
        if (FileName(layer) != null)
            NativeRangeBuffer.Release(FileName(layer));
        b(layer);
    }

    /// <summary>A zeroed results block holding a copy of the settings and of their layers.</summary>
    internal static NativeResultsHandle* NewResults(NativeSettingsHandle* settings)
    {
        NativeResultsHandle* results = (NativeResultsHandle*)Crt.operator_new((uint)sizeof(NativeResultsHandle));
        results->Settings = *settings;
        results->Settings.Active = (int)CloneLayer(b(settings));
        results->Settings.Reference = (int)CloneLayer(a(settings));
        return results;
    }

    internal static void FreeResults(NativeResultsHandle* results)
    {
        FreeLayer(b(&results->Settings));
        FreeLayer(a(&results->Settings));
        b(results);
    }
}
