/*
 * The interface languages; a name is also the name of its text table.
 */
namespace Drarevex.Core.Languages {
	public enum LanguageNames {
		English
	}
}
