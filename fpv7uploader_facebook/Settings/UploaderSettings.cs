using System;
using System.Configuration;
using Upload.FacebookIF;

namespace Settings {
	/// <summary>
	/// The program's settings (its .exe.config): the two API URLs and the access token.
	/// </summary>
	public static class UploaderSettings {
		public static Service Service {
			get {
				Service service = new Service ();
				service.GraphApi = ConfigurationManager.AppSettings ["GraphApi"];
				service.FqlApi = ConfigurationManager.AppSettings ["FqlApi"];
				return service;
			}
		}
		
		public static string AccessToken {
			get { return ConfigurationManager.AppSettings ["AccessToken"]; }
		}
	}
}
