/*
 * Builds a Pac-Man style maze level on MapManager and steers the player and enemies through it
 * cell by cell. NewMap runs theme selection, maze generation, scene construction, then player and
 * enemy spawning. That order matters, because each step reads what the one before it set.
 * mapString is a row-major character grid read at x * cols + y, and IsGround, IsPath and the
 * spawners all classify cells from it. During play, LateUpdate snaps each character that has
 * finished a step to its cell and picks its next step: buffered input for the player, and chase,
 * flee or wander for enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public class PacmanMapManager : MapManager {

    public GameObject[] enemiesPrefabs;
    public GameObject coinPrefab;
    public GameObject dotPrefab;
    public GameObject powerupPrefab;
    public GameObject teleportPrefab;

    [HideInInspector]
    public List<Enemy> enemies = new List<Enemy>();
    [HideInInspector]
    public string mapString = string.Empty;
    [HideInInspector]
    public int numDots;

    public void NewMap() {
        GenerateNewTheme();
        GenerateNewPacmanPuzzle();
        SetupScene();
        SpawnPlayer(Singleton<GameManager>.Instance.GetPlayerPrefab());
        SpawnEnemies();
    }

    private void GenerateNewPacmanPuzzle() {
        numDots = 0;
        rows = 31; // must be odd number
        cols = 28; // must be even number
        // Zero borders keep SetupScene's loops to the maze cells, so its border branch does not
        // run.
        borderRows = 0;
        borderCols = 0;
        PacmanMapGenerator pacmap = new PacmanMapGenerator();
        pacmap.GenRandom();
        // SetupScene returns early while this string is empty.
        mapString = pacmap.GetTiles();
    }

    private void SpawnEnemies() {
        // Only empties the list. The old enemy objects sit under mapHolder and go with it when
        // SetupScene calls DeleteMap.
        DestroyEnemies();
        foreach (var enemyPrefab in enemiesPrefabs) {
            var newEnemy = Instantiate(enemyPrefab).GetComponent<Enemy>();
            enemies.Add(newEnemy);
            newEnemy.transform.SetParent(mapHolder);
            // Each entry in enemiesPrefabs yields one enemy, placed at the startCell set on its
            // prefab.
            newEnemy.ShowUpAtCell(newEnemy.startCell, cellSize);
        }
    }

    public void DestroyEnemies() {
        enemies.Clear();
    }

    private void SetupScene() {
        if (mapString == string.Empty) {
            return;
        }

        DeleteMap();
        mapHolder = new GameObject("PacManMap").transform;
        SpawnLogo(mapHolder);          // instantiate logo
        SpawnBirdFlyingBackAndForth(mapHolder); // instantiate flying bird
        SpawnPathBackground(mapHolder); // logo/path are clickable, this is path background for mouse click events

        for (int i = (-borderRows); i < rows + borderRows; i++) {
            for (int j = (-borderCols); j < cols + borderCols; j++) {
                // border ground
                if (i < 0 || i >= rows || j < 0 || j >= cols) {
                    SpawnObject(grounds[0], mapHolder, i, j);
                    SpawnObject(groundObjects[UnityEngine.Random.Range(0, groundObjects.Length)], mapHolder, i, j); // tree
                } else {
                    if (IsGround(i, j)) {
                        if (grounds != null && grounds.Length > 0) {
                            SpawnObject(grounds[0], mapHolder, i, j);
                        }
                        // When the theme has trees, ground in rows 12 to 16 and columns 10 to 17
                        // always gets one, except the 3-by-4 block at rows 14 to 16, columns 12 to
                        // 15, which stays bare. Ground elsewhere gets a tree about three times in
                        // ten, since 1 - Random.value also lies in [0, 1].
                        if (i >= 12 && j >= 10 && i <= 16 && j <= 17) {
                            // nothing
                            if (i >= 14 && j >= 12 && i <= 16 && j <= 15) {
                                // nothing
                            } else if (groundObjects != null && groundObjects.Length > 0) {
                                SpawnObject(groundObjects[UnityEngine.Random.Range(0, groundObjects.Length)], mapHolder, i, j); // tree
                            }
                        } else if (1f - UnityEngine.Random.value < 0.3f && groundObjects != null && groundObjects.Length > 0) {
                            SpawnObject(groundObjects[UnityEngine.Random.Range(0, groundObjects.Length)], mapHolder, i, j); // tree
                        }

                        continue;
                    }

                    if (IsPath(i, j)) {
                        if (road != null) {
                            SpawnObject(road, mapHolder, i, j);
                        }
                        // border, teleport between edge
                        if (i == 0 || i == rows - 1 || j == 0 || j == cols - 1) {
                            // A path cell on the outer edge becomes a teleport instead of holding
                            // a dot or power-up.
                            SpawnTeleport(mapHolder, i, j);
                        } else if (mapString[i * cols + j] == '.') {
                            SpawnObject(dotPrefab, mapHolder, i, j);
                            numDots++;
                        } else if (mapString[i * cols + j] == 'o') {
                            var newObj = SpawnObject(powerupPrefab, mapHolder, i, j);
                            // Setting the rotation replaces the random quarter turn from
                            // SpawnObject. The result is used without a null check, so
                            // powerupPrefab must be assigned.
                            newObj.transform.rotation = Quaternion.Euler(0f, 120f, 0f);
                        }
                    }
                }
            }
        }
    }

    public GameObject SpawnCoin(Transform parent, int x, int y) {
        return SpawnObject(coinPrefab, parent, x, y);
    }

    public GameObject SpawnTeleport(Transform parent, int x, int y) {
        var obj = SpawnObject(teleportPrefab, parent, x, y);
        // Starts at the teleport's own cell and moves one axis to the cell just inside the
        // opposite edge. With 31 rows, x 0 maps to 29 and x 30 maps to 1. A corner cell matches
        // the x tests first.
        Vector2 teleportedPos = new Vector2(x, y);
        if (x == 0) {
            teleportedPos.x = rows - 2;
        } else if (x == rows - 1) {
            teleportedPos.x = 1;
        } else if (y == 0) {
            teleportedPos.y = cols - 2;
        } else if (y == cols - 1) {
            teleportedPos.y = 1;
        }
        // Converted to mapHolder-local units the same way SpawnObject places cells.
        Vector3 teleportedPosition = new Vector3(teleportedPos.x * cellSize, 0f, teleportedPos.y * cellSize);
        obj.GetComponent<Teleport>().SetTeleportedPosition(teleportedPosition);
        return obj;
    }

    public bool IsGround(int x, int y) {
        // Expects an in-grid cell: unlike IsPath, the index is not range-checked here.
        if (mapString[x * cols + y] == '|' ||
            mapString[x * cols + y] == '_' ||
            mapString[x * cols + y] == '-') {
            return true;
        }
        return false;
    }

    public bool IsPath(int x, int y) {
        if (x * cols + y > mapString.Length + 1 || x * cols + y < 0) {
            return false;
        }
        if (mapString[x * cols + y] == ' ' ||
            mapString[x * cols + y] == '.' ||
            mapString[x * cols + y] == 'o') {
            return true;
        }
        return false;
    }

    public List<Character.Direction> FindTurnableDirections(int x, int y) {
        List<Character.Direction> directions = new List<Character.Direction>();
        // Rows map to UP and DOWN, and columns to RIGHT and LEFT: from (5, 5), UP tests (6, 5) and
        // LEFT tests (5, 4). Each neighbour is bounds-checked before IsPath reads its tile.
        if (x + 1 < rows && IsPath(x + 1, y)) directions.Add(Character.Direction.UP);
        if (x - 1 >= 0 && IsPath(x - 1, y)) directions.Add(Character.Direction.DOWN);
        if (y + 1 < cols && IsPath(x, y + 1)) directions.Add(Character.Direction.RIGHT);
        if (y - 1 >= 0 && IsPath(x, y - 1)) directions.Add(Character.Direction.LEFT);
        return directions;

    }

    public bool CheckDestinationMovable(Vector2 curCellPos, Character.Direction direction) {
        var destCell = MiscUtil.FindDestinationCell(curCellPos, direction);
        // Off-grid destinations are rejected before their tile is read.
        if (destCell.x < 0f || destCell.x >= rows ||
            destCell.y < 0f || destCell.y >= cols) {
            return false;
        }
        if (!IsPath((int)destCell.x, (int)destCell.y)) {
            return false;
        }
        return true;
    }

    public override void OnSwipeOrKey(Character.Direction direction) {
        // The heading is stored before any early return, so input given mid-step is kept and
        // retried from LateUpdate when the step ends.
        player.nextHeading = direction;

        if (player.state == Character.State.NONE ||
            direction == Character.Direction.UNDEFINED ||
            player.IsDead()) {
            return;
        }

        // If the requested way is blocked and the current heading is blocked too, the player turns
        // to face the request and idles. Otherwise it keeps going along its current heading while
        // the request waits in nextHeading.
        if (!CheckDestinationMovable(player.currentCell, direction)) {
            if (!CheckDestinationMovable(player.currentCell, player.currentHeading)) {
                player.Turn(direction);
                player.SetState(Character.State.IDLE);
            } else {
                player.MoveOneCell(player.currentHeading);
            }
        } else {
            player.MoveOneCell(direction);
        }
    }

    private void LateUpdate() {
        if (!Singleton<GameManager>.Instance.isStarted || Singleton<GameManager>.Instance.isPaused) {
            return;
        }
        // Player move control
        if (player != null && !player.IsDead()) {
            if (player.state == Character.State.FINISHED_MOVING) {
                // Rounds the position back to a cell: local x 24.0 with cellSize 1.6 gives cell
                // 15, so a slightly off position still lands on the nearest cell.
                player.currentCell.x = Mathf.RoundToInt(player.transform.localPosition.x / cellSize);
                player.currentCell.y = Mathf.RoundToInt(player.transform.localPosition.z / cellSize);
                OnSwipeOrKey(player.nextHeading);
            }
        }

        // Enemies re-plan from IDLE as well as FINISHED_MOVING, and none move while no player
        // exists.
        for (int i = 0; i < enemies.Count; i++) {
            if (enemies[i] != null && !enemies[i].IsDead() && player != null) {
                if (enemies[i].state == Character.State.FINISHED_MOVING ||
                    enemies[i].state == Character.State.IDLE) {
                    enemies[i].currentCell.x = Mathf.RoundToInt(enemies[i].transform.localPosition.x / cellSize);
                    enemies[i].currentCell.y = Mathf.RoundToInt(enemies[i].transform.localPosition.z / cellSize);

                    List<Character.Direction> turnableDirections = FindTurnableDirections(
                        (int)enemies[i].currentCell.x,
                        (int)enemies[i].currentCell.y);

                    int distance =
                        MiscUtil.ComputeCellDistance(enemies[i].currentCell, player.currentCell);

                    Character.Direction nextHeading = Character.Direction.UNDEFINED;
                    // Beyond rangeToAttackOrRun, or once the player is dead, an enemy wanders.
                    // Within range it chases, or it flees while the player is powered up.
                    if (distance > enemies[i].rangeToAttackOrRun || player.IsDead()) {
                        nextHeading =
                            MiscUtil.FindRandomDirection(ref turnableDirections, enemies[i].currentHeading);
                    } else {
                        if (!player.isPoweredUp) {
                            nextHeading =
                                enemies[i].FindDirectionCloserToPlayer(player.currentCell, ref turnableDirections);
                        } else {
                            nextHeading =
                                enemies[i].FindDirectionFurtherFromPlayer(player.currentCell, ref turnableDirections);
                        }
                    }

                    enemies[i].MoveOneCell(nextHeading);
                }
            }
        }
    }
}
