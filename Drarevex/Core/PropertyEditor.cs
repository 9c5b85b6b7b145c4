/*
 * Lists the editable properties of an object, each with an input that fits its type, and writes
 * changes back into the object with an undo step. Choices, custom editors and scripts are asked
 * of the owner through the events; OnGetScroll and OnSetScroll let the owner keep a scroll
 * position for each edited object.
 *
 * The properties shown are the public ones marked [Editable] whose Version is not above the
 * running major version (all of them on a debug PC), in the order the type declares them. A row
 * is shown while every boolean property named in Requires is true and every pair of RequiresValue
 * (a property name, then the text its value must have, or must not have after a "!"; for an enum
 * the value of that name) holds.
 * The inputs: bool a check box; int and Degrees a number box (Min to Max when given); double a
 * text box that takes numbers only; string a text box, or for a name ending in Image (or Icon),
 * Cursor, Ogg or Sound a drop-down of the library names that OnCustomChoice gives for
 * "#LibraryImage", "#LibraryCursor" or "#LibraryOgg"; enums a drop-down of their names, one a
 * value (language keys "~Name"); HCColor a colour swatch, with a second "~Opacity" slider for its alpha when
 * AllowAlpha is set; Percent and Easing a slider (Min to Max, or 0 to 100 and -100 to 100) that
 * sets the value when it is let go; WebFont a row for each [Editable] property of the font (a
 * change sets a changed copy of the font, so undo restores the old one); Script, CSS, XMLSource
 * and HTMLSource a button that raises OnScriptEdit (owner, its name, the property name, the kind
 * of text); any other type a button that hands the value to OnCustomEdit
 * and stores what comes back when it is another object. A library item that allows editing gets
 * an Edit button first, which hands the item itself to OnCustomEdit.
 * A change records the old value with UndoHistory.ChangeProperty, sets the property, announces it
 * with GlobalChange.ChangeValue(object, property name); any such announcement for the shown
 * object (the editor's own, undo's, the stage's) makes the editor read all values again.
 * The editor is as high as its rows; in a ScrollControl it takes the host's width (225 pixels at
 * least).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class PropertyEditor : HCControl, IScrollControl {
		public event StringArrayString OnCustomChoice;
		public event ObjectObject OnCustomEdit;
		public event VObjectStringStringParse OnScriptEdit;
		/// <summary>
		/// Raised after a new object is shown, so the owner can restore its scroll position.
		/// </summary>
		public event VEmpty OnGetScroll;
		/// <summary>
		/// Raised before the shown object is replaced, so the owner can store its scroll position.
		/// </summary>
		public event VEmpty OnSetScroll;

		object MyObject;
		string MyId;
		UndoHistory MyHistory;
		/// <summary>
		/// The rows, what says whether each row is offered and what reads each row's value from
		/// the object again.
		/// </summary>
		List<PropertyInput> Inputs = new List<PropertyInput>();
		List<Func<bool>> Offered = new List<Func<bool>>();
		List<VEmpty> Loaders = new List<VEmpty>();

		public PropertyEditor() {
			IsSolid = true;
			GlobalChange.OnValueChanged += GlobalChange_OnValueChanged;
		}

		protected override void Dispose(bool Disposing) {
			GlobalChange.OnValueChanged -= GlobalChange_OnValueChanged;
			base.Dispose(Disposing);
		}

		/// <summary>
		/// A change of the shown object, made here, by undo or redo, or on the stage, is shown
		/// at once.
		/// </summary>
		void GlobalChange_OnValueChanged(object Item, string Name) {
			if (Item != null && Item == MyObject) {
				Reload();
			}
		}

		/// <summary>
		/// Shows the properties of Value, named Id (the owner name OnScriptEdit gets; the type's
		/// language text when null). Library is the library Value belongs to; the names of the
		/// items its properties can refer to are asked of OnCustomChoice.
		/// </summary>
		public void SetObject(object Value, string Id, Library Library) {
			if (OnSetScroll != null) {
				OnSetScroll();
			}
			Rendering = false;
			foreach (PropertyInput Input in Inputs) {
				Controls.Remove(Input);
				if (IsHandleCreated) {
					BeginInvoke(new MethodInvoker(Input.Dispose));
				} else {
					Input.Dispose();
				}
			}
			Inputs.Clear();
			Offered.Clear();
			Loaders.Clear();
			MyObject = Value;
			MyId = Id;
			if (Value != null) {
				Build(Value);
			}
			Reload();
			Rendering = true;
			if (OnGetScroll != null) {
				OnGetScroll();
			}
		}

		public object GetObject() {
			return MyObject;
		}

		/// <summary>
		/// Reads the shown object's values again.
		/// </summary>
		public void Reload() {
			Rendering = false;
			foreach (VEmpty Loader in Loaders) {
				Loader();
			}
			Arrange();
			Rendering = true;
		}

		/// <summary>
		/// The history that changes made in the editor are recorded in.
		/// </summary>
		public void SetUndoHistory(UndoHistory History) {
			MyHistory = History;
		}

		void Build(object Target) {
			if (Target is ILibraryItem && ((ILibraryItem)Target).AllowEdit) {
				PropertyButton Edit = new PropertyButton();
				Edit.Text = new LangText("~Edit");
				Edit.OnClick += delegate(object Sender) {
					if (OnCustomEdit != null) {
						OnCustomEdit(Target);
					}
				};
				AddRow(Edit, delegate() { return true; }, delegate() { });
			}
			foreach (PropertyInfo Info in Target.GetType().GetProperties()) {
				EditableAttribute[] Found = (EditableAttribute[])Info.GetCustomAttributes(typeof(EditableAttribute), true);
				if (Found.Length > 0 && Info.CanRead && Info.CanWrite && (Found[0].Version <= Tools.Version.Major || Tools.IsDebugPC)) {
					AddProperty(Target, Info, Found[0]);
				}
			}
		}

		void AddRow(PropertyInput Input, Func<bool> Shown, VEmpty Loader) {
			Inputs.Add(Input);
			Offered.Add(Shown);
			Loaders.Add(Loader);
			Controls.Add(Input);
		}

		/// <summary>
		/// Adds the row (or rows) that edit the property Info of Target.
		/// </summary>
		void AddProperty(object Target, PropertyInfo Info, EditableAttribute Attribute) {
			AddProperty(Target, Info, Attribute, delegate() { return Info.GetValue(Target, null); }, delegate(object Value) { Apply(Target, Info, Value); }, delegate() { return IsShown(Target, Attribute); });
		}

		/// <summary>
		/// Adds the row (or rows) of a property of type Info.PropertyType named Info.Name: Read
		/// gives its value, Write takes a value the user entered and Shown says whether the row
		/// is offered. A font gets a row for each of its own editable properties; a change to one
		/// of them replaces the font with a changed copy, so undo gets the old font back.
		/// </summary>
		void AddProperty(object Target, PropertyInfo Info, EditableAttribute Attribute, Func<object> Read, VObject Write, Func<bool> Shown) {
			Type Kind = Info.PropertyType;
			if (Kind == typeof(WebFont)) {
				foreach (PropertyInfo Part in Kind.GetProperties()) {
					EditableAttribute[] Found = (EditableAttribute[])Part.GetCustomAttributes(typeof(EditableAttribute), true);
					if (Found.Length > 0 && Part.CanRead && Part.CanWrite) {
						PropertyInfo FontPart = Part;
						EditableAttribute PartAttribute = Found[0];
						AddProperty(Target, FontPart, PartAttribute,
							delegate() { return FontPart.GetValue(Read(), null); },
							delegate(object Value) {
								WebFont Copy = ((WebFont)Read()).Copy();
								FontPart.SetValue(Copy, Value, null);
								Write(Copy);
							},
							delegate() { return Shown() && IsShown(Read(), PartAttribute); });
					}
				}
				return;
			}
			bool Limited = Attribute.Min != 0 || Attribute.Max != 0;
			LangText Name = new LangText("~" + Info.Name);
			LangText Help = Attribute.Help == null ? null : new LangText(Attribute.Help);
			if (Kind == typeof(bool)) {
				PropertyBoolean Input = new PropertyBoolean();
				Input.OnChanged += delegate(object V) { Write(Input.Value); };
				AddRow(Input, Shown, delegate() { Input.Value = (bool)Read(); });
				Input.Name = Name;
				Input.Help = Help;
			} else if (Kind == typeof(int) || Kind == typeof(Degrees)) {
				PropertyInteger Input = new PropertyInteger();
				bool IsAngle = Kind == typeof(Degrees);
				Input.Min = Limited ? Attribute.Min : IsAngle ? -360 : int.MinValue;
				Input.Max = Limited ? Attribute.Max : IsAngle ? 360 : int.MaxValue;
				Input.OnChanged += delegate(object V) {
					Write(IsAngle ? (object)new Degrees(Input.Value) : Input.Value);
				};
				AddRow(Input, Shown, delegate() {
					object Value = Read();
					Input.Value = IsAngle ? (int)Math.Round(((Degrees)Value).Value) : (int)Value;
				});
				Input.Name = Name;
				Input.Help = Help;
			} else if (Kind == typeof(double)) {
				PropertyString Input = new PropertyString();
				VEmpty Loader = delegate() { Input.Value = ((double)Read()).ToString(CultureInfo.InvariantCulture); };
				Input.OnChanged += delegate(object V) {
					double NewValue;
					if (double.TryParse(Input.Value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out NewValue) && (!Limited || (NewValue >= Attribute.Min && NewValue <= Attribute.Max))) {
						Write(NewValue);
					} else {
						Loader();
					}
				};
				AddRow(Input, Shown, Loader);
				Input.Name = Name;
				Input.Help = Help;
			} else if (Kind == typeof(string) && ChoiceKey(Info.Name) != null && OnCustomChoice != null) {
				PropertyChoice Input = new PropertyChoice();
				string Key = ChoiceKey(Info.Name);
				Input.OnChanged += delegate(object V) { Write(Input.Value == "None" ? null : Input.Value); };
				AddRow(Input, Shown, delegate() {
					// The owner answers null while its own host is not yet attached (the movie tab
					// shows the movie before the main window wires it): no names then.
					string[] Names = OnCustomChoice(Key) ?? new string[0];
					List<LangText> Choice = new List<LangText>();
					Choice.Add(new LangText("~None"));
					foreach (string ItemName in Names) {
						if (ItemName != null) {
							Choice.Add(new LangText(ItemName));
						}
					}
					Input.Choice = Choice.ToArray();
					string Value = (string)Read();
					Input.Value = string.IsNullOrEmpty(Value) ? "None" : Value;
				});
				Input.Name = Name;
				Input.Help = Help;
			} else if (Kind == typeof(string)) {
				PropertyString Input = new PropertyString();
				Input.OnChanged += delegate(object V) { Write(Input.Value); };
				AddRow(Input, Shown, delegate() { Input.Value = (string)Read(); });
				Input.Name = Name;
				Input.Help = Help;
			} else if (Kind.IsEnum) {
				PropertyChoice Input = new PropertyChoice();
				List<LangText> Choice = new List<LangText>();
				foreach (string EnumName in EnumNames(Kind)) {
					Choice.Add(new LangText("~" + EnumName));
				}
				Input.Choice = Choice.ToArray();
				Input.OnChanged += delegate(object V) { Write(Enum.Parse(Kind, Input.Value)); };
				AddRow(Input, Shown, delegate() { Input.Value = EnumName(Kind, Read()); });
				Input.Name = Name;
				Input.Help = Help;
			} else if (Kind == typeof(HCColor)) {
				PropertyColor Input = new PropertyColor();
				Input.OnChanged += delegate(object V) { Write(Input.Value); };
				AddRow(Input, Shown, delegate() { Input.Value = (HCColor)Read(); });
				Input.Name = Name;
				Input.Help = Help;
				if (Attribute.AllowAlpha) {
					PropertyPercent Alpha = new PropertyPercent();
					Alpha.IsPercent = true;
					Alpha.NotifyOnRelease = true;
					Alpha.Min = 0;
					Alpha.Max = 100;
					Alpha.OnChanged += delegate(object V) {
						Write(new HCColor((int)Math.Round(Alpha.Value.Value * 255 / 100.0), (HCColor)Read()));
					};
					AddRow(Alpha, Shown, delegate() { Alpha.Value = new Percent((int)Math.Round(((HCColor)Read()).A * 100 / 255.0)); });
					Alpha.Name = new LangText("~Opacity");
					Alpha.Help = Help;
				}
			} else if (Kind == typeof(Percent) || Kind == typeof(Easing)) {
				PropertyPercent Input = new PropertyPercent();
				bool IsEasing = Kind == typeof(Easing);
				Input.Min = Limited ? Attribute.Min : IsEasing ? -100 : 0;
				Input.Max = Limited ? Attribute.Max : 100;
				Input.IsPercent = Attribute.IsPercent;
				Input.NotifyOnRelease = true;
				Input.OnChanged += delegate(object V) {
					Write(IsEasing ? (object)new Easing(Input.Value.Value) : new Percent(Input.Value.Value));
				};
				AddRow(Input, Shown, delegate() {
					object Value = Read();
					Input.Value = IsEasing ? new Percent((int)Math.Round(((Easing)Value).Value)) : (Percent)Value;
				});
				Input.Name = Name;
				Input.Help = Help;
			} else if (Kind == typeof(Script) || Kind == typeof(CSS) || Kind == typeof(XMLSource) || Kind == typeof(HTMLSource)) {
				PropertyButton Input = new PropertyButton();
				TextBoxParseTypes Parse = Kind == typeof(CSS) ? TextBoxParseTypes.CSS : Kind == typeof(XMLSource) ? TextBoxParseTypes.XML : Kind == typeof(HTMLSource) ? TextBoxParseTypes.HTML : TextBoxParseTypes.Script;
				Input.Text = new LangText("~Edit");
				Input.OnClick += delegate(object V) {
					if (OnScriptEdit != null) {
						OnScriptEdit(Target, MyId ?? Lang.Get(Target.GetType().Name), Info.Name, Parse);
					}
				};
				AddRow(Input, Shown, delegate() { });
				Input.Name = Name;
				Input.Help = Help;
			} else {
				PropertyButton Input = new PropertyButton();
				Input.Text = new LangText("~Edit");
				Input.OnClick += delegate(object V) {
					if (OnCustomEdit != null) {
						object Old = Read();
						object New = OnCustomEdit(Old);
						if (New != Old) {
							Write(New);
						}
					}
				};
				AddRow(Input, Shown, delegate() { });
				Input.Name = Name;
				Input.Help = Help;
			}
		}

		/// <summary>
		/// The names of the enum Kind in the order it declares them, one for each value: a name
		/// that only stands for a value named before (Wait = Default) is left out.
		/// </summary>
		static List<string> EnumNames(Type Kind) {
			List<string> Names = new List<string>();
			List<object> Values = new List<object>();
			foreach (FieldInfo Field in Kind.GetFields(BindingFlags.Public | BindingFlags.Static)) {
				object Value = Field.GetValue(null);
				if (!Values.Contains(Value)) {
					Values.Add(Value);
					Names.Add(Field.Name);
				}
			}
			return Names;
		}

		/// <summary>
		/// The first name the enum Kind declares for Value (ToString may give any of its names).
		/// </summary>
		static string EnumName(Type Kind, object Value) {
			foreach (FieldInfo Field in Kind.GetFields(BindingFlags.Public | BindingFlags.Static)) {
				if (Field.GetValue(null).Equals(Value)) {
					return Field.Name;
				}
			}
			return Value.ToString();
		}

		/// <summary>
		/// The OnCustomChoice key for a string property that names a library item, or null.
		/// </summary>
		static string ChoiceKey(string PropertyName) {
			if (PropertyName.EndsWith("Image") || PropertyName == "Icon") {
				return "#LibraryImage";
			}
			if (PropertyName.EndsWith("Cursor")) {
				return "#LibraryCursor";
			}
			if (PropertyName.EndsWith("Ogg") || PropertyName.EndsWith("Sound")) {
				return "#LibraryOgg";
			}
			return null;
		}

		/// <summary>
		/// Writes a value the user entered into the property, with an undo step and a change
		/// announcement (which shows the values again).
		/// </summary>
		void Apply(object Target, PropertyInfo Info, object Value) {
			if (MyHistory != null) {
				MyHistory.ChangeProperty(Target, Info.Name);
			}
			Info.SetValue(Target, Value, null);
			GlobalChange.ChangeValue(Target, Info.Name);
		}

		/// <summary>
		/// Whether a property of Owner carrying Attribute is offered for Owner as it is now.
		/// </summary>
		static bool IsShown(object Owner, EditableAttribute Attribute) {
			Type Kind = Owner.GetType();
			if (Attribute.Requires != null) {
				foreach (string Required in Attribute.Requires) {
					if (!(bool)Kind.GetProperty(Required).GetValue(Owner, null)) {
						return false;
					}
				}
			}
			if (Attribute.RequiresValue != null) {
				for (int A = 0; A + 1 < Attribute.RequiresValue.Length; A += 2) {
					string Wanted = Attribute.RequiresValue[A + 1];
					bool Not = Wanted.StartsWith("!");
					if (Not) {
						Wanted = Wanted.Substring(1);
					}
					object Value = Kind.GetProperty(Attribute.RequiresValue[A]).GetValue(Owner, null);
					bool Same = Value is Enum ? Enum.IsDefined(Value.GetType(), Wanted) && Value.Equals(Enum.Parse(Value.GetType(), Wanted)) : Value != null && Value.ToString() == Wanted;
					if (Same == Not) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Stacks the rows that are offered and makes the editor as high as they are.
		/// </summary>
		void Arrange() {
			int Y = Art.Gap;
			for (int A = 0; A < Inputs.Count; A++) {
				bool Shown = Offered[A]();
				Inputs[A].Visible = Shown;
				if (Shown) {
					Inputs[A].SetBounds(Art.Gap, Y, Width - 2 * Art.Gap, Art.PropertyMediumHeight);
					Y += Art.PropertyMediumHeight + Art.Gap;
				}
			}
			if (Height != Y) {
				Height = Y;
			}
		}

		/// <summary>
		/// Fits the editor to the width of the scroll host, but no narrower than 225 pixels, so a
		/// narrow host scrolls it sideways.
		/// </summary>
		public void Refresh(int NewParentWidth, int NewParentHeight) {
			int NewWidth = Math.Max(225, NewParentWidth);
			if (Width != NewWidth) {
				Width = NewWidth;
			}
			Arrange();
		}

		protected override void OnResize() {
			foreach (PropertyInput Input in Inputs) {
				if (Input.Width != Width - 2 * Art.Gap) {
					Input.Width = Width - 2 * Art.Gap;
				}
			}
		}

		public override void OnRender(HCEvent e) {
			e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, 0, 0, Width, Height);
		}
	}
}
