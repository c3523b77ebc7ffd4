/*
 * Manages the child containers (ChildCollection) directly under a top entity. AddLayer creates
 * one, three finders look one up by display name, record id or id attribute, and the remove and
 * clear helpers build on the finders. The finders scan only the direct children, skip those that
 * are not containers and return the first match or null. Two different keys are in play: AddLayer
 * sets the id attribute that FindByKey reads, while FindById and the by-id helpers compare
 * GetRecordId. Failures are written to Trace and reported as a null or false result rather than
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

public class CadContainerHelper
{
    /// <summary>
    /// The id attribute (the key that FindByKey, RemoveByKey and LoadExcludingIds read), name and
    /// colour are set before the container is added to topEntity. Any exception is
    /// traced, and null is returned instead of the container.
    /// </summary>
    public static ChildCollection AddLayer(ChildCollection topEntity, uint drawBackId, string name, System.Drawing.Color symbol)
    {
        ChildCollection data = new ChildCollection();
        try
        {
            RecordAttributes.SetRecordIdAttr((RecordBase) data, drawBackId);
            RecordAttributes.SetName((RecordBase) data, name);
            RecordAttributes.c((RecordBase) data, symbol);
            topEntity.Add(data);
        }
        catch (Exception exception)
        {
            Trace.WriteLine($"{MethodBase.GetCurrentMethod().Name} threw an exception");
            Trace.WriteLine(exception.Message);
            Trace.WriteLine(exception.InnerException);
            return null;
        }
        return data;
    }

    /// <summary>
    /// Removes the first direct child container whose GetRecordId equals drawBackId. It returns
    /// false when nothing matches or Remove throws, and true once Remove returns.
    /// </summary>
    public static bool RemoveById(ChildCollection topEntity, uint drawBackId)
    {
        ChildCollection IcrbObj = FindById(topEntity, drawBackId);
        bool flag = false;
        if (IcrbObj != null)
        {
            try
            {
                topEntity.Remove(IcrbObj);
                flag = true;
            }
            catch (Exception exception)
            {
                Trace.WriteLine($"{MethodBase.GetCurrentMethod().Name} threw an exception");
                Trace.WriteLine(exception.Message);
                Trace.WriteLine(exception.InnerException);
            }
        }
        return flag;
    }

    /// <summary>
    /// Works like RemoveById but matches the id attribute, so it removes a layer made by AddLayer
    /// with the same drawBackId. Each call removes only the first container with that key.
    /// </summary>
    public static bool RemoveByKey(ChildCollection topEntity, uint drawBackId)
    {
        ChildCollection featureShell = FindByKey(topEntity, drawBackId);
        bool flag = false;
        if (featureShell != null)
        {
            try
            {
                topEntity.Remove(featureShell);
                flag = true;
            }
            catch (Exception exception)
            {
                Trace.WriteLine($"{MethodBase.GetCurrentMethod().Name} threw an exception");
                Trace.WriteLine(exception.Message);
                Trace.WriteLine(exception.InnerException);
            }
        }
        return flag;
    }

    /// <summary>
    /// Empties the matching container but leaves it in topEntity, so a later FindById still finds
    /// it.
    /// </summary>
    public static bool ClearById(ChildCollection topEntity, uint drawBackId)
    {
        ChildCollection featureShell = FindById(topEntity, drawBackId);
        bool flag = false;
        if (featureShell != null)
        {
            try
            {
                featureShell.Clear();
                flag = true;
            }
            catch (Exception exception)
            {
                Trace.WriteLine($"{MethodBase.GetCurrentMethod().Name} threw an exception");
                Trace.WriteLine(exception.Message);
                Trace.WriteLine(exception.InnerException);
            }
        }
        return flag;
    }

    public static ChildCollection FindByName(ChildCollection topEntity, string name)
    {
        using (IEnumerator<RecordBase> enumerator = topEntity.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ChildCollection current = enumerator.Current as ChildCollection;
                // Uses plain string equality, which is case-sensitive and ordinal, so "Layer" does
                // not match "layer".
                if ((current != null) && (RecordAttributes.GetDisplayName(current) == name))
                {
                    return current;
                }
            }
        }
        return null;
    }

    public static ChildCollection FindById(ChildCollection topEntity, uint IDorType)
    {
        using (IEnumerator<RecordBase> enumerator = topEntity.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ChildCollection current = enumerator.Current as ChildCollection;
                if ((current != null) && (RecordAttributes.GetRecordId(current) == IDorType))
                {
                    return current;
                }
            }
        }
        return null;
    }

    public static ChildCollection FindByKey(ChildCollection topEntity, uint drawBackId)
    {
        using (IEnumerator<RecordBase> enumerator = topEntity.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ChildCollection current = enumerator.Current as ChildCollection;
                if ((current != null) && (RecordAttributes.GetRecordIdAttr(current) == drawBackId))
                {
                    return current;
                }
            }
        }
        return null;
    }
}
