/*
 * The tab for editing the translation of the interface texts; SetID shows the text of one key.
 */
using System;
using Drarevex.Common.Controls;

namespace Drarevex.Core.Languages {
	public class LanguageTab : MultiTabControl {
		public LanguageTab() {
		}

		/// <summary>
		/// Shows the entry of the key.
		/// </summary>
		public void SetID(string Key) {
			throw new NotImplementedException();
		}
	}
}
