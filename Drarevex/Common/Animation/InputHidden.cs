/*
 * A hidden field of a form: a value sent with the form and never shown.
 */
using Drarevex.Core;
using System;

namespace Drarevex.Common.Animation {

	public class InputHidden : LibraryItem {
	}
}
