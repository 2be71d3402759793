/*
 * Wraps a Graph API access token and handles listing and creating albums, uploading photos and
 * videos, and looking up privacy levels. The constructor runs an FQL query for the account's
 * default stream privacy, so creating a Session makes a network call and can throw. Get and both
 * Post overloads build their URLs through GraphApi, which appends the token. They turn a
 * WebException into the result of Error.Make. A privacy level is an index into Visible and
 * Privacy: 0 is the widest, 3 is self only, 4 is custom, and -1 means no match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using Json;

namespace Upload.FacebookIF {
	public class Session : IDisposable {
		private Service _host;
		private string _token;
		private int _privacy;
		/// <summary>
		/// Graph API album privacy strings, in the same index order as Privacy so one index covers
		/// both.
		/// </summary>
		private static readonly String[] Visible = {
			"everyone",
			"friends-of-friends",
			"friends",
			"self",
			"custom",
		};
		
		/// <summary>
		/// FQL privacy names; CreateAlbum sends them and GetPrivacyValue matches against them.
		/// </summary>
		private static readonly String[] Privacy = {
			"EVERYONE",
			"FRIENDS_OF_FRIENDS",
			"ALL_FRIENDS",
			"SELF",
			"CUSTOM",
		};

		public Session (Service host, string token) {
			_host = host;
			_token = token;
			// Stays -1 when the default setting matches no known name; AvailablePrivacy then
			// passes requests through unchanged.
			_privacy = PrivacySetting ();
		}

		public Album[] GetAlbums () {
			JsonParser jp = null;
			NameValueCollection q = null;
			Album album = null;
			List<Album> albums = null;
			
			albums = new List<Album> ();
			jp = new JsonParser (Get ("me/albums", null));
			
			if (!jp.Read () || jp.Type != JsonType.Object) {
				throw new Error ();
			}
			// Skips the other top-level members until it reaches the "data" member, which holds
			// the album array.
			while (jp.Read () && jp.Type != JsonType.EndObject && string.Compare (jp.Name, "data") != 0) {
				jp.Skip ();
			}
			if (jp.Type != JsonType.Array) {
				throw new Error ();
			}
			while (jp.Read () && jp.Type != JsonType.EndArray) {
				if (jp.Type != JsonType.Object) {
					throw new Error ();
				}
				q = new NameValueCollection ();
				while (jp.Read () && jp.Type != JsonType.EndObject) {
					if (string.IsNullOrEmpty (jp.Name)) {
						throw new Error ();
					}
					q [jp.Name] = jp.ReadString ();
				}
				if (jp.Type != JsonType.EndObject) {
					throw new Error ();
				}
				// Skips albums that lack an id, name, privacy or type, and any whose type is not
				// "normal" (compared ignoring case).
				if (q ["id"] == null ||
					q ["name"] == null ||
					q ["privacy"] == null ||
					q ["type"] == null ||
					0 != string.Compare (q ["type"], "normal", true)) {
					continue;
				}
				album = new Album ();
				album.ID = q ["id"];
				album.Name = q ["name"];
				album.Location = q ["location"];
				album.Description = q ["description"];

				int privacy = Visible.Length;
				// Searches backwards ignoring case; when nothing matches, the final decrement
				// leaves -1. Example: "friends" stops at 2.
				while (0 != privacy-- && string.Compare (q ["privacy"], Visible [privacy], true) != 0) {
				}
				// An unmatched or "custom" album costs one extra FQL request, so it gets its exact
				// setting.
				album.Privacy = (0 <= privacy && privacy != 4) ? privacy : GetPrivacy (album.ID);

				album.Photos = q ["count"] != null ? int.Parse (q ["count"]) : 0;
				albums.Add (album);
			}
			return albums.ToArray ();
		}
		
		public string CreateAlbum (Album album) {
			NameValueCollection q = null;
			string res = null;
			
			q = new NameValueCollection ();
			q.Add ("name", album.Name);
			q.Add ("message", album.Description);
			q.Add ("location", album.Location);
			// Indexes 0 to 4 pass, CUSTOM included; out-of-range values fall back to 0 (EVERYONE).
			int idx = album.Privacy >= 0 && album.Privacy < Privacy.Length ? album.Privacy : 0;
			q.Add ("privacy", "{\"value\":\"" + Privacy [idx] + "\"}");

			// The response is expected to be the new album id, possibly quoted; an empty result is
			// treated as failure.
			res = JsonParser.Unquote (Post ("me/albums", q));
			if (string.IsNullOrEmpty (res)) {
				throw new Error ();
			}
			album.ID = res;
			return res;
		}
		
		public string Upload (string aid, FileInfo file, string caption) {
			string result = null;
			NameValueCollection q = null;

			q = new NameValueCollection ();
			q.Add ("message", caption);
			result = JsonParser.Unquote (Post (aid + "/photos", q, file, 300));
			if (string.IsNullOrEmpty (result)) {
				throw new Error ();
			}
			return result;
		}
		
		public string UploadVideo (FileInfo file, string title, string description) {
			NameValueCollection q = null;
			string result = null;
			
			q = new NameValueCollection ();
			q.Add ("title", title);
			q.Add ("description", description);
			// The timeout grows with file size: a 100 MiB file gives 104857600/10240 + 300 =
			// 10540.
			result = JsonParser.Unquote (Post ("me/videos", q, file, (int)(file.Length / 10240) + 300));
			if (string.IsNullOrEmpty (result)) {
				throw new Error ();
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns the level to use, never wider than the account default. Out-of-range requests
		/// get the default. With a custom default, SELF stays 3 and every other level becomes 4. A
		/// custom request with a non-custom default becomes SELF. Otherwise the larger index wins,
		/// e.g. request 0 with default 2 gives 2.
		/// </summary>
		public int AvailablePrivacy (int privacy) {
			if (_privacy < 0) {
				return privacy;
			}
			int custom = Privacy.Length - 1;
			if (0 > privacy || privacy > custom) {
				return _privacy;
			}
			if (_privacy == custom) {
				return custom - (privacy == custom - 1 ? 1 : 0);
			}
			if (privacy == custom) {
				return custom - 1;
			}
			return (privacy > _privacy) ? privacy : _privacy;
		}
		
		protected string GraphApi (string api, NameValueCollection q) {
			// Adds the token with "?" or "&", depending on whether the path already has a query
			// string.
			api = _host.GraphApi + api + (api.Contains ("?") ? "&" : "?") + "access_token=" + Uri.EscapeUriString (_token);
			if (q == null) {
				return api;
			}
			foreach (string key in q.Keys) {
				// Null or empty values are left out of the URL altogether.
				if (string.IsNullOrEmpty (q [key])) {
					continue;
				}
				api += "&" + key + "=" + Uri.EscapeDataString (q [key]);
			}
			return api;
		}
		
		protected string Get (string api, NameValueCollection q) {
			string result = null;
			WebClient wc = null;

			try {
				using (wc = new WebClient ()) {
					result = System.Text.Encoding.UTF8.GetString (wc.DownloadData (GraphApi (api, q)));
				}
			} catch (WebException e) {
				throw Error.Make (e);
			}
			return result;
		}
		
		protected string Post (string api, NameValueCollection q, System.IO.FileInfo file, int timeout) {
			string result = null;
			TimeoutWebClient wc = null;

			try {
				using (wc = new TimeoutWebClient (timeout)) {
					// Here q travels in the URL and the file is sent with UploadFile.
					result = System.Text.Encoding.UTF8.GetString (wc.UploadFile (GraphApi (api, q), file.FullName));
				}
			} catch (WebException e) {
				throw Error.Make (e);
			}
			return result;
		}
		
		protected string Post (string api, NameValueCollection q) {
			string result = null;
			WebClient wc = null;

			try {
				using (wc = new WebClient ()) {
					// Passes null to GraphApi so that q goes only in the form body, not in the URL
					// as well.
					result = System.Text.Encoding.UTF8.GetString (wc.UploadValues (GraphApi (api, null), q));
				}
			} catch (WebException e) {
				throw Error.Make (e);
			}
			return result;
		}
		
		protected string FQL (string query) {
			WebClient wc = null;
			string sep;
			
			sep = (_host.FqlApi.Contains ("?") ? "&" : "?");
			
			query = _host.FqlApi + sep + "query=" + Uri.EscapeUriString (query)
				+ "&format=json" + "&access_token=" + Uri.EscapeUriString (_token);
			
			try {
				using (wc = new WebClient ()) {
					return System.Text.Encoding.UTF8.GetString (wc.DownloadData (query));
				}
			} catch (WebException e) {
				throw Error.Make (e);
			}
		}
		
		protected int PrivacySetting () {
			string query = null;
			
			query = "SELECT value FROM privacy_setting WHERE name='default_stream_privacy'";
			return GetPrivacyValue (FQL (query));
		}
		
		protected int GetPrivacy (string id) {
			return GetPrivacyValue (FQL ("SELECT value FROM privacy WHERE object_id='" + EscapeFql (id) + "'"));
		}
		
		private static string EscapeFql (string value) {
			// Doubles backslashes and backslash-escapes single quotes so the id sits inside the
			// quoted FQL literal.
			return value == null ? null : value.Replace ("\\", "\\\\").Replace ("'", "\\'");
		}
		
		protected int GetPrivacyValue (string result) {
			JsonParser json = null;
			int idx;
			string priv = null;

			json = new JsonParser (result);
			// Expects an array whose first element is an object; an empty array fails here.
			if (!json.Read () || json.Type != JsonType.Array
				|| !json.Read () || json.Type != JsonType.Object) {
				throw new Error ();
			}
			priv = null;
			while (json.Read () && json.Type != JsonType.EndObject) {
				if (string.Compare (json.Name, "value") != 0) {
					json.Skip ();
				} else {
					if (json.Type != JsonType.String) {
						throw new Error ();
					}
					priv = json.ReadString ();
				}
			}
			// Anything after the first object, such as a second row, throws.
			if (!json.Read () || json.Type != JsonType.EndArray) {
				throw new Error ();
			}
			
			idx = Privacy.Length;
			// A missing or unknown "value" leaves priv unmatched, so the result is -1.
			while (0 != idx-- && string.Compare (priv, Privacy [idx], true) != 0) {
			}
			return idx;
		}
		
		#region IDisposable member

		protected virtual void Dispose (bool disposing)
		{
			if (disposing) {
				DisposeManaged ();
			} else {
				ReleaseResources ();
			}
		}

		public void Dispose ()
		{
			Dispose (true);
			System.GC.SuppressFinalize (this);
		}

		private void DisposeManaged ()
		{
			ReleaseResources ();
		}

		private void ReleaseResources ()
		{
		}
		#endregion IDisposable member
	}
}
