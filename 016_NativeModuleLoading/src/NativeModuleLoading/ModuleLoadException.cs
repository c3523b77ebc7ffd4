/*
 * Exception type raised when a C++ module fails to load; the protected constructor lets it be
 * deserialized, and Nested holds a fixed message for an exception that follows the primary one.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace NativeModuleLoading
{
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public ModuleLoadException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public ModuleLoadException(string message)
			: base(message)
		{
		}
	}
}
