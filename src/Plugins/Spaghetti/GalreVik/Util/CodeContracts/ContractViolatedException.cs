using System;

namespace Plugins.Spaghetti.GalreVik.Util.CodeContracts
{
	// Thrown by ContractVerifier when a contract is broken; the inner exception names the kind of breach.
	public class ContractViolatedException : Exception
	{
		public ContractViolatedException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	public static class ContractFormatter
	{
		public static string OnNewLineIfNotEmpty(string msg)
		{
			return string.IsNullOrEmpty(msg) ? string.Empty : Environment.NewLine + msg;
		}
	}
}
