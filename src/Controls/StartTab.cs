/*
 * Builds the start page: a vertical stream of headings and buttons (new, open, recent files, help,
 * demos, purchase, tutorials, contact), a menu for the launch choice, and a news column. Clicks
 * become string events that the host handles. The news feed is fetched on a background thread the
 * first time the tab paints, then added as controls and laid out on the UI thread. OnResize packs
 * headings and buttons into fixed-width columns above a bottom strip and gives the news the
 * remaining width, a page at a time with NextListButtons to page through it. A language change
 * tears everything down and rebuilds it.
 */
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;
using Drarevex.Core.Xml;
using System;
using Drarevex.Common.Controls;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace DalraNia.Controls
{
	class StartTab : MultiTabControl
	{
        /// <summary>
        /// Each event carries the clicked entry's Id: a tutorial key, a command name, a recent file
        /// path or a demo reference.
        /// </summary>
        public event VString OnTutorialPress;
        public event VString OnMenuPress;
        public event VString OnRecentPress;
        public event VString OnDemoPress;

        StartLabel MyNews = new StartLabel(new LangText("~Blog"));

        StartLabel MyOnStart = new StartLabel(new LangText("~StartPageShowStart"));

        /// <summary>
        /// Headings and buttons in display order. OnResize walks this list in order, and each
        /// StartLabel may begin a new column.
        /// </summary>
        List<HCControl> MyButtons = new List<HCControl>();

        /// <summary>
        /// News items built by TLoadBlog; they are laid out to the right of the button columns.
        /// </summary>
        List<HCControl> MyBlog = new List<HCControl>();

        /// <summary>
        /// Counts language changes, so a news load started before one adds nothing.
        /// </summary>
        volatile int BlogGeneration = 0;

        HCButton MyMore = new HCButton();
        PopupMenu MyMenu = new PopupMenu();

        /// <summary>
        /// Fixed column width in pixels, shared by every heading and button.
        /// </summary>
        int ItemWidth = 200;

		public StartTab() {
            IsSolid = true;

            MyMore.Symbol = Symbols.Menu;
            MyMore.Arrangement = ButtonArrangements.Icon;
            MyMore.Click += MyMore_Click;

            string StartPage = SoftwareSettings.GetString("StartPage", "StartPageShowStart");

            MyMenu.AddItem(new HCMenuItem("~StartPageShowStart", "StartPageShowStart", null, OnStartMenu));
            MyMenu.AddItem(new HCMenuItem("~StartPageShowLastMovie", "StartPageShowLastMovie", null, OnStartMenu));
            MyMenu.AddItem(new HCMenuItem("~StartPageShowNewMovie", "StartPageShowNewMovie", null, OnStartMenu));
            MyMenu.AddItem(new HCMenuItem("~StartPageShowNothing", "StartPageShowNothing", null, OnStartMenu));

            // Ticks the saved launch choice before the change event is hooked, so the menu is
            // correct from the start.
            UpdateStartPage();

            ImageCache.OnImageLoaded += DemoButton_OnImageLoaded;
            Art.OnInterfaceSizeChanged += Art_OnInterfaceSizeChanged;
            DrarevexSettings.OnLanguageChanged += DrarevexSettings_OnLanguageChanged;
            SoftwareSettings.OnStartPageChanged += UpdateStartPage;

            LoadButtons();
		}

        /// <summary>
        /// Opens the Help tab with the query before running the base search.
        /// </summary>
        public override int Search(string Query) {
            Console.WriteLine("Search Help " + Query);
            Controls.HostForm.ShowTab("Help", Query);
            return base.Search(Query);
        }

        /// <summary>
        /// Ticks the menu item whose Id equals the current StartPage enum name and shows the
        /// matching translation key, for example "~StartPageShowNewMovie", beside the menu button.
        /// </summary>
        void UpdateStartPage() {
            for (int c = 0; c < MyMenu.Count; c ++) {
                MyMenu[c].Checked = MyMenu[c].Id == SoftwareSettings.StartPage.ToString();
            }

            MyOnStart.Title = new LangText("~" + SoftwareSettings.StartPage);
        }

        /// <summary>
        /// The change handler is unhooked while StartPage is set, so UpdateStartPage runs once
        /// explicitly instead of again through the event. Enum.Parse ignores case.
        /// </summary>
        void OnStartMenu(object Sender, string Value) {
            SoftwareSettings.OnStartPageChanged -= UpdateStartPage;
            SoftwareSettings.StartPage = (StartPageTypes)Enum.Parse(typeof(StartPageTypes), Value, true);
            UpdateStartPage();
            SoftwareSettings.OnStartPageChanged += UpdateStartPage;
        }

        void MyMore_Click(object Value) {
            Controls.HostForm.ShowPopup(MyMenu, MyMore, new HCPoint(MyMore.Width / 2, MyMore.Height / 2));
        }

        /// <summary>
        /// Controls.Clear also removes MyNews, MyOnStart and MyMore, and LoadButtons adds them
        /// back. Resetting Loaded makes the next paint fetch the news again for the new language,
        /// whose cache file is separate.
        /// </summary>
        void DrarevexSettings_OnLanguageChanged() {
            Rendering = false;
            BlogGeneration++;
            Loaded = false;
            Controls.Clear();
            MyButtons.Clear();
            MyBlog.Clear();
            MyNewsPage = 0;
            LoadButtons();
            OnResize();
            Rendering = true;
        }

        void LoadButtons() {
            MyNews.Bold = true;
            Controls.Add(MyNews);

            Controls.Add(MyOnStart);

            Controls.Add(MyMore);



            AddButton("~NewHelp", "New", "New");
            AddButton("~OpenHelp", "Open", "Open");
            // First checks whether any stored recent path still exists, so the "Recent" heading
            // appears only when at least one entry will follow it.
            bool RecentFound = false;
            string fn = null;
            for (int a = 0; a < SoftwareSettings.RecentMax; a++) {
                fn = SoftwareSettings.GetString("Recent" + (a + 1).ToString());
                if (fn != null && File.Exists(fn)) {
                    RecentFound = true;
                    break;
                }
            }
            if (RecentFound) {
                AddLabel("~Recent");
                // At most 12 recent slots are read; paths whose files no longer exist are skipped.
                for (int a = 0; a < SoftwareSettings.RecentMax && a < 12; a++) {
                    fn = SoftwareSettings.GetString("Recent" + (a + 1).ToString());
                    if (fn != null && File.Exists(fn)) {
                        StartButton sb = new StartButton("Document", new LangText(Path.GetFileName(fn)));
                        sb.Id = fn;
                        sb.Click += Recent_Click;
                        MyButtons.Add(sb);
                        Controls.Add(sb);
                    }
                }
            }

            AddLabel("~HelpTutorial1Title");


            AddButton("~HelpHelp", "Help", "Help");
            AddButton("~DemosHelp", "Demos", "Download");

            // At most one purchase button is added: TryPro when Keyboard.F5 is false, otherwise
            // BuyNow when Keyboard.F6 is false, otherwise none.
            if (!Keyboard.F5) {
                AddButton("~TryProHelp", "TryPro", "BuyFull");
            } else if (!Keyboard.F6) {
                AddButton("~BuyNowHelp", "BuyNow", "Lock");
            }

            // Each number forms a key such as "~HelpTutorial19Title" for the title and
            // "HelpTutorial19Title" as the Id passed to OnTutorialPress.
            int[] Ids = new int[] { 1, 19, 21, 4, 20, 22, 31, 26, 30, 23, 16, 24 };

            AddLabel("~PopularTutorials");
            for (int a = 0; a < Ids.Length; a++) {
                AddTutorial("~HelpTutorial" + Ids[a] + "Title", "HelpTutorial" + Ids[a] + "Title", "HelpDocument");
            }

            AddLabel("Vendor Team");
            AddButton("www.vendor.example", "Drarevex", "Drarevex");
            AddButton("info@vendor.example", "EMail", "EMail");
            AddButton("Twitter", "Twitter", "Twitter");
            AddButton("Facebook", "Facebook", "Facebook");
            AddButton("Google+", "Google+", "Google+");
            AddButton("~Forum", "Forum", "Feedback");
        }

        void Art_OnInterfaceSizeChanged() {
            OnResize();
        }

        /// <summary>
        /// Image-loaded notices may arrive on another thread, so the repaint is marshalled to the
        /// UI thread when needed.
        /// </summary>
        void DemoButton_OnImageLoaded(string Url) {
            if (InvokeRequired) {
                Invoke((VEmpty)Invalidate);
            } else {
                Invalidate();
            }
        }

		void AddTutorial(string Title, string Id, string Image) {
            StartButton b = new StartButton(Image, new LangText(Title));
            b.Id = Id;
            b.Click += TutorialButton_Click;
            MyButtons.Add(b);
            Controls.Add(b);
		}

        /// <summary>
        /// Painting is switched off while the listener runs and switched back on afterwards.
        /// </summary>
        void TutorialButton_Click(object Value) {
            if (OnTutorialPress != null) {
                Rendering = false;
                Tools.Track(Tools.PlatformCode + "StartTutorial");
                OnTutorialPress(((StartButton)Value).Id);
                Rendering = true;
            }
        }

        void AddButton(string Title, string Id, string Image) {
            StartButton b = new StartButton(Image, new LangText(Title));
            b.Id = Id;
            b.Click += Button_Click;
            MyButtons.Add(b);
            Controls.Add(b);
        }

        void AddLabel(string Title) {
            StartLabel b = new StartLabel(new LangText(Title));
            Controls.Add(b);
            MyButtons.Add(b);
        }

        void Button_Click(object Value) {
            if (OnMenuPress != null) {
                Rendering = false;
                Tools.Track(Tools.PlatformCode + "Start" + ((StartButton)Value).Id);
                OnMenuPress(((StartButton)Value).Id);
                Rendering = true;
            }
        }

        void Recent_Click(object Value) {
            if (OnRecentPress != null) {
                Rendering = false;
                Tools.Track(Tools.PlatformCode + "StartRecent");
                OnRecentPress(((StartButton)Value).Id);
                Rendering = true;
            }
        }

        /// <summary>
        /// The first paint after construction or a language change starts the news download, so the
        /// feed is fetched only once the tab is shown.
        /// </summary>
        public override void OnRender(HCEvent e) { 

            e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, new HCRectangle(0, 0, Width, Height));

            if (!Loaded) {
                LoadBlog();
            }

            base.OnRender(e);
        }

        bool Loaded = false;
        /// <summary>
        /// The Loaded flag lets only one download thread start per load cycle.
        /// </summary>
        void LoadBlog() {
            if (!Loaded) {
                Loaded = true;
                ThreadStart Start = new ThreadStart(TLoadBlog);
                Thread Loader = new Thread(Start);
                Loader.Start();
            }
        }

        /// <summary>
        /// The cache file is per language. A cached copy is used as is if it was written less than
        /// six hours ago; otherwise a fresh copy is downloaded and saved. For example, if the file
        /// was written at 09:00, a load at 14:00 reads the cache and one at 15:30 downloads.
        /// Download errors are swallowed.
        /// </summary>
        void TLoadBlog() {
            int Generation = BlogGeneration;
            try {
            string Feed = null;

            string CacheFile = SoftwareSettings.AppDirectory + "Bloga" + DrarevexSettings.Language + ".xml";
            if (File.Exists(CacheFile)) {
                FileInfo CacheInfo = new FileInfo(CacheFile);
                DateTime Now = DateTime.Now;
                if (Now > CacheInfo.LastWriteTime.AddHours(6)) {
                    try {
                        Console.WriteLine("Download Blog");
                        Feed = Tools.DownloadText("http://www.vendor.example/?S=RSS&P=News&Language=" + DrarevexSettings.Language);
                        HCIO.Save(CacheFile, Feed);
                    } catch {
                    }
                }
            } else {
                try {
                    Console.WriteLine("Download Blog");
                    Feed = Tools.DownloadText("http://www.vendor.example/?S=RSS&P=News&Language=" + DrarevexSettings.Language);
                    HCIO.Save(CacheFile, Feed);
                } catch {
                }
            }

            // When nothing was downloaded, either because the cache is fresh or the download
            // failed, the cache file is read even if it is stale.
            if (Feed == null || Feed.Length == 0) {
                if (File.Exists(CacheFile)) {
                    Console.WriteLine("Cached Blog");
                    Feed = HCIO.Load(CacheFile);
                }
            }

            // With no feed text there is nothing to add, and the layout is left unchanged.
            if (Feed == null || Feed.Length == 0) {
                return;
            }

            XmlDocument Document = new XmlDocument();
            Document.LoadXml(Feed);
            // Each RSS "item" element becomes one StartBlog control in feed order.
            List<XmlNode> Items = Document.GetElementsByTagName("item");
            StartBlog Blog;
            List<HCControl> Blogs = new List<HCControl>();
            for (int a = 0; a < Items.Count; a++) {
                Blog = new StartBlog(Items[a]);
                Blogs.Add(Blog);
                // Only items with a reference get a click handler.
                if (!string.IsNullOrEmpty(Blog.Reference)) {
                    Blog.OnClickReference += SB_OnClickReference;
                }
            }


            // The items are added, laid out and repainted on the UI thread.
            if (InvokeRequired) {
                Invoke((VEmpty)(() => AddBlog(Blogs, Generation)));
            } else {
                AddBlog(Blogs, Generation);
            }
            } catch (ObjectDisposedException) {
            } catch (Exception Error) {
                // Disposal during loading is ignored silently; any other error, including
                // malformed XML, is reported through TrackError.
                Tools.TrackError("Blog " + Error.ToString());
            }
        }

        /// <summary>
        /// A reference starting with "help:" opens a tutorial with the prefix stripped; for
        /// example, "help:HelpTutorial4Title" gives "HelpTutorial4Title". A reference ending in
        /// ".hani" goes whole to OnDemoPress, and anything else is only tracked.
        /// </summary>
        void SB_OnClickReference(object Value1, string Value2) {
            if (Value2.StartsWith("help:")) {
                Rendering = false;
                if (OnTutorialPress != null) {
                    OnTutorialPress(Value2.Substring(5));
                }
                Rendering = true;
            } else if (Value2.EndsWith(".hani")) {
                if (OnDemoPress != null) {
                    OnDemoPress(Value2);
                }
            } else {
                Tools.Track(Tools.PlatformCode + "Unknown ClickRef " + Value2);
            }
        }

        /// <summary>
        /// The page of news shown, from 0, and the buttons under the news that go to the pages
        /// before and after it.
        /// </summary>
        int MyNewsPage = 0;
        List<NextListButton> MyNewsButtons = new List<NextListButton>();

        /// <summary>
        /// Puts the news of the shown page in a column from Top down, each item Rows rows tall
        /// with Gap below it, as many as fit above a strip two rows high at the bottom margin; the
        /// other items are hidden. In that strip sit a button back when a page comes before and a
        /// button on when items are left after.
        /// </summary>
        void PlaceNews(int Left, int Top, int NewWidth, int Rows, int Gap) {
            int Bottom = Height - Art.MenuItemHeight - Art.NestItemHeight * 2;
            int Step = Art.NestItemHeight * Rows + Gap;
            int PerPage = Math.Max(1, (Bottom - Top) / Step);
            for (int a = 0; a < MyBlog.Count; a++) {
                int Row = a - MyNewsPage * PerPage;
                MyBlog[a].Bounds = new HCRectangle(Left, Top + Row * Step, NewWidth, Art.NestItemHeight * Rows);
                MyBlog[a].Visible = Row >= 0 && Row < PerPage;
            }
            if (MyNewsPage > 0) {
                AddNewsButton(MyNewsPage, false, new HCRectangle(Left, Bottom, Art.NestItemHeight * 3, Art.NestItemHeight * 2));
            }
            if ((MyNewsPage + 1) * PerPage < MyBlog.Count) {
                AddNewsButton(MyNewsPage + 2, true, new HCRectangle(Left + NewWidth - Art.NestItemHeight * 3, Bottom, Art.NestItemHeight * 3, Art.NestItemHeight * 2));
            }
        }

        /// <summary>
        /// Adds a button that shows the news page Page (counted from 1).
        /// </summary>
        void AddNewsButton(int Page, bool Forwards, HCRectangle Bounds) {
            NextListButton Button = new NextListButton(Page, Forwards);
            Button.Bounds = Bounds;
            Button.Click += delegate {
                MyNewsPage = Page - 1;
                Arrange();
            };
            MyNewsButtons.Add(Button);
            Controls.Add(Button);
        }

        /// <summary>
        /// Adds the news items of the load that Generation started, unless the language changed
        /// since or an earlier load already added its items, and lays them out.
        /// </summary>
        private void AddBlog(List<HCControl> Blogs, int Generation) {
            if (Generation != BlogGeneration || MyBlog.Count > 0) {
                return;
            }
            for (int a = 0; a < Blogs.Count; a++) {
                MyBlog.Add(Blogs[a]);
                Controls.Add(Blogs[a]);
            }
            Arrange();
        }

        /// <summary>
        /// Recomputes all bounds with painting suspended, then repaints once.
        /// </summary>
        void Arrange() {
            Rendering = false;
            OnResize();
            Invalidate();
            Rendering = true;
        }

        /// <summary>
        /// Lays out the page. The menu button and the launch-choice label sit in a strip along the
        /// bottom edge. Headings and buttons fill columns ItemWidth wide from the top-left corner,
        /// moving right when a column runs out of room. The news column takes whatever width is
        /// left. Any error during layout is swallowed.
        /// </summary>
        protected override void OnResize() {
            try {
                HCGraphics g = CreateGraphics();
                if (g == null) {
                    return;
                }

                int TopGap = Art.MenuItemHeight;

                MyMore.Bounds = new HCRectangle(TopGap, Height - TopGap - Art.NestItemHeight, Art.NestItemHeight, Art.NestItemHeight);

                MyOnStart.Bounds = new HCRectangle(TopGap + Art.NestItemHeight + Art.Gap, Height - TopGap - Art.NestItemHeight + (int)(Art.TextHeight * 0.4), ItemWidth, Art.NestItemHeight);

                int Top = TopGap;
                int Left = TopGap;

                if (MyButtons.Count > 0) {
                    for (int a = 0; a < MyButtons.Count; a++) {
                        if (MyButtons[a] is StartLabel) {
                            // A heading starts a new column when fewer than five rows remain above
                            // the bottom strip, so it never sits alone at the foot of a column.
                            // With TopGap 20, NestItemHeight 24, Gap 4 and Height 400, this
                            // happens once Top + 120 > 352, that is, when Top is above 232.
                            if (Top + Art.NestItemHeight * 5 > Height - TopGap - Art.NestItemHeight - Art.Gap) {
                                Left += ItemWidth + TopGap;
                                Top = TopGap;
                            }
                            // Headings below the top of a column get an extra TopGap of space
                            // above them.
                            if (Top != TopGap) {
                                Top += TopGap;
                            }

                            MyButtons[a].Bounds = new HCRectangle(Left, Top, ItemWidth, Art.NestItemHeight);

                            // Entries pushed past the right or bottom margin are hidden rather
                            // than clipped.
                            MyButtons[a].Visible = MyButtons[a].Right <= Width - TopGap && MyButtons[a].Bottom <= Height - TopGap;

                            Top += Art.NestItemHeight;

                        } else if (MyButtons[a] is StartButton) {
                            int H = ((StartButton)MyButtons[a]).GetHeight(g, ItemWidth);

                            // A button wraps to a new column when Top plus one row would pass the
                            // bottom strip minus its own height. With the numbers above and H 24,
                            // it wraps once Top exceeds 328.
                            if (Top + Art.NestItemHeight > Height - TopGap - H - Art.Gap) {
                                Left += ItemWidth + TopGap;
                                Top = TopGap;
                            }


                            HCRectangle Rect = new HCRectangle(Left, Top, ItemWidth, H);

                            MyButtons[a].Bounds = Rect;
                            MyButtons[a].Visible = MyButtons[a].Right <= Width - TopGap && MyButtons[a].Bottom <= Height - TopGap;

                            Top += H + Art.Gap;
                        }
                    }
                }

                // The news column starts one column past the last button column. For example, with
                // TopGap 20, ItemWidth 200 and the last column at 460, Left becomes 680. A width
                // of 1000 then leaves 300 and the news is hidden, while a width of 1100 leaves 400
                // and gives 5-row items.
                if (MyBlog.Count > 0) {
                    foreach (NextListButton Old in MyNewsButtons) {
                        Old.Dispose();
                    }
                    MyNewsButtons.Clear();
                    int NewsHeight = (int)(Art.NestItemHeight * 1.5);
                    Left += ItemWidth + TopGap;
                    int NewWidth = Width - TopGap - Left;

                    // At 350 pixels or more, items are five rows tall with a double gap between
                    // them; from 301 to 349 they are four rows with a single gap; at 300 or less
                    // the heading and all items are hidden.
                    if (NewWidth >= 350) {
                        MyNews.Visible = true;
                        // The news heading starts half a row above the top margin and is 1.5 rows
                        // tall.
                        Top = TopGap - Art.NestItemHeight / 2;
                        MyNews.Bounds = new HCRectangle(Left, Top, NewWidth, NewsHeight);
                        Top += NewsHeight;
                        PlaceNews(Left, Top, NewWidth, 5, Art.Gap + Art.Gap);
                    } else if (NewWidth > 300) {
                        MyNews.Visible = true;
                        Top = TopGap - Art.NestItemHeight / 2;
                        MyNews.Bounds = new HCRectangle(Left, Top, NewWidth, NewsHeight);
                        Top += NewsHeight;
                        PlaceNews(Left, Top, NewWidth, 4, Art.Gap);
                    } else {
                        MyNews.Visible = false;
                        for (int a = 0; a < MyBlog.Count; a++) {
                            MyBlog[a].Visible = false;
                        }
                    }
                }
                
                g.Dispose();

            } catch {

            }
        }
	}
}
