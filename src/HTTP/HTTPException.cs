using System;

namespace HTTP
{
	/// <summary>
	/// An exception related to a HTTP request
	/// </summary>
	public class HTTPException : Exception
	{
		/// <summary>
		/// Creates a new exception with the given message
		/// </summary>
		/// <param name="message">Exception message</param>
		public HTTPException(string message)
			: base(message)
		{
			
		}
	}
}
