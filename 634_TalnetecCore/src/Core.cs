/*
 * Holds the process-wide Music and EffectManager; Init creates both, loads effect modules from the
 * effects directory and subscribes printToConsole to the general log event.
 */
using Talnetec.Core.Log;

namespace Talnetec.Core {	public sealed class Core {
		public static EffectManager EffectManager;
		public static Music Music;
		
		private Core() {}
		private static void printToConsole(object sender, WroteEventArgs e) {
		}
		public static void Init() {

			// Load some settings
			Music = new Music();
			// Load effect modules
			EffectManager = new EffectManager();
			EffectManager.LoadAllModules("effects");

			Logger.GeneralWroteEvent += new Logger.WroteEventHandler(printToConsole);
		}
	}
}
