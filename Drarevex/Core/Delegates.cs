/*
 * The delegate types that the framework's and the program's events and callbacks use. The name
 * says the shape: V... returns nothing, then each argument in turn (Object, String, Int ...);
 * a leading Bool, Int, Object or String... is the return type.
 */
using Drarevex.Common.Controls;

namespace Drarevex.Core {
	public delegate void VEmpty();
	public delegate void VInt(int Value);
	public delegate void VIntInt(int Value1, int Value2);
	public delegate void VIntIntInt(int Value1, int Value2, int Value3);
	public delegate void VString(string Value);
	public delegate void VStringString(string Value1, string Value2);
	public delegate void VStringIntInt(string Value1, int Value2, int Value3);
	public delegate void VObject(object Value);
	public delegate void VObjectInt(object Value1, int Value2);
	public delegate void VObjectObject(object Value1, object Value2);
	public delegate void VObjectString(object Value1, string Value2);
	public delegate void VObjectStringStringParse(object Value1, string Value2, string Value3, TextBoxParseTypes ParseType);
	public delegate void VObjectMouse(object Value, HCMouseEvent e);
	public delegate void VObjectDrag(object Value, HCDragEvent e);
	public delegate void VControl(HCControl Value);
	public delegate void VNestItem(NestItem Item);
	public delegate void VNestItemXY(NestItem Item, int X, int Y);
	public delegate bool BoolObject(object Value);
	public delegate bool BoolObjectString(object Value1, string Value2);
	public delegate int IntObjectString(object Value1, string Value2);
	public delegate object ObjectObject(object Value);
	public delegate string[] StringArrayString(string Value);
	public delegate string StringNestItemString(NestItem Item, string Value);
}
