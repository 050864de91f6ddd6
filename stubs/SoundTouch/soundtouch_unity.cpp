// Stand-in for the app's native plug-in "soundtouch_unity" (ElnoTor.Voice.SoundTouchBind's DllImport):
// conversion tasks by id over Debian's SoundTouch library (libsoundtouch-dev), one SoundTouch
// processor per task. Samples are floats, interleaved by channel.
#include <soundtouch/SoundTouch.h>
#include <map>
#include <mutex>
#include <vector>
#include <stdint.h>

using soundtouch::SoundTouch;
using soundtouch::SAMPLETYPE;

namespace
{
#ifdef SOUNDTOUCH_INTEGER_SAMPLES
    const float Scale = 32767.0f;   // a library built for 16-bit samples
#else
    const float Scale = 1.0f;
#endif
    struct Task { SoundTouch st; bool flushed = false; };
    std::map<int, Task*> tasks;
    std::mutex lock;
    int nextId = 1;

    Task* find(int id)
    {
        std::lock_guard<std::mutex> g(lock);
        auto i = tasks.find(id);
        return i == tasks.end() ? nullptr : i->second;
    }
}

extern "C"
{
    // A new task (mono, 44100 Hz until told otherwise); its id is what every other call takes.
    int BeginSound()
    {
        Task* t = new Task();
        t->st.setChannels(1);
        t->st.setSampleRate(44100);
        std::lock_guard<std::mutex> g(lock);
        tasks[nextId] = t;
        return nextId++;
    }

    // Puts dataLength samples in and takes out as many converted samples as outbuf holds
    // (outLength: its size in, the samples written out). isOver in: the input has ended, so the
    // rest is flushed out; isOver out: nothing converted is left to take. 0, or -1 for an unknown task.
    int CovSoundData(int taskId, const float* data, int dataLength, float* outbuf, int* outLength, int32_t* isOver)
    {
        Task* t = find(taskId);
        if (t == nullptr) return -1;
        int ch = (int)t->st.numChannels();
        if (data != nullptr && dataLength >= ch)
        {
            std::vector<SAMPLETYPE> in(dataLength);
            for (int i = 0; i < dataLength; i++) in[i] = (SAMPLETYPE)(data[i] * Scale);
            t->st.putSamples(in.data(), (unsigned)(dataLength / ch));
        }
        if (*isOver && !t->flushed) { t->st.flush(); t->flushed = true; }
        std::vector<SAMPLETYPE> out(*outLength > 0 ? *outLength : 0);
        unsigned frames = *outLength >= ch ? t->st.receiveSamples(out.data(), (unsigned)(*outLength / ch)) : 0;
        for (unsigned i = 0; i < frames * ch; i++) outbuf[i] = (float)out[i] / Scale;
        *outLength = (int)(frames * ch);
        *isOver = t->flushed && t->st.numSamples() == 0;
        return 0;
    }

    // One of SoundTouch's settings (SETTING_USE_AA_FILTER = 0 ... SETTING_OVERLAP_MS = 5): 1 when taken.
    int SetSoundCovArg(int taskId, int id, int value) { Task* t = find(taskId); return t != nullptr && t->st.setSetting(id, value) ? 1 : 0; }
    void SetRate(int taskId, float v) { if (Task* t = find(taskId)) t->st.setRate(v); }
    void SetTempo(int taskId, float v) { if (Task* t = find(taskId)) t->st.setTempo(v); }
    void SetRateChange(int taskId, float v) { if (Task* t = find(taskId)) t->st.setRateChange(v); }
    void SetTempoChange(int taskId, float v) { if (Task* t = find(taskId)) t->st.setTempoChange(v); }
    void SetPitch(int taskId, float v) { if (Task* t = find(taskId)) t->st.setPitch(v); }
    void SetPitchOctaves(int taskId, float v) { if (Task* t = find(taskId)) t->st.setPitchOctaves(v); }
    void SetPitchSemiTonesInt(int taskId, int v) { if (Task* t = find(taskId)) t->st.setPitchSemiTones(v); }
    void SetPitchSemiTonesFloat(int taskId, float v) { if (Task* t = find(taskId)) t->st.setPitchSemiTones((double)v); }
    void SetChannels(int taskId, unsigned v) { if (Task* t = find(taskId)) t->st.setChannels(v); }
    void SetSampleRate(int taskId, unsigned v) { if (Task* t = find(taskId)) t->st.setSampleRate(v); }

    // Ends the task and frees it: 0, or -1 for an unknown task.
    int EndSound(int taskId)
    {
        Task* t;
        {
            std::lock_guard<std::mutex> g(lock);
            auto i = tasks.find(taskId);
            if (i == tasks.end()) return -1;
            t = i->second; tasks.erase(i);
        }
        delete t;
        return 0;
    }
}
