/*
 * Turns a native status into an exception. The (code, status) constructor stores both values,
 * GetObjectData writes them out as integers, and Message adds a line marked IPPI Error or IPPI
 * Warning, with text from Module1.GetErrorMessage. Code 1 or 3 counts as Error and code 2 or 4 as
 * Warning. The other constructors leave the code at 0, so their Message is just the base message.
 */
using System;
using System.Runtime.Serialization;

public class IppException : System.ApplicationException
{
	private co2 errorCode;

	private co3 status;

	private IppException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	public IppException(co2 code, co3 ippStatus)
	{
		this.errorCode = code;
		this.status = ippStatus;
	}

	public IppException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	public IppException(string message) : base(message)
	{
	}

	public IppException()
	{
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("ErrorCode", (int)this.errorCode);
		info.AddValue("IPPI Status", (int)this.status);
		base.GetObjectData(info, context);
	}

	public override string Message
	{
		get
		{
			string text = base.Message;
			string str = Module1.GetErrorMessage(this.status);
			bool isError = false;
			// Example: code 3 with status -8 gives the base message, a newline, then "IPPI Error:
			// Null pointer error ".
			switch ((int)this.errorCode)
			{
				case 1:
				case 3:
					isError = true;
					break;
				case 2:
				case 4:
					break;
				default:
					return text;
			}
			text = text + Environment.NewLine;
			string arg;
			if (isError)
			{
				arg = "Error";
			}
			else
			{
				arg = "Warning";
			}
			text = text + string.Format("IPPI {0}: {1}", arg, str);
			return text;
		}
	}
}
