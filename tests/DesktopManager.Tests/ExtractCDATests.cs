/*
 * Tests listing .cda files and extracting tracks to WAV, both with the unaliased ExtractCDA types
 * and with those reached through the desktop alias. Before each test a fresh temp folder gets a
 * 200-sector random disc image, named by CDROM_IMAGE, and two .cda files pointing into it; the
 * folder is deleted afterwards. Extraction runs on a worker thread, so tests wait for a progress
 * event, join that thread, and then compare the WAV with the image bytes.
 */
extern alias desktop;

using System;
using System.IO;
using System.Text;
using System.Threading;
using ExtractCDA;
using Xunit;

namespace DesktopManager.Tests
{
    /// <summary>
    /// 002 (and 004's ripper screen): listing the .cda files of a drive, and extracting tracks
    /// through the CD drive stand-in.
    /// </summary>
    public class ExtractCDATests : IDisposable
    {
        /// <summary>
        /// Bytes in one raw CD audio sector; .cda starts and lengths count sectors, so byte sizes
        /// are these counts times 2352.
        /// </summary>
        const int Sector = 2352;
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly byte[] image = new byte[200 * Sector];

        public ExtractCDATests()
        {
            Directory.CreateDirectory(folder);
            // The fixed seed gives the same image every run, and random bytes make any misplaced
            // sector fail the comparison.
            new Random(7).NextBytes(image);
            File.WriteAllBytes(Path.Combine(folder, "disc.img"), image);
            // The assertions expect extraction to read from the file this variable names; xUnit
            // builds a new instance per test, so a test that redirects it does not affect the
            // next.
            Environment.SetEnvironmentVariable("CDROM_IMAGE", Path.Combine(folder, "disc.img"));
            // Track 1 covers sectors 10 to 110 and track 2 covers 110 to 170, both inside the
            // 200-sector image.
            WriteCda("Piste01.cda", 1, 10, 100);
            WriteCda("Piste02.cda", 2, 110, 60);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private void WriteCda(string name, short track, int start, int length)
        {
            using (var w = new BinaryWriter(File.Create(Path.Combine(folder, name))))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size 36 is the 44-byte file minus its first 8 bytes: 4 for the form
                // type, 8 for the fmt header and 24 for its data.
                w.Write(36);
                w.Write(Encoding.ASCII.GetBytes("CDDAfmt "));
                w.Write(24);
                w.Write((short)1);
                w.Write(track);
                w.Write(0x1234);
                w.Write(start);
                w.Write(length);
                // Packs frames, seconds and minutes into bytes 0, 1 and 2 at 75 frames per second;
                // a length of 100 gives 25 frames, 1 second and 0 minutes.
                w.Write(start % 75 | (start / 75 % 60) << 8 | (start / 4500) << 16);
                w.Write(length % 75 | (length / 75 % 60) << 8 | (length / 4500) << 16);
            }
        }

        private TrackInfo[] ListTracks()
        {
            var tis = new CDAInfo().GetTracksInfo(folder);
            // Tests index entries by position, so they are sorted by track number; the default
            // entry of an unreadable file has number 0 and comes first.
            Array.Sort(tis, (a, b) => a.TrackNumber.CompareTo(b.TrackNumber));
            return tis;
        }

        [Fact]
        public void GetTracksInfoReadsEachCdaFile()
        {
            // 44 zero bytes is a real .cda's size but with no header; it must still be listed, as
            // a default entry.
            File.WriteAllBytes(Path.Combine(folder, "Bad.cda"), new byte[44]);

            var tis = ListTracks();

            Assert.Equal(3, tis.Length);
            Assert.Equal(default(TrackInfo), tis[0]);
            Assert.Equal("Piste01", tis[1].Name);
            Assert.Equal(1, tis[1].TrackNumber);
            Assert.Equal(10, tis[1].StartTrackHSG);
            Assert.Equal(100, tis[1].TrackLengthHSG);
            Assert.Equal(110, tis[1].EndTrackHSG);
            Assert.Equal(100 * Sector, tis[1].TrackSize);
            Assert.Equal(1, tis[1].RedBookTrackLength.Seconds);
            Assert.Equal(25, tis[1].RedBookTrackLength.Frame);
            Assert.Equal("Piste02", tis[2].Name);
            Assert.Equal(170, tis[2].EndTrackHSG);
        }

        /// <summary>
        /// Runs an extraction as Form1 does and waits for its worker thread, found through a
        /// progress event.
        /// </summary>
        private System.Collections.Generic.List<ExtractTrackEventArgs> Extract(Action<ExtractAudioTrack> start)
        {
            var events = new System.Collections.Generic.List<ExtractTrackEventArgs>();
            var done = new ManualResetEvent(false);
            Thread worker = null;
            var eat = new ExtractAudioTrack();
            eat.Progression += e =>
            {
                events.Add(e);
                // Records the thread that raised the event; joining it after the first event waits
                // for the whole extraction, so the file is complete before it is read.
                worker = Thread.CurrentThread;
                done.Set();
            };
            start(eat);
            Assert.True(done.WaitOne(60000), "no progress event");
            worker.Join();
            return events;
        }

        private void AssertWav(string file, TrackInfo track)
        {
            var wav = File.ReadAllBytes(file);
            int dataSize = track.TrackLengthHSG * Sector;
            // Expects a 44-byte PCM header (stereo, 44100 Hz, 16-bit) followed by every sector of
            // the track, byte for byte as in the image from its start sector.
            Assert.Equal(44 + dataSize, wav.Length);
            Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
            Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
            Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(wav, 8, 8));
            Assert.Equal(16, BitConverter.ToInt32(wav, 16));
            Assert.Equal(1, BitConverter.ToInt16(wav, 20));
            Assert.Equal(2, BitConverter.ToInt16(wav, 22));
            Assert.Equal(44100, BitConverter.ToInt32(wav, 24));
            Assert.Equal(16, BitConverter.ToInt16(wav, 34));
            Assert.Equal("data", Encoding.ASCII.GetString(wav, 36, 4));
            Assert.Equal(dataSize, BitConverter.ToInt32(wav, 40));
            var expected = new byte[dataSize];
            Array.Copy(image, track.StartTrackHSG * Sector, expected, 0, dataSize);
            var data = new byte[dataSize];
            Array.Copy(wav, 44, data, 0, dataSize);
            Assert.Equal(expected, data);
        }

        [Fact]
        public void ExtractOneTrackWritesTheTrackAsWav()
        {
            var tis = ListTracks();
            string output = Path.Combine(folder, tis[0].Name + ".wav");

            var events = Extract(eat => eat.ExtractOneTrack(tis[0], "D:", output));

            AssertWav(output, tis[0]);
            // A single-track extraction reports track 1 of 1, ends at the track's length and
            // carries the output path.
            Assert.All(events, e => Assert.Equal(1, e.TrackNumber));
            Assert.All(events, e => Assert.Equal(1, e.TotalTracks));
            Assert.Equal(100, events[events.Count - 1].EndPosition);
            Assert.Equal(output, events[0].OutputTrack);
        }

        [Fact]
        public void ARefusedReadEndsTheTrackWithWhatWasRead()
        {
            // The image ends at sector 200: the second batch of this track (177 to 203) is refused.
            WriteCda("Piste03.cda", 3, 150, 60);
            var track = Array.Find(ListTracks(), t => t.TrackNumber == 3);
            string output = Path.Combine(folder, "Piste03.wav");

            var events = Extract(eat => eat.ExtractOneTrack(track, "D:", output));

            var wav = File.ReadAllBytes(output);
            // Only the first batch, sectors 150 to 176, is kept, and both size fields agree with
            // those 27 sectors.
            Assert.Equal(44 + 27 * Sector, wav.Length);
            Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
            Assert.Equal(27 * Sector, BitConverter.ToInt32(wav, 40));
            Assert.Equal(2, events.Count);
            // The last event reports where reading stopped, 27, against the planned 60.
            Assert.Equal(27, events[1].CurrentPosition);
            Assert.Equal(60, events[1].EndPosition);
        }

        [Fact]
        public void ADriveThatCannotBeReadReleasesTheOutputFile()
        {
            // With no image, both extractions must still create their output file and release it.
            Environment.SetEnvironmentVariable("CDROM_IMAGE", Path.Combine(folder, "none.img"));
            string output = Path.Combine(folder, "Piste01.wav");
            string ripped = Path.Combine(folder, "Piste02.wav");

            new ExtractAudioTrack().ExtractOneTrack(ListTracks()[0], "D:", output);
            new desktop::ExtractCDA.ExtractAudioTrack().ExtractOneTrack(new desktop::ExtractCDA.CDAInfo().GetTrackInfo(Path.Combine(folder, "Piste02.cda")), "D:", ripped);

            AssertReleased(output);
            AssertReleased(ripped);
        }

        private static void AssertReleased(string output)
        {
            // Tries an exclusive open up to 101 times, 50 ms apart; the filter lets the last
            // IOException fail the test. A file never created throws FileNotFoundException, also
            // an IOException, so it fails the same way.
            for (int i = 0; ; i++)
            {
                try
                {
                    new FileStream(output, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                    break;
                }
                catch (IOException) when (i < 100)
                {
                    Thread.Sleep(50);
                }
            }
        }

        [Fact]
        public void TheRipperScreensExtractionEndsARefusedReadWhereItStopped()
        {
            WriteCda("Piste03.cda", 3, 150, 60);
            string output = Path.Combine(folder, "Piste03.wav");
            var positions = new System.Collections.Generic.List<int>();
            var done = new ManualResetEvent(false);
            Thread worker = null;
            var eat = new desktop::ExtractCDA.ExtractAudioTrack();
            eat.Progression += e =>
            {
                positions.Add(e.CurrentPosition);
                worker = Thread.CurrentThread;
                done.Set();
            };

            // Run without the Extract helper, which takes the other assembly's ExtractAudioTrack
            // type.
            eat.ExtractOneTrack(new desktop::ExtractCDA.CDAInfo().GetTrackInfo(Path.Combine(folder, "Piste03.cda")), "D:", output);

            Assert.True(done.WaitOne(60000), "no progress event");
            worker.Join();
            // Both events report 27: the refused second batch ends the track where the first batch
            // stopped.
            Assert.Equal(new[] { 27, 27 }, positions);
            var wav = File.ReadAllBytes(output);
            Assert.Equal(44 + 27 * Sector, wav.Length);
            Assert.Equal(27 * Sector, BitConverter.ToInt32(wav, 40));
        }

        [Fact]
        public void ListAndExtractWaitForADriveAndATrack()
        {
            var form = new Form1();
            // Calls each private click handler on a new form with no drive or track chosen; the
            // test passes if none of them throws.
            foreach (var handler in new[] { "buttonList_Click", "buttonExtractOne_Click", "buttonExtract_Click" })
                typeof(Form1).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
            form.Dispose();
        }

        [Fact]
        public void ExtractTracksWritesEachSelectedTrack()
        {
            var tis = ListTracks();

            var events = Extract(eat => eat.ExtractTracks(tis, "D:", folder));

            AssertWav(Path.Combine(folder, "Piste01.wav"), tis[0]);
            AssertWav(Path.Combine(folder, "Piste02.wav"), tis[1]);
            // Events carry the batch's track count; track 1 reaches its end, 100, and the last
            // event ends at track 2's length, 60.
            Assert.Contains(events, e => e.TrackNumber == 1 && e.CurrentPosition == 100);
            Assert.All(events, e => Assert.Equal(2, e.TotalTracks));
            Assert.Equal(60, events[events.Count - 1].EndPosition);
        }
    }
}
