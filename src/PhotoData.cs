/*
 * Holds one captured photo: the screenshot, the measured share of each PhotoInfoType, the target's
 * screen bounds, share and distance, and the camera's field of view. It also holds a points table
 * and a comment, both of which start empty.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PhotoData
{
    public Texture2D screenshot;
    public Dictionary<PhotoInfoType, float> infoPercentages;
    public Rect targetBounds;

    /// <summary>
    /// Recomputed from points on every read: entries of +50 and -20 give 30.
    /// </summary>
    public int totalScore => points.Sum(t => t.Value);
    public float targetPercentage, targetDistance;
    public float fov;
    public Dictionary<string, int> points;
    public string comment;

    public PhotoData(Texture2D screenshot, Dictionary<PhotoInfoType, float> infoPercentages, Rect targetBounds, float targetPercentage, float targetDistance, float fov)
    {
        this.screenshot = screenshot;
        this.infoPercentages = infoPercentages;
        this.targetBounds = targetBounds;
        this.targetPercentage = targetPercentage;
        this.targetDistance = targetDistance;
        this.fov = fov;
        this.points = new Dictionary<string, int>();
        this.comment = "";
    }
}
