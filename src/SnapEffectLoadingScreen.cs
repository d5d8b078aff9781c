/*
 * A flash-style loading screen. On start, the image goes white and fades in over about snapTime,
 * holds for whiteTime, then darkens to black over about coolTime. On end, the image fades out over
 * roughly exposeTime. The fade speed is scaled by the current opacity, so it starts slowly and
 * then speeds up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SnapEffectLoadingScreen : LoadingScreen
{
    [SerializeField] private float snapTime = 0.1f;
    [SerializeField] private float whiteTime = 0.2f;
    [SerializeField] private float coolTime = 1.0f;
    [SerializeField] private float exposeTime = 2.0f;

    protected override IEnumerator AnimationOnStartLoad()
    {
        image.SetGray(1);
        while (image.color.a < 1)
        {
            // Each frame adds deltaTime/snapTime; SetA clamps at 1, which ends the loop. With 0.1
            // s this takes about 0.1 s.
            image.SetA(image.color.a + Time.deltaTime / snapTime);
            yield return null;
        }
        yield return new WaitForSeconds(whiteTime);
        while (image.GetGray() > 0)
        {
            // SetGray clamps at 0, so the loop ends exactly at black.
            image.SetGray(image.GetGray() - Time.deltaTime / coolTime);
            yield return null;
        }
    }

    protected override IEnumerator AnimationOnEndLoad()
    {
        while (image.color.a > 0)
        {
            // At full opacity the factor is 0.06, so the fade begins slowly. It rises to about 6
            // just above half opacity and is a flat 4 below that. Alpha reaches 0 through SetA's
            // clamp.
            image.SetA(image.color.a - (Time.deltaTime / exposeTime) * image.color.a.ExpositionFactorDT());
            yield return null;
        }
        yield return null;
    }
}
