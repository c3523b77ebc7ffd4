/*
 * Carries the progress and statistics of a grid build; GridBuilder2 passes one instance to its
 * Completed handlers. Only Progress, Count and Histogram are exposed as properties.
 */
using System;

public class ProgressState : IDisposable
{
    double m_dProgress;
    double m_dMinimum;
    double m_dMaximum;
    double m_dMean;
    double m_dSum;
    double m_dSumSquares;
    double m_dStandardDeviation;
    int m_iCount;
    int m_iValid;
    int m_iRemoved;
    int m_iDuplicates;
    int[] m_aHistogram;
    double m_dSpacing;

    /// <summary>
    /// Every numeric field starts at zero.
    /// </summary>
    public ProgressState()
    {
        m_dProgress = 0;
        m_dMinimum = 0;
        m_dMaximum = 0;
        m_dSum = 0;
        m_dMean = 0;
        m_dSumSquares = 0;
        m_dStandardDeviation = 0;
        m_iCount = 0;
        m_iValid = 0;
        m_iRemoved = 0;
        m_iDuplicates = 0;
        // The histogram stays null until a caller assigns one. The setter stores the array
        // reference, so the caller and this object share the same array.
        m_aHistogram = null;
    }

    public double Progress
    {
        get
        {
            return m_dProgress;
        }
        set
        {
            m_dProgress = value;
        }
    }

    public int Count
    {
        get
        {
            return m_iCount;
        }
        set
        {
            m_iCount = value;
        }
    }

    public int[] Histogram
    {
        get
        {
            return m_aHistogram;
        }
        set
        {
            m_aHistogram = value;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
