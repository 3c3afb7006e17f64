/*
 * Builds and runs a Sokoban level on top of MapManager. NewMap stores the level and solution
 * strings, wraps them in a PlayingPuzzle handed to a PuzzleController, then spawns tiles, boxes,
 * the player and an intro logo under a fresh mapHolder. Each swipe or key goes to the controller
 * first, and the player and box objects are then tweened to the positions the puzzle now reports;
 * reset and undo events snap them there instead. The boxes list is index-aligned with the puzzle's
 * box position lists. Hints compare the controller's solution index before and after a move, and a
 * win saves the best move count and advances the level.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DG.Tweening;

public class SokobanMapManager : MapManager
{
    protected PuzzleLoader puzzleLoader;
    /// <summary>
    /// The positions of the player and boxes are read back from this field after controller calls,
    /// so the controller is expected to mutate this same instance that was given to setPuzzle.
    /// </summary>
    protected PlayingPuzzle puzzle;
    /// <summary>
    /// Created in Start, so NewMap, ShowHint and OnSwipeOrKey all need Start to have run first.
    /// </summary>
    protected PuzzleController puzzleController;

    /// <summary>
    /// Entry i is filled in getBoxStartPositions order, so it matches index i of both
    /// getBoxStartPositions and getBoxPositions; the move, reset and undo loops depend on that
    /// alignment.
    /// </summary>
    private List<GameObject> boxes = new List<GameObject>();
    public GameObject woodBoxPrefab;

    public GameObject switchPrefab;

    public GameObject pickupPlane;

    public GameObject hintArrowPrefab;

    private string puzzleString;
    /// <summary>
    /// One character per solution step; UpdateHintDirection reads 'l', 'r', 'u' and 'd' from it at
    /// the controller's current solution index.
    /// </summary>
    private string solutionString;
    private GameObject logoObj;
    private GameObject hintArrowObj;

	// Use this for initialization
	void Start ()
    {
        puzzleController = new PuzzleController();
	}

    void OnEnable()
    {
        EventManager.StartListening("ResetSokobanLevel", OnResetSokobanLevel);
        EventManager.StartListening("UndoSokobanLevel", OnUndoSokobanLevel);
    }

    void OnDisable()
    {
        EventManager.StopListening("ResetSokobanLevel", OnResetSokobanLevel);
        EventManager.StopListening("UndoSokobanLevel", OnUndoSokobanLevel);
    }

    /// <summary>
    /// Order matters: the puzzle must exist before SetupScene uses rows, cols and tiles, and the
    /// player must be spawned before the logo is placed above it.
    /// </summary>
    public void NewMap(string levelString, string levelSolution)
    {
        puzzleString = levelString;
        solutionString = levelSolution;

        GenerateNewTheme();
        GenerateNewSokobanPuzzle();
        SetupScene();
        SpawnPlayer(Singleton<GameManager>.Instance.GetPlayerPrefab(), new Vector2(puzzle.getPlayerStartPosition().x, puzzle.getPlayerStartPosition().y));
        SpawnAndShowInLogo();
    }

    public void ShowHint()
    {
        Singleton<GameManager>.Instance.isShowingHint = true;
        // A negative index means the current state is not on the stored solution path, so the
        // level is reset to give the arrow a step to point at.
        int solutionIdx = puzzleController.getSolutionIndexOfCurrentState();
        // player is in illegal state, reset thie level
        if (solutionIdx < 0)
        {
            OnResetSokobanLevel();
        }

        // Particle and arrow both appear 3 units above the player's cell.
        float height = 3f;
        Sequence hintSequence = DOTween.Sequence();
        hintSequence.AppendCallback(() => 
        {
            GameObject hitEffect = Instantiate(Singleton<UIManager>.Instance.hitParticlePrefab);
            hitEffect.transform.parent = mapHolder;
            hitEffect.transform.localPosition = new Vector3(player.transform.localPosition.x, height, player.transform.localPosition.z);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.popSound);
        });
        hintSequence.AppendInterval(0.2f);
        // The arrow is created once and reused while it exists, then follows the player and is
        // rotated to the next solution step.
        hintSequence.AppendCallback(() =>
        {
            if (hintArrowObj == null)
            {
                hintArrowObj = Instantiate(hintArrowPrefab);
                hintArrowObj.transform.SetParent(mapHolder);
            }
            hintArrowObj.transform.localPosition =  new Vector3(player.transform.localPosition.x, height, player.transform.localPosition.z);
            hintArrowObj.GetComponent<Follow>().FollowTarget(player.transform);

            UpdateHintDirection();
        });
        HideOutLogo();
    }

    public void HideHint()
    {
        // Only acts while a hint is shown; the flag is cleared before the arrow is destroyed with
        // a pop effect at its position.
        if (Singleton<GameManager>.Instance.isShowingHint)
        {
            Singleton<GameManager>.Instance.isShowingHint = false;
            if (hintArrowObj != null)
            {
                GameObject hitEffect = Instantiate(Singleton<UIManager>.Instance.hitParticlePrefab);
                hitEffect.transform.parent = mapHolder;
                hitEffect.transform.localPosition = hintArrowObj.transform.localPosition;

                Destroy(hintArrowObj);
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.popSound);

            }
        }
    }

    /// <summary>
    /// Rotates the arrow about the y axis for the next solution step: 'u' 0, 'd' 180, 'l' 90, 'r'
    /// 270; any other character leaves the rotation unchanged. An index outside the string, such as
    /// 10 for a 10-character solution or a negative one, hides the hint instead.
    /// </summary>
    public void UpdateHintDirection()
    {
        if (hintArrowObj == null)
        {
            return;
        }
        int solutionIdx = puzzleController.getSolutionIndexOfCurrentState();
        if (solutionIdx >= 0 && solutionIdx < solutionString.Length)
        {
            char direction = solutionString[solutionIdx];
            if (direction == 'l')
            {
                hintArrowObj.transform.localRotation = Quaternion.Euler(0, 90, 0);
            }
            else if (direction == 'r')
            {
                hintArrowObj.transform.localRotation = Quaternion.Euler(0, 270, 0);
            }
            else if (direction == 'u')
            {
                hintArrowObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else if (direction == 'd')
            {
                hintArrowObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
        }
        else
        {
            HideHint();
        }
    }

    void SpawnAndShowInLogo()
    {
        logoObj = SpawnLogo(mapHolder);
        // The logo starts 12 units above the player, then drops to 3.2 over 1.5 seconds while
        // spinning two full turns (720 degrees added on y).
        logoObj.transform.localPosition = new Vector3(player.transform.localPosition.x, 12f, player.transform.localPosition.z);
        logoObj.transform.DOLocalMoveY(3.2f, 1.5f);
        logoObj.transform.DOLocalRotate(new Vector3(0, 720, 0), 1.5f, RotateMode.LocalAxisAdd);
    }

    public void HideOutLogo()
    {
        if (logoObj != null)
        {
            // Flies up to a height of 20 in 0.3 seconds with a back-off ease and is destroyed when
            // the tween completes.
            logoObj.transform.DOLocalMoveY(20f, 0.3f).SetEase(Ease.InBack).OnComplete(() => 
            {
                Destroy(logoObj);
            });
        }
    }

    void GenerateNewSokobanPuzzle()
    {
        puzzle = new PlayingPuzzle(puzzleString);
        puzzleController.setPuzzle(puzzle, solutionString);

        // Width feeds rows and height feeds cols, so in SetupScene x runs across the width and y
        // across the height; with both borders 0 the loop covers exactly the puzzle grid.
        rows = puzzle.getWidth();
        cols = puzzle.getHeight();
        borderRows = 0;
        borderCols = 0;
    }

    void SetupScene()
    {
        // The previous map and its box references are discarded before a new holder is built at x
        // = 100.
        DeleteMap();

        boxes.Clear();

        mapHolder = new GameObject("SokobanMap").transform;
        mapHolder.localPosition = new Vector3(100, 0, 0);

        SpawnBirdFlyingBackAndForth(mapHolder);

        for (int x = -borderRows; x < rows + borderRows; x++)
        {
            for (int y = -borderCols; y < cols + borderCols; y++)
            {
                // Only reached when a border size is above zero; border cells are drawn like
                // walls.
                if (x < 0 || x >= rows || y < 0 || y >= cols)
                {
                    // borders are walls
                    if (grounds != null && grounds.Length > 0)
                    {
                        SpawnObject(grounds[0], mapHolder, x, y);
                    }
                    if (groundObjects != null && groundObjects.Length > 0)
                    {
                        SpawnObject(groundObjects[Random.Range(0, groundObjects.Length)], mapHolder, x, y);
                    }
                    continue;
                }

                // Floor gets road, wall gets ground plus a random decoration, goal gets a switch
                // on road; other tile values spawn nothing.
                if (puzzle.getTile(x, y) == Tile.FLOOR)
                {
                    if (road != null)
                    {
                        SpawnObject(road, mapHolder, x, y);
                    }
                }
                else if (puzzle.getTile(x, y) == Tile.WALL)
                {
                    if (grounds != null && grounds.Length > 0)
                    {
                        SpawnObject(grounds[0], mapHolder, x, y);
                    }
                    if (groundObjects != null && groundObjects.Length > 0)
                    {
                        SpawnObject(groundObjects[Random.Range(0, groundObjects.Length)], mapHolder, x, y);
                    }
                }
                else if (puzzle.getTile(x, y) == Tile.GOAL)
                {
                    SpawnObject(switchPrefab, mapHolder, x, y);
                    if (road != null)
                    {
                        SpawnObject(road, mapHolder, x, y);
                    }
                }
            }
        }

        // boxes
        foreach (Vec2I pos in puzzle.getBoxStartPositions())
        {
            GameObject box = SpawnObject(woodBoxPrefab, mapHolder, pos.x, pos.y);
            // Random.value rounded gives 0 or 1, so each box is turned 0 or 90 degrees for visual
            // variety.
            box.transform.localRotation = Quaternion.Euler(0, Mathf.RoundToInt(Random.value) * 90, 0);
            boxes.Add(box);
        }
    }

    public override void OnSwipeOrKey(Character.Direction direction)
    {
        // Input is ignored once the puzzle is won.
        if (puzzleController.getPuzzle().isWon())
        {
            return;
        }

        // The heading is stored before the busy check, so a direction pressed during a move is
        // still recorded.
        player.nextHeading = direction;

        if (player.state == Character.State.MOVING || direction == Character.Direction.UNDEFINED || player.IsDead())
        {
            return;
        }

        // Synced from the puzzle before the move so the distance below compares the cells before
        // and after the key.
        player.currentCell = new Vector2(puzzle.getPlayerPosition().x, puzzle.getPlayerPosition().y);

        // Taken before the move so the hint counter can tell whether this move advanced along the
        // solution.
        int solutionIdx = puzzleController.getSolutionIndexOfCurrentState();

        puzzleController.key(direction);

        EventManager.TriggerEvent("MoveSokobanLevel", puzzleController.getMovesLength());

        Vector2 targetPlayerPosition = new Vector2(puzzle.getPlayerPosition().x, puzzle.getPlayerPosition().y);

        // move
        int cellDist = MiscUtil.ComputeCellDistance(player.currentCell, targetPlayerPosition);

        // A distance of 0 means the controller did not move the player (blocked), so the character
        // only turns.
        if (cellDist > 0)
        {
            player.MoveOneCell(direction);

            // Boxes take one cell's travel time, e.g. cellSize 2 at speed 4 gives 0.5 seconds;
            // every box is tweened, unmoved ones to their current spot.
            float delay = cellSize / player.speed;
            for (int i = 0; i < boxes.Count; i++)
            {
                Vector3 destinationPos = new Vector3(puzzle.getBoxPositions()[i].x * cellSize, 0, puzzle.getBoxPositions()[i].y * cellSize);
                boxes[i].transform.DOLocalMove(destinationPos, delay);
            }

            if (puzzleController.isAnyBoxesMoved())
            {
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.dragBoxSound);
            }
        }
        else
        {
            player.Turn(direction);
        }

        if (puzzleController.getPuzzle().isWon())
        {
            EventManager.TriggerEvent("WonSokobanLevel");

            OnWonSokobanLevel();
        }

        HideOutLogo();

        if (Singleton<GameManager>.Instance.isShowingHint)
        {
            UpdateHintDirection();
            if (PlayerPrefs.GetInt(Constants.PrefKeyIsPremium, 0) == 0)
            {
                // update count
                int newSolutionIdx = puzzleController.getSolutionIndexOfCurrentState();
                // Falls back to the default rewarded count when none is saved yet.
                int numHints = PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints, Singleton<GameManager>.Instance.numRewardedHintsByDefault);
                // A hint is spent only when the index increased, e.g. 4 before and 5 after costs
                // one; stepping off the path costs nothing. At zero the hint is hidden and new
                // free hints are requested.
                if (newSolutionIdx > solutionIdx)
                {
                    numHints--;
                    PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, numHints);
                    PlayerPrefs.Save();
                    if (numHints <= 0)
                    {
                        // no more hint, request the a set in the next play
                        HideHint();
                        Singleton<GameManager>.Instance.GetComponent<FreeHintManager>().RequestNewFreeHints();
                    }
                }
            }
        }
    }

    private void OnWonSokobanLevel()
    {
        // save completed time
        int curLevelIndex = Singleton<GameManager>.Instance.playingLevelIndex;
        SokobanLevels levels = Singleton<GameManager>.Instance.playedLevelsCollection;
        // Best is replaced when this run used fewer moves or when Best is still unset (0 or less).
        if (puzzleController.getMovesLength() < levels.levels[curLevelIndex].Best || levels.levels[curLevelIndex].Best <= 0)
        {
            levels.levels[curLevelIndex].Best = puzzleController.getMovesLength();
        }
        string playedLevelsPath = "played_levels.xml";
        string persitFilePath = Path.Combine(Application.persistentDataPath, playedLevelsPath);
        // The whole played-levels collection is rewritten to played_levels.xml in the persistent
        // data folder.
        MiscUtil.SaveXMLToPath<SokobanLevels>(persitFilePath, levels);

        // On the last level a new collection is loaded and the index points at its last entry;
        // otherwise the index simply advances.
        bool isFinishedAllLevels = curLevelIndex == levels.levels.Length - 1;
        if (isFinishedAllLevels)
        {
            // generate new set of levels
            PuzzleLoader.LoadNextSokobanLevel();
            Singleton<GameManager>.Instance.playedLevelsCollection  = PuzzleLoader.GetFinishedLevelsCollection();
            Singleton<GameManager>.Instance.playingLevelIndex = Singleton<GameManager>.Instance.playedLevelsCollection.levels.Length - 1;
        }
        else
        {
            // increase playingLevelIdex
            ++Singleton<GameManager>.Instance.playingLevelIndex;
        }

        GameObject pickupPrefabInstance = Instantiate(pickupPlane);
        pickupPrefabInstance.transform.SetParent(mapHolder);
        Vec2I playerWonPos = puzzle.getPlayerPosition();
        Vector2 playerWonCell = new Vector2(playerWonPos.x, playerWonPos.y);
        // The helicopter lands at the player's final cell, converted to local units by cellSize.
        Vector3 helicopterLandingPos = new Vector3(playerWonCell.x * cellSize, 0, playerWonCell.y * cellSize);
        Helicopter helicopter = pickupPrefabInstance.GetComponent<Helicopter>();
        helicopter.ComeToPickUp(player.gameObject, helicopterLandingPos);


        long highscore = 0;
        // Each level adds 1000 minus its best, e.g. bests of 20 and 35 give 980 + 965 = 1945; a
        // level with Best 0 adds 1000.
        for (int i = 0; i < Singleton<GameManager>.Instance.playedLevelsCollection.levels.Length; i++)
        {
            highscore += 1000 - Singleton<GameManager>.Instance.playedLevelsCollection.levels[i].Best;
        }

        Singleton<Prime31.GCManager>.Instance.ReportScore(highscore);
        Singleton<GameManager>.Instance.score = (int)highscore;
    }

    private void OnResetSokobanLevel()
    {
        // Reset and undo are refused while the player is moving.
        if (player.state == Character.State.MOVING)
        {
            // cannot reset if currently moving, animation may be wrong
            return;
        }

        puzzleController.reset();

        EventManager.TriggerEvent("MoveSokobanLevel", puzzleController.getMovesLength());

        //boxes
        for (int boxIdx = 0, len = boxes.Count; boxIdx < len; boxIdx++)
        {
            // Boxes and player are snapped, not tweened, to the start positions after the
            // controller reset.
            Vector3 startPos = new Vector3(puzzle.getBoxStartPositions()[boxIdx].x * cellSize, 
                0, puzzle.getBoxStartPositions()[boxIdx].y * cellSize);
            boxes[boxIdx].transform.localPosition = startPos;
        }

        // player
        player.transform.localPosition = new Vector3(puzzle.getPlayerStartPosition().x * cellSize,
            0, puzzle.getPlayerStartPosition().y * cellSize);
        player.currentCell = new Vector2(puzzle.getPlayerPosition().x, puzzle.getPlayerPosition().y);
    }

    private void OnUndoSokobanLevel()
    {
        if (player.state == Character.State.MOVING)
        {
            // cannot undo if currently moving, animation may be wrong
            return;
        }

        // After undo the objects snap to the puzzle's current positions, and the move count is
        // rebroadcast.
        puzzleController.undo();

        EventManager.TriggerEvent("MoveSokobanLevel", puzzleController.getMovesLength());

        //boxes
        for (int boxIdx = 0, len = boxes.Count; boxIdx < len; boxIdx++)
        {
            Vector3 boxPos = new Vector3(puzzle.getBoxPositions()[boxIdx].x * cellSize, 
                0, puzzle.getBoxPositions()[boxIdx].y * cellSize);
            boxes[boxIdx].transform.localPosition = boxPos;
        }

        // player
        player.transform.localPosition = new Vector3(puzzle.getPlayerPosition().x * cellSize,
            0, puzzle.getPlayerPosition().y * cellSize);
        player.currentCell = new Vector2(puzzle.getPlayerPosition().x, puzzle.getPlayerPosition().y);
    }

 

    private void LateUpdate()
    {
        if (player == null || player.IsDead())
        {
            return;
        }

        // Runs once per move: currentCell is rounded from the local position, e.g. x 6.02 with
        // cellSize 2 gives 3, then the state goes back to IDLE.
        if (player.state == Character.State.FINISHED_MOVING)
        {
            // finished moving, update current cell
            player.currentCell.x = Mathf.RoundToInt(player.transform.localPosition.x / cellSize);
            player.currentCell.y = Mathf.RoundToInt(player.transform.localPosition.z / cellSize);

            player.SetState(Character.State.IDLE);
        }
    }
}
