/*
 * xUnit tests of the capture sources after the database updates: one source per capture device,
 * each with the recorder type that fits its kind; each recorder's streams to files; and a digital
 * recorder's settings across save and reload. xUnit builds a new instance per test, so the
 * constructor's updates run before every test. SourceWith finds the one source whose recorder has
 * a given type and fails when there is none or more than one. Grows and Grown measure stream
 * output by watching the length of the target file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Native;
using NShared;
using NShared.Visible;
using NUtility;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The capture sources TelbeNor's start-up adds for the stand-in devices, their recorders'
    /// streams and configuration, and the device controls built on them.
    /// </summary>
    public class CaptureSourceTests
    {
        private readonly string data = TestData.Directory;

        /// <summary>
        /// The updates run here so that every test sees the sources the start-up would have added.
        /// </summary>
        public CaptureSourceTests()
        {
            UpdateManager.DoDatabaseUpdates();
        }

        /// <summary>
        /// Gives the recorder type expected for a device kind. Any kind not named here, null
        /// included, falls to the default and expects DigitalRecorder.
        /// </summary>
        private static Type RecorderFor(string kind)
        {
            switch (kind)
            {
                case "Analog":
                    return typeof(NShared.AnalogRecorder);
                case "HDPVR":
                    return typeof(HDPVRRecorder);
                case "HDHomeRun":
                    return typeof(HDHomeRunRecorder);
                default:
                    return typeof(DigitalRecorder);
            }
        }

        /// <summary>
        /// Whether the file grows within a minute.
        /// </summary>
        private static bool Grows(string file)
        {
            // The file's current length is the baseline handed to Growing, and Pump receives its
            // Grown check together with 60. The file must already exist, or FileInfo.Length throws
            // FileNotFoundException.
            return TelbeNorFormTests.Pump(new DeviceControlTests.Growing(file, new FileInfo(file).Length).Grown, 60);
        }

        /// <summary>
        /// How much the file grew in a quarter of a second.
        /// </summary>
        private static long Grown(string file)
        {
            // A result of 0 means nothing was written during the 250 ms window; a negative result
            // would mean the file shrank.
            long size = new FileInfo(file).Length;
            Thread.Sleep(250);
            return new FileInfo(file).Length - size;
        }

        private static CaptureSource SourceWith(Type recorderType)
        {
            CaptureSource found = null;
            foreach (CaptureSource source in CaptureSource.LoadAll())
            {
                // The comparison is on the exact type, so a recorder of a subclass does not count
                // as a match.
                if (source.Recorder.GetType() == recorderType)
                {
                    // Fails on a second match, so every caller also asserts that exactly one
                    // source has this recorder type.
                    Assert.Null(found);
                    found = source;
                }
            }
            Assert.NotNull(found);
            return found;
        }

        [Fact]
        public void StartUpAddsOneSourcePerDeviceWithTheRecorderThatFitsIt()
        {
            // This is a second run after the constructor's. The count check below then requires
            // that running the updates again adds no duplicate sources.
            UpdateManager.DoDatabaseUpdates();
            List<CaptureSource> sources = CaptureSource.LoadAll();
            List<CaptureDevice> devices = CaptureDevice.GetDevices();
            Assert.Equal(devices.Count, sources.Count);
            foreach (CaptureDevice device in devices)
            {
                // Because SourceWith requires a single match, two devices of one kind would make
                // this fail.
                Assert.Equal(device.Kind, SourceWith(RecorderFor(device.Kind)).SourceType);
            }
            Assert.Equal("DVB-T", ((DigitalRecorder)SourceWith(typeof(DigitalRecorder)).Recorder).DeviceStandard);
            Assert.Equal("Stand-in Colossus Crossbar", ((HDPVRRecorder)SourceWith(typeof(HDPVRRecorder)).Recorder).CrossbarFilter);
        }

        [Fact]
        public void EachRecorderStreamsToAGrowingFileSwitchesAndStops()
        {
            foreach (CaptureSource source in CaptureSource.LoadAll())
            {
                IRecorder recorder = source.Recorder;
                string kind = source.SourceType;
                // The tuning document carries the source's own kind and input 3. The same mapping
                // is reused for every stream below.
                ChannelMapping mapping = new ChannelMapping(source.OID, 1, "<tuning><type>" + kind + "</type><locator><input>3</input></locator></tuning>", 1);
                Channel channel = new Channel();
                channel.Name = kind;
                channel.SetChannelMapping(source.OID, mapping);
                string first = Path.Combine(data, kind + "-1.ts"), second = Path.Combine(data, kind + "-2.ts");

                string reason;
                // On success the handle is above zero and the reason is the empty string.
                int handle = recorder.StartStream(mapping, "LIVE&" + first, out reason);
                Assert.True(handle > 0, kind + ": " + reason);
                Assert.Equal("", reason);
                Assert.True(Grows(first), kind);

                // A second stream: beside it on a digital tuner (same multiplex) and the HDHomeRun,
                // refused on the one-stream devices.
                int second2 = recorder.StartStream(mapping, Path.Combine(data, kind + "-rec.ts"), out reason);
                bool multi = recorder.GetMultiAvailable() == "Y";
                // A second stream must succeed exactly when the recorder reports "Y" from
                // GetMultiAvailable.
                Assert.Equal(multi, second2 > 0);
                if (multi)
                {
                    Assert.NotEqual(handle, second2);
                    Assert.True(recorder.StopStream(second2));
                }
                else
                {
                    Assert.Contains("in use", reason);
                }

                int switched = recorder.SwitchStream(channel, mapping, handle, "LIVE&" + second);
                // Switching must yield a new positive handle, distinct from the one it replaces.
                Assert.True(switched > 0 && switched != handle, kind);
                Assert.True(Grows(second), kind);
                // The caller stops the old handle: the digital tuner's stream ends with it, the
                // others moved theirs to the new file.
                Assert.Equal(recorder is DigitalRecorder, recorder.StopStream(handle));
                // Once the old handle is stopped, the first file must not grow any further.
                Assert.Equal(0L, Grown(first));
                Assert.True(recorder.IsActiveHandle(switched));

                Assert.True(recorder.StopStream(switched));
                // With the switched handle stopped, no streams may remain active, and the second
                // file stops growing.
                Assert.False(recorder.StreamsAreActive());
                Assert.Equal(0L, Grown(second));

                // A target that cannot be written gives no handle and tells why.
                Assert.Equal(0, recorder.StartStream(mapping, Path.Combine(data, "missing", "x.ts"), out reason));
                Assert.False(string.IsNullOrEmpty(reason));
                // Clears anything left over before the loop moves on to the next source.
                recorder.StopAllStreams();
            }
        }

        [Fact]
        public void RecorderConfigurationSurvivesSaveAndLoadAll()
        {
            CaptureSource source = SourceWith(typeof(DigitalRecorder));
            DigitalRecorder recorder = (DigitalRecorder)source.Recorder;
            recorder.CommonInterface = "CAM";
            recorder.CommonInterfaceInstances = 2;
            recorder.IniFile = "tuner.ini";
            recorder.DiSEqC = "1.0";
            recorder.LNBs[3] = "9750,10600,11700";
            source.Save();
            // The second Save must update the stored source rather than add a copy; otherwise
            // SourceWith would find two digital sources.
            source.Save();

            DigitalRecorder reloaded = (DigitalRecorder)SourceWith(typeof(DigitalRecorder)).Recorder;
            Assert.Equal("CAM", reloaded.CommonInterface);
            Assert.Equal(2, reloaded.CommonInterfaceInstances);
            Assert.Equal("tuner.ini", reloaded.IniFile);
            Assert.Equal("1.0", reloaded.DiSEqC);
            // The LNB entries that were never set come back as empty strings, and the array still
            // has four slots.
            Assert.Equal(new[] { "", "", "", "9750,10600,11700" }, reloaded.LNBs);
            // Saving the other settings leaves the device standard unchanged.
            Assert.Equal("DVB-T", reloaded.DeviceStandard);
        }
    }
}
