/*
 * Exception for a module load failure that carries two causes: the primary one as InnerException
 * and a second one as NestedException. GetObjectData stores NestedException under the key
 * "NestedException", and the deserializing constructor reads it back under the same key, so the
 * two names must stay equal. ToString prints the type, the message and both exception texts
 * between fixed start and end markers.
 */
using System;

namespace lo
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        private System.Exception _NestedException;
        /// <summary>
        /// Placeholder 0 is the type, 1 the message, 2 the primary exception text and 3 the nested
        /// exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            NestedException = (System.Exception) info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public System.Exception NestedException
        {
            get
            {
                return this._NestedException;
            }
            set
            {
                this._NestedException = value;
            }
        }

        /// <summary>
        /// A null message, inner exception or nested exception becomes an empty string, so a
        /// missing cause leaves its block empty. For example, message "load failed" with no nested
        /// exception gives the type and "load failed" on the first line, the inner exception's text
        /// in the primary block and nothing between the nested markers.
        /// </summary>
        public override string ToString()
        {
            object[] objArray;
            string str;
            string str2;
            if (this.InnerException != null)
            {
                str2 = this.InnerException.ToString();
            }
            else
            {
                str2 = string.Empty;
            }
            if (this.NestedException != null)
            {
                str = this.NestedException.ToString();
            }
            else
            {
                str = string.Empty;
            }
            objArray = new object[4];
            // base.GetType() still returns the runtime type, so a subclass prints its own name.
            objArray[0] = base.GetType();
            string str3;
            if (this.Message != null)
            {
                str3 = this.Message;
            }
            else
            {
                str3 = string.Empty;
            }
            objArray[1] = str3;
            if (str2 != null)
            {
                str3 = str2;
            }
            else
            {
                str3 = string.Empty;
            }
            objArray[2] = str3;
            if (str != null)
            {
                str3 = str;
            }
            else
            {
                str3 = string.Empty;
            }
            objArray[3] = str3;
            return string.Format(formatString, objArray);
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stored with the declared type Exception, matching the type the deserializing
            // constructor reads back.
            info.AddValue("NestedException", this.NestedException, typeof(System.Exception));
        }
    }
}
