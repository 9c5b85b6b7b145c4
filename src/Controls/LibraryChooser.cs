/*
 * Fills the list with one entry per asset library item, filtered by the IsSound, IsImage and
 * IsTimeline flags, and relays clicks as the item's name through OnSelectItem. Assigning Library
 * triggers Reload, which reads all four flags, so set the flags before assigning Library; changing
 * a flag later has no effect until Library is assigned again.
 */
using System;
using System.Windows.Forms;
using Drarevex.Common.Controls;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using System.Drawing.Drawing2D;

namespace DalraNia.Controls
{
    internal class LibraryChooser : Nest
	{
        public event VString OnSelectItem;

		public LibraryChooser()
			: base()
		{
            // Every item click from the base list is routed through LibraryChooser_OnSelect, which
            // raises OnSelectItem with the clicked item's Id.
            OnClickItem += new VNestItem(LibraryChooser_OnSelect);
		}

        private bool MyIsTimeline;
        public bool IsTimeline
        {
            get
            {
                return MyIsTimeline;
            }
            set
            {
                MyIsTimeline = value;
            }
        }

        /// <summary>
        /// Filter for the general branch of Reload only: when IsTimeline is off the item's
        /// AllowInMovie decides, otherwise its AllowInTimeline.
        /// </summary>
        private bool Allow(ILibraryItem Item)
        {
            if (!MyIsTimeline) return Item.AllowInMovie;
            else
            {
                return Item.AllowInTimeline;
            }
        }

        private bool MyAllowMulti = false;
        public bool AllowMulti
        {
            get
            {
                return MyAllowMulti;
            }
            set
            {
                MyAllowMulti = value;
            }
        }

        private bool MyIsSound = false;
        public bool IsSound
        {
            get
            {
                return MyIsSound;
            }
            set
            {
                MyIsSound = value;
            }
        }

        private bool MyIsImage = false;
        public bool IsImage
        {
            get
            {
                return MyIsImage;
            }
            set
            {
                MyIsImage = value;
            }
        }

		private void LibraryChooser_OnSelect(NestItem Item)
		{
			// The check skips raising the event when no handler is subscribed.
			if (OnSelectItem != null)
                OnSelectItem(Item.Id);
		}

		protected override void OnGotFocus()
		{
			base.OnGotFocus ();
		}

        private Library MyLibrary;
        public Library Library
        {
            get
            {
                return MyLibrary;
            }
            set
            {
                MyLibrary = value;
                // Every assignment rebuilds the list, even if the same library is assigned again;
                // assigning null leaves the list empty.
                Reload();
            }
        }

		private void Reload()
		{
            // Clearing first keeps repeated reloads from duplicating entries.
            this.Clear();
            if (MyLibrary != null)
            {
                NestItem Item;
                ILibraryItem LItem;
                string Name = null;
                for(int i=0;i<MyLibrary.Count;i++)
                {
                    // The integer indexer yields an item's name and the string indexer yields the
                    // item itself, so the name becomes each entry's Id.
                    Name = MyLibrary[i];
                    LItem = MyLibrary[Name];

                    // IsSound is checked before IsImage, so with both set only audio and timeline
                    // items appear; IsTimeline is not applied in either of these two branches.
                    if (IsSound)
                    {
                        if (MyLibrary.IsSound(Name) ||
                            LItem.Type == LibraryItemTypes.Timeline)
                        {
                            Item = new NestItem(null, new LangText(Name));
                            Item.Id = Name;
                            Item.Object = LItem;
                            // With AllowMulti each entry is switched to manual choosing with
                            // multi-choose allowed.
                            if (AllowMulti)
                            {
                                Item.ManualChoose = true;
                                Item.ManualAllowMultiChoose = true;
                            }
                            this.Add(Item);
                        }
                    }
                    else if (IsImage)
                    {
                        if (LItem.Type == LibraryItemTypes.Frames)
                        {
                            Item = new NestItem(null, new LangText(Name));
                            Item.Id = Name;
                            Item.Object = LItem;
                            if (AllowMulti)
                            {
                                Item.ManualChoose = true;
                                Item.ManualAllowMultiChoose = true;
                            }
                            this.Add(Item);
                        }
                    }
                    else if (!MyLibrary.IsSound(Name) &&
                                LItem.Type != LibraryItemTypes.Timeline &&
                                Allow(LItem))
                    {
                        // Items that disallow renaming get a default label instead of their name,
                        // but their Id is still the name, so clicks report it.
                        if (!LItem.AllowRename)
                            Item = new NestItem(null, default(LangText));
                        else
                            Item = new NestItem(null, new LangText(Name));
                        // The library is kept as the entry's State only for items that contain
                        // images.
                        if(LItem.ContainsImages)
                            Item.State =MyLibrary;
                        if (LItem is IEditableObject)
                        {
                            double d = ((IEditableObject)LItem).GetEditorImageRatio();
                            // A ratio of 1 adds no adjustment; for example, a ratio of 1.5 adds
                            // half of Art.NestItemHeight, while 0.5 subtracts half, truncated
                            // toward zero by the int cast.
                            if(d!=1)
                                Item.RenameAdjust = (int)(Art.NestItemHeight * (d-1));
                        }

                        Item.Id = Name;
                        Item.Object = LItem;
                        if (AllowMulti)
                        {
                            Item.ManualChoose = true;
                            Item.ManualAllowMultiChoose = true;
                        }
                        this.Add(Item);
                    }
                }
            }
		}
	}
}
