/*
 * The frame scripts of a scene, in time order.
 */
using System;

namespace Drarevex.Common.Animation {

	public class FrameScripts {
		public ScriptFrame this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int Count {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The earliest script, or null when there is none.
		/// </summary>
		public ScriptFrame GetFirstScript() {
			throw new NotImplementedException();
		}
	}
}
