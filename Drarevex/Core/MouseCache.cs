/*
 * Values the licence check reports along with its state.
 */
using System;

namespace Drarevex.Core {
	public static class MouseCache {
		public static string E30 {
			get { throw new NotImplementedException(); }
		}
	}
}
