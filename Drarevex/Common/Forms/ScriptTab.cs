/*
 * An editor tab for script text: the SourceTab edits the text that an owner keeps under one of
 * its events (SetEvent), writes each edit back to that owner, and offers search, Indent and
 * Unindent; the Edit menu's Comment and Uncomment put "//" before each selected line or take it off.
 * An entry of the Script menu (a function of Scripts, its id "~" and the name) puts a call of that
 * function in place of the selection.
 */
using System;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.Forms {
	public class ScriptTab : SourceTab {
		public override void OnToolBarSelect(object Value1, string NewId) {
			if (NewId == "Comment")
				ChangeLines(Line => "//" + Line);
			else if (NewId == "Uncomment")
				ChangeLines(Line => Line.TrimStart().StartsWith("//") ? Line.Remove(Line.Length - Line.TrimStart().Length, 2) : Line);
			else if (NewId.StartsWith("~") && Enum.IsDefined(typeof(Scripts), NewId.Substring(1)))
				MyBox.SelectedText = NewId.Substring(1) + "()";
			else
				base.OnToolBarSelect(Value1, NewId);
		}
	}
}
