/*
 * Extension helpers for random picks, clamping, removal from linked lists, Image color channels,
 * an opacity-based fade factor, index lerps and dictionary lookups with defaults.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
    public static T Random<T>(this List<T> list)
    {
        // The integer Random.Range excludes its upper bound, so every index from 0 to Count−1 can
        // be returned.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static string Random(params string[] arr)
    {
        return arr[UnityEngine.Random.Range(0, arr.Length)];
    }

    public static float Clamp(this float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    public static float Clamp01(this float value)
    {
        return Mathf.Clamp(value, 0, 1);
    }

    public static int Clamp(this int value, int min, int max)
    {
        return Mathf.Clamp(value, min, max);
    }

    public static void RemoveAll<T>(this LinkedList<T> linkedList, Func<T, bool> predicate)
    {
        LinkedListNode<T> node = linkedList.First;
        while (node != null)
        {
            // The next node is saved first, because removing a node clears its Next link.
            LinkedListNode<T> next = node.Next;
            if (predicate(node.Value))
            {
                linkedList.Remove(node);
            }
            node = next;
        }
    }

    public static void SetA(this Image image, float a)
    {
        Color color = image.color;
        color.a = a.Clamp(0, 1);
        image.color = color;
    }

    /// <summary>
    /// r, g and b always get the same value, so GetGray can read r alone.
    /// </summary>
    public static void SetGray(this Image image, float val)
    {
        Color color = image.color;
        color.r = val.Clamp(0, 1);
        color.g = val.Clamp(0, 1);
        color.b = val.Clamp(0, 1);
        image.color = color;
    }

    public static float GetGray(this Image image)
    {
        return image.color.r;
    }

    public static float ExpositionFactorDT(this float currentOpacity)
    {
        const float a = 1.6f;
        const float b = -4.2f;
        const float c = 2.7f;
        float x = currentOpacity;
        if (x > 0.5f)
        {
            // Above half opacity the factor is 6·(1.6x²−4.2x+2.7)². For example, x=1 gives
            // 6·0.1²=0.06, x=0.75 gives 6·0.45²≈1.2, and x just above 0.5 gives about 6.
            float parabola = (a * x * x + b * x + c);
            return parabola * parabola * 6;
        }
        else
            return 4f;
    }

    public static float IndexLerp(int index, int maxIndex, float minValue, float maxValue)
    {
        // maxIndex is treated as a count: index 0 gives minValue and index maxIndex−1 gives
        // maxValue. For example, index 2 with maxIndex 5 gives t=0.5.
        return Mathf.Lerp(minValue, maxValue, index / (maxIndex - 1f));
    }

    public static float InverseLerp(this float val, float min, float max)
    {
        return Mathf.InverseLerp(min, max, val);
    }

    public static T2 GetValue<T1, T2>(this Dictionary<T1, T2> dict, T1 key, T2 defaultVal)
    {
        if (dict.TryGetValue(key, out T2 val))
        {
            return val;
        } else
        {
            // A missing key is stored with the default, so later lookups find it.
            dict[key] = defaultVal;
            return defaultVal;
        }
    }

    public static bool IsNan(this float f)
    {
        return float.IsNaN(f);
    }

}
