/*
 * How the size of an exported image is chosen: the original size or the zoomed size.
 */
namespace Drarevex.Common.Exporters {

	public enum ImageExportSizeTypes {
		Original,
		Zoom
	}
}
