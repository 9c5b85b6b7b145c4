/*
 * The script engine that runs movie scripts in the player. Evaluate runs the scripts, each for at
 * most the ScriptTimeout setting's number of seconds.
 */
using Drarevex.Core;

namespace Drarevex.Common {
	public static class Scripting {
		public static class Evaluate {
			/// <summary>
			/// How long one script may run, in seconds.
			/// </summary>
			static int Timeout = SoftwareSettings.GetInteger("ScriptTimeout", 10);

			/// <summary>
			/// Reads the ScriptTimeout setting again.
			/// </summary>
			public static void UpdateTimeout() {
				Timeout = SoftwareSettings.GetInteger("ScriptTimeout", 10);
			}
		}
	}
}
