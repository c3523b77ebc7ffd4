/*
 * Defines the exceptions raised when a C++ module fails to load. ModuleLoadException carries a
 * message and the primary cause. ModuleLoadExceptionHandlerException adds a second, nested
 * exception raised while the first was being handled. It keeps that nested exception through
 * serialization under the key NestedException and prints both exceptions in ToString.
 */
namespace Auxiliary
{
	using System;
	using System.Runtime.Serialization;
	using System.Security;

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

	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
		private Exception nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reads the same key that GetObjectData writes; renaming either side breaks the round
			// trip.
			this.NestedException = (Exception) info.GetValue("NestedException", typeof(Exception));
		}

		/// <summary>
		/// The primary exception becomes InnerException, so ToString prints it in the primary
		/// block.
		/// </summary>
		public ModuleLoadExceptionHandlerException(string message, Exception primaryException, Exception nestedException) : base(message, primaryException)
		{
			this.NestedException = nestedException;
		}

		public Exception NestedException
		{
			get
			{
				return this.nestedException;
			}
			set
			{
				this.nestedException = value;
			}
		}

		public override string ToString()
		{
			// A null message, inner exception or nested exception prints as an empty string
			// instead of breaking the format.
			return string.Format(formatString, new object[] { base.GetType(), (this.Message != null) ? this.Message : string.Empty, (this.InnerException != null) ? this.InnerException.ToString() : string.Empty, (this.NestedException != null) ? this.NestedException.ToString() : string.Empty });
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("NestedException", this.NestedException, typeof(Exception));
		}
	}
}
