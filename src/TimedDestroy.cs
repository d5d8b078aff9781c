/*
 * Destroys its GameObject after destroyTimeConstant seconds, shifted by a random offset within
 * ±destroyTimeRandom when that is positive. For example, 5 and 1 give 4 to 6 s.
 */
using System.Collections;
using UnityEngine;

public class TimedDestroy : MonoBehaviour
{
    public float destroyTimeConstant;
    public float destroyTimeRandom;

    private void Start()
    {
        StartCoroutine(RemoveGenerator());
    }

    private IEnumerator RemoveGenerator()
    {
        float time = destroyTimeConstant;
        if (destroyTimeRandom > 0)
        {
            time += Random.Range(-destroyTimeRandom, destroyTimeRandom);
        }
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
