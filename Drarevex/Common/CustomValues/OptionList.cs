/*
 * An ordered list of OptionListItem values edited as one property: the list viewer reorders,
 * reverses and removes entries by index.
 */
namespace Drarevex.Common.CustomValues {
	public class OptionList : ValueList<OptionListItem> {
	}
}
