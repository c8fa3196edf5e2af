// Stand-in for the Android device (not part of the product): Forms' platform with one main thread
// that runs a queue, the services registered as the Android project registers them, and the start
// of the app on a device folder.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using TalraVio.core;
using TalraVio.core.services;

namespace TalraVio.StandIn {
	public static class Host {
		/// <summary>The app is taken as idle once nothing has run for this long.</summary>
		const int QUIET_MS = 150;

		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action> ();
		static readonly AutoResetEvent posted = new AutoResetEvent (false);
		static readonly MainThreadContext context = new MainThreadContext ();
		static int pendingTimers;
		static Thread mainThread;
		static bool registered;

		public static string Folder { get; private set; }
		public static TextWriter Out { get; set; } = Console.Out;

		public static void Post (Action action) {
			queue.Enqueue (action);
			posted.Set ();
		}

		/// <summary>
		/// Starts the app on the device folder, as MainActivity does on Android, and prints its
		/// first screen. The database is copied from the seed on the first start.
		/// </summary>
		public static App Start (string folder) {
			Folder = Path.GetFullPath (folder);
			Directory.CreateDirectory (Folder);
			var database = Path.Combine (Folder, DatabaseService.FILE);
			if (!File.Exists (database)) {
				File.Copy (Path.Combine (AppContext.BaseDirectory, DatabaseService.FILE), database);
			}

			if (!registered) {
				registered = true;
				Device.PlatformServices = new PlatformServices ();
				DependencyService.Register<ISystemResourcesProvider, SystemResources> ();
				DependencyService.Register<IDatabaseService, DatabaseService> ();
				DependencyService.Register<IAuthenticationService, AuthService> ();
				DependencyService.Register<INotificationService, NotificationService> ();
				DependencyService.Register<IAnalyticsService, AnalyticsService> ();
				DependencyService.Register<IUtilityService, UtilityService> ();
				MessagingCenter.Subscribe<Page, AlertArguments> (context, Page.AlertSignalName, (page, alert) => {
					Out.WriteLine ("alert: {0} | {1} [{2}]", alert.Title, alert.Message, alert.Cancel);
					alert.SetResult (false);
				});
			}
			NotificationService.Topics.Clear ();

			App app = null;
			Run (() => {
				app = new App ();
				// As Android's platform does once it draws the page; until then alerts wait.
				app.MainPage.IsPlatformEnabled = true;
			});
			Screen.Print ();
			return app;
		}

		/// <summary>
		/// Runs one command on the app and prints the screen; false for quit.
		/// </summary>
		public static bool Command (string line) {
			if (line.Trim () == "quit") {
				return false;
			}
			Run (() => Screen.Run (line));
			Screen.Print ();
			return true;
		}

		/// <summary>
		/// Runs the action on this thread as the main thread, then the queue until the app is idle.
		/// </summary>
		public static void Run (Action action) {
			var previous = SynchronizationContext.Current;
			mainThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext (context);
			try {
				action ();
				RunUntilIdle ();
			} finally {
				SynchronizationContext.SetSynchronizationContext (previous);
			}
		}

		/// <summary>
		/// Runs the main thread's queue until nothing is queued, no timer waits and nothing has run
		/// for a while, so work handed to other threads has come back.
		/// </summary>
		static void RunUntilIdle () {
			var quiet = Stopwatch.StartNew ();
			while (true) {
				while (queue.TryDequeue (out var action)) {
					action ();
					quiet.Restart ();
				}
				if (pendingTimers == 0 && ThreadPool.PendingWorkItemCount == 0 && quiet.ElapsedMilliseconds >= QUIET_MS) {
					return;
				}
				posted.WaitOne (10);
			}
		}

		class MainThreadContext : SynchronizationContext {
			public override void Post (SendOrPostCallback d, object state) {
				Host.Post (() => d (state));
			}
		}

		/// <summary>
		/// Animations don't run here: a ticker that is never enabled makes them end at once.
		/// </summary>
		class StillTicker : Ticker {
			public override bool SystemEnabled => false;
			protected override void EnableTimer () { }
			protected override void DisableTimer () { }
		}

		class SystemResources : ISystemResourcesProvider {
			public IResourceDictionary GetSystemResources () {
				return new ResourceDictionary ();
			}
		}

		class PlatformServices : IPlatformServices {
			public bool IsInvokeRequired => Thread.CurrentThread != mainThread;
			public string RuntimePlatform => Device.Android;
			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public void BeginInvokeOnMainThread (Action action) {
				Post (action);
			}

			public void StartTimer (TimeSpan interval, Func<bool> callback) {
				Interlocked.Increment (ref pendingTimers);
				Task.Delay (interval).ContinueWith (_ => Post (() => {
					Interlocked.Decrement (ref pendingTimers);
					if (callback ()) {
						StartTimer (interval, callback);
					}
				}));
			}

			public Ticker CreateTicker () {
				return new StillTicker ();
			}

			public double GetNamedSize (NamedSize size, Type targetElementType, bool useOldSizes) {
				switch (size) {
				case NamedSize.Micro: return 10;
				case NamedSize.Small: case NamedSize.Caption: return 12;
				case NamedSize.Medium: case NamedSize.Body: return 16;
				case NamedSize.Large: case NamedSize.Subtitle: return 18;
				case NamedSize.Header: case NamedSize.Title: return 22;
				default: return 14;
				}
			}

			public Assembly[] GetAssemblies () {
				return AppDomain.CurrentDomain.GetAssemblies ();
			}

			public string GetHash (string input) {
				throw new NotSupportedException ();
			}

			public string GetMD5Hash (string input) {
				throw new NotSupportedException ();
			}

			public Color GetNamedColor (string name) {
				return Color.Default;
			}

			public SizeRequest GetNativeSize (VisualElement view, double widthConstraint, double heightConstraint) {
				return new SizeRequest ();
			}

			public Task<Stream> GetStreamAsync (Uri uri, CancellationToken cancellationToken) {
				throw new NotSupportedException ("no network on the stand-in device");
			}

			public IIsolatedStorageFile GetUserStoreForApplication () {
				throw new NotSupportedException ("no isolated storage on the stand-in device");
			}

			public void OpenUriAction (Uri uri) {
				throw new NotSupportedException ("no browser on the stand-in device");
			}

			public void QuitApplication () {
				throw new NotSupportedException ();
			}
		}
	}
}
