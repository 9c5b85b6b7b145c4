/*
 * An error the exporters report to the user by its message alone, without the details of a crash.
 */
using System;

namespace Drarevex.Common.Animation {

	public class HiddenException : Exception {
	}
}
