/*
 * Settings shared by every program of the framework: the interface language and whether it reads
 * right to left, and the render bracket used while many visual settings change at once.
 */
using System;
using Drarevex.Core.Languages;

namespace Drarevex.Core {
	public static class DrarevexSettings {
		/// <summary>
		/// Raised when a shared setting changes; it may be raised from another thread.
		/// </summary>
		public static event VEmpty OnChanged;
		public static event VEmpty OnLanguageChanged;

		public static LanguageNames Language {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
		public static bool LanguageRTL {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Stops all windows drawing until EndRender.
		/// </summary>
		public static void StartRender() {
			throw new NotImplementedException();
		}
		public static void EndRender() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Reads the shared settings again and applies them.
		/// </summary>
		public static void Refresh() {
			throw new NotImplementedException();
		}
	}
}
