using System;
using System.Runtime.Serialization;
using System.Security;

namespace aux
{
/// <summary>
/// Represents a failure to load the C++ module.
/// </summary>
[Serializable]
internal class ModuleLoadException : Exception
{
	/// <summary>
	/// Used to indicate that this exception occurred while processing another
	/// exception.
	/// </summary>
	public const string Nested = "A nested exception occurred after the " + "primary exception that caused the C++ module to fail to load.\n";

	/// <summary>
	/// Initializes an instance of this type using the specified parameters.
	/// </summary>
	protected ModuleLoadException(SerializationInfo info, 
		 StreamingContext context) : base(info, context)
	{
	}

	/// <summary>
	/// Initializes an instance of this type using the specified parameters.
	/// </summary>
	public ModuleLoadException(string message, Exception inner) : 
		 base(message, inner)
	{
	}

	/// <summary>
	/// Initializes an instance of this type using the specified parameters.
	/// </summary>
	public ModuleLoadException(string message) : base(message)
	{
	}
}

/// <summary>
/// Represents a nested exception that occurred after the primary
/// exception that caused the C++ module to fail to load.
/// </summary>
[Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
	/// <summary>
	/// Format used when displaying this exception to the user.
	/// </summary>
	private const string formatString = "\n" + "{0}: {1}\n" + "--- Start of primary exception ---\n" + "{2}\n" + "--- End of primary exception ---\n\n" + "--- Start of nested exception ---\n" + "{3}\n" + "--- End of nested exception ---\n";

	/// <summary>
	/// The nested exception associated with this exception.
	/// </summary>
	private Exception nested;

	/// <summary>
	/// Initializes an instance of this type using the specified arguments.
	/// </summary>
	protected ModuleLoadExceptionHandlerException(SerializationInfo info, 
		StreamingContext context) : base(info, context)
	{
		// The key must match the one GetObjectData writes, or GetValue throws
		// SerializationException.
		this.NestedException = (Exception)info.GetValue("NestedException", 
		typeof(Exception));
	}

	/// <summary>
	/// Initializes an instance of this type using the specified arguments.
	/// </summary>
	public ModuleLoadExceptionHandlerException(string message, 
		Exception inner, Exception nested) : base(message, inner)
	{
		// The nested exception may be null; ToString then prints an empty nested section.
		this.NestedException = nested;
	}

	/// <summary>
	/// Retrieves the nested exception info.
	/// </summary>
	public Exception NestedException
	{
		get
		{
			return this.nested;
		}
		set
		{
			this.nested = value;
		}
	}

	/// <summary>
	/// Provides a string representation of this exception class.
	/// </summary>
	public override string ToString()
	{
		string innerString;
		string nestedString;

		// A missing inner or nested exception becomes empty text, so ToString never fails on null
		// parts.
		if (this.InnerException != null)
			innerString = this.InnerException.ToString();
		else
			innerString = string.Empty;

		if (this.NestedException != null)
			nestedString = this.NestedException.ToString();
		else
			nestedString = string.Empty;

		// {0} is the runtime type, {1} the message, {2} the primary (inner) exception, {3} the
		// nested one.
		return string.Format(formatString, this.GetType(), 
		(this.Message != null) ? this.Message : string.Empty,
		(innerString != null) ? innerString : string.Empty, 
		(nestedString != null) ? nestedString : string.Empty);
	}

	/// <summary>
	/// Provides serialization support.
	/// </summary>
	[SecurityCritical]
	public override void GetObjectData(SerializationInfo info, 
		StreamingContext context)
	{
		base.GetObjectData(info, context);
		// Stored as Exception under the same key the protected constructor reads back.
		info.AddValue("NestedException", this.NestedException, 
		typeof(Exception));
	}
}
}
