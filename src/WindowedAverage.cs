/*
 * Three sliding-window averages with the same logic for float, Vector2 and Vector3. Each keeps the
 * last windowSize inserted values, dropping the oldest when the window is full. It recomputes the
 * average after every insert. The average is 0 (or a zero vector) when the window is empty, before
 * any insert and after Clear.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class WindowedAverageFloat
{
    public readonly int windowSize;
    private List<float> window;
    public float average { get; private set; }

    public WindowedAverageFloat(int windowSize)
    {
        this.windowSize = windowSize;
        window = new List<float>();
    }

    public void InsertValue(float val)
    {
        window.Add(val);
        // For example, with windowSize 3, inserting 1, 2, 3, 4 leaves 2, 3, 4 and an average of 3.
        // With windowSize 0 or less, each value is removed at once and the average stays 0.
        if (window.Count > windowSize)
        {
            window.RemoveAt(0);
        }
        // The sum is recomputed over the whole window on every insert, so the cost grows with
        // windowSize.
        average = GetAverage();
    }

    private float GetAverage()
    {
        float sum = window.Sum();
        // The count check guards against division by zero, although an insert always leaves at
        // least one value when windowSize is 1 or more.
        if(window.Count > 0)
        {
            return sum / window.Count;
        } else
        {
            return 0;
        }
    }

    public void Clear()
    {
        window.Clear();
        average = 0;
    }
}

public class WindowedAverageVector2
{
    public readonly int windowSize;
    private List<Vector2> window;
    public Vector2 average { get; private set; } = Vector2.zero;

    public WindowedAverageVector2(int windowSize)
    {
        this.windowSize = windowSize;
        window = new List<Vector2>();
    }

    public void InsertValue(Vector2 val)
    {
        window.Add(val);
        if (window.Count > windowSize)
        {
            window.RemoveAt(0);
        }
        average = GetAverage();
    }

    private Vector2 GetAverage()
    {
        // Aggregate adds the vectors component-wise, starting from zero.
        Vector2 sum = window.Aggregate(Vector2.zero, (current, item) => current + item);
        if (window.Count > 0)
        {
            return sum / window.Count;
        }
        else
        {
            return Vector2.zero;
        }
    }

    public void Clear()
    {
        window.Clear();
        average = Vector2.zero;
    }
}

public class WindowedAverageVector3
{
    public readonly int windowSize;
    private List<Vector3> window;
    public Vector3 average { get; private set; } = Vector3.zero;

    public WindowedAverageVector3(int windowSize)
    {
        this.windowSize = windowSize;
        window = new List<Vector3>();
    }

    public void InsertValue(Vector3 val)
    {
        window.Add(val);
        if (window.Count > windowSize)
        {
            window.RemoveAt(0);
        }
        average = GetAverage();
    }

    private Vector3 GetAverage()
    {
        // Aggregate adds the vectors component-wise, starting from zero.
        Vector3 sum = window.Aggregate(Vector3.zero, (current, item) => current + item);
        if (window.Count > 0)
        {
            return sum / window.Count;
        }
        else
        {
            return Vector3.zero;
        }
    }

    public void Clear()
    {
        window.Clear();
        average = Vector3.zero;
    }
}
