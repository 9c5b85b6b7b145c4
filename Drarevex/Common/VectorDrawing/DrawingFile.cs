/*
 * Reads and writes a drawing as a file: the drawing's own XML (.hdrw: layers, shapes and lines
 * with all their settings) or SVG (each layer one path, filled and outlined as the layer is).
 * Reading SVG takes the outlines of its path, polygon, polyline and rect elements, one layer each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.VectorDrawing {
	/// <summary>
	/// Turns a DrawingData into XML attributes and back, writes Shapes as SVG paths, and brings SVG
	/// elements in as layers. Write and Read mirror each other attribute by attribute: numbers pass
	/// through Set and Number in the invariant culture, and colours pass through ToText and
	/// ToColor. ReadSVG rewrites each supported element as path-data text and gives it to ReadPath.
	/// ReadPath splits that text into tokens and flattens every command into straight DrawingLine
	/// segments, one figure per subpath. Style supplies each element's fill and stroke.
	/// </summary>
	internal static class DrawingFile {
		/// <summary>
		/// Numbers are written with a point as the decimal mark whatever the user's locale, and
		/// Number reads them back the same way, so files move between machines unchanged.
		/// </summary>
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		public static void Write(DrawingData Data, string Filename) {
			XmlDocument Doc = new XmlDocument();
			XmlElement Root = Doc.CreateElement("Drawing");
			Doc.AppendChild(Root);
			Set(Root, "ShowGrid", Data.ShowGrid);
			Set(Root, "SnapToGrid", Data.SnapToGrid);
			Set(Root, "GridSize", Data.GridSize);
			// ToText keeps alpha as #AARRGGBB, so ToColor restores the eight digits with their
			// alpha.
			Set(Root, "GridColor", ToText(Data.GridColor));
			Set(Root, "Zoom", Data.Zoom);
			Set(Root, "ZoomX", Data.ZoomX);
			Set(Root, "ZoomY", Data.ZoomY);
			for (int i = 0; i < Data.Count; i++) {
				DrawingLayer Layer = Data[i];
				XmlElement LayerElement = Add(Root, "Layer");
				Set(LayerElement, "Name", Layer.Name);
				Set(LayerElement, "IsClosed", Layer.IsClosed);
				Set(LayerElement, "FillType", Layer.FillType);
				Set(LayerElement, "Color", ToText(Layer.Color));
				Set(LayerElement, "GradientColor", ToText(Layer.GradientColor));
				Set(LayerElement, "GradientAngle", Layer.GradientAngle.Value);
				Set(LayerElement, "GradientCenterX", Layer.GradientCenterX.Value);
				Set(LayerElement, "GradientCenterY", Layer.GradientCenterY.Value);
				Set(LayerElement, "BorderType", Layer.BorderType);
				Set(LayerElement, "BorderWidth", Layer.BorderWidth);
				Set(LayerElement, "BorderColor", ToText(Layer.BorderColor));
				for (int s = 0; s < Layer.Count; s++) {
					IDrawingShape Shape = Layer[s];
					// The element name records the shape's class, and Read rebuilds a DrawingLines
					// only for "Lines" and a DrawingShape for any other name.
					XmlElement ShapeElement = Add(LayerElement, Shape is DrawingLines ? "Lines" : "Shape");
					Set(ShapeElement, "MoveX", Shape.Move.X);
					Set(ShapeElement, "MoveY", Shape.Move.Y);
					Set(ShapeElement, "Rotate", Shape.Rotate);
					Set(ShapeElement, "FlipH", Shape.FlipH);
					Set(ShapeElement, "FlipV", Shape.FlipV);
					for (int l = 0; l < Shape.Count; l++) {
						XmlElement LineElement = Add(ShapeElement, "Line");
						Set(LineElement, "AX", Shape[l].A.X);
						Set(LineElement, "AY", Shape[l].A.Y);
						Set(LineElement, "BX", Shape[l].B.X);
						Set(LineElement, "BY", Shape[l].B.Y);
						Set(LineElement, "Adjust", Shape[l].Adjust);
					}
				}
			}
			Doc.Save(Filename);
		}

		public static void Read(DrawingData Data, string Filename) {
			XmlDocument Doc = new XmlDocument();
			Doc.Load(Filename);
			XmlElement Root = Doc.DocumentElement;
			// Convert.ToString wrote the bools as "True" or "False", so only the exact text "True"
			// counts; a missing attribute reads as "" and so as false, and a missing number reads
			// as 0.
			Data.ShowGrid = Get(Root, "ShowGrid") == "True";
			Data.SnapToGrid = Get(Root, "SnapToGrid") == "True";
			Data.GridSize = (int)Number(Get(Root, "GridSize"));
			Data.GridColor = ToColor(Get(Root, "GridColor"));
			Data.Zoom = (int)Number(Get(Root, "Zoom"));
			Data.ZoomX = Number(Get(Root, "ZoomX"));
			Data.ZoomY = Number(Get(Root, "ZoomY"));
			// Layers come back in document order, which is the order Write saved them and so their
			// painting order; each is appended after any layers Data already holds.
			foreach (XmlElement LayerElement in Root.GetElementsByTagName("Layer")) {
				DrawingLayer Layer = new DrawingLayer();
				Layer.Name = Get(LayerElement, "Name");
				Layer.IsClosed = Get(LayerElement, "IsClosed") == "True";
				// Enum.Parse throws on a missing or unknown name, so the read stops there.
				Layer.FillType = (FillTypes)Enum.Parse(typeof(FillTypes), Get(LayerElement, "FillType"));
				Layer.Color = ToColor(Get(LayerElement, "Color"));
				Layer.GradientColor = ToColor(Get(LayerElement, "GradientColor"));
				Layer.GradientAngle = new Degrees(Number(Get(LayerElement, "GradientAngle")));
				Layer.GradientCenterX = new Easing(Number(Get(LayerElement, "GradientCenterX")));
				Layer.GradientCenterY = new Easing(Number(Get(LayerElement, "GradientCenterY")));
				Layer.BorderType = (BorderTypes)Enum.Parse(typeof(BorderTypes), Get(LayerElement, "BorderType"));
				Layer.BorderWidth = (int)Number(Get(LayerElement, "BorderWidth"));
				Layer.BorderColor = ToColor(Get(LayerElement, "BorderColor"));
				// Only element children are shapes; text and comment nodes between them are
				// skipped.
				foreach (XmlNode Node in LayerElement.ChildNodes) {
					XmlElement ShapeElement = Node as XmlElement;
					if (ShapeElement == null)
						continue;
					IDrawingShape Shape = ShapeElement.Name == "Lines" ? (IDrawingShape)new DrawingLines() : new DrawingShape();
					// The points are saved as they show: the settings go in before the lines.
					Shape.Move = new HCPoint((int)Number(Get(ShapeElement, "MoveX")), (int)Number(Get(ShapeElement, "MoveY")));
					Shape.Rotate = (float)Number(Get(ShapeElement, "Rotate"));
					Shape.FlipH = Get(ShapeElement, "FlipH") == "True";
					Shape.FlipV = Get(ShapeElement, "FlipV") == "True";
					foreach (XmlElement LineElement in ShapeElement.GetElementsByTagName("Line"))
						Shape.Add(new DrawingLine(new HCPointD(Number(Get(LineElement, "AX")), Number(Get(LineElement, "AY"))),
							new HCPointD(Number(Get(LineElement, "BX")), Number(Get(LineElement, "BY"))), (int)Number(Get(LineElement, "Adjust"))));
					Layer.Add(Shape);
				}
				// Refresh is not called here; the DrawingData file constructor calls it once the
				// read is done.
				Data.Add(Layer);
			}
		}

		/// <summary>
		/// Writes each layer as an SVG path, the box around all shapes at 0, 0.
		/// </summary>
		public static void WriteSVG(Shapes Item, string Filename) {
			HCRectangle All = Item.AllBounds;
			StringBuilder Text = new StringBuilder();
			Text.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
			Text.Append("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"" + All.Width + "\" height=\"" + All.Height + "\" viewBox=\"0 0 " + All.Width + " " + All.Height + "\">\n");
			for (int i = 0; i < Item.Count; i++) {
				// Only closed layers with a real fill type are filled; every other path gets
				// fill="none", so open lines stay unfilled.
				bool Fill = Item.IsClosed(i) && Item.FillType(i) != FillTypes.None && Item.FillType(i) != FillTypes.NoFill;
				bool Border = ItemPainter.HasBorder(Item.BorderType(i), Item.BorderWidth(i));
				// ToHtml drops alpha, since an SVG colour is written #RRGGBB.
				Text.Append("<path d=\"" + Item.GetSVG(i, 0, 1) + "\" fill=\"" + (Fill ? ToHtml(Item.Color(i)) : "none") + "\"");
				if (Border)
					Text.Append(" stroke=\"" + ToHtml(Item.BorderColor(i)) + "\" stroke-width=\"" + Item.BorderWidth(i) + "\" stroke-linejoin=\"round\"");
				Text.Append("/>\n");
			}
			Text.Append("</svg>\n");
			// WriteAllText writes UTF-8 without a byte order mark, which matches the declaration
			// above.
			System.IO.File.WriteAllText(Filename, Text.ToString());
		}

		/// <summary>
		/// Each path, polygon, polyline, rect, circle, ellipse and line of the SVG file as a layer of
		/// its fill and stroke; curves become lines, merged where nearly in line as LightClean does at
		/// Quality.
		/// </summary>
		public static void ReadSVG(DrawingData Data, string Filename, int Quality) {
			XmlDocument Doc = new XmlDocument();
			// With no resolver, loading fetches no external DTD or entity.
			Doc.XmlResolver = null;
			Doc.Load(Filename);
			// Every element in document order is visited, including those nested inside groups.
			foreach (XmlElement Element in Doc.GetElementsByTagName("*")) {
				string Outline;
				// LocalName ignores any namespace prefix on the element.
				switch (Element.LocalName) {
					case "path": Outline = Element.GetAttribute("d"); break;
					// The point list follows the move, and ReadPath reads the pairs after a move
					// as lines: points "0,0 10,0 10,10" become "M0,0 10,0 10,10Z".
					case "polygon": Outline = "M" + Element.GetAttribute("points") + "Z"; break;
					case "polyline": Outline = "M" + Element.GetAttribute("points"); break;
					case "rect":
						double X = Number(Element.GetAttribute("x")), Y = Number(Element.GetAttribute("y"));
						// A rect becomes relative runs, so x=2, y=3, width 10, height 5 gives
						// "M2,3h10v5h-10Z"; a missing attribute counts as 0.
						Outline = String.Format(Invariant, "M{0},{1}h{2}v{3}h{4}Z", X, Y, Number(Element.GetAttribute("width")), Number(Element.GetAttribute("height")), -Number(Element.GetAttribute("width")));
						break;
					case "circle":
					case "ellipse":
						// Thirty-two points around the centre.
						string RX = Element.LocalName == "circle" ? "r" : "rx", RY = Element.LocalName == "circle" ? "r" : "ry";
						Outline = "M";
						// The points sit every pi/16, that is 11.25 degrees; a circle uses r for
						// both radii.
						for (int i = 0; i < 32; i++)
							Outline += String.Format(Invariant, "{0},{1} ", Number(Element.GetAttribute("cx")) + Number(Element.GetAttribute(RX)) * Math.Cos(i * Math.PI / 16), Number(Element.GetAttribute("cy")) + Number(Element.GetAttribute(RY)) * Math.Sin(i * Math.PI / 16));
						Outline += "Z";
						break;
					case "line":
						Outline = String.Format(Invariant, "M{0},{1}L{2},{3}", Number(Element.GetAttribute("x1")), Number(Element.GetAttribute("y1")), Number(Element.GetAttribute("x2")), Number(Element.GetAttribute("y2")));
						break;
					default: continue;
				}
				// A line element is never filled; Style gives "" where no fill is set.
				string Fill = Element.LocalName == "line" ? "none" : Style(Element, "fill"), Stroke = Style(Element, "stroke");
				DrawingLayer Layer = new DrawingLayer();
				// FindName runs before the layer is added, so the name is unique among the layers
				// already read.
				Layer.Name = Data.FindName(Fill != "none");
				Layer.IsClosed = Fill != "none";
				// A fill of "none" leaves the layer open and its colour untouched; a fill left out
				// gives black.
				if (Fill != "none" && Fill != "")
					Layer.Color = ToColor(Fill);
				else if (Fill == "")
					Layer.Color = new HCColor(0, 0, 0);
				// A missing stroke and a stroke of "none" both give no border.
				Layer.BorderType = Stroke != "" && Stroke != "none" ? BorderTypes.Solid : BorderTypes.None;
				if (Layer.BorderType == BorderTypes.Solid) {
					Layer.BorderColor = ToColor(Stroke);
					string Width = Style(Element, "stroke-width");
					// "2px" gives 2, "0.4" rounds to 0 and is raised to 1, and "2.5" rounds to
					// even and gives 2.
					Layer.BorderWidth = Width == "" ? 1 : Math.Max(1, (int)Math.Round(Number(Width.Replace("px", ""))));
				}
				// Each subpath becomes its own shape in the layer, merged by LightClean at Quality
				// before it is added.
				foreach (IDrawingShape Shape in ReadPath(Outline, Layer.IsClosed)) {
					Shape.LightClean(Quality);
					Layer.Add(Shape);
				}
				Data.Add(Layer);
			}
		}

		/// <summary>
		/// The figures of SVG path data (M, L, H, V, C, S, Q, T, A and Z, absolute or relative).
		/// </summary>
		static List<IDrawingShape> ReadPath(string Outline, bool Closed) {
			List<IDrawingShape> Figures = new List<IDrawingShape>();
			List<string> Parts = new List<string>();
			StringBuilder Part = new StringBuilder();
			// Letters end a number and are commands, as do whitespace and commas; a minus sign
			// starts a new number unless it follows an exponent. So "M10-5L3e-2,4" gives M, 10,
			// -5, L, 3e-2 and 4.
			foreach (char C in Outline) {
				// e and E count as part of a number, so exponents stay whole.
				bool Letter = Char.IsLetter(C) && C != 'e' && C != 'E';
				if (Letter || Char.IsWhiteSpace(C) || C == ',' || (C == '-' && Part.Length > 0 && Part[Part.Length - 1] != 'e' && Part[Part.Length - 1] != 'E')) {
					if (Part.Length > 0)
						Parts.Add(Part.ToString());
					Part.Clear();
					if (Letter)
						Parts.Add(C.ToString());
					else if (C == '-')
						Part.Append(C);
				} else
					Part.Append(C);
			}
			// The last number has no separator after it and is added here.
			if (Part.Length > 0)
				Parts.Add(Part.ToString());
			double X = 0, Y = 0, StartX = 0, StartY = 0;
			IDrawingShape Figure = null;
			char Command = 'M';
			int At = 0;
			// Text that is not a number reads as 0; a command with too few numbers runs past the
			// list and throws ArgumentOutOfRangeException.
			Func<double> Next = () => Number(Parts[At++]);
			// A figure is made only at its first segment, so a move followed by another move
			// leaves nothing behind.
			Action<double, double> LineTo = (ToX, ToY) => {
				if (Figure == null) {
					Figure = Closed ? (IDrawingShape)new DrawingShape() : new DrawingLines();
					Figures.Add(Figure);
				}
				Figure.Add(new DrawingLine(new HCPointD(X, Y), new HCPointD(ToX, ToY), 0));
				X = ToX;
				Y = ToY;
			};
			while (At < Parts.Count) {
				// A number where a command is expected repeats the last command.
				if (Char.IsLetter(Parts[At][0]))
					Command = Parts[At++][0];
				bool Relative = Char.IsLower(Command);
				// A relative command adds its numbers to the current point, taken once before any
				// number is read.
				double BaseX = Relative ? X : 0, BaseY = Relative ? Y : 0;
				switch (Char.ToUpper(Command)) {
					case 'M':
						// A closed figure that was not ended by Z is closed before the next one
						// starts.
						if (Figure != null && Closed)
							Figure.Close();
						Figure = null;
						X = StartX = BaseX + Next();
						Y = StartY = BaseY + Next();
						// Pairs after a move are lines.
						Command = Relative ? 'l' : 'L';
						break;
					case 'L': { double ToX = BaseX + Next(); LineTo(ToX, BaseY + Next()); break; }
					// H keeps the current Y and V keeps the current X.
					case 'H': LineTo(BaseX + Next(), Y); break;
					case 'V': LineTo(X, BaseY + Next()); break;
					case 'C':
					case 'S':
					case 'Q':
					case 'T': {
							// C takes three pairs, S and Q two, T one. S is drawn as a quadratic
							// through its first pair, and T as a quadratic whose control point is
							// its end.
							int Pairs = "SQ".IndexOf(Char.ToUpper(Command)) >= 0 ? 2 : Char.ToUpper(Command) == 'C' ? 3 : 1;
							double[] P = new double[Pairs * 2];
							for (int i = 0; i < P.Length; i += 2) {
								P[i] = BaseX + Next();
								P[i + 1] = BaseY + Next();
							}
							double X0 = X, Y0 = Y, X1 = P[0], Y1 = P[1], X2 = P[P.Length - 2], Y2 = P[P.Length - 1];
							// For a cubic, X1 and X3 are the two control points and X2 is the end.
							double X3 = Pairs == 3 ? P[2] : X1, Y3 = Pairs == 3 ? P[3] : Y1;
							// Eight steps along the curve through its control points.
							for (int i = 1; i <= 8; i++) {
								// T runs from 1/8 to 1, so the last step lands exactly on the end
								// point, where U is 0.
								double T = i / 8.0, U = 1 - T;
								if (Pairs == 3)
									LineTo(U * U * U * X0 + 3 * U * U * T * X1 + 3 * U * T * T * X3 + T * T * T * X2, U * U * U * Y0 + 3 * U * U * T * Y1 + 3 * U * T * T * Y3 + T * T * T * Y2);
								else
									LineTo(U * U * X0 + 2 * U * T * X1 + T * T * X2, U * U * Y0 + 2 * U * T * Y1 + T * T * Y2);
							}
							break;
						}
					case 'A': {
							// The arc's radii, rotation and two flags, five numbers in all, are
							// skipped, and one straight line goes to its end point.
							At += 5;
							double ToX = BaseX + Next();
							LineTo(ToX, BaseY + Next());
							break;
						}
					case 'Z':
						// Z draws the closing line only when the pen is away from the start. It
						// then moves the pen back to the start for what follows, and the next
						// segment starts a new figure.
						if (Figure != null && (X != StartX || Y != StartY))
							LineTo(StartX, StartY);
						Figure = null;
						X = StartX;
						Y = StartY;
						break;
					default:
						// An unknown command skips one token on each pass of the loop.
						At++;
						break;
				}
			}
			return Figures;
		}

		/// <summary>
		/// The attribute's value, or the one in its style attribute; "" when neither is there.
		/// </summary>
		static string Style(XmlElement Element, string Name) {
			// A rule in the style attribute wins over the plain attribute: with style "fill:red;
			// stroke:none", a fill of "red" is returned. With no style attribute, the single empty
			// rule does not match.
			foreach (string Rule in Element.GetAttribute("style").Split(';')) {
				string[] Pair = Rule.Split(':');
				if (Pair.Length == 2 && Pair[0].Trim() == Name)
					return Pair[1].Trim();
			}
			// The plain attribute is the fallback, and it is "" when absent.
			return Element.GetAttribute(Name).Trim();
		}

		static XmlElement Add(XmlElement Parent, string Name) {
			XmlElement Child = Parent.OwnerDocument.CreateElement(Name);
			Parent.AppendChild(Child);
			return Child;
		}

		static void Set(XmlElement Element, string Name, object Value) {
			Element.SetAttribute(Name, Convert.ToString(Value, Invariant));
		}

		static string Get(XmlElement Element, string Name) {
			return Element.GetAttribute(Name);
		}

		static double Number(string Text) {
			double Value;
			// Anything that does not parse, including "" from a missing attribute, gives 0.
			return Double.TryParse(Text, NumberStyles.Float, Invariant, out Value) ? Value : 0;
		}

		static string ToText(HCColor Color) {
			return "#" + Color.A.ToString("X2") + Color.R.ToString("X2") + Color.G.ToString("X2") + Color.B.ToString("X2");
		}

		static string ToHtml(HCColor Color) {
			return "#" + Color.R.ToString("X2") + Color.G.ToString("X2") + Color.B.ToString("X2");
		}

		/// <summary>
		/// A colour written #AARRGGBB, #RRGGBB, #RGB or by its name.
		/// </summary>
		static HCColor ToColor(string Text) {
			if (Text.StartsWith("#")) {
				string Hex = Text.Substring(1);
				// #RGB is doubled out, so "#f80" becomes "ff8800".
				if (Hex.Length == 3)
					Hex = "" + Hex[0] + Hex[0] + Hex[1] + Hex[1] + Hex[2] + Hex[2];
				// Text that is not hex makes Convert throw.
				uint Value = Convert.ToUInt32(Hex, 16);
				HCColor Color = new HCColor((int)(Value >> 16) & 255, (int)(Value >> 8) & 255, (int)Value & 255);
				// Only eight digits carry alpha, taken from bits 24 to 31.
				return Hex.Length == 8 ? new HCColor((int)(Value >> 24), Color) : Color;
			}
			// Names such as "red" are looked up as known colours, and only their red, green and
			// blue are kept.
			System.Drawing.Color Named = System.Drawing.Color.FromName(Text);
			return new HCColor(Named.R, Named.G, Named.B);
		}
	}
}
