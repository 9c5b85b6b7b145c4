/*
 * The script engine that runs movie scripts in the player. Evaluate runs the scripts.
 */
using System;

namespace Drarevex.Common {
	public static class Scripting {
		public static class Evaluate {
			/// <summary>
			/// Reads the ScriptTimeout setting again.
			/// </summary>
			public static void UpdateTimeout() {
				throw new NotImplementedException();
			}
		}
	}
}
