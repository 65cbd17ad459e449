/*
 * Holds a fixed table of six SPRSpriteInfo entries, built once when the class is first used and
 * read through the static spriteInfo field.
 */
using UnityEngine;

/// <summary>
/// The class has no instance members, so creating an instance gives access to nothing.
/// </summary>
public class epilogsprSpriteInfo {
    /// <summary>
    /// The array is public and not readonly, so any code can replace it or change its entries.
    /// Valid indexes run from 0 to 5.
    /// </summary>
    public static SPRSpriteInfo[] spriteInfo = new SPRSpriteInfo[]{
        new SPRSpriteInfo(0, 0, new Vector2(0.00781250000000055f,0.992187499999999f), new Vector2(0.991210899999999f,0.887695299999999f),1007,107,new Vector2(503f,53f)),
        new SPRSpriteInfo(0, 0, new Vector2(0.015625f,0.773437499999999f), new Vector2(0.679687500000001f,0.71875f),680,56,new Vector2(339f,27f)),
        new SPRSpriteInfo(0, 0, new Vector2(0.015625f,0.640625000000001f), new Vector2(0.690429700000002f,0.612304699999999f),691,29,new Vector2(345f,14f)),
        new SPRSpriteInfo(0, 0, new Vector2(0.015625f,0.875f), new Vector2(0.763671900000002f,0.785156300000002f),766,92,new Vector2(382f,45f)),
        new SPRSpriteInfo(0, 0, new Vector2(0.015625f,0.710937499999999f), new Vector2(0.534179700000002f,0.649414099999999f),531,63,new Vector2(265f,33f)),
        new SPRSpriteInfo(0, 0, new Vector2(0.015625f,0.601562499999998f), new Vector2(0.541015600000001f,0.570312500000001f),538,32,new Vector2(268f,15f))
    };
}
