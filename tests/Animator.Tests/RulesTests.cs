/*
 * The rules the start and Preferences rest on: texts come from the English table, settings come
 * back from their file with their types, and the free version keeps licensed entries closed.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DalraNia.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Xunit;

namespace Animator.Tests {
	/// <summary>
	/// Runs in the same serial xUnit collection as the other program tests, which share the form
	/// and the settings.
	/// </summary>
	[Collection("Program")]
	public class RulesTests {
		[Fact]
		public void EveryTextKeyTheProgramNamesIsInTheTable() {
			string Root = System.AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binaries' folder to the folder holding Animator.sln; if no
			// folder up to the root has it, the loop ends in an exception.
			while (!File.Exists(Path.Combine(Root, "Animator.sln"))) {
				Root = Path.GetDirectoryName(Root);
			}
			// Matches a literal such as "~SaveWarning" (group 1 is SaveWarning) or a call
			// Lang.Get("Key" (group 2 is Key).
			Regex Key = new Regex("\"~([A-Za-z0-9_]+)\"|Lang\\.Get\\(\"([A-Za-z0-9_]+)\"");
			// Scans every .cs file under src, drops duplicate keys and keeps only the ones the
			// table lacks.
			string[] Missing = Directory.GetFiles(Path.Combine(Root, "src"), "*.cs", SearchOption.AllDirectories)
				.SelectMany(F => Key.Matches(File.ReadAllText(F)).Cast<Match>())
				.Select(M => M.Groups[1].Success ? M.Groups[1].Value : M.Groups[2].Value)
				.Distinct().Where(K => !Lang.Contains(K)).ToArray();
			Assert.Empty(Missing);
		}

		[Fact]
		public void KeysAreTranslatedPlainTextsStayAndValuesFillTheirPlaces() {
			// A text starting with ~ is a key and is replaced by its table text; one without ~
			// stays as written.
			Assert.NotEqual("SaveWarning", new LangText("~SaveWarning").Text);
			Assert.Equal("OpenClipArt.org", new LangText("OpenClipArt.org").Text);
			// Lang.Get puts the argument in the text's {0} place.
			string Text = Lang.Get("ErrorFileExists", "Intro.png");
			Assert.Contains("Intro.png", Text);
			Assert.DoesNotContain("{0}", Text);
		}

		[Fact]
		public void SettingsComeBackFromTheirFileWithTheirTypes() {
			TheProgram.Form.ToString();
			SoftwareSettings.SetBoolean("TestFlag", true);
			SoftwareSettings.SetDouble("TestRatio", 0.25);
			SoftwareSettings.SetColor("TestColor", new HCColor(128, new HCColor(10, 20, 30)));
			SoftwareSettings.Save();
			// Load after Save reads the values back from the file, not from memory.
			SoftwareSettings.Load();
			Assert.True(SoftwareSettings.GetBoolean("TestFlag", false));
			Assert.Equal(0.25, SoftwareSettings.GetDouble("TestRatio", 1));
			Assert.True(SoftwareSettings.GetColor("TestColor", new HCColor(0, 0, 0)) == new HCColor(128, new HCColor(10, 20, 30)));
			// A name that was never stored returns the given default, 7.
			Assert.Equal(7, SoftwareSettings.GetInteger("NoSuchSetting", 7));
		}

		[Fact]
		public void FreeVersionKeepsLicensedPreferencesClosed() {
			TheProgram.Form.ToString();
			Assert.False(Keyboard.F5);
			PreferencesTab Page = new PreferencesTab();
			HCControl Box = TheProgram.Field<HCControl>(Page, "MyBox");
			// The auto-save minutes input is built but is not among the box's controls.
			Assert.DoesNotContain(TheProgram.Field<PropertyInteger>(Page, "MyAutoSaveMinutes"), Box.Controls.Cast<object>());
		}
	}
}
