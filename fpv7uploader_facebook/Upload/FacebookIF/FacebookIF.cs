using System;
using System.Net;

namespace Upload.FacebookIF {
	/// <summary>
	/// The network's endpoints: GraphApi is the Graph API's base URL (ending in "/"), FqlApi the FQL
	/// query endpoint.
	/// </summary>
	public class Service {
		public string GraphApi;
		public string FqlApi;
	}
	
	/// <summary>
	/// An album of the account, or a new one that Session.CreateAlbum creates (ID null until then).
	/// Privacy is an index into the privacy names; Photos the number of photos in it.
	/// </summary>
	public class Album {
		public string ID;
		public string Name;
		public string Location;
		public string Description;
		public int Privacy;
		public int Photos;
	}
	
	/// <summary>
	/// An error of the session, with the localized message to show.
	/// </summary>
	public class Error : Exception {
		/// <summary>
		/// The server's answer could not be read.
		/// </summary>
		public Error () : base (fpv7uploader_facebook.UploadContext.Localized ("ErrMsg_ServerResponse")) {
		}
		
		public Error (string message) : base (message) {
		}
		
		/// <summary>
		/// DNS, connect and proxy failures give the network message, every other status the
		/// server's.
		/// </summary>
		public static Error Make (WebException e) {
			switch (e.Status) {
			case WebExceptionStatus.NameResolutionFailure:
			case WebExceptionStatus.ConnectFailure:
			case WebExceptionStatus.ProxyNameResolutionFailure:
				return new Error (fpv7uploader_facebook.UploadContext.Localized ("ErrMsg_NetWork"));
			default:
				return new Error ();
			}
		}
	}
	
	/// <summary>
	/// A WebClient whose requests wait up to the given number of seconds.
	/// </summary>
	public class TimeoutWebClient : WebClient {
		private int _timeout;
		
		public TimeoutWebClient (int timeout) {
			_timeout = timeout;
		}
		
		protected override WebRequest GetWebRequest (Uri address) {
			WebRequest request = base.GetWebRequest (address);
			request.Timeout = _timeout * 1000;
			return request;
		}
	}
}
