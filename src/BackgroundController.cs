using UnityEngine;

public class BackgroundController : MonoBehaviour
{    
    public GameObject starFieldParticlePrefab;
    private void ClearOldBkg()
    {
        MiscUtil.DestroyChildren(this.transform);
    }

    public void SetBackgroundSkyColorsForSummer()
    {
        ClearOldBkg();

        Color[] BackgroundColorSprings = new Color[]
        {
        SkyColors.SkyColorBlue2,
        SkyColors.SkyColorPurple,
        };

        Color bkgColor = BackgroundColorSprings[Random.Range(0, BackgroundColorSprings.Length)];
        GetComponent<Camera>().backgroundColor = bkgColor;
    }

    public void SetBackgroundSkyColorsForAutumn()
    {
        ClearOldBkg();

        Color[] BackgroundColorSprings = new Color[]
        {
        SkyColors.SkyColorBlue,
        SkyColors.SkyColorPurple,
        SkyColors.SkyColorBlue2,      
        SkyColors.SkyColorLightBlue
        };

        Color bkgColor = BackgroundColorSprings[Random.Range(0, BackgroundColorSprings.Length)];
        GetComponent<Camera>().backgroundColor = bkgColor;
    }

    public void SetBackgroundSkyColorsForWinter()
    {
        ClearOldBkg();

        Color[] BackgroundColorSprings = new Color[]
        {
        SkyColors.SkyColorBlue,      
        SkyColors.SkyColorBlue2,
        SkyColors.SkyColorPurple
        };

        Color bkgColor = BackgroundColorSprings[Random.Range(0, BackgroundColorSprings.Length)];
        GetComponent<Camera>().backgroundColor = bkgColor;
    }

    public void SetBackgroundSkyWithStarsForQuantumn()
    {
        ClearOldBkg();

        GetComponent<Camera>().backgroundColor = SkyColors.SkyColorDarkBlue;
        GameObject starField = Instantiate(starFieldParticlePrefab);
        starField.transform.SetParent(this.transform);
        starField.transform.localPosition = Vector3.zero;
        starField.transform.localRotation = Quaternion.identity;
        starField.transform.localScale = Vector3.one;
    }
}
