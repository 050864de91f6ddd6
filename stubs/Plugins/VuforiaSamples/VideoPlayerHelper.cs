// Stand-in for the Vuforia VideoPlayback sample's VideoPlayerHelper (the native video player): a video file that plays for its
// length (read from an MP4 header) as the engine's time runs; no picture.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class VideoPlayerHelper
{
    public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY, ERROR }
    public enum MediaType { ON_TEXTURE, FULLSCREEN, ON_TEXTURE_FULLSCREEN }

    string filename;
    MediaState state = MediaState.NOT_READY;
    float length, position, playStart;

    public void SetFilename(string name) { filename = name; }
    public bool Init(bool isMetalRendering) { return true; }
    /// <summary>Opens the file (a path, or relative to the streaming assets folder): READY, or ERROR when it is missing.</summary>
    public bool Load(string name, MediaType type, bool playOnTextureImmediately, float seekPosition)
    {
        filename = name;
        string file = Path.IsPathRooted(name) ? name : Path.Combine(Application.streamingAssetsPath ?? ".", name);
        if (!File.Exists(file)) { state = MediaState.ERROR; Debug.LogError("VideoPlayerHelper: no video " + file); return false; }
        length = Mp4Length(file); position = seekPosition; state = MediaState.READY;
        if (playOnTextureImmediately) Play(false, seekPosition);
        return true;
    }
    public bool Deinit() { state = MediaState.NOT_READY; position = 0; return true; }
    public bool IsPlayableOnTexture() { return state != MediaState.NOT_READY && state != MediaState.ERROR; }

    public MediaState GetStatus()
    {
        if (state == MediaState.PLAYING && length > 0 && Position() >= length) { position = length; state = MediaState.REACHED_END; }
        return state;
    }
    public float GetCurrentPosition() { GetStatus(); return state == MediaState.PLAYING ? Position() : position; }
    float Position() { return position + (Time.time - playStart); }

    public bool Play(bool fullScreen, float seekPosition)
    {
        if (!IsPlayableOnTexture()) return false;
        position = Mathf.Max(0, seekPosition); playStart = Time.time; state = MediaState.PLAYING;
        if (fullScreen) Handheld.PlayFullScreenMovie(filename);
        return true;
    }
    public bool Pause()
    {
        if (GetStatus() != MediaState.PLAYING) return false;
        position = Position(); state = MediaState.PAUSED; return true;
    }
    public bool Stop()
    {
        if (!IsPlayableOnTexture()) return false;
        position = 0; state = MediaState.STOPPED; return true;
    }

    /// <summary>Duration in seconds from the MP4/MOV movie header (mvhd); 0 when the file is no such movie.</summary>
    static float Mp4Length(string file)
    {
        byte[] d = File.ReadAllBytes(file);
        for (int i = 4; i + 28 < d.Length; i++)
        {
            if (d[i] != 'm' || d[i + 1] != 'v' || d[i + 2] != 'h' || d[i + 3] != 'd') continue;
            int p = i + 4; byte version = d[p];
            if (version == 1) { uint scale1 = U32(d, p + 20); ulong dur1 = ((ulong)U32(d, p + 24) << 32) | U32(d, p + 28); return scale1 == 0 ? 0 : (float)(dur1 / (double)scale1); }
            uint scale = U32(d, p + 12), dur = U32(d, p + 16);
            return scale == 0 ? 0 : (float)(dur / (double)scale);
        }
        return 0;
    }
    static uint U32(byte[] d, int o) { return (uint)((d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]); }
}
