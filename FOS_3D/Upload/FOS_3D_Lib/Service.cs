/*
 * Holds service endpoint and id strings, an exception type whose message is localized from a
 * resource id, and the disposable upload session. The session maps web failures to localized
 * errors. Explicit disposal and finalization both run its Cleanup.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using CyviTo;

using Upload.FOS_3D_Lib.FOS_3DService;
namespace Upload.FOS_3D_Lib {
	public class Service {
		public string AppGateURL;
		public string AppRecURL;	// for nps server
		public string AppOrderURL;
		public string AppID;
		public string CgID;
		public string GdID;
	}
	/*
	 * 	Exceptions from Upload Session
	 */
	public class Error : Exception {
		public Error(string message) : base(message) { }
		public Error() : base("") { }

		/// <summary>
		/// Always throws. The id is looked up through UploadContext.Localized, so an unknown id
		/// gives an empty message.
		/// </summary>
		public static void ThrowException(string id) {
			throw new Error(FOS_3D.UploadContext.Localized(id));
		}
    }
	/*
	 * 	Session: Upload NPS
	 */
	public partial class Session : IDisposable {
		
		private Service _host;
		private CyviTo.CyviTo _cyviTo;

		public Session(Service host, CyviTo.CyviTo cyviTo){
			_host = host;
			_cyviTo = cyviTo;
		}
		~Session() {
			Cleanup();
		}
		
		public void ReleaseCyviTo()
		{
			// Drops the reference only; nothing is disposed here.
			_cyviTo = null;
		}

		/*
		 *  Converts a web exception to an Error
		 */
		private static void CatchWebException(WebException exception) {
			// The four name or connection failures map to the network message. Every other status
			// falls through to the server-response message, so this method always throws.
			switch (exception.Status) {
				case WebExceptionStatus.NameResolutionFailure:
				case WebExceptionStatus.ConnectFailure:
				case WebExceptionStatus.ProtocolError:
				case WebExceptionStatus.ProxyNameResolutionFailure:
					Error.ThrowException("ErrMsg_NetWork");
					return;
				case WebExceptionStatus.ReceiveFailure:
				case WebExceptionStatus.SendFailure:
				case WebExceptionStatus.PipelineFailure:
				case WebExceptionStatus.RequestCanceled:
				case WebExceptionStatus.ConnectionClosed:
				case WebExceptionStatus.TrustFailure:
				case WebExceptionStatus.SecureChannelFailure:
				case WebExceptionStatus.ServerProtocolViolation:
				case WebExceptionStatus.KeepAliveFailure:
				case WebExceptionStatus.Pending:
				case WebExceptionStatus.Timeout:
					break;
			}
			Error.ThrowException("ErrMsg_ServerResponse");
		}
		
		protected virtual void Dispose(bool disposing){
			if (disposing) {
				Cleanup();
			} else {
				Cleanup();
			}
		}
		public void Dispose() {
			Dispose(true);
			// Cleanup has run, so the finalizer is skipped.
			GC.SuppressFinalize(this);
		}
	}
}
