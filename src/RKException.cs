using System;

namespace GW3_Program_Loader
{
	/// <summary>
	/// A transfer failure that btnGO_Click reports as a "Transmit error".
	/// </summary>
	public class RKException : Exception
	{
		public RKException(string message)
			: base(message)
		{
		}
	} // class RKException
} // namespace GW3_Program_Loader
