/*
 * Holds one set of binning parameters as plain read/write properties. These are descriptive and
 * file-name strings, scaling values, a two-axis grid of minimum, maximum, bin size and bin count,
 * and paired option, type, unit and datum enums for the file side and the data side. No setter
 * checks or derives anything, so each value reads back exactly as last written, and keeping the
 * grid values consistent is up to the caller. Disposal follows the same
 * ReleaseResources(disposing) pattern as the other wrappers, but this class holds no native
 * pointer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class BinningSettings : IDisposable
{
	/// <summary>
	/// Returned by ToString, so whatever is stored here is the text shown wherever a settings
	/// object is displayed.
	/// </summary>
	private string name;

	private string datumName;

	private string shortName;

	private string binFileName;

	private string dataFileName;

	private string downloadLocation;

	private string userProperty;

	private string userReference;

	private double mask;

	private double factor;

	private double offset;

	private double standardDeviation;

	/// <summary>
	/// The X and Y bounds, bin sizes and bin counts are stored independently: setting MinimumX 0,
	/// MaximumX 100 and BinSizeX 10 leaves BinCountX at 0 until it is set as well.
	/// </summary>
	private double minimumX;

	private double maximumX;

	private double binSizeX;

	private double minimumY;

	private double maximumY;

	private double binSizeY;

	/// <summary>
	/// Starts at -1 rather than 0, so a freshly built instance differs from one given any
	/// non-negative Id.
	/// </summary>
	private int id;

	private int binCountX;

	private int binCountY;

	private SensorStatus calculationOption;

	/// <summary>
	/// The file side and the data side use the same enum types in pairs (option, type, unit,
	/// datum), and each pair member is set independently of the other.
	/// </summary>
	private MessageCode fileOption;

	private Tier fileType;

	private Alignment fileUnit;

	private ResultState fileDatum;

	private Alignment dataUnit;

	private MessageCode dataOption;

	private Tier dataType;

	private ResultState dataDatum;

	/// <summary>
	/// Strings start empty rather than null, so ToString and readers of the name fields get a
	/// usable string from a new instance until a setter stores null.
	/// </summary>
	public BinningSettings()
	{
		this.name = string.Empty;
		this.datumName = string.Empty;
		this.shortName = string.Empty;
		this.binFileName = string.Empty;
		this.dataFileName = string.Empty;
		this.downloadLocation = string.Empty;
		this.userProperty = string.Empty;
		this.userReference = string.Empty;
		this.mask = 0.0;
		this.factor = 0.0;
		this.offset = 0.0;
		this.standardDeviation = 0.0;
		this.minimumX = 0.0;
		this.maximumX = 0.0;
		this.binSizeX = 0.0;
		this.minimumY = 0.0;
		this.maximumY = 0.0;
		this.binSizeY = 0.0;
		this.id = -1;
		this.binCountX = 0;
		this.binCountY = 0;
		this.calculationOption = SensorStatus.Idle;
		this.fileOption = MessageCode.Unknown;
		this.fileType = Tier.Primary;
		this.fileUnit = Alignment.Left;
		this.fileDatum = ResultState.Ok;
		this.dataUnit = Alignment.Left;
		this.dataOption = MessageCode.Unknown;
		this.dataType = Tier.Primary;
		this.dataDatum = ResultState.Ok;
	}

	private void ReleaseManaged()
	{
	}

	private void ReleaseNative()
	{
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public string DatumName
	{
		get
		{
			return this.datumName;
		}
		set
		{
			this.datumName = value;
		}
	}

	public string ShortName
	{
		get
		{
			return this.shortName;
		}
		set
		{
			this.shortName = value;
		}
	}

	public string BinFileName
	{
		get
		{
			return this.binFileName;
		}
		set
		{
			this.binFileName = value;
		}
	}

	public string DataFileName
	{
		get
		{
			return this.dataFileName;
		}
		set
		{
			this.dataFileName = value;
		}
	}

	public string DownloadLocation
	{
		get
		{
			return this.downloadLocation;
		}
		set
		{
			this.downloadLocation = value;
		}
	}

	public string UserProperty
	{
		get
		{
			return this.userProperty;
		}
		set
		{
			this.userProperty = value;
		}
	}

	public string UserReference
	{
		get
		{
			return this.userReference;
		}
		set
		{
			this.userReference = value;
		}
	}

	public double Mask
	{
		get
		{
			return this.mask;
		}
		set
		{
			this.mask = value;
		}
	}

	public double Factor
	{
		get
		{
			return this.factor;
		}
		set
		{
			this.factor = value;
		}
	}

	public double Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	public double StandardDeviation
	{
		get
		{
			return this.standardDeviation;
		}
		set
		{
			this.standardDeviation = value;
		}
	}

	public double MinimumX
	{
		get
		{
			return this.minimumX;
		}
		set
		{
			this.minimumX = value;
		}
	}

	public double MaximumX
	{
		get
		{
			return this.maximumX;
		}
		set
		{
			this.maximumX = value;
		}
	}

	public double BinSizeX
	{
		get
		{
			return this.binSizeX;
		}
		set
		{
			this.binSizeX = value;
		}
	}

	public double MinimumY
	{
		get
		{
			return this.minimumY;
		}
		set
		{
			this.minimumY = value;
		}
	}

	public double MaximumY
	{
		get
		{
			return this.maximumY;
		}
		set
		{
			this.maximumY = value;
		}
	}

	public double BinSizeY
	{
		get
		{
			return this.binSizeY;
		}
		set
		{
			this.binSizeY = value;
		}
	}

	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	public SensorStatus CalculationOption
	{
		get
		{
			return this.calculationOption;
		}
		set
		{
			this.calculationOption = value;
		}
	}

	public MessageCode FileOption
	{
		get
		{
			return this.fileOption;
		}
		set
		{
			this.fileOption = value;
		}
	}

	public Tier FileType
	{
		get
		{
			return this.fileType;
		}
		set
		{
			this.fileType = value;
		}
	}

	public ResultState FileDatum
	{
		get
		{
			return this.fileDatum;
		}
		set
		{
			this.fileDatum = value;
		}
	}

	public MessageCode DataOption
	{
		get
		{
			return this.dataOption;
		}
		set
		{
			this.dataOption = value;
		}
	}

	public Tier DataType
	{
		get
		{
			return this.dataType;
		}
		set
		{
			this.dataType = value;
		}
	}

	public ResultState DataDatum
	{
		get
		{
			return this.dataDatum;
		}
		set
		{
			this.dataDatum = value;
		}
	}

	public int BinCountX
	{
		get
		{
			return this.binCountX;
		}
		set
		{
			this.binCountX = value;
		}
	}

	public int BinCountY
	{
		get
		{
			return this.binCountY;
		}
		set
		{
			this.binCountY = value;
		}
	}

	public Alignment FileUnit
	{
		get
		{
			return this.fileUnit;
		}
		set
		{
			this.fileUnit = value;
		}
	}

	public Alignment DataUnit
	{
		get
		{
			return this.dataUnit;
		}
		set
		{
			this.dataUnit = value;
		}
	}

	/// <summary>
	/// Returns the name field itself, which is null if Name was set to null.
	/// </summary>
	public override string ToString()
	{
		return this.name;
	}

	/// <summary>
	/// Runs exactly one helper per call: ReleaseManaged when disposing is true, ReleaseNative when
	/// it is false.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseManaged();
			return;
		}
		this.ReleaseNative();
	}

	/// <summary>
	/// Always passes true, so Dispose reaches ReleaseManaged and never ReleaseNative.
	/// </summary>
	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
