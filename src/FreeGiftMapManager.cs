/*
 * Builds a small gift scene whenever "RequestFreeGift" is triggered with a coin amount, listening
 * only while enabled. The scene is a 6 by 7 road grid ringed by a one-tile ground border, with a
 * Helicopter that carries a GiftBox holding that amount to the centre tile. It uses MapManager's
 * spawn helpers and shared fields.
 */
using UnityEngine;

public class FreeGiftMapManager : MapManager
{
    public GameObject rewardPlane;
    public GameObject giftBox;
    [HideInInspector] public Transform giftDroppingSpot;

    void OnEnable()
    {
        EventManager.StartListening("RequestFreeGift", NewMap);
    }

    void OnDisable()
    {
        EventManager.StopListening("RequestFreeGift", NewMap);
    }

    public void NewMap(int giftValue)
    {
        // These sizes have to be set before SetupScene, whose loops read them.
        borderRows = 1;
        borderCols = 1;
        rows = 6;
        cols = 7;

        GenerateNewTheme();
        SetupScene(giftValue);
    }

    void SetupScene(int giftValue)
    {
        DeleteMap();
        mapHolder = new GameObject("FreeGiftMap").transform;
        mapHolder.localPosition = new Vector3(0, 0, 100);
        SpawnPathBackground(mapHolder);

        // The loops run from -1 to rows and from -1 to cols, giving 8 by 9 tiles. Everything
        // outside 0..rows-1 and 0..cols-1 is border.
        for (int i = -borderRows; i < rows + borderRows; i++)
        {
            for (int j = -borderCols; j < cols + borderCols; j++)
            {
                if (i < 0 || i >= rows || j < 0 || j >= cols)
                {
                    // Instantiate ground border
                    if(grounds != null && grounds.Length > 0)
                        SpawnObject(grounds[0], mapHolder, i, j);
                    

                    // 1 - Random.value < 1 is false only when Random.value is exactly 0, so almost
                    // every border tile gets a decoration.
                    if (groundObjects != null && groundObjects.Length > 0 && 1 - UnityEngine.Random.value < 1f)
                    {
                        SpawnObject(groundObjects[UnityEngine.Random.Range(0, groundObjects.Length)], mapHolder, i, j);
                    }
                }
                else if(i == Mathf.RoundToInt(rows / 2) && j == Mathf.RoundToInt(cols / 2))
                {
                    // Integer division gives rows/2 = 3 and cols/2 = 3, so tile (3,3) becomes the
                    // drop spot.
                    giftDroppingSpot = SpawnObject(road, mapHolder, i, j).transform;
                }
                else if(road != null)
                    SpawnObject(road, mapHolder, i, j);
            }
        }

        GameObject g = Instantiate(giftBox);
        // The event's coin amount is set on the box before the Helicopter receives it.
        g.GetComponent<GiftBox>().numRewardedCoins = giftValue;

        GameObject r = Instantiate(rewardPlane);
        r.transform.SetParent(mapHolder);
        // The local position works because both the drop spot and the rewardPlane are children of
        // mapHolder.
        r.GetComponent<Helicopter>().BringCargo(g, giftDroppingSpot.localPosition);
    }
}
