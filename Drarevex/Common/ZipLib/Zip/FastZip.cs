/*
 * Zips a folder into one file (CreateZip) and unzips one; all the work is done by SharpZipLib's
 * FastZip, under the name the program uses.
 */
namespace Drarevex.Common.ZipLib.Zip {
	public class FastZip : ICSharpCode.SharpZipLib.Zip.FastZip {
	}
}
