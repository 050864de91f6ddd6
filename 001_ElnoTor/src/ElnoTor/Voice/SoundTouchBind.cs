using System.Linq;
using System.Runtime.InteropServices;

namespace ElnoTor.Voice
{
    /// <summary>
    /// P/Invoke bindings to the native SoundTouch plugin. Every call except BeginSound takes the
    /// task id that BeginSound returned, and EndSound releases that task.
    /// </summary>
    public static class SoundTouchBind
    {
        /// <summary>
        /// Name of the native library, which must ship for each target platform or every call here
        /// fails to load.
        /// </summary>
        const string SoundTouchLib = "soundtouch_unity";

        /// <summary>
        /// Starts a new conversion task and returns its id for all later calls.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern int BeginSound();

        /// <summary>
        /// Converts one block of samples: dataLength samples go in, outLength is updated with how
        /// many were written to outbuf, and isOver is set by the native side.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern int CovSoundData(int taskId, float[] data, int dataLength, float[] outbuf,ref int outLength,ref bool isOver);

        /// <summary>
        /// Values must stay in this order because the native side reads them as integers starting
        /// at zero.
        /// </summary>
        public enum SettingKey
        {
            /// <summary>
            /// Enable/disable anti-alias filter in pitch transposer (0 = disable)
            /// </summary>
            SETTING_USE_AA_FILTER = 0,
            /// <summary>
            /// Pitch transposer anti-alias filter length (8 .. 128 taps, default = 32)
            /// </summary>
            SETTING_AA_FILTER_LENGTH,
            /// <summary>
            /// Enable/disable quick seeking algorithm in tempo changer routine
            /// (enabling quick seeking lowers CPU utilization but causes small drop in sound quality)
            /// </summary>
            SETTING_USE_QUICKSEEK,
            /// <summary>
            /// Time-stretch algorithm single processing sequence length in milliseconds. This determines
            /// to how long sequences the original sound is chopped in the time-stretch algorithm.\n
            /// See "STTypes.h" or README for more detailed information about the time-stretch parameters.
            /// </summary>
            SETTING_SEQUENCE_MS,
            /// <summary>
            /// Time-stretch algorithm seeking window length in milliseconds for algorithm that finds the
            /// best possible overlapping location. This determines from how wide window the algorithm
            /// may look for an optimal joining location when mixing the sound sequences back together.\n
            /// See "STTypes.h" or README for more detailed information about the time-stretch parameters.
            /// </summary>
            SETTING_SEEKWINDOW_MS,
            /// <summary>
            /// Time-stretch algorithm overlap length in milliseconds. When the chopped sound sequences
            /// are mixed back together, to form a continuous sound stream, this parameter defines over
            /// how long period the two consecutive sequences are let to overlap each other.\n
            /// See "STTypes.h" or README for more detailed information about the time-stretch parameters.
            /// </summary>
            SETTING_OVERLAP_MS
        }

        /// <summary>
        /// Sets one tuning parameter from SettingKey for the given task.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern int SetSoundCovArg(int taskId, SettingKey id,int value);

        //新速度，拉伸保变调
        [DllImport(SoundTouchLib)]
        public static extern void SetRate(int taskId, float newRate);


        /// <summary>
        /// Sets tempo as a multiplier, which changes speed without changing pitch.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern void SetTempo(int taskId, float newRate);

        /// <summary>
        /// 速度变化，10/50 = 20% 加速 变调
        /// </summary>
        /// <param name="newRate"></param>
        [DllImport(SoundTouchLib)]
        public static extern void SetRateChange(int taskId, float newRate);
               
        /// <summary>
        /// 速度变化，10/50 = 20% 加速 拉伸
        /// </summary>
        /// <param name="newTempo"></param>
        [DllImport(SoundTouchLib)]
        public static extern void SetTempoChange(int taskId, float newTempo);

        /// <summary>
        /// 音调变化，输入倍数值，所以1.1相当于10% 变调 拉伸
        /// </summary>
        /// <param name="newPitch"></param>
        [DllImport(SoundTouchLib)]
        public static extern void SetPitch(int taskId, float newPitch);

        /// <summary>
        /// 音调变化，1/2.0 相当于升高两个八度 变调 变速
        /// </summary>
        /// <param name="newPitch"></param>
        [DllImport(SoundTouchLib)]
        public static extern void SetPitchOctaves(int taskId, float newPitch);

        /// <summary>
        /// Pitch shift in whole semitones; for example +12 is one octave up.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern void SetPitchSemiTonesInt(int taskId, int newPitch);

        /// <summary>
        /// Same as the int version but allows fractional semitones, for example 0.5.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern void SetPitchSemiTonesFloat(int taskId, float newPitch);

        /// <summary>
        /// Channel count of the interleaved sample data passed to CovSoundData, for example 2 for
        /// stereo.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern void SetChannels(int taskId, uint numChannels);

        /// <summary>
        /// Sample rate in Hz, for example 44100; it must match the input data or the timing comes
        /// out wrong.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern void SetSampleRate(int taskId, uint srate);
        
        /// <summary>
        /// Ends the task and frees its native resources; the id must not be used afterwards.
        /// </summary>
        [DllImport(SoundTouchLib)]
        public static extern int EndSound(int taskId);

    }
}
