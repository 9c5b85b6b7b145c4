/*
 * The format of a WaveFile: samples a second and number of channels.
 */
namespace Drarevex.Core {
	public class WaveFormat {
		public uint SamplesPerSec { get; set; }
		public short Channels { get; set; }
	}
}
