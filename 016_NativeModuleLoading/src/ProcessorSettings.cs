// The QPD processor's settings that QpdImporter reads: the files, the systems and channels with
// the grid each goes to, the pre-filter flags, the side-scan gain file and clip ranges, and the
// navigation surface the grids take their cell size and origin from.
using System.Collections.Generic;
using System.Linq;

namespace Solbetec.QINSy.ProcessingSettings.QpdProcessor
{
    public class QpdProcessorSettings
    {
        public string SurveyFile { get; set; } = string.Empty;

        /// <summary>The grid of a stacked import; empty takes the first item's grid.</summary>
        public string QtgFile { get; set; } = string.Empty;

        public string RawDbFile { get; set; } = string.Empty;

        public string NavigationSurface { get; set; } = string.Empty;

        public List<CallerSettingsItem> Items { get; } = new List<CallerSettingsItem>();

        public bool StackSystems { get; set; }

        public bool UsePreFilterFlags { get; set; }

        public uint PreFilterFlags { get; set; } = uint.MaxValue;

        /// <summary>The systems of a raw DB import.</summary>
        public List<int> QPDSystemIDs { get; } = new List<int>();

        public bool UseSidescanGainFile { get; set; }

        public string SidescanGainFile { get; set; } = string.Empty;

        public bool UseClipRangeStarboard { get; set; }

        public double ClipRangeStarboard { get; set; }

        public bool UseClipRangePort { get; set; }

        public double ClipRangePort { get; set; }

        public IEnumerable<CallerSettingsItem> GetItemsBySystemID(int systemId)
        {
            return Items.Where(item => item.QPDSystemId == systemId);
        }
    }

    /// <summary>A system (and for a raw DB, its channel) and the grid file it goes to.</summary>
    public class CallerSettingsItem
    {
        public string QTGFile { get; set; } = string.Empty;

        public int QPDSystemId { get; set; }

        public int QPDChannelId { get; set; }
    }
}
