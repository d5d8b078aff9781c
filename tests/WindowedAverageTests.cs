/*
 * Checks that the windowed averages keep only the newest values. With a window of 2, inserting 2,
 * 4 and 8 drops 2, so the average is (4 + 8) / 2 = 6. The vector versions work the same way
 * component by component.
 */
using UnityEngine;
using Xunit;

public class WindowedAverageTests
{
    [Fact]
    public void TheOldestValueLeavesTheWindowAndClearResets()
    {
        var floats = new WindowedAverageFloat(2);
        floats.InsertValue(2);
        floats.InsertValue(4);
        floats.InsertValue(8);
        Assert.Equal(6f, floats.average);
        floats.Clear();
        Assert.Equal(0f, floats.average);

        var vectors2 = new WindowedAverageVector2(2);
        vectors2.InsertValue(new Vector2(9, 9));
        vectors2.InsertValue(new Vector2(2, 0));
        vectors2.InsertValue(new Vector2(4, 2));
        Assert.Equal(new Vector2(3, 1), vectors2.average);

        var vectors3 = new WindowedAverageVector3(2);
        vectors3.InsertValue(new Vector3(9, 9, 9));
        vectors3.InsertValue(new Vector3(2, 0, 4));
        vectors3.InsertValue(new Vector3(4, 2, 0));
        Assert.Equal(new Vector3(3, 1, 2), vectors3.average);
        // Clear empties the window, so the average is zero again, as it is for the float version.
        vectors3.Clear();
        Assert.Equal(Vector3.zero, vectors3.average);
    }
}
