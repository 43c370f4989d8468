// Stand-in for the UniRate rating plugin: asking for a rating prints the prompt and counts as
// the user's attempt to rate; logged events are printed.
using System;
using UnityEngine;

public class UniRate
{
    static readonly UniRate instance = new UniRate();
    public static UniRate Instance { get { return instance; } }

    public event Action OnUserAttemptToRate;
    public event Action OnUserDeclinedToRate;
    public event Action OnUserWantReminderToRate;

    public void RateIfNetworkAvailable()
    {
        Engine.Log("UniRate prompt: rate this game");
        if (OnUserAttemptToRate != null) OnUserAttemptToRate();
    }

    public void LogEvent(bool canPromptForRating)
    {
        Engine.Log("UniRate event logged");
    }
}
