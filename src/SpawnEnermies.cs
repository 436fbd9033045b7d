/*
 * Finds the Player-tagged object and, if it and the bubble exist, starts four coroutines that each
 * instantiate one enemy prefab on its own interval until the player or bubble is destroyed. Update
 * reshapes spawning each frame: the bubble's x scale sets how much of its collider box is used,
 * and its circumference sets the ass-enemy interval. Each spawn picks random points in that box,
 * preferring ones far enough from the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnEnermies : MonoBehaviour
{
    [Header("Enemy Prefabs")]
    public GameObject bacteriaEnemyPrefab;
    public GameObject assEnemyPrefab;
    public GameObject giantEnemyPrefab;
    public GameObject stayEnemyPrefab;

    [Header("Bubble Settings")]
    public GameObject bubble; 

    [Header("Spawn Settings")]
    [Range(0.1f, 1.0f)] public float spawnAreaFactor = 0.8f; 
    public float minSpawnDistance = 10f;

    public float minSpawnFactor = 0.3f; // กำหนดค่าต่ำสุด
    public float maxSpawnFactor = 0.9f; // กำหนดค่าสูงสุด

    public float assSpawnTime = 1f;
    public float giantSpawnTime = 10f;
    public float bacteriaSpawnTime = 1.5f;
    public float staySpawnTime = 1.7f;

    /// <summary>
    /// AssSpawnCooldown is divided by the bubble's circumference to give assSpawnTime, and
    /// GiantSpawnCooldown is the upper cap on that result.
    /// </summary>
    public float AssSpawnCooldown = 50f;
    public float GiantSpawnCooldown = 20f;

    private Transform player;
    private Coroutine assEnemyCoroutine;

    void Start()
    {
        FindPlayer();

        // If either is missing, no loop starts and nothing spawns from this component.
        if (bubble != null && player != null)
        {
            StartCoroutine(SpawnBacteriaLoop());  
            StartCoroutine(SpawnGiantLoop());
            StartCoroutine(SpawnStayLoop());
            assEnemyCoroutine = StartCoroutine(SpawnAssLoop());  
        }
        else
        {
            Debug.LogWarning("⚠️ ไม่พบ Bubble หรือ Player! ตรวจสอบว่า Object มี Tag ถูกต้อง");
        }
    }

// ✅ อัปเดต spawnAreaFactor และ assSpawnTime ตอน Bubble ขยาย
    void Update()
    {
        UpdateAssSpawnTime();
        UpdateSpawnAreaFactor();
    }

    void FindPlayer()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj != null)
        {
            player = playerObj.transform;
        }
        else
        {
            Debug.LogWarning("⚠️ ไม่พบ Player! ตรวจสอบว่า Player มี Tag เป็น 'Player'");
        }
    }

    // 🔹 อัปเดต spawnAreaFactor (พื้นที่การ Spawn)
    void UpdateSpawnAreaFactor()
    {
        if (bubble != null)
        {
            float bubbleScale = bubble.transform.localScale.x;
            // Example: an x scale of 5 gives 0.5 and is kept, a scale of 12 gives 1.2 and is
            // clamped to 0.9, and a scale of 1 is raised to 0.3.
            spawnAreaFactor = Mathf.Clamp(bubbleScale / 10f, minSpawnFactor, maxSpawnFactor);
        }
    }

    // ✅ อัปเดต assSpawnTime ตามขนาดของ Bubble
    void UpdateAssSpawnTime()
    {
        if (bubble != null)
        {
            Collider2D col = bubble.GetComponent<Collider2D>();
            if (col != null)
            {
                // A collider 4 units wide gives a radius of 2 and a circumference of about 12.57,
                // so the default 50 gives a spawn every 3.98 seconds; a bigger bubble spawns more
                // often.
                float bubbleRadius = col.bounds.size.x / 2f;
                float bubbleCircumference = 2 * Mathf.PI * bubbleRadius; // หาเส้นรอบวง

                // A zero width makes the division infinite, and the clamp turns that into
                // GiantSpawnCooldown.
                assSpawnTime = Mathf.Clamp(AssSpawnCooldown / bubbleCircumference, 0.1f, GiantSpawnCooldown);
            }
        }
    }

    IEnumerator SpawnBacteriaLoop()
    {
        while (player != null && bubble != null)
        {
            SpawnBacteriaEnemy();
            yield return new WaitForSeconds(bacteriaSpawnTime);
        }
    }

      IEnumerator SpawnGiantLoop()
    {
        while (player != null && bubble != null)
        {
            SpawnGiantEnemy();
            yield return new WaitForSeconds(giantSpawnTime);
        }
    }

    IEnumerator SpawnAssLoop()
    {
        while (player != null && bubble != null)
        {
            SpawnAssEnemy();
            // The wait length is read at each yield, so a change made in Update applies from the
            // next cycle, and the loop condition is checked again after each wait.
            yield return new WaitForSeconds(assSpawnTime);
        }
    }

    IEnumerator SpawnStayLoop()
    {
        while (player != null && bubble != null)
        {
            SpawnStayEnemy();
            yield return new WaitForSeconds(staySpawnTime);
        }
    }


    // 🔹 Spawn BacteriaEnemy
    void SpawnBacteriaEnemy()
    {
        Instantiate(bacteriaEnemyPrefab, GetValidSpawnPosition(), Quaternion.identity);
    }

    void SpawnAssEnemy()
    {
        Instantiate(assEnemyPrefab, GetValidSpawnPosition(), Quaternion.identity);
    }

    // 🔹 Spawn GiantEnemy
    void SpawnGiantEnemy()
    {
        Instantiate(giantEnemyPrefab, GetValidSpawnPosition(), Quaternion.identity);
    }

    void SpawnStayEnemy()
    {
        Instantiate(stayEnemyPrefab, GetValidSpawnPosition(), Quaternion.identity);
    }

    Vector2 GetValidSpawnPosition()
    {
        Vector2 spawnPosition = Vector2.zero;

        // Up to ten candidates are tried; if none is minSpawnDistance from the player, the last
        // one is returned anyway.
        for (int i = 0; i < 10; i++)
        {
            spawnPosition = GetRandomPositionInBubble();

            // Relies on the player being there; these loops only run while it and the bubble are.
            if (Vector2.Distance(spawnPosition, player.position) >= minSpawnDistance)
            {
                return spawnPosition;
            }
        }

        return spawnPosition;
    }

    Vector2 GetRandomPositionInBubble()
    {
        Collider2D col = bubble.GetComponent<Collider2D>();

        if (col != null)
        {
            Bounds bounds = col.bounds;

            // Each edge moves toward the centre by 1 - spawnAreaFactor: with min.x -4, centre 0
            // and factor 0.8, t is 0.2, so minX is -3.2 and maxX is 3.2.
            float minX = Mathf.Lerp(bounds.min.x, bounds.center.x, 1 - spawnAreaFactor);
            float maxX = Mathf.Lerp(bounds.max.x, bounds.center.x, 1 - spawnAreaFactor);
            float minY = Mathf.Lerp(bounds.min.y, bounds.center.y, 1 - spawnAreaFactor);
            float maxY = Mathf.Lerp(bounds.max.y, bounds.center.y, 1 - spawnAreaFactor);

            float randomX = Random.Range(minX, maxX);
            float randomY = Random.Range(minY, maxY);

            return new Vector2(randomX, randomY);
        }

        // Without a collider every candidate is the origin.
        return Vector2.zero;
    }

    void StopSpawning()
    {
        // Only the ass-enemy loop's handle is kept, so the other three loops keep running.
        if (assEnemyCoroutine != null)
        {
            StopCoroutine(assEnemyCoroutine);
            Debug.Log("🛑 หยุดการ Spawn AssEnemy!");
        }
    }
}
