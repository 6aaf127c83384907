// Stand-in for Android.Media.AudioTrack: there is no speaker; the PCM written while playing is counted and the last
// chunk kept in Standin.AudioOutput.
using System;

namespace Android.Media
{
    public class AudioTrack : Java.Lang.Object
    {
        bool playing, released;

        /// <summary>
        /// Only the buffer size is checked; Android also validates the rate and formats.
        /// </summary>
        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
        {
            if (bufferSizeInBytes <= 0) throw new Java.Lang.IllegalArgumentException("Invalid audio buffer size.");
            SampleRate = sampleRateInHz;
        }

        public int SampleRate { get; }

        public void Play() { Check(); playing = true; }
        public void Pause() { Check(); playing = false; }
        public void Stop() { Check(); playing = false; }
        public void Release() { playing = false; released = true; }

        public TrackStatus SetStereoVolume(float leftGain, float rightGain) => released ? TrackStatus.ErrorInvalidOperation : TrackStatus.Success;

        /// <summary>
        /// This never blocks and drops data written while paused or stopped, while Android's
        /// streaming track buffers it and blocks when full.
        /// </summary>
        public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            if (released) return (int)TrackStatus.ErrorInvalidOperation;
            if (audioData == null || offsetInBytes < 0 || sizeInBytes < 0 || offsetInBytes + sizeInBytes > audioData.Length)
                return (int)TrackStatus.ErrorBadValue;
            if (playing) Standin.AudioOutput.Add(audioData, offsetInBytes, sizeInBytes);
            return sizeInBytes;
        }

        void Check()
        {
            if (released) throw new Java.Lang.IllegalStateException("play() called on uninitialized AudioTrack.");
        }
    }

    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

    public enum ChannelOut { Mono = 4, Stereo = 12 }

    public enum Encoding { Pcm16bit = 2, Pcm8bit = 3, PcmFloat = 4 }

    public enum AudioTrackMode { Static = 0, Stream = 1 }

    public enum TrackStatus { Success = 0, Error = -1, ErrorBadValue = -2, ErrorInvalidOperation = -3 }
}
