/*
 * An editor tab for script text: the SourceTab edits the text that an owner keeps under one of
 * its events (SetEvent), writes each edit back to that owner, and offers search, Indent and
 * Unindent; the Edit menu's Comment and Uncomment put "//" before each selected line or take it off.
 */
namespace Drarevex.Common.Forms {
	public class ScriptTab : SourceTab {
		public override void OnToolBarSelect(object Value1, string NewId) {
			if (NewId == "Comment")
				ChangeLines(Line => "//" + Line);
			else if (NewId == "Uncomment")
				ChangeLines(Line => Line.TrimStart().StartsWith("//") ? Line.Remove(Line.Length - Line.TrimStart().Length, 2) : Line);
			else
				base.OnToolBarSelect(Value1, NewId);
		}
	}
}
