/*
 * Abstract full-screen transition. StartLoadingScreen activates the object, plays the subclass's
 * start animation and then runs the callback. EndLoadingScreen waits for any running animation,
 * plays the end animation, runs its callback and deactivates the object. isAnimating is public, so
 * other scripts can ignore input while an animation plays.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class LoadingScreen : MonoBehaviour
{
    [SerializeField] protected Image image;
    public bool isAnimating;
    public static LoadingScreen instance;

    private void Awake()
    {
        instance = this;
        // The image starts fully transparent and the object inactive until the first
        // StartLoadingScreen.
        image.SetA(0);
        gameObject.SetActive(false);
    }

    public void StartLoadingScreen(System.Action whatToDoWhenFinished)
    {
        // The object must be active before StartCoroutine, because an inactive object cannot run
        // coroutines.
        gameObject.SetActive(true);
        StartCoroutine(StartLoadingAsync(whatToDoWhenFinished));
    }

    public void EndLoadingScreen(System.Action onDone)
    {
        StartCoroutine(EndLoadingAsync(onDone));
    }

    private IEnumerator StartLoadingAsync(System.Action onDone)
    {
        isAnimating = true;
        image.SetA(0);
        yield return AnimationOnStartLoad();
        isAnimating = false;
        onDone();
    }

    private IEnumerator EndLoadingAsync(System.Action onDone)
    {
        while(isAnimating) yield return null;
        isAnimating = true;
        yield return AnimationOnEndLoad();
        isAnimating = false;
        onDone?.Invoke();
        // The object is deactivated after the callback runs, and this also stops any coroutine
        // still running on it.
        gameObject.SetActive(false);
    }

    protected abstract IEnumerator AnimationOnStartLoad();
    protected abstract IEnumerator AnimationOnEndLoad();
}
