/*
 * Hands out uint identifiers. Sequence counts up from 0, and SetCurrent moves the counter.
 * ReusableSequence instead returns the lowest positive id missing from a set the caller maintains.
 * New does not add to that set, so callers register ids with SetCurrentIds and release them with
 * RemoveIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solbetec
{
    public class Sequence
    {
        protected uint CurrentId { get; set; }

        public Sequence()
        {
            this.CurrentId = 0;
        }

        public virtual uint New()
        {
            // The counter is incremented before it is returned, so the first call gives 1, and
            // after SetCurrent(10) the next gives 11.
            CurrentId++;

            return CurrentId;
        }
        
        public void SetCurrent(uint id)
        {
            CurrentId = id;
        }

        public uint GetCurrent()
        {
            return CurrentId;
        }
    }
    
    public class ReusableSequence : Sequence
    {
    	/// <summary>
    	/// The set is sorted, so Last() is the largest id in use.
    	/// </summary>
    	private SortedSet<uint> UsedIds = new SortedSet<uint>();
    	
    	public override uint New()
        {
            if (UsedIds.Count == 0)
            {
                return 0x1;
            }

            // For example, used {1,2,4} yields 3, {1,2,3} yields 4 and {5} yields 1.
            for (uint i = 0x1; i <= UsedIds.Last(); ++i)
            {
                if (!UsedIds.Contains(i))
                {
                    return i;
                }
            }

            return UsedIds.Last() + 1;
        }

        public void SetCurrentIds(IEnumerable<uint> currentIds)
        {
            foreach (uint id in currentIds)
            {
                UsedIds.Add(id);
            }
        }

        public void RemoveId(uint id)
        {
            if (UsedIds.Contains(id))
                UsedIds.Remove(id);
        }

        public void RemoveIds(IEnumerable<uint> ids)
        {
            foreach (uint id in ids)
            {
                RemoveId(id);
            }
        }
    }
}
