/*
 * Fixed sky tints, RGB from 0 to 1 with alpha 1: blues from dark to light plus a purple. They are
 * static readonly because a Color struct can't be const.
 */
using UnityEngine;

public class SkyColors {
    public static readonly Color SkyColorBlue = new Color(0.345f, 0.584f, 0.894f);
    public static readonly Color SkyColorBlue2 = new Color(0.455f, 0.725f, 0.925f);
    public static readonly Color SkyColorLightBlue = new Color(0.647f, 0.855f, 0.961f);
    public static readonly Color SkyColorPurple = new Color(0.561f, 0.475f, 0.816f);
    public static readonly Color SkyColorDarkBlue = new Color(0.047f, 0.078f, 0.200f);
}
