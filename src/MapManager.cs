/*
 * Shared base for building a themed grid map out of spawned prefabs. GenerateNewTheme picks a
 * theme and fills the grounds, groundObjects and road fields that a subclass reads while laying
 * out cells. It also switches weather, music and sky colours through other singletons. The spawn
 * helpers place prefabs under a parent transform at grid positions scaled by cellSize. The player
 * is parented to mapHolder, so mapHolder should exist before SpawnPlayer runs, and DeleteMap
 * removes everything under it. OnSwipeOrKey is an empty hook for subclasses to handle input.
 */
using UnityEngine;

public class MapManager : MonoBehaviour {

    public enum MapTheme {
        SUMMER,
        FOREST_SUMMER,
        AUTUMN,
        FOREST_AUTUMN,
        WINTER,
        FOREST_WINTER,
        QUANTUMN
    }


    /// <summary>
    /// Extra rings of cells around the rows-by-cols grid; they widen SpawnPathBackground's cube on
    /// each side.
    /// </summary>
    public int borderRows;
    public int borderCols;

    public GameObject logoPrefab;
    public GameObject birdPrefab;

    // Forest Summer map theme
    public GameObject[] summerGroundsPrefabs;
    public GameObject[] summerTreesPrefabs;
    public GameObject summerRoadPrefab;

    // Winter Snow map theme
    public GameObject[] winterGroundsPrefabs;
    public GameObject[] winterTreesPrefabs;
    public GameObject winterRoadPrefab;

    // Autumn Leaves map theme
    public GameObject[] autumnGroundsPrefabs;
    public GameObject[] autumnTreesPrefabs;
    public GameObject autumnRoadPrefab;

    public GameObject roadPrefab;

    // /Quantumn  map theme
    public GameObject[] quantumnGroundsPrefabs;
    public GameObject[] quantumnObjectsPrefabs;
    public GameObject quantumnRoadPrefab;

    [HideInInspector]
    public Player player;
    [HideInInspector]
    public Transform mapHolder;
    [HideInInspector]
    public MapTheme currentTheme = MapTheme.FOREST_SUMMER;
    [HideInInspector]
    public float cellSize = 1.6f;
    [HideInInspector]
    public int rows = 31;
    [HideInInspector]
    public int cols = 28;
    /// <summary>
    /// Prefab sets chosen by GenerateNewTheme. For the plain SUMMER, WINTER and AUTUMN themes both
    /// arrays are null, so code reading them must check before indexing.
    /// </summary>
    protected GameObject[] grounds;
    protected GameObject[] groundObjects;
    protected GameObject road;

    protected void GenerateNewTheme() {
        System.Array themes = System.Enum.GetValues(typeof(MapTheme));
        // A list of all seven themes minus the current one, so the next theme always differs. From
        // FOREST_SUMMER, each of the other six is drawn with equal chance.
        System.Collections.Generic.List<MapTheme> newThemes = new System.Collections.Generic.List<MapTheme>((MapTheme[])themes);
        newThemes.Remove(currentTheme);
        currentTheme = newThemes[Random.Range(0, newThemes.Count)];

        // Stopping first clears the previous theme's weather. QUANTUMN starts none afterwards, so
        // it stays without weather.
        Singleton<WeatherManager>.Instance.StopWeather();
        if (currentTheme == MapTheme.FOREST_SUMMER) {
            grounds = summerGroundsPrefabs;
            groundObjects = summerTreesPrefabs;
            road = roadPrefab;
            // StartRainyWeather reports whether rain began, and that choice selects rain or summer
            // music. The argument is 0.25 for summer themes and 0.75 for autumn themes.
            bool isRaining = Singleton<WeatherManager>.Instance.StartRainyWeather(0.25f);
            if (isRaining) {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.rainMusic);
            } else {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.summerMusic);
            }
            Singleton<UIManager>.Instance.bkgCamera.GetComponent<BackgroundController>().SetBackgroundSkyColorsForSummer();
        } else if (currentTheme == MapTheme.FOREST_WINTER) {
            grounds = winterGroundsPrefabs;
            groundObjects = winterTreesPrefabs;
            road = roadPrefab;
            Singleton<WeatherManager>.Instance.StartSnowyWeather(1f);
            Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.winterMusic);
            Singleton<UIManager>.Instance.bkgCamera.GetComponent<BackgroundController>().SetBackgroundSkyColorsForWinter();
        } else if (currentTheme == MapTheme.FOREST_AUTUMN) {
            grounds = autumnGroundsPrefabs;
            groundObjects = autumnTreesPrefabs;
            road = roadPrefab;
            bool isRaining = Singleton<WeatherManager>.Instance.StartRainyWeather(0.75f);
            if (isRaining) {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.rainMusic);
            } else {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.summerMusic);
            }
            Singleton<UIManager>.Instance.bkgCamera.GetComponent<BackgroundController>().SetBackgroundSkyColorsForAutumn();
        } else if (currentTheme == MapTheme.SUMMER) {
            // Plain themes lay only their themed road, with no ground tiles or trees.
            grounds = null;
            groundObjects = null;
            road = summerRoadPrefab;
            bool isRaining = Singleton<WeatherManager>.Instance.StartRainyWeather(0.25f);
            if (isRaining) {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.rainMusic);
            } else {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.summerMusic);
            }
            Singleton<UIManager>.Instance.bkgCamera.GetComponent<BackgroundController>().SetBackgroundSkyColorsForSummer();
        } else if (currentTheme == MapTheme.WINTER) {
            grounds = null;
            groundObjects = null;
            road = winterRoadPrefab;
            Singleton<WeatherManager>.Instance.StartSnowyWeather(1f);
            Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.winterMusic);
            Singleton<UIManager>.Instance.bkgCamera.GetComponent<BackgroundController>().SetBackgroundSkyColorsForWinter();
        } else if (currentTheme == MapTheme.AUTUMN) {
            grounds = null;
            groundObjects = null;
            road = autumnRoadPrefab;
            bool isRaining = Singleton<WeatherManager>.Instance.StartRainyWeather(0.75f);
            if (isRaining) {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.rainMusic);
            } else {
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.summerMusic);
            }
            Singleton<UIManager>.Instance.bkgCamera.GetComponent<BackgroundController>().SetBackgroundSkyColorsForAutumn();
        } else if (currentTheme == MapTheme.QUANTUMN) {
            grounds = quantumnGroundsPrefabs;
            groundObjects = quantumnObjectsPrefabs;
            road = quantumnRoadPrefab;
            Singleton<SoundManager>.Instance.PlayBackgroundMusic(Singleton<SoundManager>.Instance.quantumMusic);
            Singleton<UIManager>.Instance.bkgCamera.GetComponent<BackgroundController>().SetBackgroundSkyWithStarsForQuantumn();
        }
    }

    /// <summary>
    /// Destroying the holder removes every object parented under it, including a player and enemies
    /// spawned into it.
    /// </summary>
    public void DeleteMap() {
        if (mapHolder != null) {
            Destroy(mapHolder.gameObject);
        }
    }

    protected GameObject SpawnLogo(Transform parent) {
        GameObject logo = Instantiate<GameObject>(logoPrefab);
        logo.transform.SetParent(parent);
        // Copies the prefab's local position so the logo keeps its authored offset under the new
        // parent.
        logo.transform.localPosition = logoPrefab.transform.localPosition;
        return logo;
    }

    protected GameObject SpawnBirdFlyingBackAndForth(Transform parent) {
        GameObject bird = Instantiate<GameObject>(birdPrefab);
        bird.transform.SetParent(parent);
        // The Bird component is handed this manager when its repeated flight starts.
        bird.GetComponent<Bird>().RepeatFlyAcross(this);
        return bird;
    }

    protected GameObject SpawnPathBackground(Transform parent) {
        Material pathBackgroundMat = new Material(Shader.Find("Diffuse"));
        pathBackgroundMat.color = new Color(0.2509804f, 0.2509804f, 0.2509804f, 1f);
        GameObject pathBackground = GameObject.CreatePrimitive(PrimitiveType.Cube);
        pathBackground.layer = 12;
        pathBackground.transform.SetParent(parent);
        pathBackground.GetComponent<MeshRenderer>().material = pathBackgroundMat;
        // With the renderer disabled the cube is invisible, but it keeps the collider that
        // CreatePrimitive adds.
        pathBackground.GetComponent<MeshRenderer>().enabled = false;
        // Centred on the grid: with 31 rows and cellSize 1.6, x is 30 * 1.6 / 2 = 24. A y of -1
        // with height 2 puts the top face at 0, level with spawned cells.
        pathBackground.transform.localPosition = new Vector3((rows - 1) * cellSize / 2f, -1f, (cols - 1) * cellSize / 2f);
        // Spans the grid plus both borders: 31 rows and no border give 49.6 units along x.
        pathBackground.transform.localScale = new Vector3((rows + 2 * borderRows) * cellSize, 2, (cols + 2 * borderCols) * cellSize);
        return pathBackground;
    }

    protected GameObject SpawnObject(GameObject prefab, Transform parent, int x, int y) {
        // Returns null instead of spawning, so callers that use the result must handle that case.
        if (prefab == null || parent == null) {
            return null;
        }
        GameObject newObj = Instantiate<GameObject>(prefab);
        newObj.transform.SetParent(parent);
        newObj.transform.localPosition = new Vector3(x * cellSize, 0f, y * cellSize);
        // Random quarter turn about Y: integer Range(0, 4) gives 0 to 3, that is 0, 90, 180 or 270
        // degrees.
        newObj.transform.localRotation = Quaternion.Euler(0f, Random.Range(0, 4) * 90f, 0f);
        return newObj;
    }

    protected void SpawnPlayer(GameObject playerPrefab, Vector2 cellPos) {
        // Clearing the old player first keeps at most one player and one camera target.
        DestroyPlayer();
        player = Instantiate(playerPrefab).GetComponent<Player>();
        player.transform.SetParent(mapHolder);
        player.ShowUpAtCell(cellPos, cellSize);
        player.StartSpeaking();
        Camera.main.GetComponent<SmoothFollow>().Follow(player.transform);
    }

    protected void SpawnPlayer(GameObject playerPrefab) {
        // Spawns at the startCell set on the prefab's Player component.
        SpawnPlayer(playerPrefab, playerPrefab.GetComponent<Player>().startCell);
    }

    public void DestroyPlayer() {
        // Unity's object test is false for a null or destroyed player, so calling this with no
        // player does nothing.
        if (player) {
            Destroy(player.gameObject);
            Camera.main.GetComponent<SmoothFollow>().UnFollow();
        }
    }

    public virtual void OnSwipeOrKey(Character.Direction direction) {
    }
}
