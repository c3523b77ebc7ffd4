using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native functions that 003's wrappers call: memory, the item set, the items and their
/// strings, and the notifier's event source.
/// </summary>
internal static unsafe class Module1
{
    internal static void* a(uint size) => Crt.operator_new(size);

    internal static void b(void* memory) => Crt.operator_delete(memory);

    internal static NativeSetHandle* b(NativeSetHandle* set) => set;

    internal static bool a(NativeSetHandle* set, NativeHandle* item) => IndexOf(set, item) >= 0;

    /// <summary>Takes the item out of the set; false when it was not in it.</summary>
    internal static bool ua(NativeSetHandle* set, NativeHandle* item)
    {
        int index = IndexOf(set, item);
        if (index >= 0)
            StdVector.Erase(set, index, sizeof(int));
        return index >= 0;
    }

    /// <summary>Puts the item in the set; false when it was already in it.</summary>
    internal static bool Add(NativeSetHandle* set, NativeHandle* item)
    {
        if (IndexOf(set, item) >= 0)
            return false;
        int address = (int)item;
        StdVector.Insert(set, StdVector.Count(set, sizeof(int)), &address, sizeof(int));
        return true;
    }

    internal static void Delete(NativeSetHandle* set)
    {
        StdVector.Free(set);
        Crt.operator_delete(set);
    }

    private static int IndexOf(NativeSetHandle* set, NativeHandle* item)
    {
        for (int index = 0; index < StdVector.Count(set, sizeof(int)); index++)
        {
            if (*(int*)StdVector.At(set, index, sizeof(int)) == (int)item)
                return index;
        }
        return -1;
    }

    /// <summary>A new native item with the given time, state and strings.</summary>
    internal static NativeHandle* NewItem(double unixSeconds, int state, string[] values)
    {
        NativeHandle* item = (NativeHandle*)Crt.operator_new((uint)sizeof(NativeHandle));
        item->Time = unixSeconds;
        item->State = state;
        for (int i = 0; i < values.Length; i++)
        {
            NativeRecord value;
            StdString.Tidy(&value, false, 0u);
            StdString.Set(&value, values[i]);
            StdVector.Insert(&item->Values, i, &value, StdString.Size);
        }
        return item;
    }

    internal static void Delete(NativeHandle* item)
    {
        for (int i = 0; i < StdVector.Count(&item->Values, StdString.Size); i++)
            NativeRecord.Release((NativeRecord*)StdVector.At(&item->Values, i, StdString.Size));
        StdVector.Free(&item->Values);
        Crt.operator_delete(item);
    }

    /// <summary>Builds a notifier whose event source fires the given callback.</summary>
    internal static NativeNotifierHandle* c(NativeNotifierHandle* notifier, IntPtr callback)
    {
        notifier->Source.Callback = callback;
        return notifier;
    }

    internal static void Delete(NativeNotifierHandle* notifier)
    {
        if (notifier->Source.Attached != 0)
            a(&notifier->Source);
        Crt.operator_delete(notifier);
    }

    /// <summary>Attaches the event source to the notification producer.</summary>
    internal static void b(NativeEventSource* source)
    {
        if (source->Attached == 0)
            NotificationSource.Subscribe(source);
        source->Attached = 1;
    }

    /// <summary>Detaches the event source from the notification producer.</summary>
    internal static void a(NativeEventSource* source)
    {
        NotificationSource.Unsubscribe(source);
        source->Attached = 0;
    }

    /// <summary>Hands the item to the event source's callback.</summary>
    internal static void Fire(NativeEventSource* source, NativeHandle* item)
    {
        Marshal.GetDelegateForFunctionPointer<NativeHandleCallback>(source->Callback)(item);
    }

    internal static void a(NativeRecord* record, bool built, uint newSize)
    {
        StdString.Tidy(record, built, newSize);
    }

    internal static void a(NativeRecord* target, NativeRecord* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }
}
