/*
 * Queues announcements, each a text with an audio clip, and plays them one at a time. AddEvent
 * sends an RPC, so each targeted client adds the event to its own queue. Every frame, Update takes
 * the next event only after the current one has finished. It then raises onNewAnnouncement, which
 * Start wires to play the clip.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using UnityEngine;

/*
 * This class queue sounds and messages so it is played in order.
 */

public class AnnouncerEvent
{
    public string text;
    public string audio;
    public float timer;
    public AnnouncerEvent(string text, string audio, float timer = 2.0f)
    {
        this.text = text;
        this.audio = audio;
        this.timer = timer;
    }
}

public class Announcer : BaseBehaviour
{
    public delegate void AnnouncerEventDelegate(AnnouncerEvent ev);

    /// <summary>
    /// First-in first-out store. Only PlayEvents removes from it, so events play in the order the
    /// RPCs arrived.
    /// </summary>
    private Queue<AnnouncerEvent> eventQueue = new Queue<AnnouncerEvent>(16);
    private AnnouncerEvent currentEvent;

    public static Announcer instance = null;

    public AnnouncerEventDelegate onNewAnnouncement;


    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Other listeners may add themselves to the same delegate to show the text.
        onNewAnnouncement += AnnounceAudio;
    }

    void Update()
    {
        PlayEvents();
    }

    public void AddEvent(string text, string audio, PhotonTargets tar = PhotonTargets.All)
    {
        photonView.RPC("AddEventOnQueue", tar, text, audio);
    }

    public void AddEvent(string text, string audio, PhotonPlayer tar)
    {
        photonView.RPC("AddEventOnQueue", tar, text, audio);
    }

    [RPC]
    public void AddEventOnQueue(string text, string audio)
    {
        // Every queued event gets the default two-second timer, because the RPC carries only the
        // text and the audio.
        eventQueue.Enqueue(new AnnouncerEvent(text, audio));
    }

    private void PlayEvents()
    {
        if (IsPlayingEvent()) { return; }

        if (eventQueue.Count > 0)
        {
            currentEvent = eventQueue.Dequeue();
            if (onNewAnnouncement != null) onNewAnnouncement(currentEvent);
        }
    }

    /// <summary>
    /// Each frame this subtracts the frame time from the current event's timer. While the timer is
    /// at or above zero, the event blocks the queue. After that it blocks only while its clip is
    /// still playing. Example: a 2.0 timer at 60 fps loses about 0.017 per frame, so roughly 120
    /// frames pass before the audio check runs.
    /// </summary>
    private bool IsPlayingEvent()
    {
        if (currentEvent == null) return false;

        currentEvent.timer -= Time.deltaTime;
        if (currentEvent.timer < 0)
        {
            return AudioController.IsPlaying(currentEvent.audio);
        }

        return true;

    }

    private void AnnounceAudio(AnnouncerEvent ev)
    {
        AudioController.Play(ev.audio);
    }
}
