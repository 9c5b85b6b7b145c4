/*
 * Preferences opens from the menu command, a changed value is stored and shown again after
 * a restart, and an entry the page refuses leaves the stored value alone.
 */
using System.Linq;
using DalraNia.Forms;
using Drarevex.Core;
using Xunit;

namespace Animator.Tests {
	[Collection("Program")]
	public class PreferencesTests {
		static System.Windows.Forms.TextBox BoxOf(PreferencesTab Page, string Input) {
			PropertyInteger Value = TheProgram.Field<PropertyInteger>(Page, Input);
			return Value.Controls.OfType<System.Windows.Forms.TextBox>().Single();
		}

		[Fact]
		public void ChangedValueIsStoredAndShownAfterRestart() {
			TheProgram.Form.ToString();
			ToolBar.Run("Preferences");
			Assert.Equal("Preferences", TheProgram.Tabs.SelectedId);
			PreferencesTab Page = (PreferencesTab)TheProgram.Tabs.CurrentControl;

			TheProgram.Type(BoxOf(Page, "MyMaxBase64Size"), "64");
			// Not a number, then below the page's floor of 0: both refused.
			TheProgram.Type(BoxOf(Page, "MyMaxBase64Size"), "many");
			TheProgram.Type(BoxOf(Page, "MyMaxBase64Size"), "-3");
			Assert.Equal("64", BoxOf(Page, "MyMaxBase64Size").Text);

			SoftwareSettings.Load();
			Assert.Equal(64, SoftwareSettings.GetInteger("MaxBase64Size", 48));
			Assert.Equal("64", BoxOf(new PreferencesTab(), "MyMaxBase64Size").Text);
		}
	}
}
