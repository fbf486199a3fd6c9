using System.Collections;
using UnityEngine;

/// <summary>
/// Builds two stacked arenas: dimension 0 at height 0 and dimension 1 at height 20. Height 10 is
/// the split used when removing obstacles.
/// </summary>
public class LevelBuilder : MonoBehaviour
{
    public GameObject player;
    public GameObject portal;
    public GameObject[] obstacles;
    public GameObject[] spawnersA;
    public GameObject[] spawnersB;
    public GameObject[] spawnersC;
    // Chance of any given item actually getting placed
    // Adjust the probability value to make the environments vary more or less between games
    public float probabilityOfPickingObstacle = 0.75f;

    private Renderer dimension0ArenaRenderer;
    private Renderer dimension1ArenaRenderer;
    // These color banks make the arenas appear differently on each game
    // Feel free to modify and add more colors. The lists obviously need to contain the same number of colors.
    private Color32[] tintColors = new Color32[]
    {new Color32(0, 28, 165, 255), new Color32(0, 128, 122, 255), new Color32(94, 0, 165, 255), new Color32(169, 0, 136, 255),new Color32(133, 0, 0, 255),new Color32(0, 139, 7, 255),new Color32(128, 135, 0, 255),new Color32(176, 106, 0, 255)
    };
    /// <summary>
    /// Indexed with the same colorIndex as tintColors, so it needs at least tintColors.Length
    /// entries.
    /// </summary>
    private Color32[] rimColors = new Color32[] {
        new Color32(0, 12, 255, 255),new Color32(0, 181, 229, 255),new Color32(109, 0, 244, 255), new Color32(183, 0, 186, 255),new Color32(201, 0, 0, 255),new Color32(0, 171, 36, 255),new Color32(185, 204, 0, 255),new Color32(204, 148, 0, 255)
    };
    private int colorIndex;
    private Color32 dimension0RimColor;
    private Color32 dimension1RimColor;
    private bool dimension0NeedsRebuild = false;
    private bool dimension1NeedsRebuild = false;
    private GameObject dimension0;
    private GameObject dimension1;
    private GameObject portal0;
    private GameObject portal1;

    /// <summary>
    /// Arena colors and obstacles for both dimensions are placed first. The player and portals come
    /// last, after a delay, so they can sample a nav mesh that already avoids the obstacles.
    /// </summary>
    private void Awake()
    {
        dimension0 = GameObject.FindGameObjectWithTag("Dimension0");
        dimension1 = GameObject.FindGameObjectWithTag("Dimension1");
        dimension0ArenaRenderer = GameObject.Find("Arena0").GetComponent<Renderer>();
        dimension1ArenaRenderer = GameObject.Find("Arena1").GetComponent<Renderer>();

        SetArenaColors(0);
        PlaceObstacles(0);
        SetArenaColors(1);
        PlaceObstacles(1);
        PlaceSpawners();
        StartCoroutine(SpawnPlayerAndPortals());
    }

    private void PlaceSpawners()
    {
        // spawnersA.Length drives the loop, so spawnersB and spawnersC must be at least as long.
        for (int i = 0; i < spawnersA.Length; i++)
        {
            // Index 0 is instantiated only once, at height 20, and is not parented to either
            // dimension.
            if (i == 0) // Spawn the shield generator spawner from a randomly chosen spawner set
            {
                // The integer Random.Range excludes its maximum, so this yields 0, 1 or 2 to
                // choose set A, B or C.
                int randomSpawner = Random.Range(0, 3);
                GameObject shieldGenSpawner = (randomSpawner == 0) ? spawnersA[0] : (randomSpawner == 1) ? spawnersB[0] : spawnersC[0];

                Instantiate(shieldGenSpawner, new Vector3(0, 20, 0), Quaternion.identity).name = "ShieldGeneratorSpawner";
            }
            else
            {
                // The set is picked separately for each dimension, so the two dimensions can get
                // the same slot from different sets.
                for(int j = 0; j < 2; j++)
                {
                    int randomSpawner = Random.Range(0, 3);
                    GameObject spawner = (randomSpawner == 0) ? spawnersA[i] : (randomSpawner == 1) ? spawnersB[i] : spawnersC[i];

                    // We spawn 2 of each spawner, one inside each dimension
                    if (j == 0)
                    {
                        GameObject obj = Instantiate(spawner, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                        obj.GetComponent<Spawner>().dimension = 0;
                        obj.transform.SetParent(dimension0.transform);
                    }
                    else
                    {
                        GameObject obj = Instantiate(spawner, new Vector3(0, 20, 0), Quaternion.identity) as GameObject;
                        obj.GetComponent<Spawner>().dimension = 1;
                        obj.transform.SetParent(dimension1.transform);
                    }
                }
            }
        }
    }

    IEnumerator SpawnPlayerAndPortals()
    {
        // Without the delay the portal and player would spawn in the middle of the other obstacles because they use the nav mesh to move away from colliders
        yield return (new WaitForSeconds(0.05f));

        SpawnPlayer();
        PlacePortals();
    }

    private void SpawnPlayer()
    {
        // Spawn the player at a random position on the nav mesh we just generated
        Vector3 randomPosition = new Vector3(Random.Range(-12, 12), 0, Random.Range(-12, 12));
        NavMeshHit navMeshHit;
        // Searches within 5 units of a random point from -12 to 11 on each axis. The integer
        // Random.Range excludes 12.
        NavMesh.SamplePosition(randomPosition, out navMeshHit, 5, 8);
        GameObject spawnedPlayer = Instantiate(player, navMeshHit.position, Quaternion.identity) as GameObject;
        // Move the player back to normal ground level in case it was placed on top of an obstacle
        spawnedPlayer.transform.position = new Vector3(spawnedPlayer.transform.position.x, 0, spawnedPlayer.transform.position.z);
    }

    private void PlacePortals()
    {
        // Portals use the existing navmesh to avoid placement overlaps on obstacles
        // Place first portal in dimension 0
        Vector3 randomPosition = new Vector3(Random.Range(-12, 12), 0, Random.Range(-12, 12));
        NavMeshHit navMeshHit;
        NavMesh.SamplePosition(randomPosition, out navMeshHit, 5, 8);
        portal0 = Instantiate(portal, navMeshHit.position, Quaternion.identity) as GameObject;
        portal0.transform.position = new Vector3(portal0.transform.position.x, 0, portal0.transform.position.z);

        // Place second portal in dimension 1
        randomPosition = new Vector3(Random.Range(-12, 12), 20, Random.Range(-12, 12));
        NavMesh.SamplePosition(randomPosition, out navMeshHit, 5, 8);
        portal1 = Instantiate(portal, navMeshHit.position, Quaternion.identity) as GameObject;
        portal1.transform.position = new Vector3(portal1.transform.position.x, 20, portal1.transform.position.z);

        // Assign the target portals
        portal0.GetComponent<Portal>().SetTargetPortal(portal1.GetComponent<Portal>());
        portal1.GetComponent<Portal>().SetTargetPortal(portal0.GetComponent<Portal>());
    }

    /// <summary>
    /// StopAllCoroutines stops every coroutine on this component. That includes the fades of both
    /// dimensions and any pending portal move, even when no rebuild is flagged.
    /// </summary>
    public void RebuildDimension0()
    {
        // Stop color lerping
        StopAllCoroutines();

        if (dimension0NeedsRebuild)
        {
            RemoveObstacles(0);
            SetArenaColors(0);
            PlaceObstacles(0);
            // The portal is moved only after a short delay, so the nav mesh reflects the new
            // obstacles.
            StartCoroutine(RePositionPortal(0));

            dimension0NeedsRebuild = false;
        }
    }

    public void RebuildDimension1()
    {
        // Stop color lerping
        StopAllCoroutines();

        if (dimension1NeedsRebuild)
        {
            RemoveObstacles(1);
            SetArenaColors(1);
            PlaceObstacles(1);
            StartCoroutine(RePositionPortal(1));

            dimension1NeedsRebuild = false;
        }
    }

    private void RemoveObstacles(int dimension)
    {
        // Dimension is decided by height: below 10 is dimension 0 and above 10 is dimension 1. An
        // obstacle at exactly 10 is kept. Destroy takes effect at the end of the frame.
        GameObject[] navmeshObstacles = GameObject.FindGameObjectsWithTag("NavMeshObstacle");

        for (int i = 0; i < navmeshObstacles.Length; i++)
        {
            if (dimension == 0)
            {
                if (navmeshObstacles[i].transform.position.y < 10)
                {
                    Destroy(navmeshObstacles[i].gameObject);
                }
            }
            else
            {
                if (navmeshObstacles[i].transform.position.y > 10)
                {
                    Destroy(navmeshObstacles[i].gameObject);
                }
            }
        }
    }

    private void SetArenaColors(int dimension)
    {
        // One index is used for both the tint and the rim, so each tint always pairs with its rim
        // color.
        colorIndex = Random.Range(0, tintColors.Length);

        if (dimension == 0)
        {
            // Set the glow material properties of this arena to a freshly chosen random color
            dimension0ArenaRenderer.material.SetColor("_ColorTint", tintColors[colorIndex]);
            dimension0ArenaRenderer.material.SetColor("_RimColor", rimColors[colorIndex]);
            // Save this color property to be able to interpolate to black when this dimension gets destroyed
            dimension0RimColor = rimColors[colorIndex];
        }
        else
        {
            dimension1ArenaRenderer.material.SetColor("_ColorTint", tintColors[colorIndex]);
            dimension1ArenaRenderer.material.SetColor("_RimColor", rimColors[colorIndex]);
            // Save this color property to be able to interpolate to black when this dimension gets destroyed
            dimension1RimColor = rimColors[colorIndex];
        }
    }

    private void PlaceObstacles(int dimension)
    {
        Vector3 spawnPosition = new Vector3();

        // There are four placement attempts, each succeeding with probabilityOfPickingObstacle. At
        // 0.75 that gives about three obstacles per arena. At 0 it gives none.
        for (int i = 0; i < 4; i++)
        {
            // This is the probability of putting an obstacle to a given spot
            if (probabilityOfPickingObstacle > Random.value)
            {
                GameObject obstacle = obstacles[Random.Range(0, obstacles.Length)];

                // We want to place all objects within the arena, so calculate bounds that compensate for the object's size
                float randomHorizontal = Random.Range(-14 + obstacle.GetComponent<Renderer>().bounds.extents.x, 14 - obstacle.GetComponent<Renderer>().bounds.extents.x);
                float randomVertical = Random.Range(-14 + obstacle.GetComponent<Renderer>().bounds.extents.z, 14 - obstacle.GetComponent<Renderer>().bounds.extents.z);


                if (dimension == 0)
                {
                    spawnPosition = new Vector3(randomHorizontal, 0, randomVertical);
                }
                else
                {
                    spawnPosition = new Vector3(randomHorizontal, 20, randomVertical);
                }

                GameObject go = Instantiate(obstacle, spawnPosition, Quaternion.identity) as GameObject;

                if (dimension == 0)
                {
                    go.transform.SetParent(dimension0.transform);
                }
                else
                {
                    go.transform.SetParent(dimension1.transform);
                }
            }
        }
    }

    /// <summary>
    /// If no nav mesh point is found within 5 units, the portal stays where it was.
    /// </summary>
    IEnumerator RePositionPortal(int dimension)
    {
        // Wait a tiny bit so we don't place it over an existing obstacle
        yield return (new WaitForSeconds(0.05f));

        if (dimension == 0)
        {
            Vector3 randomPosition = new Vector3(Random.Range(-12, 12), 0, Random.Range(-12, 12));           
            NavMeshHit navMeshHit;
            if (!NavMesh.SamplePosition(randomPosition, out navMeshHit, 5, 8))
            {
                yield break;
            }
            portal0.transform.position = navMeshHit.position;
            // Height is forced back to the arena floor, 0 here and 20 below.
            portal0.transform.position = new Vector3(portal0.transform.position.x, 0, portal0.transform.position.z);
        }
        else
        {
            Vector3 randomPosition = new Vector3(Random.Range(-12, 12), 20, Random.Range(-12, 12));
            NavMeshHit navMeshHit;
            if (!NavMesh.SamplePosition(randomPosition, out navMeshHit, 5, 8))
            {
                yield break;
            }
            portal1.transform.position = navMeshHit.position;
            portal1.transform.position = new Vector3(portal1.transform.position.x, 20, portal1.transform.position.z);
        }
    }

    /// <summary>
    /// Returns the rim color saved at the last SetArenaColors, not the faded value.
    /// </summary>
    public Color32 GetDimension0RimColor()
    {
        return dimension0RimColor;
    }

    public Color32 GetDimension1RimColor()
    {
        return dimension1RimColor;
    }

    /// <summary>
    /// Only starts the fade and flags the dimension. The actual rebuild waits for RebuildDimension0
    /// or RebuildDimension1.
    /// </summary>
    public void DestroyDimension(int dimension)
    {
        if (dimension == 0)
        {
            StartCoroutine(LerpToBlack(0));
            dimension0NeedsRebuild = true;
        }
        else
        {
            StartCoroutine(LerpToBlack(1));
            dimension1NeedsRebuild = true;
        }
    }

    /// <summary>
    /// lerpTime grows by 0.07 per second, so a full fade takes about 1 / 0.07 ≈ 14.3 seconds. Both
    /// properties start from the saved rim color. The tint moves toward grey 50 and the rim toward
    /// black.
    /// </summary>
    IEnumerator LerpToBlack(int dimension)
    {       
        if(dimension == 0)
        {
            // Interpollate the arena's materials' glow colors
            float lerpTime = 0;
            while (lerpTime < 1)
            {
                dimension0ArenaRenderer.material.SetColor("_ColorTint", Color32.Lerp(dimension0RimColor, new Color32(50, 50, 50, 255), lerpTime));
                dimension0ArenaRenderer.material.SetColor("_RimColor", Color32.Lerp(dimension0RimColor, new Color32(0, 0, 0, 255), lerpTime));
                lerpTime += Time.deltaTime * 0.07f;
                // Advances one step per frame.
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            // Interpollate the arena's materials' glow colors
            float lerpTime = 0;
            while (lerpTime < 1)
            {
                dimension1ArenaRenderer.material.SetColor("_ColorTint", Color32.Lerp(dimension1RimColor, new Color32(50, 50, 50, 255), lerpTime));
                dimension1ArenaRenderer.material.SetColor("_RimColor", Color32.Lerp(dimension1RimColor, new Color32(0, 0, 0, 255), lerpTime));
                lerpTime += Time.deltaTime * 0.07f;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
