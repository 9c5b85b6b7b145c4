/*
 * Lays out a column of property inputs (each draws its name on the left and its input on the
 * right) in a given box, skipping inputs set hidden (their own HCControl.Visible, which holds
 * before the form shows), and works out the height the column needs.
 * Every input is a row Art.PropertyMediumHeight high, with Art.Gap between rows and around the
 * column; a gap made by CreateGap is an empty row.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;

namespace Drarevex.Core {
	public class LayoutManager {
		List<HCControl> MyInputs = new List<HCControl>();

		public void AddInput(HCControl Input) {
			MyInputs.Add(Input);
		}

		/// <summary>
		/// Puts Input on Owner and in the column, named and explained by the text keys Name and Help,
		/// with the range Min to Max and the value Value.
		/// </summary>
		public void AddInteger(System.Windows.Forms.Control Owner, PropertyInteger Input, string Name, string Help, int Min, int Max, int Value) {
			Owner.Controls.Add(Input);
			MyInputs.Add(Input);
			Input.Name = new LangText(Name);
			Input.Help = new LangText(Help);
			Input.Min = Min;
			Input.Max = Max;
			Input.Value = Value;
		}

		/// <summary>
		/// Makes an empty control that adds space between two groups of inputs; it is laid out like
		/// an input, so it is added here as one. The caller puts it on the inputs' parent.
		/// </summary>
		public HCControl CreateGap() {
			ControlNoSelect Gap = new ControlNoSelect();
			MyInputs.Add(Gap);
			return Gap;
		}

		/// <summary>
		/// Places the shown inputs one under the other inside Bounds, Art.Gap in from each side.
		/// </summary>
		public void Arrange(HCRectangle Bounds) {
			int Y = Bounds.Y + Art.Gap;
			int Width = Math.Max(0, Bounds.Width - 2 * Art.Gap);
			foreach (HCControl Input in MyInputs) {
				if (Input.Visible) {
					Input.Bounds = new HCRectangle(Bounds.X + Art.Gap, Y, Width, Art.PropertyMediumHeight);
					Y += Art.PropertyMediumHeight + Art.Gap;
				}
			}
		}

		/// <summary>
		/// The height of the inputs laid out Width pixels wide: the shown rows and the gaps between
		/// them. The rows keep their height at any width.
		/// </summary>
		public int GetHeight(int Width) {
			int Count = 0;
			foreach (HCControl Input in MyInputs) {
				if (Input.Visible)
					Count++;
			}
			if (Count == 0)
				return 0;
			return Count * Art.PropertyMediumHeight + (Count - 1) * Art.Gap;
		}

		/// <summary>
		/// The height of a form holding the inputs laid out Width pixels wide, margins included.
		/// </summary>
		public int GetFormHeight(int Width) {
			return GetHeight(Width - 2 * Art.Gap) + 2 * Art.Gap;
		}
	}
}
