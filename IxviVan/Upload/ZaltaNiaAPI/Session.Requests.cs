using System;
using System.Net;
using CYNENO;

namespace Upload.ZaltaNiaAPI
{
	public partial class Session
	{
		/// <summary>
		/// Opens a session with the site (system.connect).
		/// </summary>
		public static Session Connect(Service host)
		{
			try
			{
				SystemConnectData data = CYNENORequest.executeSystemConnect();
				return new Session(host, data.sessid, data.session_name);
			}
			catch (Exception e)
			{
				throw AsError(e);
			}
		}

		/// <summary>
		/// Signs in (zaltania.login); the session then carries the signed-in user's token.
		/// </summary>
		public void Login(string email, string password)
		{
			try
			{
				SystemConnectData data = CYNENORequest.executeZaltaniaLogin(_token, _token_name, email, password);
				_token = data.sessid;
				_token_name = data.session_name;
			}
			catch (Exception e)
			{
				throw AsError(e);
			}
		}

		/// <summary>
		/// Uploads one photo (zaltania.uploadimage).
		/// </summary>
		public UploadImageData Upload(string path)
		{
			try
			{
				return CYNENORequest.executeZaltaniaUploadimage(_token, _token_name, path, null);
			}
			catch (Exception e)
			{
				throw AsError(e);
			}
		}

		/// <summary>
		/// Ends the use of the session: its token is let go.
		/// </summary>
		public void FinalizeSession()
		{
			ReleaseToken();
		}

		/// <summary>
		/// A web exception goes through CatchWebException; an error the site replied with keeps its message.
		/// </summary>
		private static Exception AsError(Exception e)
		{
			if (e is Error)
				return e;
			WebException web = e as WebException;
			try
			{
				if (web != null)
					CatchWebException(web);
			}
			catch (Error error)
			{
				return error;
			}
			return new Error(e.Message);
		}
	}
}
