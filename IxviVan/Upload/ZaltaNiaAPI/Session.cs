/*
 * Holds a service host together with a token and token name, and turns web failures into error
 * messages raised through Error.ThrowException. Disposing the session calls FinalizeSession,
 * whether it is disposed explicitly or not.
 */
using System;
using System.Net;
using System.Xml.Serialization;

namespace Upload.ZaltaNiaAPI
{
	/// <summary>
	/// Represents a connection to a ZaltaNia service.
	/// </summary>
	public partial class Session : IDisposable
	{
		private Service _host;
		/// <summary>
		/// Both values come from the constructor, and ReleaseToken sets both to null.
		/// </summary>
		private string _token, _token_name;
		public Session(Service host, string token, string token_name)
		{
			_host = host;
			_token = token;
			_token_name = token_name;
		}

		#region IDisposable Members
		private void Cleanup() { FinalizeSession(); }

		public void ReleaseToken()
		{
			_token = null;
			_token_name = null;
		}

		public Service Host
		{
			get { return _host; }
		}

		/// <summary>
		/// Generates the appropriate error depending on the result of the web exception.
		/// </summary>
		/// <param name="exception"></param>
		private static void CatchWebException(WebException exception)
		{
			// Name-resolution and connection failures map to a network message, and every other
			// status except a protocol error maps to a server-response message.
			switch (exception.Status)
			{
				case WebExceptionStatus.NameResolutionFailure:
				case WebExceptionStatus.ConnectFailure:
				case WebExceptionStatus.ProxyNameResolutionFailure:
					Error.ThrowException("ErrMsg_NetWork");
					break;
				case WebExceptionStatus.ProtocolError:
					// Only the exact description "Unauthorized" yields the login error.
					var statusDescription = ((HttpWebResponse)exception.Response).StatusDescription;

					if (statusDescription == "Unauthorized")
						Error.ThrowException("ErrMsg_LoginError");
					else
						Error.ThrowException("ErrMsg_ServerResponse");

					break;
				default:
					Error.ThrowException("ErrMsg_ServerResponse");
					break;
			}

		}

		protected virtual void Dispose(bool disposing)
		{
			// Both branches end in FinalizeSession, because Cleanup only calls it.
			if (disposing)
				Cleanup();
			else
				FinalizeSession();
		}
		public void Dispose()
		{
			Dispose(true);
			// This is called after cleanup has already run.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
