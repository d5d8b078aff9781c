/*
 * Plays a scripted run of timed lines through a serialized message bubble, and only does so when
 * HUDModeManager.currentScene is 2 at Start. Tutorial waits three seconds, then passes each line
 * to SayAndWait in order. SayAndWait holds each line back while the right mouse button is down or
 * PlayerControl.shooting is true, then shows it and pauses. OnDestroy stops the coroutine if Start
 * launched it.
 */
using System.Collections;
using UnityEngine;

public class TutorialMonologue : MonoBehaviour
{
    [SerializeField]
    private MessageBubble messageBubble;

    /// <summary>
    /// Stays null unless Start launched the tutorial, which is why OnDestroy checks it before
    /// stopping.
    /// </summary>
    Coroutine tutorialCoroutine = null;

    private bool started = false;

    // Start is called before the first frame update
    void Start()
    {
        if (HUDModeManager.currentScene == 2)
        {
            started = true;
            tutorialCoroutine = StartCoroutine(Tutorial());
        }
    }

    private void OnDestroy() {
        if (tutorialCoroutine is not null) {
            StopCoroutine(tutorialCoroutine);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Tutorial()
    {
        yield return new WaitForSeconds(3f);

        yield return SayAndWait("Today's the daaaay!");
        yield return SayAndWait("I have one day to go around the City");
        yield return SayAndWait("<i>In the city, you can move with left click (LMB).</i>");
        yield return SayAndWait("And look around and take some photos!");
        yield return SayAndWait("<i>Hold RMB to look through your camera.</i>");
        yield return SayAndWait("I need the most authentic photos possible for my Blog!");
        yield return SayAndWait("<i>Press LMB while aiming to take a photo.</i>");
        yield return SayAndWait("Well, I say authentic, I mean as nice as possible.");
        yield return SayAndWait("<i>It goes without saying but don't move when taking a photo :)</i>");
        yield return SayAndWait("The goal is to maximize online impressions.");
        yield return SayAndWait("<i>Each photo comes with a breakdown of its value.</i>");
        yield return SayAndWait("Nobody wants to look at trash or ugly buildings.");
        yield return SayAndWait("<i>Hover and click over photo cards to show them.</i>");
        yield return SayAndWait("I forgot to bring enough photo cards though...");
        yield return SayAndWait("<i>You can only take 6 photos in the city.</i>");
        yield return SayAndWait("Sometimes, I feel like I can make my day much better.");
        yield return SayAndWait("<i>R to start over. Or ESC.</i>");
        yield return SayAndWait("Anyways, here I come!");
        yield return SayAndWait("<i>Take a fullscreen photo of the map to start!</i>");
    }

    /// <summary>
    /// The next line can begin showTime plus 1.5 seconds after this one is shown: with the default
    /// of 4, that is 5.5 seconds.
    /// </summary>
    IEnumerator SayAndWait(string say, float showTime = 4)
    {

        // stop while photo
        while (Input.GetMouseButton(1) || PlayerControl.shooting)
        {
            // Polls every 0.01 seconds, in practice no faster than once per frame, so a line is
            // delayed until the player stops aiming or shooting rather than skipped.
            yield return new WaitForSeconds(0.01f);
        }

        messageBubble.ShowMessage(say, showTime);
        yield return new WaitForSeconds(showTime + 1.5f);
    }

}
