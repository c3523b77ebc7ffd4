/*
 * An exception that carries a nested exception alongside the primary one held in InnerException.
 * GetObjectData stores the nested exception under the key NestedException, and the serialization
 * constructor reads it back by that key, so the two must stay in step. ToString prints the type
 * and message, then the primary and nested exceptions between start and end markers, with empty
 * strings for any that are missing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.Serialization;

namespace el
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// In the format string, 0 is the runtime type, 1 the message, 2 the primary (inner)
        /// exception text and 3 the nested exception text.
        /// </summary>
        const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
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
            string innerExceptionString;

            if (InnerException != null)
                innerExceptionString = InnerException.ToString();
            else
                innerExceptionString = string.Empty;

            string nestedExceptionString;

            if (NestedException != null)
                nestedExceptionString = NestedException.ToString();
            else
                nestedExceptionString = string.Empty;

            return string.Format(ModuleLoadExceptionHandlerException.formatString, GetType(), Message != null ? Message : string.Empty, innerExceptionString != null ? innerExceptionString : string.Empty, nestedExceptionString != null ? nestedExceptionString : string.Empty);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call records the standard exception fields before the nested exception is
            // added.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}
