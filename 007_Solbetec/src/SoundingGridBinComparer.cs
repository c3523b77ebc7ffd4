/*
 * Comparer for ordering SoundingGridBin objects, created through a parameterless constructor.
 */
#region Using Directives
using System.Collections;
using System.Collections.Generic;

#endregion

public partial class SoundingGridBinComparer : IComparer<SoundingGridBin>
{
    public SoundingGridBinComparer()
    {

    }
}
