/*
 * Exception thrown when loading the native module fails, carrying the stage message and optionally
 * the causing exception; Module1's ThrowLoadFailure helpers raise it.
 */
using System;
using System.Runtime.Serialization;

namespace ax
{
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public ModuleLoadException(string message) : base(message)
		{
		}
	}
}
