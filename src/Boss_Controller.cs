/*
 * Runs a wave-based arena fight around this object. Start turns each non-transparent pixel of
 * zoneMap into a world tile around the boss. Update waits until the player comes close, then runs
 * the WaveTimer coroutine. WaveTimer spawns one wave's enemies, plus geysers and meteor zones when
 * the wave has them, then waits that wave's delay and advances waveIndex. A wave also ends early
 * once every enemy in livingEnemyList is gone. When all waves are spawned and no enemies remain,
 * the closing journal page opens and the controller stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss_Controller : MonoBehaviour
{
    /// <summary>
    /// WaveTimer adds each spawned enemy here. Destroyed enemies read as null and Update prunes
    /// them, so an empty list means every enemy spawned so far is dead.
    /// </summary>
    [HideInInspector] public List<Enemy> livingEnemyList;
    [SerializeField] private GameObject geyserPrefab;
    [SerializeField] private Texture2D zoneMap;
    [SerializeField] private List<Wave> waveList;

    private List<Vector3> enemySpawnCoordList;
    private bool isBossStarted;
    private bool meteorZonesCreated;
    private bool isBossFinished;
    private int waveIndex;
    private bool isWaveClear = true;
    private float bossTriggerDistance = 6f;

    [System.Serializable]
    private struct Wave
    {
        /// <summary>
        /// Paired with enemyCount by index: enemyType[i] is spawned enemyCount[i] times.
        /// </summary>
        public List<GameObject> enemyType;
        public List<int> enemyCount;
        public float delay;
        public bool hasMeteors;
        public bool hasGeysers;
    }

    private void Start()
    {
        enemySpawnCoordList = new List<Vector3>();
        livingEnemyList = new List<Enemy>();
        for (int i = 0; i < zoneMap.width; i++)
        {
            for (int j = 0; j < zoneMap.height; j++)
            {
                if (zoneMap.GetPixel(i, j).a != 0)
                {
                    // Pixels are centred on the boss. With a 20×10 map, pixel (0,0) lands at the
                    // boss plus (-10,-5) and pixel (19,9) at plus (9,4).
                    enemySpawnCoordList.Add(new Vector3(transform.position.x + (i - zoneMap.width / 2), transform.position.y + (j - zoneMap.height / 2), 0));
                }
            }
        }

        waveIndex = 0;
        GameManager.Instance.MarkNodeOccupied(transform.position, false);
    }

    private void Update()
    {
        if (!isBossFinished)
        {
            if (isBossStarted)
            {
                // StartCoroutine runs WaveTimer up to its first yield straight away. isWaveClear
                // is therefore already false on the next frame, so each wave is launched once.
                if (isWaveClear && waveIndex < waveList.Count)
                {
                    StartCoroutine(WaveTimer());
                }
                else if (waveIndex >= waveList.Count && livingEnemyList.Count == 0)
                {
                    UIManager.Instance.OpenJournal(JournalPage.Closing);
                    isBossFinished = true;
                }

                // Early wave end, when the enemies died before the delay ran out. The pending
                // WaveTimer is stopped before its own increment, so waveIndex advances here once
                // and the next wave starts at once. A wave that spawns no enemies is passed over
                // in the frame it starts.
                if (livingEnemyList.Count == 0 && !isWaveClear)
                {
                    StopAllCoroutines();
                    waveIndex++;
                    StartCoroutine(WaveTimer());
                }
            }
            else
            {
                if (Vector3.Distance(transform.position, GameManager.Instance.Player.transform.position) < bossTriggerDistance)
                {
                    isBossStarted = true;
                }

                if (livingEnemyList.Count == 0)
                {
                    isWaveClear = true;
                }
            }

            // Walks backwards so RemoveAt does not shift entries that are still to be checked.
            for (int i = livingEnemyList.Count - 1; i >= 0; i--)
            {
                if (livingEnemyList[i] == null)
                {
                    livingEnemyList.RemoveAt(i);
                }
            }
        }
    }

    private IEnumerator WaveTimer()
    {
        isWaveClear = false;

        if (waveIndex < waveList.Count)
        {
            for (int i = 0; i < waveList[waveIndex].enemyType.Count; i++)
            {
                for (int j = 0; j < waveList[waveIndex].enemyCount[i]; j++)
                {
                    // The int Random.Range excludes its upper bound, so any coordinate can be
                    // drawn. Draws repeat until GameManager reports no entity on that tile.
                    Vector3 spawnPos = enemySpawnCoordList[Random.Range(0, enemySpawnCoordList.Count)];

                    while (GameManager.Instance.FetchEntityAtTile(spawnPos) != null)
                    {
                        spawnPos = enemySpawnCoordList[Random.Range(0, enemySpawnCoordList.Count)];
                    }

                    GameObject enemyClone = Instantiate(waveList[waveIndex].enemyType[i], spawnPos, Quaternion.identity);
                    enemyClone.AddComponent<Boss_Enemy_Script>().controller = this;
                    livingEnemyList.Add(enemyClone.GetComponent<Enemy>());

                    UIManager.Instance.CreateHealthBar(enemyClone.GetComponent<Entity>());
                }

                Debug.Log($"Spawning {waveList[waveIndex].enemyCount[i]} of {waveList[waveIndex].enemyType[i].name}");
            }

            if (waveList[waveIndex].hasGeysers)
            {
                // Generate 10-14 lava geysers to appear in the arena
                List<Vector3> possibleGeyserSpawns = new List<Vector3>(enemySpawnCoordList);

                // The bound is re-rolled on every loop test, so at least 10 and at most 14 geysers
                // are placed.
                for (int i = 0; i < Random.Range(10, 15); i++)
                {
                    int index = Random.Range(0, possibleGeyserSpawns.Count);
                    Vector3 geyserSpawnPos = possibleGeyserSpawns[index];

                    int count = 0; // Prevents an infinite loop when not enough spots left

                    while (GameManager.Instance.FetchEntityAtTile(geyserSpawnPos))
                    {
                        index = Random.Range(0, possibleGeyserSpawns.Count);
                        geyserSpawnPos = possibleGeyserSpawns[index];

                        count++;

                        // After 10 failed retries the geyser is still placed, on the last tile
                        // drawn, even though that tile is occupied.
                        if (count >= 10)
                        {
                            print("Spending too long, aborting geyser generation attempt.");
                            break;
                        }
                    }
                   
                    Instantiate(geyserPrefab, geyserSpawnPos, Quaternion.identity);
                    // Removing the used tile from the copy keeps two geysers of one wave off the
                    // same tile.
                    possibleGeyserSpawns.RemoveAt(index);
                }
            }

            // Meteor zones are made at most once per fight, one at every spawn coordinate.
            if (waveList[waveIndex].hasMeteors && !meteorZonesCreated)
            {
                // Generate spawns for the meteor zones, activated later on in their scripts
                foreach (Vector3 spawn in enemySpawnCoordList)
                {
                    GameManager.Instance.meteorZones.Add(Instantiate(GameManager.Instance.meteorSpawnLocation, spawn, Quaternion.identity));
                }

                meteorZonesCreated = true;
            }            

            yield return new WaitForSeconds(waveList[waveIndex].delay);

            // Reached only if the delay runs out. An early end in Update stops this coroutine
            // first and advances waveIndex itself.
            waveIndex++;
        }
        isWaveClear = true;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
