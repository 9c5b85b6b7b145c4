/*
 * Mixes sound clips into one mono 16-bit buffer that holds a fixed number of seconds at the given
 * sample rate. Each AddSound call resamples a clip according to its own rate and channel count and
 * places it at a start time. It can loop the clip to fill a duration, and it adds each sample into
 * the buffer with sums clamped to the short range. The buffer and its format properties can be
 * read after any number of additions.
 */
using System;
using Drarevex.Core;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;

namespace DalraNia.Exporters
{
    class WavCreator
    {
        public WavCreator(int NewSeconds, uint NewSamplesPerSecond)
        {
            MySamplesPerSecond = (int)NewSamplesPerSecond;
            MySeconds = NewSeconds;
            MyData = new short[MySamplesPerSecond * NewSeconds];
            Console.WriteLine("Wav Creator " + NewSeconds + " " + MyData.Length);
        }

        int MySeconds;
        short[] MyData;
        /// <summary>
        /// The constructor replaces the 11025 initializer; the channel count and bit depth stay
        /// fixed at mono 16-bit.
        /// </summary>
        int MySamplesPerSecond = 11025;
        int MyBitsPerSample = 16;
        int MyChannels = 1;

        public short[] Data
        {
            get
            {
                return MyData;
            }
        }

        public int Channels
        {
            get
            {
                return MyChannels;
            }
        }

        public int SamplesPerSecond
        {
            get
            {
                return MySamplesPerSecond;
            }
        }

        public int BitsPerSample
        {
            get
            {
                return MyBitsPerSample;
            }
        }

        public void AddSound(double Time, WaveFile Wav)
        {
            short[] Values = Wav.GetData();
            if (Values == null)
                return;
            // The rate counts interleaved values per second, so multi-channel data still gives a
            // duration in seconds; this overload plays the clip once, for its full length.
            int ValuesPerSecond = (int)Wav.Format.SamplesPerSec * Wav.Format.Channels;

            double ClipDuration = ((double)Values.Length) / ValuesPerSecond;

            AddSound(Time, ClipDuration, false, Wav);
        }

        public void AddSound(double Time, double Duration, bool Loop, WaveFile Wav)
        {
            short[] Values = Wav.GetData();
            if (Values == null || Values.Length == 0)
                return;
            int ValuesPerSecond = (int)Wav.Format.SamplesPerSec * Wav.Format.Channels;

            double ClipDuration = ((double)Values.Length) / ValuesPerSecond;
            // The start index and both lengths are counted in output samples; for example, at
            // 11025 Hz a 2 s clip starting at 1 s begins at index 11025 and spans 22050 samples.
            int CurrentIndex = (int)Math.Round(Time * MySamplesPerSecond);
            double ClipSamples = Math.Round(ClipDuration * MySamplesPerSecond);
            double DurationSamples = Math.Round(Duration * MySamplesPerSecond);
            // Writing stops at the requested duration or at the end of the buffer, whichever comes
            // first.
            for (int i1 = CurrentIndex; i1 < CurrentIndex + DurationSamples && i1 < MyData.Length; i1 ++)
            {
                // Maps the output position to a fractional source index in proportion to the
                // clip's length; looping wraps it back by whole clip lengths, and otherwise the
                // clip ends once the index passes its last value.
                double SourcePosition = ((i1 - CurrentIndex) / ClipSamples) * Values.Length;
                if (Loop)
                    while (SourcePosition >= Values.Length)
                        SourcePosition -= Values.Length;
                else if (SourcePosition >= Values.Length)
                    break;

                int SourceIndex = (int)Math.Floor(SourcePosition);
                int NextIndex = SourceIndex + 1;
                short Sample = Values[SourceIndex];
                short NextSample;
                if (NextIndex < Values.Length)
                    NextSample = Values[NextIndex];
                else
                    NextSample = Sample;
                // Interpolates only when both neighbours have the same sign; when the pair crosses
                // zero or includes zero, the nearer sample is used. For example, 100 and 200 at a
                // fraction of 0.25 give 125.
                if (Sample > 0 && NextSample > 0 || Sample < 0 && NextSample < 0)
                {
                    SetSample(i1, (short)Math.Round(Sample + (NextSample - Sample) * (SourcePosition - SourceIndex)));
                }
                else if (SourcePosition - SourceIndex < 0.5)
                    SetSample(i1, Sample);
                else
                    SetSample(i1, NextSample);
            }
        }

        private void SetSample(int Index, short Value)
        {
            // A zero adds nothing, and an empty slot takes the value as it is; otherwise the sum
            // is clamped, so 30000 plus 10000 stores 32767.
            if (Value == 0)
                return;
            if (MyData[Index] == 0)
            {
                MyData[Index] = Value;
                return;
            }
            MyData[Index] = ToShort(Value + MyData[Index]);
        }

        private short ToShort(int Value)
        {
            if (Value > 32767)
                return 32767;
            if (Value < -32768)
                return -32768;
            return (short)Value;
        }
    }
}
