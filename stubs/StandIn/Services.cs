// Stand-ins for the outside services (not part of the product): the Firebase Realtime Database as
// a JSON tree in the device folder, a plain sign-in for Firebase Auth and Facebook, Firebase
// Messaging topics and Analytics that print, and the Android utility service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Xamarin.Forms;
using TalraVio.core;
using TalraVio.core.models;
using TalraVio.core.services;

namespace TalraVio.StandIn {
	/// <summary>
	/// The database: snake_case keys for the models' PascalCase members, dictionary keys as they
	/// are; answers on the main thread, as Firebase's do.
	/// </summary>
	public class DatabaseService : IDatabaseService {
		public const string FILE = "database.json";

		static readonly object fileLock = new object ();
		static readonly JsonSerializer serializer = JsonSerializer.Create (new JsonSerializerSettings {
			ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy () }
		});

		static string FilePath => Path.Combine (Host.Folder, FILE);

		public void Query<T> (string path, DatabaseQueryResult<T> callback) where T : class {
			T result = null;
			var keys = Keys (path);
			if (keys != null) {
				lock (fileLock) {
					JToken node = Load ();
					foreach (var key in keys) {
						node = (node as JObject)?[key];
					}
					if (node != null && node.Type != JTokenType.Null) {
						result = node.ToObject<T> (serializer);
					}
				}
			}
			Device.BeginInvokeOnMainThread (() => callback (result, keys == null));
		}

		public void Update<T> (string path, T graph) {
			var keys = Keys (path);
			if (keys == null) {
				return;
			}
			lock (fileLock) {
				var root = Load ();
				var node = root;
				foreach (var key in keys.Take (keys.Length - 1)) {
					node = node [key] as JObject ?? (JObject)(node [key] = new JObject ());
				}
				node [keys.Last ()] = graph == null ? JValue.CreateNull () : JToken.FromObject (graph, serializer);
				File.WriteAllText (FilePath, root.ToString ());
			}
		}

		/// <summary>
		/// The path's keys with $uid as the signed-in user's id; null when nobody is signed in.
		/// </summary>
		static string[] Keys (string path) {
			var uid = AuthService.UserId;
			if (path.Contains ("$uid") && uid == null) {
				return null;
			}
			return path.Replace ("$uid", uid).Split ('/');
		}

		static JObject Load () {
			using (var reader = new JsonTextReader (new StreamReader (FilePath)) { DateParseHandling = DateParseHandling.None }) {
				return JObject.Load (reader);
			}
		}
	}

	/// <summary>
	/// Sign-in: the signed-in id is kept in the device folder. The Facebook account is the
	/// setting TALRAVIO_FACEBOOK, written "Name &lt;email&gt;".
	/// </summary>
	public class AuthService : IAuthenticationService {
		const string UID_FILE = "uid.txt";

		static readonly DatabaseService database = new DatabaseService ();

		class StoredUser {
			public UserProfile Profile { get; set; }
		}

		internal static string UserId {
			get {
				var uid = new UtilityService ().LoadFile (UID_FILE);
				return string.IsNullOrWhiteSpace (uid) ? null : uid.Trim ();
			}
		}

		public bool IsUserAuthenticated => UserId != null;

		public void CreateUserWithEmail (string name, string email, string cityId, string gender, Action<AuthCreateUserStatus, UserProfile> callback) {
			FindUser (email, (uid, profile) => {
				if (uid != null) {
					callback (AuthCreateUserStatus.UserAlreadyExists, null);
				} else {
					SignUp (new UserProfile { Name = name, Email = email, Gender = gender, CityId = cityId, CurrentCityId = cityId }, callback);
				}
			});
		}

		public void CreateUserWithFacebook (Action<AuthCreateUserStatus, UserProfile> callback) {
			var account = Environment.GetEnvironmentVariable ("TALRAVIO_FACEBOOK");
			var match = Regex.Match (account ?? string.Empty, @"^\s*(\S.*?)\s*<([^<>\s]+@[^<>\s]+)>\s*$");
			if (!match.Success) {
				var status = string.IsNullOrWhiteSpace (account) ? AuthCreateUserStatus.UserCancelled : AuthCreateUserStatus.Error;
				Device.BeginInvokeOnMainThread (() => callback (status, null));
				return;
			}

			string name = match.Groups [1].Value, email = match.Groups [2].Value;
			FindUser (email, (uid, profile) => {
				if (uid != null) {
					new UtilityService ().SaveFile (UID_FILE, uid);
					callback (AuthCreateUserStatus.OK, profile);
					return;
				}
				database.Query<string> ("cities/default_city", (cityId, hasErrors) => {
					SignUp (new UserProfile { Name = name, Email = email, CityId = cityId, CurrentCityId = cityId }, callback);
				});
			});
		}

		public void Logout () {
			new UtilityService ().SaveFile (UID_FILE, string.Empty);
		}

		static void FindUser (string email, Action<string, UserProfile> found) {
			database.Query<Dictionary<string, StoredUser>> ("users", (users, hasErrors) => {
				var user = (users ?? new Dictionary<string, StoredUser> ())
					.FirstOrDefault (u => string.Equals (u.Value?.Profile?.Email, email, StringComparison.OrdinalIgnoreCase));
				found (user.Key, user.Value?.Profile);
			});
		}

		static void SignUp (UserProfile profile, Action<AuthCreateUserStatus, UserProfile> callback) {
			new UtilityService ().SaveFile (UID_FILE, Guid.NewGuid ().ToString ("N"));
			database.Update ("users/$uid/profile", profile);
			callback (AuthCreateUserStatus.OK, profile);
		}
	}

	/// <summary>
	/// Firebase Messaging topics: kept and printed.
	/// </summary>
	public class NotificationService : INotificationService {
		public static readonly HashSet<string> Topics = new HashSet<string> ();

		public void SubscribeToChannel (string name) {
			if (Topics.Add (name)) {
				Host.Out.WriteLine ("notification topic subscribed: " + name);
			}
		}

		public void UnsubscribeChannel (string name) {
			if (Topics.Remove (name)) {
				Host.Out.WriteLine ("notification topic unsubscribed: " + name);
			}
		}
	}

	/// <summary>
	/// Firebase Analytics: each event printed with its parameters.
	/// </summary>
	public class AnalyticsService : IAnalyticsService {
		public void LogEvent (string evt, Dictionary<string, string> args) {
			var parms = (args ?? new Dictionary<string, string> ()).Select (p => p.Key + "=" + p.Value);
			Host.Out.WriteLine ("analytics: {0} {{{1}}}", evt, string.Join (", ", parms));
		}
	}

	/// <summary>
	/// The Android utility service: a phone's screen, files in the device folder.
	/// </summary>
	public class UtilityService : IUtilityService {
		public string RemoveDiacritics (string text) {
			var marksDropped = text.Normalize (NormalizationForm.FormD)
				.Where (c => CharUnicodeInfo.GetUnicodeCategory (c) != UnicodeCategory.NonSpacingMark);
			return string.Concat (marksDropped).Normalize (NormalizationForm.FormC);
		}

		public Size GetScreenSize () {
			return new Size (360, 640);
		}

		public string LoadFile (string filename) {
			var path = Path.Combine (Host.Folder, filename);
			return File.Exists (path) ? File.ReadAllText (path) : null;
		}

		public void SaveFile (string filename, string text) {
			File.WriteAllText (Path.Combine (Host.Folder, filename), text);
		}
	}
}
