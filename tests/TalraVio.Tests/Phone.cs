using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using TalraVio.core;
using TalraVio.core.models;
using TalraVio.StandIn;

// Forms' and Session's state is static: one test at a time.
[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

namespace TalraVio.Tests {
	/// <summary>
	/// The app on the stand-in device, in a fresh device folder: starts it, runs commands and
	/// returns what was printed meanwhile.
	/// </summary>
	public sealed class Phone : IDisposable {
		readonly StringWriter output = new StringWriter ();

		public string Folder { get; } = Path.Combine (Path.GetTempPath (), "talravio-" + Guid.NewGuid ().ToString ("N"));

		public Phone () {
			Host.Out = output;
			Environment.SetEnvironmentVariable ("TALRAVIO_FACEBOOK", null);
		}

		/// <summary>
		/// A new start of the app, with the static state that a new process would have.
		/// </summary>
		public string Start () {
			foreach (var (type, name) in new [] { (typeof (Session), "currentUser"), (typeof (Session), "deviceId"), (typeof (Messages), "messages") }) {
				type.GetField (name, BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
			}
			Host.Start (Folder);
			return Take ();
		}

		public string Do (params string [] commands) {
			foreach (var command in commands) {
				Host.Command (command);
			}
			return Take ();
		}

		public JObject Database {
			get { return JObject.Parse (File.ReadAllText (Path.Combine (Folder, DatabaseService.FILE))); }
			set { File.WriteAllText (Path.Combine (Folder, DatabaseService.FILE), value.ToString ()); }
		}

		/// <summary>
		/// The profile of the one signed-up user.
		/// </summary>
		public JToken Profile => ((JProperty)Database ["users"].First).Value ["profile"];

		string Take () {
			var text = output.ToString ();
			output.GetStringBuilder ().Clear ();
			return text;
		}

		public void Dispose () {
			Directory.Delete (Folder, true);
		}
	}
}
