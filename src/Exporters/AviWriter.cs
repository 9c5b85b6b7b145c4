/*
 * Streams an uncompressed AVI with one video stream and one audio stream to disk in a single pass.
 * The constructor computes every size from the frame count and the length of the mixer's sample
 * array, then writes the RIFF header, the hdrl list and the opening of the movi list. AddImage
 * copies each image into the shared 24-bit frameBuffer through setPixel, and AddFrame appends it
 * as a '00db' chunk and logs its offset. Sounds must be added before close, which writes the audio
 * as '01wb' chunks after all the video and then the idx1 index. The precomputed sizes hold only if
 * exactly frameCount frames are added.
 */
using System;
using System.Text;
using Drarevex.Core;
using System.IO;
using Drarevex.Common.CustomValues;

namespace DalraNia.Exporters
{
    class AviWriter
    {
        int frameRate;     //frames/second scene

        int frameCount;  //total number of frames

        /// <summary>
        /// Counts the frames written so far; it indexes frameDataIndex, and AddFrame refuses to go
        /// past frameCount.
        /// </summary>
        int currentFrameNumber;
        int frameWidth;   //width of frames in pixels

        int frameHeight;  //height of framesf in pixels

        int bitCount;   //bits/pixel

        int frameBufferSize;  //size of the frame buffer

        byte[] frameBuffer;    //buffer for picture data

        int dataOffset;  //offset of the first data chunk from the beginning of the file

        int[] frameDataIndex;  //offset value for each picture data

        /// <summary>
        /// Running count of the bytes written by the output helpers and the chunk writes.
        /// </summary>
        int posInFile;

        /// <summary>
        /// Opened in the constructor and held until close, which closes it.
        /// </summary>
        FileStream fileOutputStream;

        bool hasAudio;
        int waveSamplesPerSecond;   //number of samples/second
        int waveBitsPerSample;   //bits/sample
        int waveBufferSize;	//size of wave data buffer
        byte[] waveBuffer;	//buffer for wave data
        int[] waveDataIndex;	//offset values for each wave data buffer
        /// <summary>
        /// Byte size recorded for each audio chunk by close and written into its index entries.
        /// </summary>
        int[] waveDataSize;	//offset values for each wave data buffer

        /// <summary>
        /// Set to 1 when waveBufferSize is odd; close then writes a zero byte after each audio
        /// chunk, and the movi and total sizes count that byte, so chunks stay on even offsets.
        /// </summary>
        int waveBufferPadding;
        /// <summary>
        /// Number of audio chunks; starts at frameCount and gains one when the sample bytes don't
        /// divide evenly into waveBufferSize.
        /// </summary>
        int waveFrameCount;

        /// <summary>
        /// Mix target for sound clips; close reads its Data array of 16-bit samples.
        /// </summary>
        WavCreator NewWav;

        /// <summary>
        /// Writes every header byte immediately, so all sizes must be known here; the only audio
        /// quantity needed is the length of NewWav.Data, which is fixed by the duration passed to
        /// WavCreator.
        /// </summary>
        public AviWriter(string fileName, int width, int height, int nFrames, int framesPerSecond, uint SamplesPerSecond)
        {
            hasAudio = true;

            frameWidth = width;
            frameHeight = height;
            frameCount = nFrames;
            frameRate = framesPerSecond;
            //All frames have the same size and are uncompressed:
            int HDRLSize     = 204;   //initial size value of the header LIST chunk
            // frameBufferSize below uses floor((24+1)/8) = 3 bytes per pixel, so a 640x480 frame
            // takes 921600 bytes with no row padding.
            bitCount         = 24;    //3 bytes per pixel

            //Avi Main Header constants:
            int MainHeaderFlags = 2064;
            // 192 = 'hdrl' (4) + the avih chunk (8 + 56) + the video strl list (8 + 116), as
            // written below.
            int HeaderSize  = 192;  //hdrl LIST chunk size

            //Number of streams:
            int StreamCount = 1;
            // Bytes per audio sample: one 16-bit channel; it scales the sample rate into a byte
            // rate.
            int BytesPerSample = 2;

            //Check for legitimate picture data format:
            if ( ( (frameWidth & 3) != 0) || ((frameHeight & 1) != 0) ) { throw new Exception("Bad frame format. Width must be divisible by 4, and height by 2"); }

            //Open the output file:
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            fileOutputStream = new FileStream(fileName, FileMode.Create);

            //Size of the frame buffer should be 4-byte aligned (not required for video, but nice to have):
            frameBufferSize = (frameWidth * frameHeight * (int)Math.Floor((float)(bitCount + 1)/8.0) );
            //Allocate working storage for one frame of the output picture:
            frameBuffer = new byte[frameBufferSize];

            //Allocate index table for frames thast are gonna be written
            frameDataIndex = new int[frameCount];

            if (hasAudio)
            {
                // The audio length is the video duration rounded up to whole seconds: 25 frames at
                // 12 fps gives ceil(2.083) = 3 seconds.
                NewWav = new WavCreator((int)Math.Ceiling((double)nFrames / (double)framesPerSecond), SamplesPerSecond);
                // Stream count written into the main header: video plus audio.
                StreamCount = 2;

                //Prepare audio AVI header data:
                waveSamplesPerSecond = NewWav.SamplesPerSecond;
                //The size and number of audio buffers should be aligned as designated by the main header:
                waveBitsPerSample = 16;
                // The audio is split into one chunk per video frame, with possibly one more added
                // below.
                waveFrameCount = frameCount;
                // Data holds 16-bit samples, so Length*2 is the byte count; it is divided among
                // the frames and floored.
                double WaveBufferSizeTemp = (int)Math.Floor(((float)(NewWav.Data.Length * 2) / (float)waveFrameCount));

                // Rounds the share up to a multiple of 8 bytes. Example: 1000 samples (2000 bytes)
                // over 30 frames gives floor(66.67) = 66, rounded up to 72.
                waveBufferSize = (int)(8 * Math.Ceiling(WaveBufferSizeTemp / 8d));

                Console.WriteLine("waveBufferSize " + waveBufferSize);
                // In the example, 2000 % 72 = 56, so a 31st chunk is added; close then fills a
                // 31*72 = 2232-byte buffer whose bytes after the 2000 sample bytes stay zero.
                if ( ( (NewWav.Data.Length * 2) % waveBufferSize) != 0) { waveFrameCount++; }
                Console.WriteLine("Frames " + frameCount + " " + waveFrameCount);

                waveDataIndex = new int[waveFrameCount];
                waveDataSize = new int[waveFrameCount];
                //Wave Data
                waveBuffer = new byte[waveBufferSize];

                for (int i = 0; i < waveBufferSize; i++)
                {
                    waveBuffer[i] = 0;
                }
                if ( (waveBufferSize % 2) != 0) { waveBufferPadding = 1; }
            }
            else
            {
                //Avi Main Header constants:
                MainHeaderFlags = 2064;
                HeaderSize = 192;  //hdrl LIST chunk size
            }

            //In this library an AVI consists of a RIFF list with two sub-chunks.
            //The first sub-chunk is a LIST chunk that defines the format of the data.
            //The second sub-chunk contains the actual data chunks.
            //Calculate total size of the data chunks, assuming that each frame is stored as an uncompressed RIFF chunk:

            int IdxSize = frameCount * 16 + 8;   //16 bytes per index entry

            // Each frame chunk is an 8-byte id and size header followed by frameBufferSize bytes.
            int MoviSize = (frameBufferSize + 8) * frameCount;  //size of the video data

            //Adjust values above for the audio file:
            Console.WriteLine("count " + frameCount + " " + waveFrameCount);

            if (hasAudio)
            {
                // Each index entry is four dwords: id, flags, offset and size.
                IdxSize = IdxSize + waveFrameCount * 16;  //16 bytes per index entry
                MoviSize = MoviSize + (waveBufferSize + waveBufferPadding + 8) * waveFrameCount;  //size of the wave data
                HDRLSize += 100;
                MainHeaderFlags = 272;
                // Grows by the audio strl list: 8 header bytes plus the 92 declared for it below.
                HeaderSize = 292;
            }

            //Calculate The Total size of the file:  (ChunkSize Field Value)
            int TotalSize = HDRLSize + MoviSize + IdxSize;
            Console.WriteLine("Total " + TotalSize);

            //Now, write out the AVI header:
            ccOut("RIFF");  //write FOURCC code

            dWordOut(TotalSize + 12);  //write the size value (the size is calculated excluding the first 8 bytes)

            ccOut("AVI ");  //7. write out the FORM type

            //HDRL subchunk:
            ccOut("LIST");  //write FOURCC code
            dWordOut(HeaderSize);  //prepare & write out the size value

            ccOut("hdrl");

            //AVIH subchunk:
            ccOut("avih");  //write FOURCC code
            // Fourteen dwords follow: ten fields and four reserved zeros.
            dWordOut(56);  	//size of the AVIHeader with padding included (fixed)

            //Prepare data for the Avi Main Header subchunk:
            dWordOut((int)Math.Floor(1000000.0/frameRate));	    //length in u_sec between frames
            dWordOut(0);		            //maximum data rate
            dWordOut(0);                    //length of the block

            dWordOut(MainHeaderFlags);          //flags
            // Counts video frames only; audio chunks are not included.
            dWordOut(frameCount);           //total number of frames
            dWordOut(0);		            //initial frames
            dWordOut(StreamCount);		        //the number of streams. 1 for video, 1 for audio

            // Suggested read buffer: the bytes of one frame.
            dWordOut(frameBufferSize); //size of frame buffer in the file (only the data)
            dWordOut(frameWidth);
            dWordOut(frameHeight);

            //Pad out the field to 4*8=32 bytes:
            dWordOut(0);
            dWordOut(0);
            dWordOut(0);
            dWordOut(0);

            //Stream header (strh) LIST subchunk
            ccOut("LIST");
            // 116 = 'strl' (4) + strh (8 + 56) + strf (8 + 40), matching what is written below.
            dWordOut(116);  	//size of the stream header list (constant)

            //Stream header subchunk:
            //Stream header list consists of 'strh' subchunk immediatelly followed by 'strf' subchunk.
            //The 'strh' subchunk defines parameters, such as frame rate, data for the stream.
            //In case of the video data, it will be uncompressed 24-bit pixels.
            //The 'strf' subchunk keeps actual data format, such as the number of colors to use, image resolution, etc.

            ccOut("strl");  	//form type
            ccOut("strh");  	//form name, ckID strh
            dWordOut(56);

            ccOut("vids");  	//fccType
            dWordOut(0);  	    //fccHandler - no handler is assigned. Don't use any ICM services

            dWordOut(0);		//flags

            wordOut(0);		    //priority
            wordOut(0);         //language

            dWordOut(0);		//initial frames (interleaved data only)

            // With a scale of 1, the rate is read directly as frames per second, e.g. 12.
            dWordOut(1);		//scale, defines data rate of the video stream in samples per second (dwRate divided by dwScale).

            dWordOut(frameRate);    //rate, defines data rate of the video stream, used in conjunction with dwScale.

            dWordOut(0);		//start time of the video data
            // Length in frames, which at this scale and rate gives the duration.
            dWordOut(frameCount);	//length of the video data
            dWordOut(frameBufferSize);//suggested buffer size for reading from the file
            dWordOut(0);  		//quality - undefined

            dWordOut(0);		//sample size

            //rcFrame - destination rectangle
            wordOut(0);  	        //coordinates in the upper left corner
            wordOut(0);

            // Together with the zeros above, this spans the whole frame.
            wordOut(frameWidth);	//right lower corner
            wordOut(frameHeight);

            //Start of the strf (stream format) subchunk
            ccOut("strf");
            dWordOut(40);  	    //subchuk size

            //Value below should be 40. Don't put there anything else unless you want suiside!
            dWordOut(40);  	    //value 40

            //Bitmap information:
            dWordOut(frameWidth);
            // A positive height means rows are stored bottom-up, which is why setPixel reverses
            // the row order.
            dWordOut(frameHeight);

            wordOut(1);		    //1 plane
            wordOut(bitCount);

            // Zero selects uncompressed RGB.
            dWordOut(0); 	    //compression rate

            dWordOut(frameBufferSize);

            dWordOut(0);		//horizontal resolution
            dWordOut(0); 	    //vertical resolution
            dWordOut(0); 	    //number of colors to use; 0 - all
            dWordOut(0); 	    //number of commonly used colors

            if (hasAudio)
            {
                //Wave data:
                //HDRL SUB CHUNK:

                ccOut("LIST");      //HDRL LIST chunk;
                // 92 = 'strl' (4) + strh (8 + 56) + strf (8 + 16) as written below, so the list
                // takes 100 bytes with its own header.
                dWordOut(92);       //chunk size with padding (according to the API, even though size of the CHUNK is 80 bytes)

                ccOut("strl");      //LIST TYPE

                ccOut("strh");      //STRH CHUNK (stream format chunk)

                dWordOut(56);       //chunk size with padding (according to the API, even though size of the CHUNK is 48 bytes)

                ccOut("auds");      //fccType - always set to auds

                ccOut("    ");      //fccHandler - ICM handler to be used when decompressing audio data

                dWordOut(0);		//flags

                wordOut(0);         //audio track priority
                wordOut(0);         //track preloading (0 - no preload)

                dWordOut(0);		//audio alignment (adjusts timing of the audio with respect to video)

                dWordOut(2);		//scale

                // Rate divided by scale is waveSamplesPerSecond*2/2, that is, samples per second;
                // at 22050 Hz the rate written is 44100.
                dWordOut(waveSamplesPerSecond * BytesPerSample);//data rate of the data
                dWordOut(0);		        //start time of the audio data
                dWordOut(waveBufferSize * waveFrameCount / BytesPerSample);  //length of the audio data
                dWordOut(waveBufferSize);			        //suggested buffer size for reading the audio stream
                dWordOut(0);    //quality - undefined
                // Each sample is 2 bytes: one 16-bit mono channel.
                dWordOut(2);		//sample size

                //Frame position in the data stream:
                wordOut(0);
                wordOut(0);
                wordOut(0);
                wordOut(0);

                ccOut("strf");      //strf chunk (stream format)

                //Format chunk:
                //Sample format piece specifies the data format in bitmaps:
                dWordOut(16);  	    //chunk size with padding (according to the ap_, thought chunksize is 14 bytes)

                //Format section of the streamformat chunk:
                wordOut(1);			//format type
                wordOut(1);			//number of channels

                dWordOut(waveSamplesPerSecond);  	//sample rate
                dWordOut(waveSamplesPerSecond * BytesPerSample);	//data rate

                // Two bytes per block: one channel times two bytes per sample.
                wordOut(2);		        //block alignment

                wordOut(waveBitsPerSample);  	    //bit depth
            }

            //AVI Main Header LIST chunk (MOVI or movi):
            ccOut("LIST");
            // The 4 counts the 'movi' type code that follows; the chunk sizes summed here must
            // match what AddFrame and close actually write.
            int len = (frameBufferSize + 8) * frameCount + 4;  //length includes sum of all frame/data chunks sizes and audio data sizes,
                                                                  //if audio is present
            if (hasAudio) { len += (waveBufferSize + waveBufferPadding + 8) * waveFrameCount; }
            dWordOut(len);  //MOVI section size
            Console.WriteLine("Movi " + (MoviSize-8) + " " + ( (frameBufferSize + 8) * frameCount));
            ccOut("movi");  //LIST TYPE

            // idx1 offsets are measured from the 'movi' type code, so the first chunk begins 4
            // bytes in; AddFrame and close advance this by each chunk's 8-byte header plus its
            // data.
            dataOffset = 4;

            //Reset counter that keeps track of the curret frame number:
            currentFrameNumber = 0;
        }

        /// <summary> 
        /// Writes the video frame 
        /// </summary> 
        public unsafe void AddImage(HCImage NewImage)
        {
            // A null or differently sized image skips the copy but still produces a frame that
            // repeats frameBuffer's previous contents (all zeros before the first image).
            if ((NewImage != null) && (NewImage.Width == frameWidth) && (NewImage.Height == frameHeight))
            {
                int W = NewImage.Width;
                int H = NewImage.Height;

                try
                {
                    // Source pixels take 4 bytes each; bytes 2, 1 and 0 are passed as red, green
                    // and blue, so the source is read as BGRA and the fourth byte is ignored.
                    byte* pixels = (byte*)NewImage.CreatePointerToData().ToPointer();

                    for (int y = 0; y < H; y++)
                    {
                        for (int x = 0; x < W; x++)
                        {
                            setPixel(x, y, *(pixels + 2), *(pixels + 1), *(pixels + 0));
                            pixels += 4;
                        }

                        // On Mac, each source row is followed by 32 extra bytes, which are skipped
                        // here.
                        if (Tools.IsRunningOnMac) { pixels += 32; }
                    }

                    NewImage.ReleasePointerToData();

                }
                catch { }
            }
            // Runs whether or not the copy succeeded or threw, so every call advances the frame
            // count by one.
            AddFrame();

        }

        /// <summary>
        /// Passes the clip and its start time to the mixer; clips take effect only if added before
        /// close, which reads NewWav.Data.
        /// </summary>
        public void AddSound(double Time, WaveFile Wav)
        {
            if (hasAudio)
            {
                NewWav.AddSound(Time, Wav);
            }
        }

        /// <summary>
        /// Same as above, with a duration and a loop flag passed through.
        /// </summary>
        public void AddSound(double Time, double Duration, bool Loop, WaveFile Wav)
        {
            if (hasAudio)
            {
                NewWav.AddSound(Time, Duration, Loop, Wav);
            }
        }

        /// <summary> 
        /// Writes the video frame into the AVI
        /// </summary> 
        public void AddFrame()
        {
            // frameDataIndex and all header sizes were fixed at frameCount, so further frames are
            // rejected.
            if (currentFrameNumber >= frameCount) 
            { 
                throw new Exception("Can't add frame " + (currentFrameNumber+1) + ", only " + frameCount + " allocated"); 
            }

            //Store the size of the currect frame buffer in the index table:
            frameDataIndex[currentFrameNumber] = dataOffset; //Change index values

            // Stream 0, uncompressed bitmap data.
            ccOut("00db");  //video data chunk id

            dWordOut(frameBuffer.Length);  //frames are uncompressed, that is why all frames have equal size

            //Write data directly to a file, no need to create a separate copy of a frame data:
            fileOutputStream.Write(frameBuffer, 0, frameBuffer.Length);
            posInFile += frameBuffer.Length;

            //Adjust size of the file counter:
            //        data len + 8 - we added two 4 byte long DWORDs to the file's value vefore writing the size, which needs to be excluded
            dataOffset += 8 + frameBuffer.Length;

            //Update frame counter:
            currentFrameNumber++;
        }

        /// <summary>
        /// Writes the low 16 bits least significant byte first; higher bits are dropped, e.g.
        /// 0x12345 writes 45 23.
        /// </summary>
        public void wordOut(int value)
        {
            int byte1, byte2;
		
            byte1 = value & 0xFF;
            value >>= 8;
            byte2 = value & 0xFF;

            fileOutputStream.WriteByte((byte)byte1);
            fileOutputStream.WriteByte((byte)byte2);
            posInFile += 2;
        }

        /// <summary>
        /// Writes a value in 4 octets, least significant byte first
        /// </summary>
        /// <param name="value"> the value to be written </param>
        public void dWordOut(int value)
        {
            int byte1, byte2, byte3, byte4;
		
            // Only the low byte is kept at each step, so a negative value writes its
            // two's-complement bytes, e.g. -1 gives FF FF FF FF.
            byte1 = value & 0xFF;
            value >>= 8;

            byte2 = value & 0xFF;
            value >>= 8;

            byte3 = value & 0xFF;
            value >>= 8;

            byte4 = value & 0xFF;

            fileOutputStream.WriteByte((byte)byte1);
            fileOutputStream.WriteByte((byte)byte2);
            fileOutputStream.WriteByte((byte)byte3);
            fileOutputStream.WriteByte((byte)byte4);
		
            posInFile += 4;
        }

        /// <summary> Writes 4-letter string </summary> 
        public void ccOut(string text)
        {
            int i;

            // Writes only the first four characters, each cut to its low byte; a shorter string
            // throws IndexOutOfRangeException.
            for (i = 0; i<4; i++) 
            { 
                fileOutputStream.WriteByte((byte)text[i]); 
            }
            posInFile += 4; 
        }

        /// <summary> Write out the size of the Data Chunk, idx1 chunk, close the file </summary> 
        public void close()
        {
            // Must run after every frame has been added, since the audio chunks and the index
            // follow the video chunks in the layout sized by the constructor.
            if (hasAudio)
            {
                int WaveBufferPosition = 0;
                short[] WaveSamples = null;
                WaveSamples = NewWav.Data;

                // Sized for all the chunks; bytes beyond the samples stay zero, giving silence at
                // the end.
                waveBuffer = new byte[waveFrameCount * waveBufferSize];

                for (int i = 0; i < WaveSamples.Length; i++)
                {
                    // GetBytes uses machine byte order; the branch below stores each sample
                    // little-endian either way, e.g. 0x0102 becomes 02 01.
                    byte[] SampleBytes = BitConverter.GetBytes(WaveSamples[i]);

                    if (BitConverter.IsLittleEndian)
                    {
                        waveBuffer[i * 2] = SampleBytes[0];
                        waveBuffer[(i * 2) + 1] = SampleBytes[1];
                    }
                    else
                    {
                        waveBuffer[(i * 2) + 1] = SampleBytes[0];
                        waveBuffer[(i * 2)] = SampleBytes[1];
                    }

                }

                Console.WriteLine("close " + waveFrameCount + " * " + waveBufferSize + " data " + WaveSamples.Length);
                //End of the wave data:
                for (int x = 0; x < waveFrameCount; x++)
                {
                    //Store the size of the currect frame buffer in the index table:
                    waveDataIndex[x] = dataOffset; //Change index values

                    // Stream 1, wave bytes.
                    ccOut("01wb");  //audio data chunk id

                    waveDataSize[x] = waveBufferSize;

                    dWordOut(waveBufferSize);  //size of the audio chunk

                    //Write data directly to a file, no need to create a separate copy of a frame data:
                    fileOutputStream.Write(waveBuffer, WaveBufferPosition, waveBufferSize); 
                    posInFile += waveBufferSize;

                    // Read position in waveBuffer; chunk x covers the bytes from x*waveBufferSize
                    // onward.
                    WaveBufferPosition += waveBufferSize;
                    dataOffset += 8 + waveBufferSize;

                    // The padding byte is counted in dataOffset so that later index offsets still
                    // point at chunk starts.
                    if (waveBufferPadding != 0) { fileOutputStream.WriteByte(0); dataOffset++; posInFile++; }
                }

                Console.WriteLine("Done " + (WaveBufferPosition) + " " + waveBuffer.Length);
            }
            //Write the index table at the end of the file:
            //Index is another list chunk that contains indexes for the data chunks stored in the file.
            //In this AVI format index section immediately follows the data chunk section:

            //At the end of the file add index list chunk:
            //IDX1 chunk contains one entry for each video/audio chunk. Each index entry is 16 bytes long:
            int indexSize = (frameCount * 16);  //vdat entry

            // One 16-byte entry per audio chunk as well.
            if (hasAudio) { indexSize += (waveFrameCount * 16); }
            //2. Write the size of the INDX chunk, compute first:
            ccOut("idx1");
            // The size excludes this 8-byte id and size header.
            dWordOut(indexSize);

            //Write out the INDEX:
            for (int i = 0; i < frameCount; i++)
            {
                ccOut("00db");  //i could be anything, but all entries must keep this id - ID for the frame

                //Each index should have its own flags - AVIIF_LIST, AVIIF_INDEX, AVIIF_NO_TIME, AVIIF_KEYFRAME, AVIIF_FIRSTPART.
                //All frames are key frames in our case.
                dWordOut(16);  //FOURCC data - should always be 0x10
                // Offset recorded by AddFrame, relative to the 'movi' type code.
                dWordOut(frameDataIndex[i]);  //Index to the frame

                dWordOut(frameBufferSize);  //Size of the frame (it's a fixed buffer now -pretty useless)
            }

            if (hasAudio)
            {
                for (int i = 0; i < waveFrameCount; i++)
                {
                    ccOut("01wb");  //i could be anything, but all entries must keep this id - ID for the frame

                    dWordOut(16);  //FOURCC data - should always be 0x10

                    if (waveDataSize[i] == -1)
                    {
                        dWordOut(0);
                        dWordOut(0);
                    }
                    else
                    {
                        dWordOut(waveDataIndex[i]);  //Index to the frame
                        dWordOut(waveDataSize[i]);  //Size of the frame (it's a fixed buffer now - pretty useless)
                    }
                }
            }

            // Closing also flushes the stream; the writer can't be used afterwards.
            fileOutputStream.Close();
        }

	       public void setPixel(int x, int y, int r, int g, int b)
	        {
		        // Bitmap rows are stored bottom-up, so image row 0 goes to the last row: with a
		        // height of 480, y=0 becomes 479.
		        y = this.frameHeight - (y+1); //Reverse row order

		        //Row order reversed
		        if (x < 0 | y < 0 | x >= frameWidth | y >= frameHeight) { return; }

		        // Three bytes per pixel and no row padding: x=2, y=479 at width 640 lands at
		        // (479*640+2)*3 = 919686.
		        int PixelOffset = (y * (this.frameWidth) + x)*3;

		        //Pixels are stored in BGR order:
		        frameBuffer[PixelOffset+0] = (byte)b;
		        frameBuffer[PixelOffset+1] = (byte)g;
		        frameBuffer[PixelOffset+2] = (byte)r;

	        }

	        /// <summary>
	        /// Fills every pixel with one colour; frameBufferSize is width*height*3, so the 3-byte
	        /// step ends exactly at the end of the buffer.
	        /// </summary>
	        private void clearFrame(int r, int g, int b)
	        {
		        for (int x=0; x<frameBufferSize; x+=3)
		        {

			        frameBuffer[x+0] = (byte)b;
			        frameBuffer[x+1] = (byte)g;
			        frameBuffer[x+2] = (byte)r;
		        }

	        }

	        /// <summary>
	        /// Shows message in a message form with an OK button.
	        /// </summary>
	        public void errMessage(string message) 
	        {
                MessageForm.Show(message, "~Error", "Error", MessageBoxButtons.OK);
	        }

    }
}
