/*
 * Exception type for Basler camera errors, with the three usual constructors: none, message, and
 * message plus inner exception.
 */
using System;

namespace EvraRen.Domain.Cameras.Devices
{
	/// <summary>
	/// Basler camera exception. 
	/// </summary>
	public class BaslerCameraException : Exception
	{
		public BaslerCameraException()
		{
		}

		public BaslerCameraException(string message) : base(message)
		{
		}

		public BaslerCameraException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
