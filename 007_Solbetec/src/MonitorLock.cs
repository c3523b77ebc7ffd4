/*
 * Scoped lock over a List<string>, built on Monitor. The constructor waits without limit for the
 * lock and Dispose releases it, so using (new MonitorLock(list)) guards a block. m_bLocked records
 * ownership: every acquire does nothing while the lock is held, and every release does nothing
 * while it is not.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Labels returned by GetLockName; UnlockedValue is null.
/// </summary>
internal struct LockLabels
{
    public static string LockedValue = LockLabels.Constants.Empty;
    public static string UnlockedValue = null;

    public struct Constants
    {
        public static readonly string Empty = "";
    }
}

internal class MonitorLock : IDisposable
{
    private object m_LockObject;
    private bool m_bLocked;

    public MonitorLock(List<string> lockObject)
    {
        m_LockObject = lockObject;
        m_bLocked = false;
        // A timeout of -1 means wait without limit, so the constructor returns only once the lock
        // is held.
        AcquireMilliseconds(-1);
    }

    public bool HoldsLock()
    {
        return m_bLocked;
    }

    public string GetLockName()
    {
        string name;
        if (m_bLocked)
        {
            name = LockLabels.LockedValue;
        }
        else
        {
            name = LockLabels.UnlockedValue;
        }
        return name;
    }

    public void AcquireWithTimeout(TimeSpan timeout)
    {
        if (!m_bLocked)
        {
            // TryEnter sets m_bLocked by reference only when the lock is entered, so the flag
            // stays in step with the monitor.
            Monitor.TryEnter(m_LockObject, timeout, ref m_bLocked);
            if (!m_bLocked)
            {
                // Failing to get the lock in time throws the exception Marshal maps from this
                // fixed HRESULT; the Try variants return false instead.
                throw Marshal.GetExceptionForHR(-2147024638);
            }
        }
    }

    public void Acquire()
    {
        if (!m_bLocked)
        {
            Monitor.TryEnter(m_LockObject, -1, ref m_bLocked);
            if (!m_bLocked)
            {
                throw Marshal.GetExceptionForHR(-2147024638);
            }
        }
    }

    public void AcquireMilliseconds(int milliseconds)
    {
        if (!m_bLocked)
        {
            Monitor.TryEnter(m_LockObject, milliseconds, ref m_bLocked);
            if (!m_bLocked)
            {
                throw Marshal.GetExceptionForHR(-2147024638);
            }
        }
    }

    public bool TryAcquireWithTimeout(TimeSpan timeout)
    {
        if (!m_bLocked)
        {
            Monitor.TryEnter(m_LockObject, timeout, ref m_bLocked);
            if (!m_bLocked)
            {
                return false;
            }
        }
        return true;
    }

    public bool TryAcquireMilliseconds(int milliseconds)
    {
        if (!m_bLocked)
        {
            Monitor.TryEnter(m_LockObject, milliseconds, ref m_bLocked);
            if (!m_bLocked)
            {
                return false;
            }
        }
        return true;
    }

    public void Unlock()
    {
        if (m_bLocked)
        {
            // Clearing the flag after Exit lets a second Unlock or Dispose pass without calling
            // Exit on a lock no longer held.
            Monitor.Exit(m_LockObject);
            m_bLocked = false;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Unlock();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
