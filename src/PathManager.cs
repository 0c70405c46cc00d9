/*
 * Builds a grid of platforms along one main path and short-lived side paths, and answers cell
 * lookups for other scripts through the static instance. A reset clears both lists and puts the
 * first main platform at the origin. It then either runs ContinuePath twenty times or lays out the
 * tutorial cells. ContinuePath steps every PathLine once, and GenerateNextPlatform picks a
 * weighted direction that passes the neighbour checks, takes a pooled platform, rolls for a pickup
 * or coin and records the platform. platformList is the only record of which cells are used, so
 * every emptiness and neighbour test scans it.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;

using System.Linq;



public class PathManager : MonoBehaviour {



    /// <summary>
    /// Awake overwrites this, so other scripts reach whichever PathManager woke last.
    /// </summary>
    public static PathManager instance;



    /// <summary>
    /// Every placed platform in creation order; a platform missing from here counts as an empty
    /// cell in every check.
    /// </summary>
    public List<Platform> platformList;



    /// <summary>
    /// After SetupGame, index 0 is the main path, because only side paths are ever removed; side
    /// paths are appended behind it.
    /// </summary>
    public List<PathLine> pathList;



    /// <summary>
    /// Number shown on each platform and passed as its id; it rises once per main step, so side
    /// platforms made in the same pass carry that pass's main number.
    /// </summary>
    public int platformCount;



    /// <summary>
    /// Rises for every path on every pass and for each tutorial cell; RewindManager matches
    /// snapshots against it.
    /// </summary>
    public int platformIndex;



    /// <summary>
    /// Down is absent, so paths and the enemy's direction search only step Left, Up or Right.
    /// </summary>
    List<Directions> directionList = new List<Directions>() { Directions.Left, Directions.Up, Directions.Right };



    /// <summary>
    /// Seconds since the last side-path attempt, counted only while the game is Ongoing or AI.
    /// </summary>
    public float timer;



    void Awake() {

        Application.targetFrameRate = 60;

        instance = this;



        platformList = new List<Platform>();

        pathList = new List<PathLine>();

    }



    void Start() {



    }



    void OnEnable() {

        EventManager.Subscribe(Events.RESET_GAME, OnResetGame);

    }



    void OnDisable() {

        EventManager.Unsubscribe(Events.RESET_GAME, OnResetGame);

    }



    void Update() {

        if (GameManager.instance.gameState == GameStates.Ongoing || GameManager.instance.gameState == GameStates.AI) {

            timer += Time.deltaTime;



        }



    }



    /// <summary>
    /// The counters are zeroed before SetupGame because the origin platform takes them as its
    /// number and index. Each of the twenty passes adds to platformList before the next pass checks
    /// neighbours.
    /// </summary>
    void OnResetGame(Model obj) {



        platformCount = 0;

        platformIndex = 0;

        timer = 0;



        SetupGame();



        if (!TutorialManager.instance) {



            for (int i = 0; i < 20; i++) {

                ContinuePath();

            }



        } else {

            StartTutorial();

        }

    }



    void OnGameStart(Model obj) {



        SetupGame();



        if (!TutorialManager.instance) {



            for (int i = 0; i < 20; i++) {

                ContinuePath();

            }



        } else {

            StartTutorial();

        }

    }



    /// <summary>
    /// Clearing pathList drops every side path. The main path's length of 0 is never read, since
    /// ContinuePath only counts down side paths. The zero-length DOColor sets the colour at once.
    /// </summary>
    void SetupGame() {



        platformList.Clear();

        pathList.Clear();



        PathLine line = new PathLine(Vector3.zero, true, 0);



        ObjectPoolManager cubePool = MonoSingleton<ObjectPoolManager>.Instance;

        GameObject platformObject = cubePool.GetObjectFromPool(PrefabNames.PLATFORM, Vector3.zero, Quaternion.identity);

        PlatformActor platformActor = platformObject.GetComponent<PlatformActor>();



        platformActor.platform = new Platform(line, Vector3.zero, platformCount, platformIndex);

        platformActor.ChangeColorToLevel();

        platformActor.textmesh.text = platformCount.ToString();

        platformActor.textmesh.DOColor(Color.white, 0);



        pathList.Add(line);

        platformList.Add(platformActor.platform);

    }



    /// <summary>
    /// The main path at index 0 steps first, so platformCount is already raised when side paths
    /// place theirs. A side path made with length 5 places platforms as it counts 5→4 … 1→0 and is
    /// dropped on the sixth call. platformIndex rises before that check, so the dropping call still
    /// advances it.
    /// </summary>
    public void ContinuePath() {



        for (int i = 0; i < pathList.Count; i++) {



            PathLine path = pathList[i];



            platformIndex++;



            if (path.isMainPath) {

                platformCount++;

            } else {

                if (path.pathLength > 0) {

                    path.pathLength--;

                } else {

                    // Removing the element shifts the next path into slot i, so i stays on it.
                    pathList.Remove(path);

                    i--;

                    continue;

                }

            }





            GenerateNextPlatform(pathList[i]);

        }

        // The branch starts where the main path just ended. The timer resets even when
        // GenerateSidePath finds no room.
        if (timer > GameManager.instance.SidePathTimer) {

            GenerateSidePath(pathList[0].currentOrder, 5);

            timer = 0;

        }

    }



    /// <summary>
    /// The strict pass drops directions that fail; if it drops all three, the loose pass decides
    /// instead.
    /// </summary>
    public void GenerateNextPlatform(PathLine path) {



        List<Directions> directionsAll = new List<Directions>();

        List<Directions> availableDirections = new List<Directions>();

        availableDirections.AddRange(directionList);

        List<Directions> toRemove = new List<Directions>();



        int count = availableDirections.Count;



        for (int i = 0; i < count; i++) {

            if (!CanGeneratePath(path.currentOrder, availableDirections[i], true)) {

                toRemove.Add(availableDirections[i]);

            }

        }





        if (toRemove.Count == directionList.Count) {

            print("removed");

            toRemove.Clear();

            for (int i = 0; i < count; i++) {

                if (!CanGeneratePath(path.currentOrder, availableDirections[i], false)) {

                    toRemove.Add(availableDirections[i]);

                }

            }

        }



        // Both passes rejected everything, so all three directions stay eligible and the step may
        // land on a used cell.
        if (toRemove.Count == directionList.Count) {

            print("again");

        } else {

            availableDirections.RemoveAll(x => toRemove.Contains(x));

        }





        // Each direction is repeated GetSpawnChance times: chances 1, 2, 1 for Left, Up, Right
        // give L,U,U,R, so Up is drawn half the time.
        for (int i = 0; i < availableDirections.Count; i++) {

            for (int j = 0; j < availableDirections[i].GetSpawnChance(); j++) {

                directionsAll.Add(availableDirections[i]);

            }

        }



        int rand = UnityEngine.Random.Range(0, directionsAll.Count);

        Directions direction = directionsAll[rand];

        path.currentOrder = direction.GetPosition() + path.currentOrder;



        // A leap moves a second step in the same direction, leaving a one-cell gap on the main
        // path, when that second cell passes the same first-pass check.
        if (path.isMainPath && UnityEngine.Random.Range(0, 100) < GameManager.instance.LeapPlatformChance && CanGeneratePath(path.currentOrder, direction, true)) {

            path.currentOrder = direction.GetPosition() + path.currentOrder;

        }



        ObjectPoolManager cubePool = MonoSingleton<ObjectPoolManager>.Instance;

        GameObject platformObject = cubePool.GetObjectFromPool(PrefabNames.PLATFORM, path.currentOrder, Quaternion.identity);

        PlatformActor platformActor = platformObject.GetComponent<PlatformActor>();



        platformActor.platform = new Platform(path, path.currentOrder, platformCount, platformIndex);



        platformActor.textmesh.text = platformCount.ToString();



        platformActor.ChangeColorToLevel();



        DecideToGeneratePickup(path);



        // A BEST marker goes on the main platform whose number equals the stored high score.
        if (path.isMainPath && platformActor.platform.id == UiManager.instance.HighScore) {

            cubePool.GetObjectFromPool(PrefabNames.BEST, path.currentOrder, Quaternion.identity);

        }



        // Only when no direction passed either check: the 0.01 lift puts this platform just above
        // the one already in that cell.
        if (toRemove.Count == directionList.Count) {

            platformActor.transform.Translate(new Vector3(0, 0.01f, 0));

        }



        platformList.Add(platformActor.platform);



    }



    /// <summary>
    /// Places a platform at a given cell with no direction checks, leap or BEST marker; both
    /// counters rise first, so tutorial cells number 1, 2, 3 after the origin's 0.
    /// </summary>
    public void PlaceCubeAtOrder(Vector3 order, PathLine path) {

        platformCount++;

        platformIndex++;



        path.currentOrder = order;

        ObjectPoolManager cubePool = MonoSingleton<ObjectPoolManager>.Instance;

        GameObject platformObject = cubePool.GetObjectFromPool(PrefabNames.PLATFORM, path.currentOrder, Quaternion.identity);

        PlatformActor platformActor = platformObject.GetComponent<PlatformActor>();



        platformActor.platform = new Platform(path, path.currentOrder, platformCount, platformIndex);

        platformActor.textmesh.text = platformCount.ToString();





        platformActor.ChangeColorToLevel();

        DecideToGeneratePickup(path);



        platformList.Add(platformActor.platform);

    }



    /// <summary>
    /// Needs at least eight tutorial orders, because index 7 gets the rocket. The fixed rocket and
    /// coins come on top of whatever DecideToGeneratePickup rolled for those cells.
    /// </summary>
    public void StartTutorial() {



        for (int i = 0; i < TutorialManager.instance.platformOrders.Length; i++) {

            PlaceCubeAtOrder(TutorialManager.instance.platformOrders[i], pathList[0]);

        }



        ObjectPoolManager objPool = MonoSingleton<ObjectPoolManager>.Instance;



        objPool.GetObjectFromPool(PrefabNames.ROCKET, TutorialManager.instance.platformOrders[7], Quaternion.identity);

        objPool.GetObjectFromPool(PrefabNames.COIN, TutorialManager.instance.platformOrders[0], Quaternion.identity);

        objPool.GetObjectFromPool(PrefabNames.COIN, TutorialManager.instance.platformOrders[1], Quaternion.identity);

        objPool.GetObjectFromPool(PrefabNames.COIN, TutorialManager.instance.platformOrders[2], Quaternion.identity);

        objPool.GetObjectFromPool(PrefabNames.COIN, TutorialManager.instance.platformOrders[3], Quaternion.identity);

    }



    /// <summary>
    /// A main cell first rolls for one of three pickups, each equally likely, and a pickup skips
    /// the coin roll. With PickupChance 10 and CoinChance 30, a main cell gets a pickup 10% of the
    /// time and a coin 27% (90% × 30%). A side cell gets a coin 30% of the time.
    /// </summary>
    void DecideToGeneratePickup(PathLine path) {



        int coinOrPickup;



        if (path.isMainPath) {

            coinOrPickup = UnityEngine.Random.Range(0, 100);



            float pickupChance = GameManager.instance.PickupChance;

            if (coinOrPickup < pickupChance) {

                coinOrPickup = UnityEngine.Random.Range(0, 3);

                string selected = string.Empty;



                switch (coinOrPickup) {

                    case 0:

                        selected = PrefabNames.ANVIL;

                        break;

                    case 1:

                        selected = PrefabNames.ROCKET;

                        break;

                    case 2:

                        selected = PrefabNames.PICKUP;

                        break;

                    default:

                        break;

                }



                MonoSingleton<ObjectPoolManager>.Instance.GetObjectFromPool(selected, path.currentOrder, Quaternion.identity);

                return;

            }

        }





        coinOrPickup = UnityEngine.Random.Range(0, 100);



        float coinChance = GameManager.instance.CoinChance;

        if (coinOrPickup < coinChance) {

            MonoSingleton<ObjectPoolManager>.Instance.GetObjectFromPool(PrefabNames.COIN, path.currentOrder, Quaternion.identity);

        }



    }



    /// <summary>
    /// The path is added only if some direction from the start cell passes the strict check.
    /// </summary>
    public void GenerateSidePath(Vector3 order, int length) {



        if (CanGeneratePath(order)) {

            PathLine line = new PathLine(order, false, length);

            pathList.Add(line);

        }

    }



    public bool CanGeneratePath(Vector3 order) {



        List<Directions> availableDirections = new List<Directions>();

        availableDirections.AddRange(directionList);



        bool add = false;

        for (int i = 0; i < availableDirections.Count; i++) {



            if (CanGeneratePath(order, availableDirections[i], true)) {

                add = true;

            }

        }



        return add;

    }



    /// <summary>
    /// Strict mode accepts an empty target with exactly zero or one occupied neighbour. Loose mode
    /// accepts an empty target unless all four neighbours are filled. A target with Down and Left
    /// filled fails strict (two) but passes loose.
    /// </summary>
    public bool CanGeneratePath(Vector3 order, Directions direction, bool checkNeighbours) {



        if (checkNeighbours && IsOrderEmpty(direction.GetPosition() + order)) {

            if (HasNeighbour(direction.GetPosition() + order, 1)) {

                return true;

            }



            if (HasNeighbour(direction.GetPosition() + order, 0)) {

                return true;

            }

        }



        if (!checkNeighbours && IsOrderEmpty(direction.GetPosition() + order)) {

            if (HasNeighbour(direction.GetPosition() + order, 4)) {

                return false;

            }

            return true;

        }



        return false;

    }



    /// <summary>
    /// Unity's Vector3 == treats near-equal floats as equal.
    /// </summary>
    public bool IsOrderEmpty(Vector3 order) {

        return platformList.Where(x => x.order == order).Count() == 0;

    }



    /// <summary>
    /// True only on an exact match: asking for 1 when two neighbours are filled returns false.
    /// </summary>
    public bool HasNeighbour(Vector3 order, int count) {

        int neighbours = 0;



        if (!IsOrderEmpty(order + Directions.Up.GetPosition())) {

            neighbours++;

        }



        if (!IsOrderEmpty(order + Directions.Down.GetPosition())) {

            neighbours++;

        }



        if (!IsOrderEmpty(order + Directions.Left.GetPosition())) {

            neighbours++;

        }



        if (!IsOrderEmpty(order + Directions.Right.GetPosition())) {

            neighbours++;

        }



        if (neighbours == count) {

            return true;

        }



        return false;

    }



    /// <summary>
    /// LastOrDefault returns the newest platform when a forced step stacked two in one cell, or
    /// null when the cell is empty.
    /// </summary>
    public Platform GetPlatformWithOrder(Vector3 order) {



        return platformList.Where(x => x.order == order).LastOrDefault();

    }



    /// <summary>
    /// Snaps a world position to its cell: (2.4, 0.45, -0.6) becomes (2, 0, -1).
    /// </summary>
    public Platform GetNearestPlatformWithPosition(Vector3 position) {

        position.x = Mathf.Round(position.x);

        position.y = 0;

        position.z = Mathf.Round(position.z);



        return GetPlatformWithOrder(position);

    }



    /// <summary>
    /// Only while the enemy is behind the player does this return the main platform numbered one
    /// higher; otherwise it returns null.
    /// </summary>
    public Platform GetNextPlatformForEnemy(int currentId) {



        if (currentId < GameManager.instance.Player.currentId) {

            return platformList.Where(x => x.id == currentId + 1 && x.line.isMainPath).FirstOrDefault();

        }



        return null;

    }



    /// <summary>
    /// Drops the reverse of lastDirection, then returns the first of Left, Up, Right whose
    /// neighbour is a main platform, else Up. After Up nothing is dropped, since Down is not
    /// listed.
    /// </summary>
    public Directions GetNextDirectionForEnemy(Vector3 order, Directions lastDirection) {



        List<Directions> availableDirections = new List<Directions>();

        availableDirections.AddRange(directionList);



        if (lastDirection == Directions.Up) {

            availableDirections.Remove(Directions.Down);

        } else if (lastDirection == Directions.Down) {

            availableDirections.Remove(Directions.Up);

        } else if (lastDirection == Directions.Left) {

            availableDirections.Remove(Directions.Right);

        } else {

            availableDirections.Remove(Directions.Left);

        }



        for (int i = 0; i < availableDirections.Count; i++) {

            Platform platform = GetPlatformWithOrder(availableDirections[i].GetPosition() + order);

            if (platform != null && platform.line.isMainPath) {

                return availableDirections[i];

            }

        }



        return Directions.Up;

    }



}
