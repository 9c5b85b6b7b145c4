/*
 * An object the property editor can show with a title: an image key, a display name, the ratio of
 * its preview and a small preview painted into a box.
 */
using System;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace Drarevex.Common.CustomValues {
	public interface IEditableObject {
		/// <summary>
		/// The image key of the object's icon, for ImageManager.Get.
		/// </summary>
		string GetEditorImage();
		LangText GetEditorName();
		/// <summary>
		/// Width divided by height of the object's preview.
		/// </summary>
		double GetEditorImageRatio();
		/// <summary>
		/// Paints a preview of the object in Box, with its name and script id in TextBrush. State is
		/// the library the item belongs to, or null.
		/// </summary>
		void RenderPreview(HCGraphics Canvas, HCRectangle Box, string Name, string ScriptId, HCBrush TextBrush, object State);
	}
}
