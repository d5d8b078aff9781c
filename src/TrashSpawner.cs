/*
 * Spawns a random prefab at its own position with a random yaw at jittered intervals. If a
 * WaypointAI is above it in the hierarchy, spawning stops when that AI hides and restarts when it
 * shows, through the AI's events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrashSpawner : MonoBehaviour
{
    public GameObject[] prefabs;
    public float spawnTimeConstant;
    public float spawnTimeRandom;
    private Coroutine spawnerCoroutine;

    private void Start()
    {
        StartSpawner();
    }

    private void OnEnable()
    {
        // The handlers are subscribed in OnEnable and removed in OnDisable, so a disabled spawner
        // no longer reacts to hide and show.
        WaypointAI ai = GetComponentInParent<WaypointAI>();
        if (ai == null) return;
        ai.hideEvent += StopSpawner;
        ai.showEvent += StartSpawner;
    }

	private void OnDisable() 
    {
        WaypointAI ai = GetComponentInParent<WaypointAI>();
        if (ai == null) return;
        ai.hideEvent -= StopSpawner;
        ai.showEvent -= StartSpawner;
    }

    private void StartSpawner()
    {
        // Each call starts a new loop and overwrites the stored handle, so StopSpawner stops only
        // the most recent one.
        spawnerCoroutine = StartCoroutine(SpawnGenerator());
    }

    public void StopSpawner()
    {
        StopCoroutine(spawnerCoroutine);
    }

    private IEnumerator SpawnGenerator()
    {
        while (true)
        {
            float time = spawnTimeConstant;
            if (spawnTimeRandom > 0)
            {
                time += Random.Range(-spawnTimeRandom, spawnTimeRandom);
            }
            yield return new WaitForSeconds(time);
            Spawn();
        }
    }

    private void Spawn()
    {
        //Make sure they are in the correct scene
        SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(1));

        // The integer Random.Range excludes its upper bound, so any prefab index from 0 to
        // Length−1 can be chosen.
        Instantiate(prefabs[Random.Range(0, prefabs.Length)], transform.position, Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0));
    }
}
