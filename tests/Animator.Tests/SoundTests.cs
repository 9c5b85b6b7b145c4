/*
 * Sounds: a WAV imported through the Import command is kept as MP3 bytes that decode
 * to the WAV's format, and the Edit button of the property panel opens the sound dialog with its
 * wave; a sound whose key frame plays is mixed into the AVI's audio stream, and the web page gets
 * the sound re-encoded at its export quality. Then the rules these rest on: WAV files of 8 and 16
 * bits and any channels and rate are read, the draw data has a peak each hundredth of a second,
 * and a file the encoder can't read fails with the encoder's message.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Application = System.Windows.Forms.Application;
using DalraNia.Controls;
using DalraNia.Exporters;
using DalraNia.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.Utilities;
using Drarevex.Core;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Animator.Tests {
	[Collection("Program")]
	public class SoundTests {
		static string Folder = Path.Combine(Path.GetTempPath(), "AnimatorSound" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Writes a PCM WAV file Name in the test folder holding Data, the samples as stored.
		/// </summary>
		static string WriteWav(string Name, int Rate, short Channels, short Bits, byte[] Data) {
			Directory.CreateDirectory(Folder);
			string Filename = Path.Combine(Folder, Name + ".wav");
			using (BinaryWriter Writer = new BinaryWriter(File.Create(Filename))) {
				Writer.Write(Encoding.ASCII.GetBytes("RIFF"));
				Writer.Write(36 + Data.Length);
				Writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				Writer.Write(16);
				Writer.Write((short)1);
				Writer.Write(Channels);
				Writer.Write(Rate);
				Writer.Write(Rate * Channels * Bits / 8);
				Writer.Write((short)(Channels * Bits / 8));
				Writer.Write(Bits);
				Writer.Write(Encoding.ASCII.GetBytes("data"));
				Writer.Write(Data.Length);
				Writer.Write(Data);
			}
			return Filename;
		}

		/// <summary>
		/// Seconds of a 16-bit mono tone of 440 Hz at Rate, at a third of full scale.
		/// </summary>
		static string WriteTone(string Name, int Rate, double Seconds) {
			short[] Samples = Enumerable.Range(0, (int)(Rate * Seconds)).Select(I => (short)(10000 * Math.Sin(2 * Math.PI * 440 * I / Rate))).ToArray();
			byte[] Data = new byte[Samples.Length * 2];
			Buffer.BlockCopy(Samples, 0, Data, 0, Data.Length);
			return WriteWav(Name, Rate, 1, 16, Data);
		}

		/// <summary>
		/// A new movie holding the WAV file Filename imported through the Import command.
		/// </summary>
		static SoundItem Import(string Filename, out AnimatorTab Tab) {
			Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			TheProgram.Form.Import(new[] { Filename });
			return (SoundItem)Tab.Movie.Library[Path.GetFileNameWithoutExtension(Filename)];
		}

		[Fact]
		public void ImportedWavIsKeptAsMP3AndTheEditButtonShowsItsWave() {
			AnimatorTab Tab;
			SoundItem Sound = Import(WriteTone("Beep", 22050, 2), out Tab);
			// An MP3 frame header: eleven set bits.
			Assert.True(Sound.Data[0] == 0xFF && (Sound.Data[1] & 0xE0) == 0xE0 || Encoding.ASCII.GetString(Sound.Data, 0, 3) == "ID3");
			WaveFile Wave = Sound.GetWaveFile();
			Assert.Equal(22050u, Wave.Format.SamplesPerSec);
			Assert.Equal(1, Wave.Format.Channels);
			Assert.InRange(Wave.GetData().Length, 44100, 44100 + 4000);

			PropertyEditor Panel = TheProgram.Field<PropertyEditor>(Tab, "MyProperties");
			Assert.Same(Sound, Panel.GetObject());
			PropertyButton Edit = Panel.Controls.OfType<PropertyButton>().First(Row => Row.Text.Value == "~Edit");
			int Levels = 0;
			double Seconds = 0;
			Timer Clock = new Timer { Interval = 100 };
			DateTime Give = DateTime.Now.AddSeconds(20);
			Clock.Tick += (Sender, Args) => {
				SoundForm Window = Application.OpenForms.OfType<SoundForm>().FirstOrDefault(Item => Item.Visible);
				if (Window == null)
					return;
				Clock.Stop();
				object View = TheProgram.Field<object>(Window, "MyWave");
				Levels = ((System.Collections.Generic.List<int>)View.GetType().GetField("Levels").GetValue(View)).Count;
				Seconds = (double)View.GetType().GetField("Seconds").GetValue(View);
				Window.OnDialogButton("Ok");
			};
			Clock.Start();
			Edit.OnMouseDown(new HCMouseEvent { X = Edit.Width - 5, Y = 5, Button = new MouseButtons(MouseButtons.Left) });
			Edit.OnMouseUp(new HCMouseEvent { X = Edit.Width - 5, Y = 5, Button = new MouseButtons(MouseButtons.Left) });
			Clock.Dispose();

			Assert.InRange(Seconds, 2, 2.2);
			Assert.InRange(Levels, 200, 221);
		}

		[Fact]
		public void AviExportMixesTheSoundFromTheKeyFrameThatPlaysIt() {
			AnimatorTab Tab;
			Import(WriteTone("Ring", 8000, 1), out Tab);
			Movie MyMovie = Tab.Movie;
			MyMovie.Width = 40;
			MyMovie.Height = 30;
			Sprite Placed = new Sprite(MyMovie.CurrentScene[0]) { ItemName = "Ring" };
			MyMovie.CurrentScene[0].AddSprite(0, Placed);
			// Plays from frame 12 (one second at 12 frames a second) until the key frame at 36.
			Placed.AddFrame(new Frame(Placed) { Time = 12, Play = true });
			Placed.AddFrame(new Frame(Placed) { Time = 36 });
			string Page = null;
			Assert.True(AVIExporter.ToAVI(null, MyMovie, "Ring", Folder, 12, 0, MyMovie.TotalFrames, ref Page, false));

			byte[] Avi = File.ReadAllBytes(Page);
			short[] Audio = new short[0];
			int Rate = 0;
			for (int At = 12; At + 8 <= Avi.Length; ) {
				string Id = Encoding.ASCII.GetString(Avi, At, 4);
				int Size = BitConverter.ToInt32(Avi, At + 4);
				if (Id == "LIST") {
					At += 12;
					continue;
				}
				if (Id == "strf" && Size == 16)
					Rate = BitConverter.ToInt32(Avi, At + 12);
				if (Id == "01wb") {
					short[] Part = new short[Size / 2];
					Buffer.BlockCopy(Avi, At + 8, Part, 0, Size);
					Audio = Audio.Concat(Part).ToArray();
				}
				At += 8 + Size + (Size & 1);
			}
			Assert.Equal(8000, Rate);
			// Silence for the first second, then the tone (the decoder adds a little silence around
			// it), then silence to the end of the four seconds.
			Assert.True(Audio.Take(8000).All(Sample => Sample == 0));
			Assert.InRange(Audio.Skip(8000).Take(8000).Max(), 8000, 12000);
			Assert.InRange(Audio.Length, 32000, 33000);
			Assert.True(Audio.Skip(18000).All(Sample => Sample == 0));
		}

		[Fact]
		public void WebExportReencodesTheSoundAtItsExportQuality() {
			AnimatorTab Tab;
			SoundItem Sound = Import(WriteTone("Chime", 44100, 1), out Tab);
			Sound.ExportQuality = 64;
			Sprite Placed = new Sprite(Tab.Movie.CurrentScene[0]) { ItemName = "Chime" };
			Tab.Movie.CurrentScene[0].AddSprite(0, Placed);
			Placed.AddFrame(new Frame(Placed) { Play = true });
			string Page = null;
			HTMLExporter.ToHtml(null, Tab.Movie, "Chime", Path.Combine(Folder, "Web"), "Media", "DynamicFrameRate", "Hz16", false, false, false, ref Page);

			byte[] MP3 = File.ReadAllBytes(Path.Combine(Folder, "Web", "Media", "Sound_Chime.mp3"));
			// The bit rate index of an MPEG-1 layer III header: 5 is 64 kbit/s.
			Assert.Equal(0xFB, MP3[1]);
			Assert.Equal(5, MP3[2] >> 4);
			Assert.Contains("Sound_Chime", File.ReadAllText(Path.Combine(Folder, "Web", "Chime.html")));
		}

		[Fact]
		public void WavFilesOfEightAndSixteenBitsAreReadWithTheirChannelsAndRate() {
			// 8 bits are unsigned about 128; 16 bits signed, channels interleaved.
			WaveFile Eight = new WaveFile(WriteWav("Eight", 11025, 1, 8, new byte[] { 128, 255, 0, 192 }));
			Assert.Equal(11025u, Eight.Format.SamplesPerSec);
			Assert.Equal(1, Eight.Format.Channels);
			Assert.Equal(new short[] { 0, 32512, -32768, 16384 }, Eight.GetData());

			WaveFile Sixteen = new WaveFile(WriteWav("Sixteen", 48000, 2, 16, new byte[] { 1, 0, 0xFF, 0xFF, 0x00, 0x80, 0xFF, 0x7F }));
			Assert.Equal(48000u, Sixteen.Format.SamplesPerSec);
			Assert.Equal(2, Sixteen.Format.Channels);
			Assert.Equal(new short[] { 1, -1, -32768, 32767 }, Sixteen.GetData());
		}

		[Fact]
		public void DrawDataHasTheLoudestSampleOfEachHundredthOfASecond() {
			// 0.025 s of stereo at 400 Hz: steps of four samples a channel, the last one half.
			short[] Samples = new short[20];
			Samples[3] = -16384;
			Samples[9] = 32767;
			byte[] Data = new byte[40];
			Buffer.BlockCopy(Samples, 0, Data, 0, 40);
			double Seconds = 0;
			Assert.Equal(new[] { 50, 99, 0 }, new WaveFile(WriteWav("Levels", 400, 2, 16, Data)).GetDrawData(ref Seconds));
			Assert.Equal(0.025, Seconds, 6);
		}

		[Fact]
		public void EncoderFailureThrowsItsMessage() {
			Exception Failure = Assert.ThrowsAny<Exception>(() => Lame.WavToMp3(Path.Combine(Folder, "Missing.wav"), Path.Combine(Folder, "Missing.mp3")));
			Assert.Contains("Missing.wav", Failure.Message);
		}
	}
}
