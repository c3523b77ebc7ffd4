/*
 * Extends the module-load exception with a nested exception kept beside the primary inner one. The
 * nested exception is stored and restored under the key NestedException, and ToString prints type,
 * message, primary and nested exception between fixed start and end markers.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace NativeModuleLoading
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception _nestedException;

		public Exception NestedException
		{
			get
			{
				return _nestedException;
			}
			set
			{
				_nestedException = value;
			}
		}

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Must use the same key and type as GetObjectData, or the stored nested exception
			// cannot be found on deserialization.
			NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, Exception inner, Exception nested)
			: base(message, inner)
		{
			NestedException = nested;
		}

		public override string ToString()
		{
			// A null inner or nested exception, or a null message, is printed as an empty string,
			// so the markers still appear.
			string text = ((InnerException != null) ? InnerException.ToString() : string.Empty);
			return string.Format(CultureInfo.InvariantCulture, "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", new object[4]
			{
				GetType(),
				(Message != null) ? Message : string.Empty,
				text,
				(NestedException != null) ? NestedException.ToString() : string.Empty
			});
		}

		[SecurityCritical]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data is written first so that Message and InnerException are serialized along
			// with the nested value.
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}
	}
}
