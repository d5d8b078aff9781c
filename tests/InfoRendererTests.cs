/*
 * Checks that InfoRenderer's two colour tables invert each other, that every PhotoInfoType has its
 * own colour with none extra, and that black maps to None.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class InfoRendererTests
{
    [Fact]
    public void EveryTypeHasADistinctColourThatMapsBack()
    {
        foreach (PhotoInfoType type in Enum.GetValues<PhotoInfoType>())
            Assert.Equal(type, InfoRenderer.colorInfoTypes[InfoRenderer.infoColorTypes[type]]);
        Assert.Equal(Enum.GetValues<PhotoInfoType>().Length, InfoRenderer.colorInfoTypes.Count);
        Assert.Equal(PhotoInfoType.None, InfoRenderer.colorInfoTypes[Color.black]);
    }
}
