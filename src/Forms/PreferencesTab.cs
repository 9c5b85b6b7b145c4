/*
 * Builds a scrolling page of labelled inputs, each loaded from the stored settings and wired to a
 * handler that writes the new value back and saves at once. The constructor adds every input to
 * MyBox, which MyScroll hosts, passes it to LM.AddInput, and subscribes its OnChanged; some groups
 * are built only when Keyboard.F5 is true. Handlers whose setting matters elsewhere also call
 * GlobalChange.ChangeValue with a key, and handlers that show or hide dependent inputs end with
 * OnResize so the page is laid out again. Four application events flow the other way, refreshing
 * the page when the language, interface size, toolbar icons or start page change elsewhere.
 */
using System;
using System.Text;
using Drarevex.Core.Languages;
using Drarevex.Common.Controls;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Utilities;
using Common = Drarevex.Common;


namespace DalraNia.Forms
{
    /// <summary>
    /// Every handler below reads its input's own Value and ignores the Value argument it receives,
    /// so the input field, not the event argument, is the source of each stored setting.
    /// </summary>
    class PreferencesTab : MultiTabControl
    {
        /// <summary>
        /// Each input is passed to LM.AddInput right after MyBox.Controls.Add, and the gaps come
        /// from LM.CreateGap; OnResize later sizes MyBox from LM.GetFormHeight and calls
        /// LM.Arrange.
        /// </summary>
        LayoutManager LM = new LayoutManager();
        /// <summary>
        /// Choice inputs hold their selection as a string, so each handler turns it back into the
        /// stored form, either by Enum.Parse or by stripping a fixed prefix or suffix.
        /// </summary>
        PropertyChoice MyLanguages = new PropertyChoice();
        PropertyChoice MyStartup = new PropertyChoice();
        PropertyChoice MyInterface = new PropertyChoice();
        PropertyChoice MyToolbar = new PropertyChoice();
        PropertyChoice MyIcons = new PropertyChoice();
        PropertyChoice MyUpdates = new PropertyChoice();

        /// <summary>
        /// Boolean settings; each handler writes its flag under a fixed key and saves. The key need
        /// not match the field name: MyRestart is stored as RestartOnFatalError.
        /// </summary>
        PropertyBoolean MyShowMovieControls = new PropertyBoolean();
        PropertyBoolean MyShowVideoPlayer = new PropertyBoolean();
        PropertyBoolean MyShowWebBrowser = new PropertyBoolean();
        PropertyBoolean MyAllowIndividualOutput = new PropertyBoolean();
        PropertyBoolean MyAllowTab = new PropertyBoolean();
        PropertyBoolean MyRestart = new PropertyBoolean();

        /// <summary>
        /// The auto-save and auto-backup inputs are added to the page only when Keyboard.F5 was
        /// true, but the fields are always created, so the visibility rules that read them never
        /// meet a null field.
        /// </summary>
        PropertyBoolean MyAutoSave = new PropertyBoolean();
        PropertyBoolean MyAutoBackup = new PropertyBoolean();
        PropertyBoolean MyAutoBackupMovieFolder = new PropertyBoolean();

        /// <summary>
        /// Stored through Art.InterfaceSize rather than under a settings key; the constructor
        /// limits it to 1 to 10.
        /// </summary>
        PropertyPercent MyInterfaceSize = new PropertyPercent();

        /// <summary>
        /// MyAutoSaveMinutes has a floor of 1 and MyAutoBackupRevisions a range of 2 to 100; their
        /// handlers also raise values below those floors before storing.
        /// </summary>
        PropertyInteger MyAutoSaveMinutes = new PropertyInteger();
        PropertyInteger MyAutoBackupRevisions = new PropertyInteger();

        PropertyInteger MyScriptTimeout = new PropertyInteger();

        PropertyFolder MyAutoBackupFolder = new PropertyFolder();

        /// <summary>
        /// MyScroll is sized to the page, and MyBox, which holds all inputs, gets its height from
        /// LM in OnResize.
        /// </summary>
        ScrollControl MyScroll = new ScrollControl();
        HCControl MyBox = new HCControl();

        /// <summary>
        /// The proxy and authentication inputs are always built; address and port are visible only
        /// while MyOverrideProxy is set, and username and password only while MyOverrideAuth is
        /// set.
        /// </summary>
        PropertyBoolean MyOverrideProxy = new PropertyBoolean();
        PropertyString MyProxyAddress = new PropertyString();
        PropertyInteger MyProxyPort = new PropertyInteger();
        PropertyBoolean MyOverrideAuth = new PropertyBoolean();
        PropertyString MyAuthUsername = new PropertyString();
        PropertyString MyAuthPassword = new PropertyString();

        PropertyInteger MyMaxBase64Size = new PropertyInteger();


        /// <summary>
        /// Each block sets Name and Help as LangText keys and loads Value from the settings before
        /// subscribing OnChanged, so any change event raised by that first assignment reaches no
        /// handler and nothing is written back during construction.
        /// </summary>
        public PreferencesTab()
        {

            // MyScroll is the only direct child of the page; every input goes into MyBox instead.
            this.Controls.Add(MyScroll);
            MyScroll.Control = MyBox;
            
            MyLanguages.Sort = true;
            // The list comes from Lang.GetLoadedNames, and the current language is shown by its
            // enum name, which MyLanguages_OnChanged parses back after removing spaces.
            MyLanguages.Choice = Lang.GetLoadedNames();
            MyLanguages.Name = new LangText("~Language");
            MyLanguages.Help = new LangText("~LanguageHelp");
            MyLanguages.Value = DrarevexSettings.Language.ToString();
            MyBox.Controls.Add(MyLanguages);
            LM.AddInput(MyLanguages);
            MyLanguages.OnChanged += new VObject(MyLanguages_OnChanged);
            
            // The selection is turned back into a StartPageTypes value by Enum.Parse, and the
            // first value comes from StartPage.ToString(), so the strings these entries give as
            // Value must be StartPageTypes names.
            MyStartup.Choice = new LangText[] 
                { 
                    new LangText("~StartPageShowStart"), 
                    new LangText("~StartPageShowLastMovie"),
                    new LangText("~StartPageShowNewMovie"),
                   new LangText("~StartPageShowNothing"),
                };
            MyStartup.Name = new LangText("~Start");
            MyStartup.Help = new LangText("~StartHelp");
            MyStartup.Value = SoftwareSettings.StartPage.ToString();
            MyBox.Controls.Add(MyStartup);
            LM.AddInput(MyStartup);
            MyStartup.OnChanged += new VObject(MyStartup_OnChanged);

            MyUpdates.Choice = new LangText[] { new LangText("~CheckDaily"), new LangText("~CheckWeekly"), new LangText("~CheckMonthly"), new LangText("~CheckNever") };
            MyUpdates.Name = new LangText("~CheckForUpdates");
            MyUpdates.Help = new LangText("~CheckForUpdatesHelp");
            // The stored form has no prefix: with nothing stored, the default "Monthly" gives the
            // Value "CheckMonthly", and MyUpdates_OnChanged removes "Check" to store "Monthly"
            // again.
            MyUpdates.Value = "Check" + SoftwareSettings.GetString("CheckForUpdates", "Monthly");
            MyBox.Controls.Add(MyUpdates);
            LM.AddInput(MyUpdates);
            MyUpdates.OnChanged += new VObject(MyUpdates_OnChanged);

            // The interface and toolbar-icon choices are built only when Keyboard.F5 is true;
            // otherwise MyInterface and MyIcons are never added to MyBox or to LM.
            if (Keyboard.F5)
            {

                MyInterface.Sort = true;
                MyInterface.Choice = new LangText[] { new LangText("~LightInterface"), new LangText("~DarkInterface") };
                MyInterface.Name = new LangText("~Interface");
                MyInterface.Help = new LangText("~InterfaceHelp");
                // The suffix is added here and stripped in MyInterface_OnChanged: an Interface
                // value printing as Dark is shown as "DarkInterface" and stored again as "Dark".
                MyInterface.Value = ArtColors.Interface.ToString() + "Interface";
                MyBox.Controls.Add(MyInterface);
                LM.AddInput(MyInterface);
                MyInterface.OnChanged += new VObject(MyInterface_OnChanged);

                MyIcons.Sort = true;
                MyIcons.Choice = new LangText[] { new LangText("~IconsBigText"), new LangText("~IconsBigNoText"), new LangText("~IconsSmallNoText") };
                MyIcons.Name = new LangText("~ToolbarIcons");
                MyIcons.Help = new LangText("~ToolbarIconsHelp");
                // The ToolbarIcons enum name is the value; MyIcons_OnChanged parses it back
                // ignoring case.
                MyIcons.Value = ArtColors.ToolbarIcons.ToString();
                MyBox.Controls.Add(MyIcons);
                LM.AddInput(MyIcons);
                MyIcons.OnChanged += new VObject(MyIcons_OnChanged);

            }

            MyToolbar.Sort = true;
            MyToolbar.Choice = new LangText[] {new LangText("~Left"), new LangText("~Right"), new LangText("~Top"), new LangText("~Bottom")};
            MyToolbar.Name = new LangText("~ToolbarPosition");
            MyToolbar.Help = new LangText("~ToolbarPositionHelp");
            // Art.ToolbarPosition is already a string, so it goes in and comes back out of
            // MyToolbar unchanged.
            MyToolbar.Value = Art.ToolbarPosition;
            MyBox.Controls.Add(MyToolbar);
            LM.AddInput(MyToolbar);
            MyToolbar.OnChanged += new VObject(MyToolbar_OnChanged);

            if (Keyboard.F5)
            {

                MyInterfaceSize.Name = new LangText("~InterfaceSize");
                MyInterfaceSize.Help = new LangText("~InterfaceSizeHelp");
                MyInterfaceSize.Min = 1;
                MyInterfaceSize.Max = 10;
                MyInterfaceSize.IsPercent = false;
                // The integer Art.InterfaceSize is wrapped in a Percent; with IsPercent false the
                // value stays a plain 1 to 10, and MyInterfaceSize_OnChanged casts it back to int.
                MyInterfaceSize.Value = new Common.CustomValues.Percent(Art.InterfaceSize);
                MyInterfaceSize.NotifyOnRelease = true;
                MyBox.Controls.Add(MyInterfaceSize);
                LM.AddInput(MyInterfaceSize);
                MyInterfaceSize.OnChanged += new VObject(MyInterfaceSize_OnChanged);


            }

            MyShowMovieControls.Name = new LangText("~ShowMovieControls");
            MyShowMovieControls.Help = new LangText("~ShowMovieControlsHelp");
            MyShowMovieControls.Value = SoftwareSettings.GetBoolean("ShowMovieControls", true);
            MyBox.Controls.Add(MyShowMovieControls);
            LM.AddInput(MyShowMovieControls);
            MyShowMovieControls.OnChanged += new VObject(MyShowMovieControls_OnChanged);

            // The video-player toggle is added only when Tools.HasVideoPlayer is true; otherwise
            // its setting is neither shown nor changed here.
            if (Tools.HasVideoPlayer)
            {
                MyShowVideoPlayer.Name = new LangText("~ShowVideoPlayer");
                MyShowVideoPlayer.Help = new LangText("~ShowVideoPlayerHelp");
                MyShowVideoPlayer.Value = SoftwareSettings.GetBoolean("ShowVideoPlayer", false);
                MyBox.Controls.Add(MyShowVideoPlayer);
                LM.AddInput(MyShowVideoPlayer);
                MyShowVideoPlayer.OnChanged += new VObject(MyShowVideoPlayer_OnChanged);
            }

            MyShowWebBrowser.Name = new LangText("~ShowWebBrowser");
            MyShowWebBrowser.Help = new LangText("~ShowWebBrowserHelp");
            MyShowWebBrowser.Value = SoftwareSettings.GetBoolean("ShowWebBrowser", false);
            MyBox.Controls.Add(MyShowWebBrowser);
            LM.AddInput(MyShowWebBrowser);
            MyShowWebBrowser.OnChanged += new VObject(MyShowWebBrowser_OnChanged);

            MyAllowIndividualOutput.Name = new LangText("~AllowIndividualOutput");
            MyAllowIndividualOutput.Help = new LangText("~AllowIndividualOutputHelp");
            MyAllowIndividualOutput.Value = SoftwareSettings.GetBoolean("AllowIndividualOutput", false);
            MyBox.Controls.Add(MyAllowIndividualOutput);
            LM.AddInput(MyAllowIndividualOutput);
            MyAllowIndividualOutput.OnChanged += new VObject(MyAllowIndividualOutput_OnChanged);


            MyMaxBase64Size.Name = new LangText("~MaxBase64Size");
            MyMaxBase64Size.Help = new LangText("~MaxBase64SizeHelp");
            MyMaxBase64Size.Value = SoftwareSettings.GetInteger("MaxBase64Size", 48);
            MyBox.Controls.Add(MyMaxBase64Size);
            LM.AddInput(MyMaxBase64Size);
            MyMaxBase64Size.OnChanged += new VObject(MyMaxBase64Size_OnChanged);

            MyAllowTab.Name = new LangText("~AllowTab");
            MyAllowTab.Help = new LangText("~AllowTabHelp");
            MyAllowTab.Value = SoftwareSettings.GetBoolean("AllowTab", true);
            MyBox.Controls.Add(MyAllowTab);
            LM.AddInput(MyAllowTab);
            MyAllowTab.OnChanged += new VObject(MyAllowTab_OnChanged);

            MyScriptTimeout.Name = new LangText("~ScriptTimeout");
            MyScriptTimeout.Help = new LangText("~ScriptTimeoutHelp");
            MyScriptTimeout.Value = SoftwareSettings.GetInteger("ScriptTimeout", 10);
            MyBox.Controls.Add(MyScriptTimeout);
            LM.AddInput(MyScriptTimeout);
            MyScriptTimeout.OnChanged += new VObject(MyScriptTimeout_OnChanged);
            

            MyRestart.Name = new LangText("~RestartOnFatalError");
            MyRestart.Help = new LangText("~RestartOnFatalErrorHelp");
            MyRestart.Value = SoftwareSettings.GetBoolean("RestartOnFatalError", true);
            MyBox.Controls.Add(MyRestart);
            LM.AddInput(MyRestart);
            MyRestart.OnChanged += new VObject(MyRestart_OnChanged);

            


            if (Keyboard.F5)
            {

                // The gap separates the auto-save and auto-backup group from the inputs above.
                MyBox.Controls.Add(LM.CreateGap());

                MyAutoSave.Name = new LangText("~AutoSave");
                MyAutoSave.Help = new LangText("~AutoSaveHelp");
                MyAutoSave.Value = SoftwareSettings.GetBoolean("AutoSave", false);
                MyBox.Controls.Add(MyAutoSave);
                LM.AddInput(MyAutoSave);
                MyAutoSave.OnChanged += new VObject(MyAutoSave_OnChanged);

                MyAutoSaveMinutes.Name = new LangText("~AutoSaveMinutes");
                MyAutoSaveMinutes.Help = new LangText("~AutoSaveMinutesHelp");
                MyAutoSaveMinutes.Min = 1;
                MyAutoSaveMinutes.Value = SoftwareSettings.GetInteger("AutoSaveMinutes", 5);
                MyBox.Controls.Add(MyAutoSaveMinutes);
                LM.AddInput(MyAutoSaveMinutes);
                MyAutoSaveMinutes.OnChanged += new VObject(MyAutoSaveMinutes_OnChanged);
                // The minutes input is visible only while auto-save is on; MyAutoSave_OnChanged
                // reapplies this rule.
                MyAutoSaveMinutes.Visible = MyAutoSave.Value;

                MyBox.Controls.Add(LM.CreateGap());
                MyAutoBackup.Name = new LangText("~AutoBackup");
                MyAutoBackup.Help = new LangText("~AutoBackupHelp");
                MyAutoBackup.Value = SoftwareSettings.GetBoolean("AutoBackup", false);
                MyBox.Controls.Add(MyAutoBackup);
                LM.AddInput(MyAutoBackup);
                MyAutoBackup.OnChanged += new VObject(MyAutoBackup_OnChanged);

                MyAutoBackupRevisions.Name = new LangText("~AutoBackupRevisions");
                MyAutoBackupRevisions.Help = new LangText("~AutoBackupRevisionsHelp");
                MyAutoBackupRevisions.Min = 2;
                MyAutoBackupRevisions.Max = 100;
                MyAutoBackupRevisions.Value = SoftwareSettings.GetInteger("AutoBackupRevisions", 3);
                MyBox.Controls.Add(MyAutoBackupRevisions);
                LM.AddInput(MyAutoBackupRevisions);
                MyAutoBackupRevisions.OnChanged += new VObject(MyAutoBackupRevisions_OnChanged);
                MyAutoBackupRevisions.Visible = MyAutoBackup.Value;

                MyAutoBackupMovieFolder.Visible = MyAutoBackup.Value;
                MyAutoBackupMovieFolder.Name = new LangText("~AutoBackupMovieFolder");
                MyAutoBackupMovieFolder.Help = new LangText("~AutoBackupMovieFolderHelp");
                MyAutoBackupMovieFolder.Value = SoftwareSettings.GetBoolean("AutoBackupMovieFolder", false);
                MyBox.Controls.Add(MyAutoBackupMovieFolder);
                LM.AddInput(MyAutoBackupMovieFolder);
                MyAutoBackupMovieFolder.OnChanged += new VObject(MyAutoBackupMovieFolder_OnChanged);

                // The custom folder is visible only when backups are on and are not kept beside
                // the movie: AutoBackup true with AutoBackupMovieFolder false shows it, every
                // other combination hides it.
                MyAutoBackupFolder.Visible = MyAutoBackup.Value && !MyAutoBackupMovieFolder.Value;
                MyAutoBackupFolder.Name = new LangText("~AutoBackupFolder");
                MyAutoBackupFolder.Help = new LangText("~AutoBackupFolderHelp");
                // With nothing stored, the default is MyDocumentsFolder, a separator,
                // FullSoftwareName followed by " Backup", and a trailing separator; for a name N
                // on Windows that is "<MyDocumentsFolder>\N Backup\".
                MyAutoBackupFolder.Value = SoftwareSettings.GetString("AutoBackupFolder", SystemInformation.MyDocumentsFolder + System.IO.Path.DirectorySeparatorChar + SoftwareSettings.FullSoftwareName + " Backup" + System.IO.Path.DirectorySeparatorChar);
                MyBox.Controls.Add(MyAutoBackupFolder);
                LM.AddInput(MyAutoBackupFolder);
                MyAutoBackupFolder.OnChanged += new VObject(MyAutoBackupFolder_OnChanged);

            }

            // This gap and the proxy group sit outside the Keyboard.F5 checks, so they always
            // appear.
            MyBox.Controls.Add(LM.CreateGap());
            MyOverrideProxy.Name = new LangText("~OverrideProxy");
            MyOverrideProxy.Help = new LangText("~OverrideProxyHelp");
            MyOverrideProxy.Value = SoftwareSettings.GetBoolean("OverrideProxy", false);
            MyBox.Controls.Add(MyOverrideProxy);
            LM.AddInput(MyOverrideProxy);
            MyOverrideProxy.OnChanged += new VObject(MyOverrideProxy_OnChanged);

            MyProxyAddress.Name = new LangText("~ProxyAddress");
            MyProxyAddress.Help = new LangText("~ProxyAddressHelp");
            MyProxyAddress.Value = SoftwareSettings.GetString("ProxyAddress");
            MyBox.Controls.Add(MyProxyAddress);
            LM.AddInput(MyProxyAddress);
            MyProxyAddress.OnChanged += new VObject(MyProxyAddress_OnChanged);

            MyProxyPort.Name = new LangText("~ProxyPort");
            MyProxyPort.Help = new LangText("~ProxyPortHelp");
            MyProxyPort.Value = SoftwareSettings.GetInteger("ProxyPort", 80);
            MyBox.Controls.Add(MyProxyPort);
            LM.AddInput(MyProxyPort);
            MyProxyPort.OnChanged += new VObject(MyProxyPort_OnChanged);


            MyOverrideAuth.Name = new LangText("~OverrideAuth");
            MyOverrideAuth.Help = new LangText("~OverrideAuthHelp");
            MyOverrideAuth.Value = SoftwareSettings.GetBoolean("OverrideAuth", false);
            MyBox.Controls.Add(MyOverrideAuth);
            LM.AddInput(MyOverrideAuth);
            MyOverrideAuth.OnChanged += new VObject(MyOverrideAuth_OnChanged);


            MyAuthUsername.Name = new LangText("~AuthUsername");
            MyAuthUsername.Help = new LangText("~AuthUsernameHelp");
            MyAuthUsername.Value = SoftwareSettings.GetString("AuthUsername");
            MyBox.Controls.Add(MyAuthUsername);
            LM.AddInput(MyAuthUsername);
            MyAuthUsername.OnChanged += new VObject(MyAuthUsername_OnChanged);


            MyAuthPassword.Name = new LangText("~AuthPassword");
            MyAuthPassword.Help = new LangText("~AuthPasswordHelp");
            // The stored password passes through Tools.F102 before it is shown, and
            // MyAuthPassword_OnChanged passes the typed value through Tools.F101 before storing,
            // so the stored and shown forms are not the same string.
            MyAuthPassword.Value = Tools.F102(SoftwareSettings.GetString("AuthPassword"));
            MyBox.Controls.Add(MyAuthPassword);
            LM.AddInput(MyAuthPassword);
            MyAuthPassword.OnChanged += new VObject(MyAuthPassword_OnChanged);
            MyAuthPassword.Password = true;

            // Dependent visibility is set once every input exists; MyOverrideAuth_OnChanged and
            // MyOverrideProxy_OnChanged reapply the same rules on each change.
            MyAuthUsername.Visible = MyOverrideAuth.Value;
            MyAuthPassword.Visible = MyOverrideAuth.Value;
            MyProxyAddress.Visible = MyOverrideProxy.Value;
            MyProxyPort.Visible = MyOverrideProxy.Value;
            // These application events keep the page in step with changes made elsewhere; they are
            // subscribed last, after every input they may touch has been built.
            DrarevexSettings.OnLanguageChanged += new VEmpty(DrarevexSettings_OnLanguageChanged);
            Art.OnInterfaceSizeChanged += new VEmpty(Art_OnInterfaceSizeChanged);
            ArtColors.OnToolbarIconsChanged += new VEmpty(ArtColors_OnToolbarIconsChanged);
            SoftwareSettings.OnStartPageChanged+=new VEmpty(SoftwareSettings_OnStartPageChanged);

        }

        /// <summary>
        /// Writes the query to the console, asks the host form to show the Help tab with the same
        /// query, then still returns the base class result.
        /// </summary>
        public override int Search(string Query)
        {
            System.Console.WriteLine("Search Help "+Query);
            this.Controls.HostForm.ShowTab("Help", Query);
            return base.Search(Query);
        }

        /// <summary>
        /// Refreshes the shown choice when the start page is changed outside this page.
        /// </summary>
        void SoftwareSettings_OnStartPageChanged()
        {
            MyStartup.Value = SoftwareSettings.StartPage.ToString();
        }

        /// <summary>
        /// The listener is removed around the setter so that, if setting StartPage raises
        /// OnStartPageChanged, this page does not push the value back into MyStartup while handling
        /// its own change; it is added again afterward. Enum.Parse throws if the selection is not a
        /// StartPageTypes name, and nothing here catches it.
        /// </summary>
        void MyStartup_OnChanged(object Value)
        {
            SoftwareSettings.OnStartPageChanged -= new VEmpty(SoftwareSettings_OnStartPageChanged);
            SoftwareSettings.StartPage = (StartPageTypes)Enum.Parse(typeof(StartPageTypes), MyStartup.Value);
            SoftwareSettings.OnStartPageChanged += new VEmpty(SoftwareSettings_OnStartPageChanged);
            
        }

        void MyScriptTimeout_OnChanged(object Value)
        {
            // The value is stored before Evaluate.UpdateTimeout is called, so that call runs with
            // the new setting already in place; Save comes last.
            SoftwareSettings.SetInteger("ScriptTimeout", MyScriptTimeout.Value);
            Common.Scripting.Evaluate.UpdateTimeout();
            SoftwareSettings.Save();
        }

        void ArtColors_OnToolbarIconsChanged()
        {
            // Writes only when the string differs, so an unchanged icon setting leaves MyIcons
            // untouched.
            if (MyIcons.Value != ArtColors.ToolbarIcons.ToString())
            {
                MyIcons.Value = ArtColors.ToolbarIcons.ToString();
            }
        }

        void MyAuthPassword_OnChanged(object Value)
        {
            // Tools.F101 on the way in matches Tools.F102 on the way out in the constructor.
            SoftwareSettings.SetString("AuthPassword", Tools.F101(MyAuthPassword.Value));
            SoftwareSettings.Save();
        }

        void MyAuthUsername_OnChanged(object Value)
        {
            SoftwareSettings.SetString("AuthUsername", MyAuthUsername.Value);
            SoftwareSettings.Save();
        }

        void MyProxyPort_OnChanged(object Value)
        {
            SoftwareSettings.SetInteger("ProxyPort", MyProxyPort.Value);
            SoftwareSettings.Save();
        }

        void MyProxyAddress_OnChanged(object Value)
        {
            SoftwareSettings.SetString("ProxyAddress", MyProxyAddress.Value);
            SoftwareSettings.Save();
        }

        /// <summary>
        /// After the flag is saved, the username and password rows follow it, and OnResize
        /// recomputes the layout for the new set of visible inputs.
        /// </summary>
        void MyOverrideAuth_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("OverrideAuth", MyOverrideAuth.Value);
            SoftwareSettings.Save();
            MyAuthUsername.Visible = MyOverrideAuth.Value;
            MyAuthPassword.Visible = MyOverrideAuth.Value;
            
            OnResize();
        }

        /// <summary>
        /// Same pattern as MyOverrideAuth_OnChanged, applied to the address and port rows.
        /// </summary>
        void MyOverrideProxy_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("OverrideProxy", MyOverrideProxy.Value);
            SoftwareSettings.Save();
            MyProxyAddress.Visible = MyOverrideProxy.Value;
            MyProxyPort.Visible = MyOverrideProxy.Value;
            OnResize();

        }

        void MyUpdates_OnChanged(object Value)
        {
            // Reverse of the prefix added in the constructor: "CheckWeekly" is stored as "Weekly".
            SoftwareSettings.SetString("CheckForUpdates", MyUpdates.Value.Replace("Check", ""));
            SoftwareSettings.Save();

        }

        /// <summary>
        /// A size change made elsewhere only triggers a new layout; MyInterfaceSize's own value is
        /// not refreshed here.
        /// </summary>
        void Art_OnInterfaceSizeChanged()
        {
            OnResize();

        }

        void MyInterfaceSize_OnChanged(object Value)
        {
            // No settings key is written here; the value goes to Art.InterfaceSize and then the
            // settings are saved.
            Art.InterfaceSize = (int)MyInterfaceSize.Value;
            SoftwareSettings.Save();
        }

        void DrarevexSettings_OnLanguageChanged()
        {
            // Only Invalidate is called after a language change; no input values are reloaded.
            Invalidate();
        }

        void MyRestart_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("RestartOnFatalError", MyRestart.Value);
            SoftwareSettings.Save();
        }

        /// <summary>
        /// The change is made between DrarevexSettings.StartRender and EndRender. The empty catch
        /// means EndRender always runs, and if Enum.Parse fails neither ArtColors nor the stored
        /// setting changes.
        /// </summary>
        void MyIcons_OnChanged(object Value)
        {
            DrarevexSettings.StartRender();
            string I = MyIcons.Value;
            try
            {
                ArtColors.ToolbarIcons = (ToolbarIcons)Enum.Parse(typeof(ToolbarIcons), I, true);
                SoftwareSettings.SetString("ToolbarIcons", I);
                SoftwareSettings.Save();
            }
            catch
            { }

            DrarevexSettings.EndRender(); 
        }

        /// <summary>
        /// The new position is assigned before Art.ResizeInterface is called, both inside the
        /// StartRender and EndRender pair; the position is not written to the settings here.
        /// </summary>
        void MyToolbar_OnChanged(object Value)
        {
            DrarevexSettings.StartRender();
            string V = MyToolbar.Value;
            Art.ToolbarPosition = V;
            Art.ResizeInterface();
            DrarevexSettings.EndRender();

        }

        /// <summary>
        /// Spaces are removed before parsing, so "Two Words" becomes "TwoWords"; if parsing or the
        /// setter throws, the exception is logged and DrarevexSettings.Language keeps its earlier
        /// value.
        /// </summary>
        void MyLanguages_OnChanged(object Value)
        {
            try
            {
                DrarevexSettings.Language = (LanguageNames)Enum.Parse(typeof(LanguageNames), MyLanguages.Value.Replace(" ", ""));
                Tools.WriteLine("New Language " + DrarevexSettings.Language);
            }
            catch (Exception e)
            {
                Tools.WriteLine(e.ToString());
            }

        }

        void MyAutoSaveMinutes_OnChanged(object Value)
        {
            // A value of 0 is raised to 1 and written back into the input before it is stored; the
            // broadcast key is "AutoSave" for both the flag and the minutes.
            if (MyAutoSaveMinutes.Value < 1)
            {
                MyAutoSaveMinutes.Value = 1;
            }
            SoftwareSettings.SetInteger("AutoSaveMinutes", MyAutoSaveMinutes.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AutoSave");
        }

        void MyAutoBackupRevisions_OnChanged(object Value)
        {
            // A value of 1 is raised to 2 before storing; the upper bound of 100 rests on the
            // input's Max alone.
            if (MyAutoBackupRevisions.Value < 2)
            {
                MyAutoBackupRevisions.Value = 2;
            }
            SoftwareSettings.SetInteger("AutoBackupRevisions", MyAutoBackupRevisions.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AutoBackup");
        }

        /// <summary>
        /// The flag is saved and broadcast before the minutes row is shown or hidden; OnResize runs
        /// last.
        /// </summary>
        void MyAutoSave_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("AutoSave", MyAutoSave.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AutoSave");
            MyAutoSaveMinutes.Visible = MyAutoSave.Value;
            OnResize();
        }

        /// <summary>
        /// The folder row depends on both flags, so it is recomputed here as well as in
        /// MyAutoBackupMovieFolder_OnChanged.
        /// </summary>
        void MyAutoBackup_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("AutoBackup", MyAutoBackup.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AutoBackup");
            MyAutoBackupRevisions.Visible = MyAutoBackup.Value;
            MyAutoBackupMovieFolder.Visible = MyAutoBackup.Value;
            MyAutoBackupFolder.Visible = MyAutoBackup.Value && !MyAutoBackupMovieFolder.Value;
            OnResize();
        }

        void MyAutoBackupMovieFolder_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("AutoBackupMovieFolder", MyAutoBackupMovieFolder.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AutoBackup");
            MyAutoBackupFolder.Visible = MyAutoBackup.Value && !MyAutoBackupMovieFolder.Value;
            // When the custom folder becomes visible, it is created if it does not exist; any
            // exception from Directory.Exists or CreateDirectory is swallowed, and the setting
            // stays saved either way.
            if (MyAutoBackupFolder.Visible)
            {
                try
                {
                    if (!System.IO.Directory.Exists(MyAutoBackupFolder.Value))
                    {
                        System.IO.Directory.CreateDirectory(MyAutoBackupFolder.Value);
                    }
                }
                catch
                { }

            }
            
            OnResize();
        }

        /// <summary>
        /// Stores the folder and broadcasts under "AutoBackup", like the other backup inputs; the
        /// folder is not created here.
        /// </summary>
        void MyAutoBackupFolder_OnChanged(object Value)
        {
            SoftwareSettings.SetString("AutoBackupFolder", MyAutoBackupFolder.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AutoBackup");
        }

        /// <summary>
        /// Saved and broadcast under its own key, the same pattern as the MaxBase64Size and
        /// AllowTab handlers below.
        /// </summary>
        void MyAllowIndividualOutput_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("AllowIndividualOutput", MyAllowIndividualOutput.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AllowIndividualOutput");
        }

        void MyMaxBase64Size_OnChanged(object Value)
        {
            SoftwareSettings.SetInteger("MaxBase64Size", MyMaxBase64Size.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "MaxBase64Size");
        }

        void MyAllowTab_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("AllowTab", MyAllowTab.Value);
            SoftwareSettings.Save();
            GlobalChange.ChangeValue(null, "AllowTab");
        }

      

        /// <summary>
        /// The three display toggles below are only saved; none of them calls
        /// GlobalChange.ChangeValue.
        /// </summary>
        void MyShowMovieControls_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("ShowMovieControls", MyShowMovieControls.Value);
            SoftwareSettings.Save();
        }

        void MyShowWebBrowser_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("ShowWebBrowser", MyShowWebBrowser.Value);
            SoftwareSettings.Save();
        }

        void MyShowVideoPlayer_OnChanged(object Value)
        {
            SoftwareSettings.SetBoolean("ShowVideoPlayer", MyShowVideoPlayer.Value);
            SoftwareSettings.Save();
        }

        /// <summary>
        /// The suffix added in the constructor is stripped, the interface is applied by name, and
        /// then the bare name is stored under "Interface".
        /// </summary>
        void MyInterface_OnChanged(object Value)
        {
            string I = MyInterface.Value.Replace("Interface", "");
            ArtColors.SetInterfaceFromName(I);
            SoftwareSettings.SetString("Interface", I);
            SoftwareSettings.Save();
        }

        /// <summary>
        /// Rendering is off while sizes change. MyBox is narrower than the page by the scroll bar
        /// width, with a floor of 225: a width of 600 with a 17-pixel bar gives W = 583, and a
        /// width of 200 gives W = max(225, 183) = 225. LM then gives the height for that width, and
        /// MyBox is arranged at that size.
        /// </summary>
        protected override void OnResize()
        {
            Rendering = false;
            MyScroll.Size = Size;
            int W = Math.Max(225, Size.Width - SystemInformation.VerticalScrollBarWidth);
            int H = LM.GetFormHeight(W);
            MyBox.Size = new Drarevex.Core.HCSize(W, H);
            LM.Arrange(new Drarevex.Core.HCRectangle(0, 0, W, H));
            Rendering = true;
        }

    }


}
