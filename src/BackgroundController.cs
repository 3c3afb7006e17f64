/*
 * Sets the sky look of the camera on this GameObject for a season. Each public method first
 * destroys every child left by an earlier call. It then either picks one random color from a fixed
 * palette, or sets a dark color and spawns a star-field child, so only the latest call's look
 * remains.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{    
    public GameObject starFieldParticlePrefab;
    /// <summary>
    /// Removes earlier decorations, such as the star field, so that switching seasons does not
    /// stack effects.
    /// </summary>
    private void ClearOldBkg()
    {
        MiscUtil.DestroyChildren(this.transform);
    }

    public void SetBackgroundSkyColorsForSummer()
    {
        ClearOldBkg();

        Color[] backgroundColors = new Color[]
        {
        SkyColors.SkyColorBlue2,
        SkyColors.SkyColorPurple,
        };

        // Random.Range with ints excludes the upper bound, so with two colors the index is 0 or 1.
        Color bkgColor = backgroundColors[Random.Range(0, backgroundColors.Length)];
        GetComponent<Camera>().backgroundColor = bkgColor;
    }

    public void SetBackgroundSkyColorsForAutumn()
    {
        ClearOldBkg();

        Color[] backgroundColors = new Color[]
        {
        SkyColors.SkyColorBlue,
        SkyColors.SkyColorPurple,
        SkyColors.SkyColorBlue2,      
        SkyColors.SkyColorLightBlue
        };

        Color bkgColor = backgroundColors[Random.Range(0, backgroundColors.Length)];
        GetComponent<Camera>().backgroundColor = bkgColor;
    }

    public void SetBackgroundSkyColorsForWinter()
    {
        ClearOldBkg();

        Color[] backgroundColors = new Color[]
        {
        SkyColors.SkyColorBlue,      
        SkyColors.SkyColorBlue2,
        SkyColors.SkyColorPurple
        };

        Color bkgColor = backgroundColors[Random.Range(0, backgroundColors.Length)];
        GetComponent<Camera>().backgroundColor = bkgColor;
    }

    public void SetBackgroundSkyWithStarsForQuantumn()
    {
        ClearOldBkg();

        GetComponent<Camera>().backgroundColor = SkyColors.SkyColorDarkBlue;
        // The star field is parented and reset to the local origin so it moves with the camera and
        // is cleared by the next call.
        GameObject starField = Instantiate(starFieldParticlePrefab);
        starField.transform.SetParent(this.transform);
        starField.transform.localPosition = Vector3.zero;
        starField.transform.localRotation = Quaternion.identity;
        starField.transform.localScale = Vector3.one;
    }
}
