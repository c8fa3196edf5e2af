// Stand-in for the Android device (not part of the product): starts the shared app on this machine,
// prints its screen and reads commands from standard input until quit.
using System;

namespace TalraVio.StandIn {
	public static class Program {
		public static void Main () {
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Host.Start (Environment.GetEnvironmentVariable ("TALRAVIO_DEVICE") ?? ".device");
			string line;
			while ((line = Console.ReadLine ()) != null && Host.Command (line)) {
			}
		}
	}
}
