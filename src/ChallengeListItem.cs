/*
 * Builds a flat 3D miniature of one Sokoban level inside a list item and switches the item between
 * a large focused look and a small unfocused look. Start first builds the preview from the
 * played-levels entry at levelIndex, so levelIndex must be set before Start runs. It then picks
 * the initial look by comparing levelIndex with the GameManager's playing level index. The
 * focusState field makes OnFocus and OnLostFocus do nothing on a repeat call, so a scroll handler
 * can call them for every item without replaying sounds. The select button starts a game at this
 * level, and the unlock button spends coins on the next challenge.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengeListItem : MonoBehaviour {

    public Text idText;  
    public GameObject selectButton;

    public GameObject newTag;
    public GameObject unlockButton;
    public Text unlockButtonText;


    public Transform mapPreviewContainer;
    public GameObject[] wallPrefabs;
    public GameObject boxPrefab;

    [HideInInspector]
    public int levelIndex;

    /// <summary>
    /// These are state codes. focusState starts at -1, which matches neither, so the first OnFocus
    /// or OnLostFocus call always applies its layout.
    /// </summary>
    private int FOCUSED = 0;
    private int UNFOCUSED = 1;

    private int focusState = -1;

    /// <summary>
    /// This is the edge length of one grid cell in preview units, read from the chosen wall mesh.
    /// SpawnMapObject multiplies grid coordinates by it, so it must be set before anything is
    /// spawned.
    /// </summary>
    private float mapCellSize;
    
    // Use this for initialization
    void Start () 
    {
        CreatePreviewMap();

        // init focusState
        if (levelIndex == Singleton<GameManager>.Instance.playingLevelIndex)
        {
            OnFocus();
        }
        else
        {
            OnLostFocus();
        }

    }

    private void CreatePreviewMap()
    {
        // Reads the level at levelIndex from the played-levels collection. The field defaults to 0
        // when no one assigns it.
        SokobanLevels.Level level = Singleton<GameManager>.Instance.playedLevelsCollection.levels[levelIndex];

        // select the prefabs
        int themeIndex = 0; // use "FOREST_SUMMER" by default
        // Each season shares a prefab slot with its forest variant. A theme not listed below keeps
        // slot 0, and QUANTUMN needs wallPrefabs to hold at least four entries.
        MapManager.MapTheme theme = Singleton<GameManager>.Instance.sokobanMapManager.currentTheme;
        if (theme == MapManager.MapTheme.FOREST_SUMMER || theme == MapManager.MapTheme.SUMMER)
        {
            themeIndex = 0;
        }
        else if (theme == MapManager.MapTheme.FOREST_AUTUMN || theme == MapManager.MapTheme.AUTUMN)
        {
            themeIndex = 1;
        }
        else if(theme == MapManager.MapTheme.FOREST_WINTER || theme == MapManager.MapTheme.WINTER)
        {
            themeIndex = 2;
        }
        else if(theme == MapManager.MapTheme.QUANTUMN)
        {
            themeIndex = 3;
        }

        // init prefab cell size
        mapCellSize = wallPrefabs[themeIndex].GetComponent<MeshFilter>().sharedMesh.bounds.size.x;

        // get the position offsets to center the whole map
        float xOffset = -(level.Height - 1) * mapCellSize / 2;
        // x walks lines and y walks characters, so Height centres x and Width centres y. For
        // example, Height 5 with cell size 1 gives xOffset -2, which places rows at -2 through 2.
        float yOffset = -(level.Width - 1) * mapCellSize / 2;

        for (int x = 0; x < level.lines.Length; ++x)
        {
            // Resets on every line so leading spaces outside the outline get no tile.
            bool beforeFirstWall = true;
            for (int y = 0; y < level.lines[x].Length; ++y)
            {
                // A '#' cell spawns nothing itself; it only marks that later spaces on this line
                // may be inside the outline.
                if (level.lines[x][y] == '#')
                {
                    // start spawning "wall" prefabs
                    beforeFirstWall = false;
                }
                else if (level.lines[x][y] == ' ' && !beforeFirstWall)
                {
                    // spawn only if another wall follows on the same line
                    bool noWallFollows = true;
                    // The scan starts at y, which is a space, so only characters to the right
                    // count. A space with no '#' after it lies past the outline and is skipped.
                    for (int i = y; i < level.lines[x].Length; ++i)
                    {
                        if (level.lines[x][i] == '#')
                        {
                            noWallFollows = false;
                            break;
                        }
                    }

                    if (!noWallFollows)
                    {
                        SpawnMapObject(wallPrefabs[themeIndex], x, y, xOffset, yOffset);
                    }
                }
                else if (level.lines[x][y] == '@' || level.lines[x][y] == '+' || level.lines[x][y] == '.')
                {
                    // Player, player-on-goal and goal cells get just the themed tile from
                    // wallPrefabs.
                    SpawnMapObject(wallPrefabs[themeIndex], x, y, xOffset, yOffset);
                }
                else if (level.lines[x][y] == '$' || level.lines[x][y] == '*')
                {
                    SpawnMapObject(wallPrefabs[themeIndex], x, y, xOffset, yOffset);
                    // A box cell, plain or on a goal, gets the tile and a box at the same
                    // position.
                    SpawnMapObject(boxPrefab, x, y, xOffset, yOffset);
                }
            }
        }

        // Shifts the whole container left by half the map width in cells times the cell size.
        mapPreviewContainer.localPosition = new Vector3(-level.Width * mapCellSize / 2, 0, -200);
    }

    private void SpawnMapObject(GameObject prefab, int x, int y, float xOffset, float yOffset)
    {
        if (prefab == null)
            return;

        GameObject go = Instantiate(prefab);
        go.layer = 5; // HUD layer
        go.transform.SetParent(this.mapPreviewContainer);
        // Grid x maps to local X and grid y maps to local Z. Local Y stays 0, so the preview lies
        // flat in the XZ plane.
        go.transform.localPosition = new Vector3(x * mapCellSize + xOffset, 0, y * mapCellSize + yOffset);
        // SetParent keeps the world transform by default and rewrites local scale and rotation to
        // do so. These resets make each piece take the container's scale and orientation.
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
    }

    public void OnFocus()
    {
        // Without this guard, every scroll update would replay the sound below.
        if (focusState == FOCUSED)
            return;
        focusState = FOCUSED;

        idText.gameObject.SetActive(true);
        selectButton.SetActive(true);

        // A focused item always hides the new tag and the unlock button, whatever its lock state.
        newTag.SetActive(false);
        unlockButton.SetActive(false);

        // Focused items sit at 4x the unfocused scale (40 against 10) and further forward in z
        // (-600 against -300).
        mapPreviewContainer.localScale = new Vector3(40, 40, 40);
        mapPreviewContainer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -600);

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.countSound);
    }

    public void OnLostFocus()
    {
        if (focusState == UNFOCUSED)
            return;
        focusState = UNFOCUSED;

        idText.gameObject.SetActive(false);
        selectButton.SetActive(false);
        // Unlike OnFocus, this leaves newTag as it is.
        unlockButton.SetActive(false);

        mapPreviewContainer.localScale = new Vector3(10, 10, 10);
        mapPreviewContainer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -300);

    }

    public void OnSelectButton()
    {
        Singleton<GameManager>.Instance.NewSokobanGame(levelIndex);

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnUnlockButton()
    {
        int numCoins = Singleton<GameManager>.Instance.numCoins;
        int numCoinsToUnlock = Singleton<GameManager>.Instance.numCoinsToUnlockNextSokobanChallenge;

        // An exact balance is enough; 10 coins against a cost of 10 leaves 0.
        if (numCoins >= numCoinsToUnlock)
        {
            // deduct the num of coins
            Singleton<GameManager>.Instance.numCoins -= numCoinsToUnlock;
            Singleton<UIManager>.Instance.UpdateCoinScore();

            // show fire cracker effect
            GameObject go1 = Instantiate(Singleton<UIManager>.Instance.fireCrackerParticlePrefab);
            // Parenting to this item makes the effect follow it and go away with it.
            go1.transform.parent = this.transform;

            // play unlock sound
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.unlockSound);

            // update item display
            selectButton.SetActive(true);
            newTag.SetActive(true);
            unlockButton.SetActive(false);
            // After an unlock, the label shows only the one-based number, for example "# 4" for
            // levelIndex 3, without the total.
            idText.text = string.Format("# {0}", levelIndex + 1);

            // update layer
            MiscUtil.SetLayer(mapPreviewContainer.gameObject, 5); // HUD layer


            // do cheat check
            Singleton<GameManager>.Instance.GetComponent<ChallengeManager>().CheatTimer();
        }
        else
        {
            // punch the coins
            Singleton<UIManager>.Instance.numCoinsText.transform.localScale = Vector3.one;
            // Resetting the scale first keeps repeated taps from stacking punches on an already
            // enlarged label.
            Singleton<UIManager>.Instance.numCoinsText.transform.DOPunchScale(new Vector3(2, 2, 2), 0.5f, 10, 1);
            
            // no enough coins sound
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.uhohSound);
        }

    }
}
