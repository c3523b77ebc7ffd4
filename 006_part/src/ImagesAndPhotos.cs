/*
 * Reads georeferencing and file details for images and keeps a live list of photo files in a
 * watched folder. ImageHandle owns a NativeHandleHolder whose native pointer RenderBitmap passes
 * to Module1, and disposing the handle disposes the holder. WorldFileReader builds an origin,
 * pixel size and image size from a .tfw file or from the image's TIFF property items, then turns
 * them into GeoBounds. PhotoFolderWatcher fills its PhotoEntry list by a directory scan and keeps
 * it current from FileSystemWatcher callbacks under a lock on the list. Every IDisposable type
 * here calls ReleaseResources(true) and suppresses finalization in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Solbetec.Geometry;

public class BitmapRenderer : IDisposable
{
	/// <summary>
	/// The constructor is private, so the class is used only through its static RenderBitmap.
	/// </summary>
	private BitmapRenderer()
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool RenderBitmap(ImageHandle file, Bitmap image, GeoBounds window)
	{
		// Draws through a device context: the HDC of a Graphics over image goes to
		// Module1.ECWReadImage with the bitmap size and the window corners, and is then handed
		// back. The result is always true, and a handle without a pointer makes GetHandle throw
		// before any drawing.
		Graphics graphics = Graphics.FromImage(image);
		IntPtr hdc = graphics.GetHdc();
		Module1.ECWReadImage(file.NativeHandle.GetHandle(), hdc.ToInt32(), image.Width, image.Height, window.GetMinimumX(), window.GetMaximumY(), window.GetMaximumX(), window.GetMinimumY());
		// The HDC is returned before the Graphics is disposed, pairing the GetHdc call above.
		graphics.ReleaseHdc(hdc);
		Graphics graphics1 = graphics;
		if (graphics1 != null)
		{
			graphics1.Dispose();
		}
		return true;
	}

	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool flag)
	{
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public partial class ImageHandle : IDisposable
{
	private String fileName;

	/// <summary>
	/// Disposed together with this ImageHandle, through ReleaseManaged.
	/// </summary>
	public NativeHandleHolder NativeHandle = new NativeHandleHolder();

	public String FileName
	{
		get
		{
			return this.fileName;
		}
	}

	public ImageHandle()
	{
	}

	private void ReleaseManaged()
	{
		this.NativeHandle.Dispose();
	}

	private void ReleaseUnmanaged()
	{
	}

	/// <summary>
	/// Dispose passes true, which disposes NativeHandle; the false branch runs ReleaseUnmanaged,
	/// which does nothing.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool flag)
	{
		if (flag)
		{
			this.ReleaseManaged();
		}
		else
		{
			this.ReleaseUnmanaged();
		}
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public partial class NativeHandleHolder : IDisposable
{
	private unsafe NativeImage* nativeImage;

	private void DisposeHandle()
	{
		this.ReleaseHandle();
	}

	/// <summary>
	/// Throws NullReferenceException when no pointer is stored, so callers such as RenderBitmap
	/// fail before any call into Module1.
	/// </summary>
	unsafe public NativeImage* GetHandle()
	{
		NativeImage* imagePointer = this.nativeImage;
		if (imagePointer == null)
		{
			throw new NullReferenceException();
		}
		return imagePointer;
	}

	/// <summary>
	/// Both branches reach ReleaseHandle: true by way of DisposeHandle, false directly.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool flag)
	{
		if (flag)
		{
			this.DisposeHandle();
		}
		else
		{
			this.ReleaseHandle();
		}
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public class EcwException : ApplicationException
{
	private EcwErrorCode errorCode;

	private EcwErrorInfo errorInfo;

	private EcwException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	public EcwException(EcwErrorCode a, EcwErrorInfo b)
	{
		this.errorCode = a;
		this.errorInfo = b;
	}

	public EcwException(string message, Exception inner) : base(message, inner)
	{
	}

	public EcwException(string message) : base(message)
	{
	}

	public EcwException() : base()
	{
	}

	/// <summary>
	/// Both enums are stored as ints, under the keys ErrorCode and ECW Error, ahead of the base
	/// data.
	/// </summary>
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("ErrorCode", (int)this.errorCode);
		info.AddValue("ECW Error", (int)this.errorInfo);
		base.GetObjectData(info, context);
	}

	public override string Message
	{
		get
		{
			// GetErrorMessage runs on every read, but its text is added only when errorCode is
			// EcwError. For example, a base message "Open failed" then becomes "Open failed", a
			// newline, and "ECW Error: " followed by that text; any other code returns the base
			// message alone.
			string message = base.Message;
			string str = Module1.GetErrorMessage(this.errorInfo);
			if (this.errorCode == EcwErrorCode.EcwError)
			{
				message = message + Environment.NewLine;
				message = message + string.Format("ECW {0}: {1}", "Error", str);
			}
			return message;
		}
	}
}

public class ImageInfoReader
{
	/// <summary>
	/// Always returns an ImageInfo with the file name, full path and both file times set. The
	/// bounds are filled only when Open returns true and otherwise keep the ImageInfo defaults.
	/// </summary>
	public static ImageInfo ReadImageInfo(string strFilename)
	{
		ImageInfo flightphoto = new ImageInfo();
		flightphoto.Description = Path.GetFileName(strFilename);
		flightphoto.SourceName = strFilename;
		DateTime lastWriteTime = File.GetLastWriteTime(strFilename);
		flightphoto.FileTime = lastWriteTime;
		DateTime creationTime = File.GetCreationTime(strFilename);
		flightphoto.FileCreationTime = creationTime;
		ImageHandle ecw = new ImageHandle();
		try
		{
			if (ecw.Open(strFilename))
			{
				GeoBounds bounds = ecw.GetBounds();
				flightphoto.MinimumX = bounds.GetMinimumX();
				flightphoto.MaximumX = bounds.GetMaximumX();
				flightphoto.MinimumY = bounds.GetMinimumY();
				flightphoto.MaximumY = bounds.GetMaximumY();
			}
		}
		finally
		{
			// Runs even if Open or GetBounds throws, so the handle is disposed on every path.
			ecw.Dispose();
		}
		return flightphoto;
	}

	public ImageInfoReader()
	{
	}
}

public class SessionState
{
	public SessionState()
	{
	}
}

public class LegacyPlaceholder
{
	public LegacyPlaceholder()
	{
	}
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=24)]
[UnsafeValueType]
public struct NativeBuffer
{
	/// <summary>
	/// The ints at byte offsets 16 and 20 are cleared before TidyString sees the buffer.
	/// AssignString then copies from sourcePointer, starting at 0 with uint.MaxValue as the count.
	/// </summary>
	[SpecialName]
	unsafe public static void Initialize(NativeBuffer* bufferPointer, NativeBuffer* sourcePointer)
	{
		*(int*)((byte*)bufferPointer + 16) = 0;
		*(int*)((byte*)bufferPointer + 20) = 0;
		Module1.TidyString(bufferPointer, false, 0u);
		Module1.AssignString(bufferPointer, sourcePointer, 0u, uint.MaxValue);
	}

	/// <summary>
	/// Calls TidyString with true, where Initialize passed false, on a buffer set up by Initialize.
	/// </summary>
	[SpecialName]
	unsafe public static void Release(NativeBuffer* bufferPointer)
	{
		Module1.TidyString(bufferPointer, true, 0u);
	}
}

public class GeoTransform : IDisposable
{
	private Vertex3D position;

	private DateTime timestamp;

	private double valueA;

	private double valueB;

	private double valueC;

	private double scale;

	private double valueE;

	private double valueF;

	private double valueG;

	public Vertex3D Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}

	public DateTime Timestamp
	{
		get
		{
			return this.timestamp;
		}
		set
		{
			this.timestamp = value;
		}
	}

	public double Scale
	{
		get
		{
			return this.scale;
		}
		set
		{
			this.scale = value;
		}
	}

	/// <summary>
	/// A new instance starts with position Vertex3D.Empty, timestamp DateTime.MinValue and scale 0.
	/// </summary>
	public GeoTransform()
	{
		DateTime minValue = DateTime.MinValue;
		this.timestamp = minValue;
		Vertex3D empty = Vertex3D.Empty;
		this.position = empty;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool flag)
	{
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public class ImageRecord : IDisposable
{
	private string name;

	private string extra1;

	private string extra2;

	private string extra3;

	private string extra4;

	private string extra5;

	private GeoTransform transform;

	private Dictionary<string, string> attributes;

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

	public GeoTransform Transform
	{
		get
		{
			return this.transform;
		}
		set
		{
			this.transform = value;
		}
	}

	public Dictionary<string, string> Attributes
	{
		get
		{
			return this.attributes;
		}
		set
		{
			this.attributes = value;
		}
	}

	/// <summary>
	/// Every string starts empty and Attributes starts as an empty dictionary, but Transform starts
	/// null, so readers of Transform must check it.
	/// </summary>
	public ImageRecord()
	{
		this.name = string.Empty;
		this.extra1 = string.Empty;
		this.extra2 = string.Empty;
		this.extra3 = string.Empty;
		this.extra4 = string.Empty;
		this.extra5 = string.Empty;
		this.attributes = new Dictionary<string, string>();
		this.transform = null;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool flag)
	{
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public partial class PhotoFolderWatcher : IDisposable
{
	private FileSystemWatcher watcher;

	private string folderToWatch;

	/// <summary>
	/// Guarded by lock(photos) in Rescan, RemovePhoto and the Photos getter, because watcher
	/// callbacks change it from thread-pool threads.
	/// </summary>
	private List<PhotoEntry> photos;

	/// <summary>
	/// Matched case-insensitively by IsSupportedExtension. The constructor fills it with the same
	/// seven entries SupportedExtensions returns.
	/// </summary>
	private List<string> extensions;

	private object drawSettings;

	private bool includeSubFolders;

	/// <summary>
	/// Backing delegate for Changed. Its accessors are synchronized, so handlers added and removed
	/// from different threads don't lose each other's changes.
	/// </summary>
	private EventHandler changedHandler;

	/// <summary>
	/// Set inside the lock for the span of one RemovePhoto call, so MatchesRemovedPath knows which
	/// path to drop, and reset to string.Empty afterwards.
	/// </summary>
	private string pathToRemove;

	public string FolderToWatch
	{
		get
		{
			return this.folderToWatch;
		}
		set
		{
			// A null value throws from Equals. The last line turns events on in every case, even
			// when the value was unchanged or Rescan left them off for a missing folder.
			this.watcher.EnableRaisingEvents = false;
			if (!value.Equals(this.folderToWatch))
			{
				this.folderToWatch = value;
				this.watcher.Path = value;
				this.Rescan();
			}
			this.watcher.EnableRaisingEvents = true;
		}
	}

	public bool IncludeSubFolders
	{
		get
		{
			return this.includeSubFolders;
		}
		set
		{
			// Only an actual change triggers a Rescan, and the watcher's IncludeSubdirectories is
			// kept in step with the flag.
			if (value != this.includeSubFolders)
			{
				this.includeSubFolders = value;
				this.watcher.IncludeSubdirectories = value;
				this.Rescan();
			}
		}
	}

	/// <summary>
	/// A copy of the list as it stands, taken under the lock the watcher's callbacks change it under.
	/// </summary>
	public ReadOnlyCollection<PhotoEntry> Photos
	{
		get
		{
			lock (this.photos)
			{
				return new List<PhotoEntry>(this.photos).AsReadOnly();
			}
		}
	}

	public object DrawSettings
	{
		get
		{
			return this.drawSettings;
		}
		set
		{
			this.drawSettings = value;
		}
	}

	public static List<string> SupportedExtensions
	{
		get
		{
			// Builds a fresh list on every read, so a caller can change it without affecting other
			// callers or the watcher's own extensions list. The entries are lower case, which
			// FolderScanner.IsSupportedFile depends on when it lower-cases before Contains.
			List<string> strs = new List<string>();
			strs.Add(".jpg");
			strs.Add(".jpeg");
			strs.Add(".bmp");
			strs.Add(".tif");
			strs.Add(".tiff");
			strs.Add(".gif");
			strs.Add(".png");
			return strs;
		}
	}

	public event EventHandler Changed
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.changedHandler = (EventHandler)Delegate.Combine(this.changedHandler, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.changedHandler = (EventHandler)Delegate.Remove(this.changedHandler, value);
		}
	}

	public PhotoFolderWatcher()
	{
		// Events stay off until a folder is set. The NotifyFilter covers name, size, last-write
		// and creation-time changes, and each watcher event goes to its own handler below.
		this.folderToWatch = string.Empty;
		this.includeSubFolders = false;
		this.watcher = new FileSystemWatcher();
		this.photos = new List<PhotoEntry>();
		this.extensions = new List<string>();
		this.drawSettings = null;
		this.watcher.EnableRaisingEvents = false;
		this.watcher.NotifyFilter = NotifyFilters.CreationTime | NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
		this.watcher.Changed += new FileSystemEventHandler(this.OnFileChanged);
		this.watcher.Created += new FileSystemEventHandler(this.OnFileCreated);
		this.watcher.Deleted += new FileSystemEventHandler(this.OnFileDeleted);
		this.watcher.Error += new ErrorEventHandler(this.OnWatcherError);
		this.watcher.Renamed += new RenamedEventHandler(this.OnFileRenamed);
		this.extensions.Add(".jpg");
		this.extensions.Add(".jpeg");
		this.extensions.Add(".bmp");
		this.extensions.Add(".tif");
		this.extensions.Add(".tiff");
		this.extensions.Add(".gif");
		this.extensions.Add(".png");
	}

	[SpecialName]
	protected void OnChanged(object sender, EventArgs e)
	{
		// The delegate is copied to a local first, so a handler removed on another thread between
		// the null check and the call can't leave a null to invoke.
		EventHandler eventHandler = this.changedHandler;
		if (eventHandler != null)
		{
			eventHandler(sender, e);
		}
	}

	/// <summary>
	/// Events stay off while the list is cleared and refilled, so watcher callbacks don't modify it
	/// mid-scan. They are on again at the end only if the folder exists; a missing folder leaves the
	/// list empty.
	/// </summary>
	private void Rescan()
	{
		this.watcher.EnableRaisingEvents = false;
		lock (this.photos)
		{
			this.photos.Clear();
		}
		if (Directory.Exists(this.folderToWatch))
		{
			SearchOption allDirectories = SearchOption.TopDirectoryOnly;
			if (this.includeSubFolders)
			{
				allDirectories = SearchOption.AllDirectories;
			}
			// The pattern lists all files, and each path goes to AddPhoto against the already
			// cleared list.
			string[] files = Directory.GetFiles(this.folderToWatch, "*.*", allDirectories);
			for (int i = 0; i < files.Length; i++)
			{
				this.AddPhoto(files[i]);
			}
		}
		this.watcher.EnableRaisingEvents = Directory.Exists(this.folderToWatch);
	}

	/// <summary>
	/// Uses the same local-copy pattern as OnChanged, but always sends this as sender, with
	/// EventArgs.Empty.
	/// </summary>
	private void RaiseChanged()
	{
		EventHandler eventHandler;
		EventArgs empty = EventArgs.Empty;
		eventHandler = this.changedHandler;
		if (eventHandler != null)
		{
			eventHandler(this, empty);
		}
	}

	private void RemovePhoto(string strPath)
	{
		lock (this.photos)
		{
		// The path is written inside the lock, so two deletions on different threads can't
		// overwrite each other's path before RemoveAll reads it. Changed fires only when at least
		// one entry matched, and it runs while the lock is still held.
		this.pathToRemove = strPath;
		if (this.photos.RemoveAll(new Predicate<PhotoEntry>(this.MatchesRemovedPath)) > 0)
		{
			this.RaiseChanged();
		}
		this.pathToRemove = string.Empty;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private bool IsSupportedExtension(string strExtension)
	{
		// Compares under the current culture, ignoring case, so ".JPG" matches ".jpg". An
		// extension that isn't listed, or an empty one, gives false.
		foreach (string extension in this.extensions)
		{
			if (!extension.Equals(strExtension, StringComparison.CurrentCultureIgnoreCase))
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// These four handlers run on the watcher's thread-pool threads and only forward the full path,
	/// or the old and new paths for a rename.
	/// </summary>
	private void OnFileChanged(object sender, FileSystemEventArgs e)
	{
		this.UpdatePhoto(e.FullPath);
	}

	private void OnFileCreated(object sender, FileSystemEventArgs e)
	{
		this.AddPhoto(e.FullPath);
	}

	private void OnFileDeleted(object sender, FileSystemEventArgs e)
	{
		this.RemovePhoto(e.FullPath);
	}

	private void OnFileRenamed(object sender, RenamedEventArgs e)
	{
		this.RenamePhoto(e.OldFullPath, e.FullPath);
	}

	private void OnWatcherError(object sender, ErrorEventArgs e)
	{
		// Errors are only traced; the watcher is not restarted and the list is not rescanned here.
		Trace.WriteLine(string.Format("{0} - {1}", e.GetException().Message, e.GetException().InnerException));
	}

	public override string ToString()
	{
		// Returns the folder's own name in parentheses after a leading space, e.g. " (Photos)" for
		// C:\Data\Photos, or an empty string when the folder doesn't exist.
		string empty = "";
		if (Directory.Exists(this.folderToWatch))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(this.folderToWatch);
			empty = string.Concat(empty, string.Concat(string.Concat(" (", directoryInfo.Name), ")"));
		}
		return empty;
	}

	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool flag)
	{
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public class PhotoEntry : IDisposable
{
	/// <summary>
	/// Left false by the two-argument constructor and unchanged by the two-argument Update.
	/// </summary>
	public bool State;

	private ImageRecord description;

	private FileInfo source;

	/// <summary>
	/// Browsable(false) hides this from property grids, while the ReadOnly(true) properties below
	/// are shown there but can't be edited.
	/// </summary>
	[Browsable(false)]
	public string FullName
	{
		get
		{
			return this.source.FullName;
		}
	}

	[Browsable(false)]
	public ImageRecord Description
	{
		get
		{
			return this.description;
		}
	}

	[ReadOnly(true)]
	public string CreationTime
	{
		get
		{
			// FileInfo caches its timestamps once read, so this keeps the first time it read until
			// Update supplies another FileInfo. The time is formatted in the current culture as
			// short date then long time.
			DateTime creationTime = this.source.CreationTime;
			creationTime = this.source.CreationTime;
			return string.Format("{0} {1}", creationTime.ToShortDateString(), creationTime.ToLongTimeString());
		}
	}

	[ReadOnly(true)]
	public string Name
	{
		get
		{
			return this.source.Name;
		}
	}

	[ReadOnly(true)]
	public string DirectoryName
	{
		get
		{
			return this.source.DirectoryName;
		}
	}

	public PhotoEntry(FileInfo aSource, ImageRecord aDescription, [MarshalAs(UnmanagedType.U1)] bool aState)
	{
		this.source = aSource;
		this.description = aDescription;
		this.State = aState;
	}

	public PhotoEntry(FileInfo aSource, ImageRecord aDescription)
	{
		this.source = aSource;
		this.description = aDescription;
	}

	public void Update(FileInfo aSource, ImageRecord aDescription, [MarshalAs(UnmanagedType.U1)] bool aState)
	{
		this.source = aSource;
		this.description = aDescription;
		this.State = aState;
	}

	public void Update(FileInfo aSource, ImageRecord aDescription)
	{
		this.source = aSource;
		this.description = aDescription;
	}

	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool flag)
	{
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public class DefaultOptions
{
	public DefaultOptions()
	{
	}
}

internal partial class FolderScanner
{
	private bool isValid;

	private GeoBounds bounds;

	public bool IsValid
	{
		get
		{
			return this.isValid;
		}
	}

	public GeoBounds Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	public FolderScanner(string aFolder, SearchOptions aSettings)
	{
		// Only files directly in aFolder are listed. IsValid stays false when the folder is
		// missing or ScanFiles returns false.
		this.isValid = false;
		if (Directory.Exists(aFolder))
		{
			List<string> strs = new List<string>();
			strs.AddRange(Directory.GetFiles(aFolder));
			if (this.ScanFiles(strs, aSettings))
			{
				this.isValid = true;
			}
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private bool IsSupportedFile(string aName)
	{
		List<string> supportedExtensions = PhotoFolderWatcher.SupportedExtensions;
		FileInfo fileInfo = new FileInfo(aName);
		// Lower-casing makes ".JPG" match the ".jpg" entry, since List.Contains compares strings
		// case-sensitively. A name with no extension gives "" and false.
		return supportedExtensions.Contains(fileInfo.Extension.ToLower());
	}
}

public class WorldFileReader
{
	private bool isValid;

	private Vertex origin;

	private Vertex pixelSize;

	private Size imageSize;

	private GeoBounds bounds;

	public bool IsValid
	{
		get
		{
			return this.isValid;
		}
	}

	public Vertex Origin
	{
		get
		{
			return this.origin;
		}
	}

	public Vertex PixelSize
	{
		get
		{
			return this.pixelSize;
		}
	}

	public Size ImageSize
	{
		get
		{
			return this.imageSize;
		}
	}

	public GeoBounds Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	public WorldFileReader(string aImageName)
	{
		// A missing image leaves IsValid false and Bounds at its default. For C:\a\photo.tif a
		// world file C:\a\photo.tfw is preferred; without one, the values come from the image's
		// own property items.
		if (File.Exists(aImageName))
		{
			string str = Path.ChangeExtension(aImageName, "tfw");
			if (File.Exists(str))
			{
				this.ReadWorldFile(str);
				// Runs after ReadWorldFile, so a failure loading the image sets isValid back to
				// false after the world file set it true.
				this.ReadImageSize(aImageName);
			}
			else
			{
				this.ReadGeoTiffTags(aImageName);
			}
			this.CalculateBounds();
		}
	}

	private void ReadImageSize(string aImageName)
	{
		try
		{
			Image image = Image.FromFile(aImageName);
			Size size1 = image.Size;
			this.imageSize = size1;
			if (image != null)
			{
				image.Dispose();
			}
		}
		catch (Exception exception)
		{
			this.isValid = false;
			Debug.WriteLine(exception.Message);
		}
	}

	private void ReadWorldFile(string aWorldFile)
	{
		try
		{
			// The fixed "." decimal separator makes parsing independent of the current culture, so
			// "0.25" reads as 0.25 even where the culture uses a comma.
			NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
			numberFormatInfo.NumberDecimalSeparator = ".";
			numberFormatInfo.NumberGroupSeparator = ",";
			StreamReader streamReader = new StreamReader(aWorldFile);
			string str = streamReader.ReadLine();
			if (str != null)
			{
				// The first line gives the pixel width and the second and third are read but not
				// used. The fourth gives the pixel height, and the fifth and sixth give origin X
				// and Y. isValid becomes true only when all six lines are present.
				this.pixelSize.X = Convert.ToDouble(str, numberFormatInfo);
				str = streamReader.ReadLine();
				if (str != null)
				{
					str = streamReader.ReadLine();
					if (str != null)
					{
						str = streamReader.ReadLine();
						if (str != null)
						{
							this.pixelSize.Y = Convert.ToDouble(str, numberFormatInfo);
							str = streamReader.ReadLine();
							if (str != null)
							{
								this.origin.X = Convert.ToDouble(str, numberFormatInfo);
								str = streamReader.ReadLine();
								if (str != null)
								{
									this.origin.Y = Convert.ToDouble(str, numberFormatInfo);
									this.isValid = true;
								}
							}
						}
					}
				}
			}
			if (streamReader != null)
			{
				streamReader.Dispose();
			}
		}
		catch (Exception exception)
		{
			Debug.WriteLine(exception.Message);
		}
	}

	private void ReadGeoTiffTags(String aImageName)
	{
		try
		{
			// isValid becomes true only when both the property with Id 33550 and the one with Id
			// 33922 were found.
			bool hasPixelScale = false;
			bool hasTiePoint = false;
			bool bigEndian = false;
			byte[] header = new byte[] { 0 };
			FileStream fileStream = File.OpenRead(aImageName);
			fileStream.Read(header, 0, 1);
			fileStream.Close();
			// Only the first byte of the file is read: 77 selects the big-endian branch, 73 the
			// little-endian one, and any other value ends the method with isValid false.
			byte byteOrder = header[0];
			if (byteOrder == 77)
			{
				bigEndian = true;
			}
			else if (byteOrder != 73)
			{
				this.isValid = false;
				return;
			}
			else
			{
				bigEndian = false;
			}
			Image image = Image.FromFile(aImageName);
			PropertyItem[] propertyItems = image.PropertyItems;
			int index = 0;
			while (index < propertyItems.Length)
			{
				PropertyItem propertyItem = propertyItems[index];
				if (propertyItem.Id != 33550)
				{
					if (propertyItem.Id == 33922)
					{
						if (bigEndian)
						{
							// Reversing the whole array turns each big-endian double into the byte
							// order BitConverter reads on a little-endian machine, and also
							// reverses the order of the doubles. In a 48-byte value, the doubles
							// at 24 and 32 end up at 16 and 8, matching what the other branch
							// reads.
							byte[] value = new byte[propertyItem.Value.Length];
							Array.Copy(propertyItem.Value, value, value.Length);
							Array.Reverse(value);
							this.origin.X = BitConverter.ToDouble(value, 16);
							this.origin.Y = BitConverter.ToDouble(value, 8);
						}
						else
						{
							this.origin.X = BitConverter.ToDouble(propertyItem.Value, 24);
							this.origin.Y = BitConverter.ToDouble(propertyItem.Value, 32);
						}
						hasTiePoint = true;
					}
				}
				else
				{
					if (bigEndian)
					{
						// Same reversal as above: in a 24-byte value, the doubles at 0 and 8 land
						// at 16 and 8. The Y size is negated in both branches, so a stored 0.5
						// becomes -0.5.
						byte[] scale = new byte[propertyItem.Value.Length];
						Array.Copy(propertyItem.Value, scale, scale.Length);
						Array.Reverse(scale);
						this.pixelSize.X = BitConverter.ToDouble(scale, 16);
						this.pixelSize.Y = BitConverter.ToDouble(scale, 8) * -1;
					}
					else
					{
						this.pixelSize.X = BitConverter.ToDouble(propertyItem.Value, 0);
						this.pixelSize.Y = BitConverter.ToDouble(propertyItem.Value, 8) * -1;
					}
					hasPixelScale = true;
				}
				index++;
			}
			this.imageSize = image.Size;
			if (image != null)
			{
				image.Dispose();
			}
			this.isValid = hasPixelScale && hasTiePoint;
		}
		catch (Exception exception)
		{
			Debug.WriteLine(exception.Message);
		}
	}

	private void CalculateBounds()
	{
		if (this.isValid)
		{
			// Min and Max handle negative pixel sizes. For example, origin (1000, 2000), pixel
			// size (0.5, -0.5) and a 200×100 image give extents 100 and -50. That makes X run 1000
			// to 1100 and Y run 1950 to 2000.
			double width = this.imageSize.Width;
			double extentX = this.pixelSize.X * width;
			double height = this.imageSize.Height;
			double extentY = this.pixelSize.Y * height;
			double minX = Math.Min(this.origin.X, this.origin.X + extentX);
			double maxX = Math.Max(this.origin.X, this.origin.X + extentX);
			double maxY = Math.Max(this.origin.Y, this.origin.Y + extentY);
			double minY = Math.Min(this.origin.Y, this.origin.Y + extentY);
			// The GeoBounds constructor receives the values in the order maxY, minX, minY, maxX.
			this.bounds = new GeoBounds(maxY, minX, minY, maxX);
		}
	}
}
