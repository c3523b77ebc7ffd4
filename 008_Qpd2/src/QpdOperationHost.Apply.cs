using System;
using System.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.Math;
using Solbetec.Qpd2.Operations;

public partial class QpdOperationHost
{
	/// <summary>
	/// Applies the scheme to the samples of the reader, in order. Samples inside the scheme's area
	/// (all when it has none) are processed; one is flagged when any operation flags it. A shift
	/// moves the position the later operations see. Progress is reported after every BatchSize
	/// samples and at the end. Returns the number of flagged samples.
	/// </summary>
	public uint Apply(OperationsScheme scheme, SampleRecordReader reader)
	{
		var samples = new List<SampleRecord>();
		while (reader.HasSample())
		{
			samples.Add(reader.CurrentSample);
		}
		totalCount = (uint)samples.Count;
		processedCount = 0;
		flaggedCount = 0;
		for (int i = 0; i < samples.Count; i++)
		{
			if (scheme.Area == null || Polygon.PointInsidePolygon(samples[i].Position, scheme.Area, true))
			{
				processedCount++;
				if (IsFlagged(scheme.Operations, samples[i]))
				{
					flaggedCount++;
				}
			}
			if ((i + 1) % batchSize == 0 || i + 1 == samples.Count)
			{
				if (debugEnabled)
				{
					Console.WriteLine("QpdOperations: {0} of {1} samples, {2} flagged", i + 1, totalCount, flaggedCount);
				}
				progressSource.Report((int)((i + 1) * 100L / samples.Count), scheme.Name, i + 1 == samples.Count);
			}
		}
		return flaggedCount;
	}

	private bool IsFlagged(OperationsSettingsList operations, SampleRecord sample)
	{
		Vertex3D position = sample.Position;
		bool flagged = false;
		foreach (OperationSetting operation in operations)
		{
			if (operation is ShiftDataSettings shift)
			{
				position = position + shift.Translation;
			}
			else if (operation is HeightFlagSettings height)
			{
				flagged |= height.FlagAbove ? position.Z > height.Level : position.Z < height.Level;
			}
			else if (operation is AreaFlagSettings area)
			{
				flagged |= area.AllArea || (area.Area != null && Polygon.PointInsidePolygon(position, area.Area, true));
			}
			else if (operation is RangeFlagSettings range)
			{
				foreach (RangeSetting setting in range.RangeSettings)
				{
					flagged |= IsOutOfRange(setting, sample);
				}
			}
			else if (debugEnabled)
			{
				// The record holds no data flags, surface or sound velocity for the others.
				Console.WriteLine("QpdOperations: {0} does not apply to sample records", operation);
			}
		}
		return flagged;
	}

	private static bool IsOutOfRange(RangeSetting setting, SampleRecord sample)
	{
		int value;
		switch (setting.FlagTarget)
		{
		case RangeSetting.FlagTargetsEnum.TPUHORIZONTAL:
			value = sample.TPUHorizontal;
			break;
		case RangeSetting.FlagTargetsEnum.TPUVERTICAL:
			value = sample.TPUVertical;
			break;
		case RangeSetting.FlagTargetsEnum.INTENSITY:
			value = sample.Intensity;
			break;
		case RangeSetting.FlagTargetsEnum.POSITIONMODE:
			value = sample.Dynamic;
			break;
		default:
			// The record holds no quality.
			return false;
		}
		return (setting.FlagAbove && value > setting.UpperLevel)
			|| (setting.FlagBelow && value < setting.LowerLevel)
			|| (setting.FlagRange && !setting.Range.Contains(value));
	}

	private void Cleanup()
	{
		progressSource = null;
		statusChanged = null;
	}
}
