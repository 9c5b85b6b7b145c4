/*
 * How the size of an exported movie is chosen.
 */
namespace Drarevex.Common.Exporters {

	public enum ExportSizeTypes {
		Zoom
	}
}
