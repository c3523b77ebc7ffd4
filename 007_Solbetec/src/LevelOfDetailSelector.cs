using System;
using Solbetec.SharedFiles.SoundingGrid;

public class LevelOfDetailSelector : IDisposable
{
	#region Static methods
	/// <summary>
	/// Starts at Lowest and moves up one level while width / minimumX stays at or below the
	/// threshold, stopping at Overview. Width doubles on each step, so reaching level n needs the
	/// starting ratio to be at most threshold / 2^n.
	/// </summary>
	public static SoundingGridLevelOfDetail ChooseLevelOfDetail(double minimumX, double width, float displayMetersPerDot)
	{
		// Threshold from the display density, for example 2.54 / 0.01 / 100 = 2.54 when
		// displayMetersPerDot is 0.01.
		double dMetersPerDotLowestLevel = (2.54 / displayMetersPerDot / 100);

            SoundingGridLevelOfDetail sgridLevelOfDetail = SoundingGridLevelOfDetail.Lowest;
		// As long as the view does not exceed the threshold, we shift to the next level.

            while (((width / minimumX) <= dMetersPerDotLowestLevel) && (sgridLevelOfDetail < SoundingGridLevelOfDetail.Overview))
		{
			// increase detail threshold
			sgridLevelOfDetail++;
			width *= 2;	
		}

		return sgridLevelOfDetail;
	}

	/// <summary>
	/// Returns the size of the level.
	/// </summary>
	/// <param name="LevelOfDetail"></param>
	/// <returns></returns>
	public static double GetCellSizeFactor(SoundingGridLevelOfDetail LevelOfDetail)
	{
        // Overview jumps to 64 rather than 32. Any value not listed falls through to 1.
        switch (LevelOfDetail)
        {
            case SoundingGridLevelOfDetail.Lowest:
                return 1;
            case SoundingGridLevelOfDetail.Level2:
                return 2;
            case SoundingGridLevelOfDetail.Level4:
                return 4;
            case SoundingGridLevelOfDetail.Level8:
                return 8;
            case SoundingGridLevelOfDetail.Level16:
                return 16;
            case SoundingGridLevelOfDetail.Overview:
                return 64;
        }
        // default is lowest level size
        return 1;
	}
	#endregion

	protected virtual void Dispose(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
