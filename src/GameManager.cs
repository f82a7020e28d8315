/*
 * Runs a persistent singleton that, on every scene load, resets time and the shared managers and,
 * for the two gameplay scenes, builds the level from per-floor texture maps. CreateMapGrid turns
 * each pixel into a numeric tile value in mapGrid, an optional spawned prefab and a Node in
 * mapNodes. Other code then reads and edits those tiles through MapGrid, MarkNodeOccupied and the
 * other helpers. FindTraversablePath runs a breadth-first search over the Nodes, so gates, which
 * mark their tiles occupied, steer paths until CheckOpenPaths removes them as runes unlock.
 * Coroutines drop meteors near the player and scale time for slow motion, and StopAllCoroutines
 * ends them on each load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    // singleton pattern, as this should only have one instance of itself in the game, ever
    private static GameManager instance;
    // map data
    public Texture2D[] myMaps;
    private int currFloor;
    /// <summary>
    /// Tile value per cell, indexed [pixel x, pixel y, floor], filled from PairDictionary by pixel
    /// color, with -1 for fully transparent pixels; the floor index is non-negative while spawned
    /// objects sit at z = -floor.
    /// </summary>
    private int[,,] mapGrid;
    /// <summary>
    /// One lookup row: a map pixel of color col becomes tile value val and, if prefab is set,
    /// spawns that prefab; GetColorValue picks the first row whose color matches and falls back to
    /// row 0.
    /// </summary>
    [System.Serializable]
    private struct ColorLUT {
        public Color col;
        public int val;
        public GameObject prefab;
    }
    [SerializeField]
    private ColorLUT[] PairDictionary;
    /// <summary>
    /// One Node grid per floor, in the same order as myMaps; looked up with the absolute value of a
    /// truncated z, so z = -1 reads floor 1.
    /// </summary>
    private List<Node[,]> mapNodes;
    /// <summary>
    /// Pixel colors kept by the first pass of CreateMapGrid so the second pass can look up value
    /// and prefab without reading the textures again; Color.clear marks transparent pixels.
    /// </summary>
    private Color[,,] colorGrid;
    /// <summary>
    /// One parent transform per floor, named "Level n", each with a static Rigidbody2D and a
    /// CompositeCollider2D.
    /// </summary>
    private Transform[] holder;

    // prefabs
    private Dictionary<EntityPrefab, GameObject> entityPrefabs;
    private Dictionary<EnvironmentPrefab, GameObject> environmentPrefabs;
    private List<GameObject> enemies;
    private List<EnvironmentObject> environmentObjects;
    [SerializeField]
    public GameObject Isaz;
    [SerializeField]
    public GameObject Naudiz;
    [SerializeField]
    public GameObject Hagalaz;
    [SerializeField]
    public GameObject Algiz;
    [SerializeField]
    public GameObject Kenaz;

    [SerializeField]
    private GameObject Blocked;
    [SerializeField]
    private GameObject Open;
    [SerializeField]
    private GameObject Gate;
    /// <summary>
    /// Gates built by BlockPaths; slot 1 is never filled, and slots 3 and 2 become parents of the
    /// two extra gates from CreateAdditionalBlocks.
    /// </summary>
    private GameObject[] tutorialGates = new GameObject[8];
    /// <summary>
    /// Rune-count thresholds for CheckOpenPaths: more than gatesOpen runes opens all allGates
    /// slots, more than twoGatesOpen opens slots 0 and 2, more than oneGateOpen opens slot 3.
    /// </summary>
    int gatesOpen = 2;
    int allGates = 8;
    int twoGatesOpen = 1;
    int oneGateOpen = 0;
    /// <summary>
    /// Set once every gate has been removed; after that CheckOpenPaths changes nothing.
    /// </summary>
    bool arePathsUnlocked = false;
    public GameObject meteor;
    public GameObject geyser;
    public Entity wolf;

    /// <summary>
    /// Fixed tile coordinates on floor 0: the first five place rune objects in SpawnRunes, the gate
    /// positions are used by BlockPaths, and tempGate1 and tempGate2 by CreateAdditionalBlocks.
    /// </summary>
    Vector3 isazSpawnLocation = new Vector3(37, 79, 0);
    Vector3 algizSpawnLocation = new Vector3(36, 73, 0);
    Vector3 kenazSpawnLocation = new Vector3(36, 68, 0);
    Vector3 naudizSpawnLocation = new Vector3(56, 66, 0);
    Vector3 hagalazSpawnLocation = new Vector3(58, 71, 0);
    Vector3 leftPathGate = new Vector3(58, 38, 0);
    Vector3 leftTopGate = new Vector3(60, 43, 0);
    Vector3 topRightGate = new Vector3(64, 43, 0);
    Vector3 rightGate = new Vector3(67, 41, 0);
    Vector3 bottomRightGate = new Vector3(65, 37, 0);
    Vector3 bottomGate = new Vector3(61, 35, 0);
    Vector3 bottomLeftGate = new Vector3(59, 35, 0);
    Vector3 tempGate1 = new Vector3(45, 49, 0);
    Vector3 tempGate2 = new Vector3(78, 51, 0);

    // player data
    private GameObject player;
    public GameObject meteorSpawnLocation;
    /// <summary>
    /// Meteor spawn points built from meteorZoneGrid; SpawnMeteors chooses among those near the
    /// player.
    /// </summary>
    public List <GameObject> meteorZones;
    [SerializeField]
    private Texture2D meteorZoneGrid;
    /// <summary>
    /// Scratch list refilled on each SpawnMeteors tick.
    /// </summary>
    private List<GameObject> meteorZonesInRange;

    // instantiation variables
    private Camera mainCamera;
    private bool isGamePaused;
    private GameObject mainHolder;


    /// <summary>
    /// Null until the first sceneLoaded callback claims the singleton in OnSceneLoaded.
    /// </summary>
    public static GameManager Instance {
        get {
            return instance;
        }
    }

    public GameObject Player {
        set {
            player = value;
        }
        get {
            return player;
        }
    }

    public Camera MainCamera {
        get {
            return mainCamera;
        }
    }

    public Texture2D[] Map {
        set {
            myMaps = value;
        }
        get {
            return myMaps;
        }
    }

    public Dictionary<EntityPrefab, GameObject> EntityPrefabs {
        set {
            entityPrefabs = value;
        }
        get {
            return entityPrefabs;
        }
    }

    public Dictionary<EnvironmentPrefab, GameObject> EnvironmentPrefabs {
        set {
            environmentPrefabs = value;
        }
        get {
            return environmentPrefabs;
        }
    }

    public int[,,] MapGrid {
        get { return mapGrid; }
    }

    public Transform[] Holder {
        get { return holder; }
    }

    public List<EnvironmentObject> EnvironmentObjects {
        get {
            return environmentObjects;
        }
    }

    #region Initialization
    /// <summary>
    /// Only subscribes here; setup waits for sceneLoaded, which Unity raises for the starting scene
    /// after Awake and again for every later load, since the claimed instance survives through
    /// DontDestroyOnLoad.
    /// </summary>
    private void Awake() {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        // The object persists across scenes, so coroutines from the previous scene (meteors, slow
        // motion, gate creation) are stopped before the new scene's state is built.
        StopAllCoroutines();
        // The first instance claims the singleton and persists; any later copy destroys itself
        // before touching shared state, and its OnDisable removes its own sceneLoaded handler.
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else if (instance != this) {
            Destroy(gameObject);
            return;
        }

        // On the first load the managers are added as components on this persistent object, so
        // they survive with it; later loads only clear what they hold. EnvironmentManager is
        // assumed present whenever UIManager is, as both are added together.
        if (UIManager.Instance != null) {
            UIManager.Instance.ClearAll();
            EnvironmentManager.Instance.ClearAll();
        } else {
            gameObject.AddComponent<UIManager>().LoadAll();
            gameObject.AddComponent<ArtManager>().LoadAll();
            gameObject.AddComponent<SoundManager>().LoadAll();
            gameObject.AddComponent<EnvironmentManager>();
        }

        SoundManager.Instance.PrepScene(scene);

        // all scenes have a camera that needs reacquisition
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // A CameraController is added only when the scene's camera lacks one, so a scene may
        // supply its own configured controller.
        if (!mainCamera.gameObject.GetComponent<CameraController>()) {
            mainCamera.gameObject.AddComponent<CameraController>();
        }

        // Undoes any slow motion left by an interrupted FreezeTime; fixedDeltaTime follows
        // timeScale so physics steps scale with it, 0.02 s at normal speed.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = Time.timeScale * .02f;
        isGamePaused = false;
        // scene-dependent logic below
        switch (scene.name) {
            // Order matters: prefabs are loaded and the grid built before runes and gates are
            // placed, because BlockPaths marks Nodes that CreateMapGrid creates.
            case "Main":
                Debug.Log("Main scene loading");
                StopAllCoroutines();
                // load the prefabs and create the environment
                entityPrefabs = new Dictionary<EntityPrefab, GameObject>();
                environmentPrefabs = new Dictionary<EnvironmentPrefab, GameObject>();
                enemies = new List<GameObject>();
                LoadAllPrefabs();
                CreateMapGrid();
                // The Vector3 argument is only a starting value; SpawnMeteors overwrites it with
                // the chosen zone's position.
                StartCoroutine(SpawnMeteors(new Vector3()));
                SpawnRunes();
                BlockPaths();
                UIManager.Instance.WaitForIntroCutScene();
                break;
            // Same setup as Main, but one rune at a fixed spot and no rune set or gates.
            case "Geyser_Insanity":
                entityPrefabs = new Dictionary<EntityPrefab, GameObject>();
                environmentPrefabs = new Dictionary<EnvironmentPrefab, GameObject>();
                enemies = new List<GameObject>();
                LoadAllPrefabs();
                CreateMapGrid();
                StartCoroutine(SpawnMeteors(Vector3.zero));
                Instantiate(Isaz, new Vector3(30, 30, 0), Quaternion.identity);
                UIManager.Instance.WaitForIntroCutScene();
                break;
            case "Menu":
                Debug.Log("Start screen loading");
                UIManager.Instance.ScreenInit(ScreenPrefab.MainMenu);
                break;
            case "Instructions":
                Debug.Log("Instructions loading");
                UIManager.Instance.ScreenInit(ScreenPrefab.InstructionMenu);
                break;
            case "GameOver":
                Debug.Log("Game Over screen loading");
                UIManager.Instance.ScreenInit(ScreenPrefab.FadeScreen);
                UIManager.Instance.ScreenInit(ScreenPrefab.GameOver);
                break;
        }
    }

    /// <summary>
    /// Resource names become enum members by case-insensitive Enum.Parse, so each prefab in these
    /// folders must be named after an EntityPrefab or EnvironmentPrefab member; a non-matching name
    /// throws, and so do two prefabs with the same name or names differing only in case.
    /// </summary>
    private void LoadAllPrefabs() {
        var prefabs = Resources.LoadAll<GameObject>("Prefabs/Characters").ToDictionary(t => t.name);
        foreach (KeyValuePair<string, GameObject> pair in prefabs) {
            entityPrefabs.Add((EntityPrefab)System.Enum.Parse(typeof(EntityPrefab), pair.Key, true), pair.Value);
        }
        prefabs = Resources.LoadAll<GameObject>("Prefabs/Environment").ToDictionary(t => t.name);
        foreach (KeyValuePair<string, GameObject> pair in prefabs) {
            environmentPrefabs.Add((EnvironmentPrefab)System.Enum.Parse(typeof(EnvironmentPrefab), pair.Key, true), pair.Value);
        }
    }

    /// <summary>
    /// Drops the enemy from tracking before flagging it dead and letting it destroy itself, so
    /// FetchEntityAtTile and EnemyBarUpdate stop seeing it; an enemy missing from the list is still
    /// killed.
    /// </summary>
    public void KillEnemy(GameObject enemy) {
        if (enemies.Contains(enemy)) {
            enemies.Remove(enemy);
        }
        enemy.GetComponent<Enemy>().IsDead = true;
        enemy.GetComponent<Enemy>().SelfDestruct();
    }

    /// <summary>
    /// Creates the list if no gameplay scene has set one up yet; a later Main or Geyser_Insanity
    /// load replaces it with an empty list.
    /// </summary>
    public void AddEnemyToList(Entity ent) {
        if (enemies == null) {
            enemies = new List<GameObject>();
        }
        enemies.Add(ent.gameObject);
    }

    /// <summary>
    /// Registration here is what lets ModifyMapEnvironment accept the object.
    /// </summary>
    public void AddEnvironmentObjectToList(EnvironmentObject obj) {
        if (environmentObjects == null) {
            environmentObjects = new List<EnvironmentObject>();
        }
        environmentObjects.Add(obj);
    }

    /// <summary>
    /// Writes val into MapGrid at the object's truncated position only when obj is in
    /// EnvironmentObjects; unregistered objects leave the grid unchanged. The position's z is used
    /// directly as the floor index.
    /// </summary>
    public void ModifyMapEnvironment(EnvironmentObject obj, int val) {
        foreach (EnvironmentObject ob in EnvironmentObjects) {
            if (ob == obj) {
                MapGrid[(int)ob.transform.position.x, (int)ob.transform.position.y, (int)ob.transform.position.z] = val;
                break;
            }
        }
    }

    /// <summary>
    /// Same write without the registration check; coordinates are truncated, not rounded, so x =
    /// 3.9 lands in cell 3.
    /// </summary>
    public void ModifyMapNode(Vector3 location, int val) {
        MapGrid[(int)location.x, (int)location.y, (int)location.z] = val;
    }
    #endregion Initialization

    #region Meteor Logic
    /// <summary>
    /// Waits 3 s, then every 3 s drops a meteor at a random zone within 6 units of the player; a
    /// tick with no zone in range spawns nothing. If meteorZones holds a null entry the whole list
    /// is cleared, and no meteors spawn until CreateMapGrid refills it. The loop ends once meteor
    /// or player is null, so a player not yet assigned after the first wait ends it at once.
    /// debugging keeps the timer running but skips spawning.
    /// </summary>
    private System.Collections.IEnumerator SpawnMeteors(Vector3 spawnLocation, bool debugging = false) {
        if (meteorZonesInRange == null) { meteorZonesInRange = new List<GameObject>(); }
        yield return new WaitForSeconds(3);
        while ((meteor != null) && (player != null)) {
            if (!debugging) {
                meteorZonesInRange.Clear();
                if (!meteorZones.Contains(null)) {
                    // Example: zones at distances 4, 5.9 and 7 from the player leave the first
                    // two, and Random.Range with an exclusive int upper bound picks index 0 or 1.
                    meteorZonesInRange = meteorZones.Where(x => Vector3.Distance(Player.transform.position, x.transform.position) < 6).ToList();
                    if (meteorZonesInRange.Count > 0) {
                        spawnLocation = meteorZonesInRange[Random.Range(0, meteorZonesInRange.Count)].transform.position;
                        Instantiate(meteor, spawnLocation, Quaternion.identity);
                    }
                } else {
                    meteorZones.Clear();
                }
            }
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// Drops one meteor at pos with no zone or range check.
    /// </summary>
    public void SpawnSingleMeteor(Vector3 pos) {
        Instantiate(meteor, pos, Quaternion.identity);
    }
    #endregion Meteor Logic

    #region Geyser Logic
    /// <summary>
    /// Makes number random attempts on the player's floor; only cells with value 21 get a geyser
    /// and become 22, so fewer than number may appear and a filled cell is skipped by later
    /// attempts. The player's z is used directly as the floor index.
    /// </summary>
    private void SpawnGeysers(int number) {
        int height = myMaps[0].height;
        int width = myMaps[0].width;
        Vector3 position;
        for (int i = 0; i < number; ++i) {
            position = new Vector3(Random.Range(0, width), Random.Range(0, height), (int)player.transform.position.z);
            if (MapGrid[(int)position.x, (int)position.y, (int)position.z] == 21) {
                MapGrid[(int)position.x, (int)position.y, (int)position.z] = 22;
                Instantiate(geyser, position, Quaternion.identity);
                Debug.Log("Spawning geyser at: " + position.x + ", " + position.y);
            }
        }
    }
    #endregion Geyser Logic
    /// <summary>
    /// Each tracked enemy must still carry an Enemy component with a HealthBar.
    /// </summary>
    public void EnemyBarUpdate(bool barOn) {
        foreach (GameObject enemy in enemies) {
            enemy.GetComponent<Enemy>().HealthBar.Visible(barOn);
        }
    }
    public void PlayerBarUpdate(bool barOn) {
        player.GetComponent<Player>().HealthBar.Visible(barOn);
    }

    /// <summary>
    /// Throws KeyNotFoundException when LoadAllPrefabs loaded no prefab for type in this scene.
    /// </summary>
    public GameObject CreateEnvironmentObject(EnvironmentPrefab type) {
        return Instantiate(environmentPrefabs[type]);
    }

    /// <summary>
    /// Waits until the UI is not paused, then drives timeScale from _slowTime for duration real
    /// seconds and restores normal speed. Progress uses unscaledDeltaTime so the effect does not
    /// stretch as time slows. Example: duration 0.5 at 60 fps advances t by about 0.033 per frame
    /// and ends after about 30 frames.
    /// </summary>
    public IEnumerator FreezeTime(float duration) {
        yield return new WaitUntil(() => !UIManager.Instance.Paused);
        isGamePaused = true;
        for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime / duration) {
            Time.timeScale = _slowTime.Evaluate(t);
            // Keeps the physics step proportional: a curve value of 0.25 gives 0.005 s.
            Time.fixedDeltaTime = Time.timeScale * .02f;
            yield return null;
        }
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = Time.timeScale * .02f;
        isGamePaused = false;
    }

    /// <summary>
    /// Sampled over t from 0 to 1 by FreezeTime; each sample becomes Time.timeScale for that frame.
    /// </summary>
    [SerializeField]
    private AnimationCurve _slowTime;

    /// <summary>
    /// Requires Player to be set and to carry a PlayerController.
    /// </summary>
    public void ActivateRunes() {
        player.GetComponent<PlayerController>().ActivateAll();
    }

    #region Path
    /// <summary>
    /// Breadth-first search on the floor of end.z, so start must lie on that floor too. A neighbor
    /// is entered only if unoccupied and safe, except the end tile itself, so a path can reach an
    /// occupied target. The result runs from end back toward start and leaves out the start tile;
    /// it is empty when end is unreachable or equals start. Example: start (0,0), end (2,0) via
    /// (1,0) gives [(2,0), (1,0)].
    /// </summary>
    public List<Vector3> FindTraversablePath(Vector3 start, Vector3 end) {
        List<Vector3> path = new List<Vector3>();

        Node startNode = FindNode(start);
        Node endNode = FindNode(end);

        // reset everyone
        Node[,] grid = mapNodes[Mathf.Abs((int)end.z)];
        int rows = grid.GetLength(0);
        int columns = grid.GetLength(1);
        for (int i = 0; i < rows; ++i) {
            for (int j = 0; j < columns; ++j) {
                Node node = grid[i, j];
                node.HasBeenVisited = false;
                node.BackNode = null;
            }
        }

        // start checking neighbors and work towards the end
        Queue<Node> queue = new Queue<Node>();
        queue.Enqueue(startNode);
        startNode.HasBeenVisited = true;
        while (queue.Count > 0) {
            Node current = queue.Peek();
            queue.Dequeue();
            // end is compared without truncation, so it needs whole-number x and y to be found,
            // while start is truncated by FindNode.
            if (current.Position == (Vector2)end) {
                // Walks back links until the start node, whose BackNode stays null.
                while (current.BackNode != null) {
                    path.Add(current.Position);
                    current = current.BackNode;
                }
                return path;
            }
            for (int i = 0; i < current.Neighbors.Count; ++i) {
                if (!current.Neighbors[i].HasBeenVisited) {
                    if ((!current.Neighbors[i].IsOccupied && current.Neighbors[i].IsSafe) || (current.Neighbors[i].Position == (Vector2)end)) {
                        // Marking on enqueue rather than dequeue keeps a node from being queued
                        // twice.
                        current.Neighbors[i].HasBeenVisited = true;
                        current.Neighbors[i].BackNode = current;
                        queue.Enqueue(current.Neighbors[i]);
                    }
                }
            }
        }
        return path;
    }
    #endregion Path

    #region Path Blocking
    private void SpawnRunes() {
        Instantiate(Isaz, isazSpawnLocation, Quaternion.identity);
        Instantiate(Algiz, algizSpawnLocation, Quaternion.identity);
        Instantiate(Kenaz, kenazSpawnLocation, Quaternion.identity);
        Instantiate(Naudiz, naudizSpawnLocation, Quaternion.identity);
        Instantiate(Hagalaz, hagalazSpawnLocation, Quaternion.identity);
    }
    /// <summary>
    /// Each gate's Node is marked occupied before the gate spawns, so FindTraversablePath routes
    /// around it; CheckOpenPaths clears the mark when it destroys the gate.
    /// </summary>
    private void BlockPaths() {
        tutorialGates = new GameObject[8];
        MarkNodeOccupied(leftPathGate, true);
        tutorialGates[0] = Instantiate(Gate, leftPathGate, Quaternion.identity);
        MarkNodeOccupied(leftTopGate, true);
        tutorialGates[2] = Instantiate(Gate, leftTopGate, Quaternion.identity);
        MarkNodeOccupied(topRightGate, true);
        tutorialGates[3] = Instantiate(Gate, topRightGate, Quaternion.identity);
        MarkNodeOccupied(rightGate, true);
        tutorialGates[4] = Instantiate(Gate, rightGate, Quaternion.identity);
        MarkNodeOccupied(bottomRightGate, true);
        tutorialGates[5] = Instantiate(Gate, bottomRightGate, Quaternion.identity);
        MarkNodeOccupied(bottomGate, true);
        tutorialGates[6] = Instantiate(Gate, bottomGate, Quaternion.identity);
        MarkNodeOccupied(bottomLeftGate, true);
        tutorialGates[7] = Instantiate(Gate, bottomLeftGate, Quaternion.identity);

        // The two extra gates come a frame later from a coroutine and do not mark their tiles
        // occupied.
        StartCoroutine(CreateAdditionalBlocks());
    }

    /// <summary>
    /// Uses the loaded Wolf prefab rather than the wolf field, so a prefab named Wolf must exist in
    /// Prefabs/Characters; the new wolf gets a health bar at once.
    /// </summary>
    public void SpawnWolf(Vector3 pos) {
        Debug.Log("Spawn wolf");
        GameObject wolf;
        wolf = Instantiate(GameManager.Instance.EntityPrefabs[EntityPrefab.Wolf], pos, Quaternion.identity);
        UIManager.Instance.CreateHealthBar(wolf.GetComponent<Entity>());
    }

    /// <summary>
    /// Parents each extra gate to a gate in tutorialGates, so destroying slot 3 or slot 2 in
    /// CheckOpenPaths also removes its child gate.
    /// </summary>
    IEnumerator CreateAdditionalBlocks() {
        yield return null;
        GameObject tempGate = Instantiate(Gate, tempGate1, Quaternion.identity);
        tempGate.transform.parent = tutorialGates[3].transform;

        tempGate = Instantiate(Gate, tempGate2, Quaternion.identity);
        tempGate.transform.parent = tutorialGates[2].transform;
    }

    /// <summary>
    /// Opens gates by rune count: 1 rune removes slot 3, 2 runes remove slots 0 and 2, 3 or more
    /// remove every remaining gate and set arePathsUnlocked. Tiers add up only through earlier
    /// calls, so a first call with 2 runes leaves slot 3 in place. Null checks skip gates already
    /// destroyed.
    /// </summary>
    public void CheckOpenPaths() {
        if (player != null) {
            int runesUnlocked = player.GetComponent<PlayerController>().GetUnlockedRunes();
            if (runesUnlocked > gatesOpen) {
                if (!arePathsUnlocked) {
                    for (int i = 0; i < allGates; ++i) {
                        if (tutorialGates[i] != null) {
                            MarkNodeOccupied(tutorialGates[i].transform.position, false);
                            Destroy(tutorialGates[i]);
                        }
                    }
                    arePathsUnlocked = true;
                }
            }
            else if (runesUnlocked > twoGatesOpen) {
                if (!arePathsUnlocked) {
                    if (tutorialGates[0] != null) {
                        MarkNodeOccupied(tutorialGates[0].transform.position, false);
                        Destroy(tutorialGates[0]);
                    }
                    if (tutorialGates[2] != null) {
                        MarkNodeOccupied(tutorialGates[2].transform.position, false);
                        Destroy(tutorialGates[2]);
                    }
                }
            }
            else if (runesUnlocked > oneGateOpen) {
                if (!arePathsUnlocked) {
                    if (tutorialGates[3] != null) {
                        MarkNodeOccupied(tutorialGates[3].transform.position, false);
                        Destroy(tutorialGates[3]);
                    }
                }
            }
        }
    }
    #endregion Path Blocking

    #region Node Helpers
    /// <summary>
    /// Linear scan of the floor for the node whose Position equals the truncated x and y; returns
    /// null when none matches.
    /// </summary>
    private Node FindNode(Vector3 location) {
        Vector2 pos = new Vector2((int)location.x, (int)location.y);
        Node[,] grid = mapNodes[Mathf.Abs((int)location.z)];
        int rows = grid.GetLength(0);
        int columns = grid.GetLength(1);
        for (int i = 0; i < rows; ++i) {
            for (int j = 0; j < columns; ++j) {
                Node node = grid[i, j];
                if (node.Position == pos) { return node; }
            }
        }
        return null;
    }

    /// <summary>
    /// Reads mapGrid directly; out-of-range indices throw IndexOutOfRangeException.
    /// </summary>
    public int MyMapGridValue(int objX, int objY, int objZ) {
        return mapGrid[objX, objY, objZ];
    }

    /// <summary>
    /// These node helpers index the floor by the absolute truncated z and the cell by truncated x
    /// and y, e.g. (5.7, 3.2, -1) reaches mapNodes[1][5, 3].
    /// </summary>
    public bool IsMapNodeOccupied(Vector3 location) {
        return mapNodes[Mathf.Abs((int)location.z)][(int)location.x, (int)location.y].IsOccupied;
    }

    public bool IsMapNodeSafe(Vector3 location) {
        return mapNodes[Mathf.Abs((int)location.z)][(int)location.x, (int)location.y].IsSafe;
    }

    public void MarkNodeOccupied(Vector3 location, bool isOccupied) {
        mapNodes[Mathf.Abs((int)location.z)][(int)location.x, (int)location.y].IsOccupied = isOccupied;
    }

    public void MarkNodeSafe(Vector3 location, bool isSafe) {
        mapNodes[Mathf.Abs((int)location.z)][(int)location.x, (int)location.y].IsSafe = isSafe;
    }

    /// <summary>
    /// Collects every cell on floor depth whose tile value exceeds 10; transparent cells, at -1,
    /// never count.
    /// </summary>
    public List<Vector3> FetchOpenTiles(int depth) {
        List<Vector3> oTiles = new List<Vector3>();
        for (int i = 0; i < myMaps[0].width; ++i) {
            for (int j = 0; j < myMaps[0].height; ++j) {
                if (MyMapGridValue(i, j, depth) > 10) {
                    oTiles.Add(new Vector3(i, j, depth));
                }
            }
        }
        return oTiles;
    }

    public Entity FetchEntityAtTile(Vector3 tile) {
        foreach (GameObject enemy in enemies) {
            if (enemy != null) {
                // The enemy is compared by its raw position, while the player's position is
                // truncated.
                if (tile == new Vector3(enemy.transform.position.x, enemy.transform.position.y, enemy.transform.position.z)) {
                    return enemy.GetComponent<Entity>();
                }
            }
        }
        if (tile == new Vector3((int)player.transform.position.x, (int)player.transform.position.y, (int)player.transform.position.z)) {
            return player.GetComponent<Entity>();
        }
        return null;
    }
    #endregion Node Helpers

    #region Map Helpers
    /// <summary>
    /// Builds floors in two passes over the textures: the first stores each pixel's color and tile
    /// value, the second creates a Node per cell, spawns the color's prefab at (x, y, -floor) and
    /// sorts it under a holder. Nodes start occupied and safe, and only values 21 to 30 become
    /// free, so cells without a prefab stay blocked. Neighbor links and meteor zones are built
    /// last, once every Node exists.
    /// </summary>
    private void CreateMapGrid() {
        // Only the two gameplay scenes build a grid; elsewhere mapNodes and mapGrid keep their
        // last values.
        if (SceneManager.GetActiveScene().name != "Main" && SceneManager.GetActiveScene().name != "Geyser_Insanity") { return; }
        mapNodes = new List<Node[,]>();
        for (int i = 0; i < myMaps.Length; ++i) {
            mapNodes.Add(new Node[myMaps[i].height, myMaps[i].width]);
        }
        holder = new Transform[myMaps.Length];
        mainHolder = new GameObject("Map_Holder_Parent");
        GameObject environHolder = new GameObject("Environmental_Holder_Parent");
        GameObject entHolder = new GameObject("Entity_Holder_Parent");

        for (int h = 0; h < holder.Length; ++h) {// for each map (floor)
            holder[h] = new GameObject("Level " + h).transform;
            holder[h].gameObject.isStatic = true;
            holder[h].gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            holder[h].gameObject.AddComponent<CompositeCollider2D>();
            holder[h].transform.parent = mainHolder.transform;
        }
        // Dimensions come from the first texture alone and are used for every floor.
        mapGrid = new int[myMaps[0].height, myMaps[0].width, myMaps.Length];
        colorGrid = new Color[myMaps[0].height, myMaps[0].width, myMaps.Length];
        for (int h = 0; h < myMaps.Length; ++h) { // for each map (floor)
            for (int i = 0; i < myMaps[h].width; ++i) {
                for (int j = 0; j < myMaps[h].height; ++j) {
                    // Transparent pixels skip the lookup and become -1 with Color.clear.
                    if (myMaps[h].GetPixel(j, i).a == 0) {
                        mapGrid[j, i, h] = -1;
                        colorGrid[j, i, h] = Color.clear;
                    } else {
                        colorGrid[j, i, h] = myMaps[h].GetPixel(j, i);
                        mapGrid[j, i, h] = GetColorValue(colorGrid[j, i, h]).val;
                    }
                }
            }
        }

        for (int h = 0; h < myMaps.Length; ++h) { // for each map (floor)
            for (int i = 0; i < myMaps[h].width; ++i) {
                for (int j = 0; j < myMaps[h].height; ++j) {
                    GameObject obj = GetColorValue(colorGrid[i, j, h]).prefab;
                    mapNodes[h][i,j] = new Node(i, j, h);
                    mapNodes[h][i, j].IsOccupied = true;
                    mapNodes[h][i, j].IsSafe = true;
                    if (obj != null) {
                        obj = Instantiate(obj, new Vector3(i, j, -h), Quaternion.identity);
                        // Values 21 to 30 free their Node and go under the main holder; value 1
                        // keeps the Node occupied; otherwise rocks go under the environment holder
                        // and anything but the player under the entity holder. The tests run in
                        // that order, so a rock with value 25 is handled by its value.
                        if (GetColorValue(colorGrid[i, j, h]).val > 20 && GetColorValue(colorGrid[i, j, h]).val <= 30) {
                            // here because these items need to have been set free from occupied upon creation in the grid
                            mapNodes[h][i, j].IsOccupied = false;
                            obj.transform.parent = mainHolder.transform;
                        } else if (GetColorValue(colorGrid[i, j, h]).val == 1) {
                            mapNodes[h][i, j].IsOccupied = true;
                        } else if (obj.transform.name == "Rock(Clone)") {
                            obj.transform.parent = environHolder.transform;
                        } else if (obj.transform.name != "Player(Clone)") {
                            obj.transform.parent = entHolder.transform;
                        }
                        if (GetColorValue(colorGrid[i, j, h]).val > 30) {
                            // Values above 30 also get the white color's prefab at the same spot
                            // under Level 0, and a health bar for the spawned object's Entity.
                            Instantiate(GetColorValue(Color.white).prefab, new Vector3(i, j, -h), Quaternion.identity).transform.parent = mainHolder.transform.Find("Level 0").transform;
                            UIManager.Instance.CreateHealthBar(obj.GetComponent<Entity>());
                        }
                    }
                }
            }
        }
        for (int i = 0; i < myMaps.Length; ++i) {
            PopulateNeighborData(i);
        }
        // Old zones are dropped before SpawnMeteorZones adds the new scene's zones.
        meteorZones.Clear();
        SpawnMeteorZones();
    }

    /// <summary>
    /// Each meteorZoneGrid pixel with alpha above zero becomes one zone at (x, y, 0), parented
    /// under the environment holder, which CreateMapGrid creates first.
    /// </summary>
    private void SpawnMeteorZones() {
        if (meteorZoneGrid != null) {
            if (meteorZones == null) {
                meteorZones = new List<GameObject>();
            }
            for (int i = 0; i < meteorZoneGrid.width; ++i) {
                for (int j = 0; j < meteorZoneGrid.height; ++j) {
                    if (meteorZoneGrid.GetPixel(i, j).a > 0) {
                        GameObject newZone = Instantiate(meteorSpawnLocation, new Vector3(i, j, 0), Quaternion.identity);
                        meteorZones.Add(newZone);
                        newZone.transform.parent = GameObject.Find("Environmental_Holder_Parent").transform;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Colors must match within Unity's small equality tolerance, so a channel off by one 8-bit
    /// step matches no row and falls back to row 0; PairDictionary must not be empty.
    /// </summary>
    private ColorLUT GetColorValue(Color col) {
        foreach (var pair in PairDictionary) {
            if (pair.col == col) {
                return pair;
            }
        }
        // if none found
        return PairDictionary[0];
    }

    /// <summary>
    /// Links each node to its left, right, lower and upper nodes on the same floor where the bounds
    /// tests allow; FindTraversablePath follows only these links.
    /// </summary>
    private void PopulateNeighborData(int depth) {
        for (int i = 0; i < myMaps[depth].width; ++i) {
            for (int j = 0; j < myMaps[depth].height; ++j) {
                if (i - 1 > 0) {
                    mapNodes[depth][i, j].AddNeighbor(mapNodes[depth][i - 1, j]);
                }

                if (i + 1 < myMaps[depth].width) {
                    mapNodes[depth][i, j].AddNeighbor(mapNodes[depth][i + 1, j]);
                }

                if (j - 1 > 0) {
                    mapNodes[depth][i, j].AddNeighbor(mapNodes[depth][i, j - 1]);
                }

                if (j + 1 < myMaps[depth].height) {
                    mapNodes[depth][i, j].AddNeighbor(mapNodes[depth][i, j + 1]);
                }
            }
        }
    }
    #endregion Map Helpers

    /// <summary>
    /// Pairs with the subscription in Awake, so a destroyed duplicate stops receiving scene loads.
    /// </summary>
    private void OnDisable() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
