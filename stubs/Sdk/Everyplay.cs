// Stand-in for the Everyplay video-recording SDK (an outside service, not rebuilt): supported
// and ready; recording state follows the start, stop, pause and resume calls; the sharing modal
// prints the metadata and reports the upload as complete.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);
    public delegate void UploadDidCompleteDelegate(int videoId);

    static ReadyForRecordingDelegate ready;
    static bool recording, paused;
    static int uploads;
    static Dictionary<string, object> metadata = new Dictionary<string, object>();

    /// <summary>Subscribers hear at once that recording is ready.</summary>
    public static event ReadyForRecordingDelegate ReadyForRecording
    {
        add { ready += value; value(true); }
        remove { ready -= value; }
    }

    public static event UploadDidCompleteDelegate UploadDidComplete;

    internal static void Reset()
    {
        ready = null;
        UploadDidComplete = null;
        recording = paused = false;
        uploads = 0;
        metadata = new Dictionary<string, object>();
    }

    public static void SetDisableSingleCoreDevices(bool disable) { }
    public static void Show() { Engine.Log("Everyplay shown"); }
    public static bool IsSupported() { return true; }
    public static bool IsReadyForRecording() { return true; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return paused; }
    public static void StartRecording() { recording = true; paused = false; Engine.Log("Everyplay recording started"); }
    public static void StopRecording() { recording = paused = false; Engine.Log("Everyplay recording stopped"); }
    public static void PauseRecording() { paused = true; }
    public static void ResumeRecording() { paused = false; }
    public static void SetMetadata(Dictionary<string, object> data) { metadata = new Dictionary<string, object>(data); }

    public static void ShowSharingModal()
    {
        Engine.Log("Everyplay sharing " + string.Join(", ", metadata.Select(m => m.Key + "=" + m.Value)));
        if (UploadDidComplete != null) UploadDidComplete(++uploads);
    }
}
