using System.Collections;
using UnityEngine;

public class MoveTowardsTarget : MonoBehaviour
{
    // This script allows an object to copy the player's position

    private Transform target;
    private float timeSinceLastMove;
    // This is for how often the object copies the target's position (it will copy the target's position in small teleports)
    public float updateRate = 0.5f;

    void Start()
    {
        StartCoroutine(FindTarget());
    }

    /// <summary>
    /// target stays null for the first 0.1 seconds. Update returns early until then.
    /// </summary>
    IEnumerator FindTarget()
    {
        yield return (new WaitForSeconds(0.1f)); // To make sure we don't find the player that is destroyed in the previous game, we delay here
        target = GameObject.FindGameObjectWithTag("Player").transform;
        transform.position = target.transform.position;
    }

    private void Update()
    {
        if (!target)
        {
            return;
        }

        timeSinceLastMove += Time.deltaTime;

        // With updateRate 0.5, the object jumps to the target about twice a second. Resetting to 0
        // drops any leftover time.
        if (timeSinceLastMove > updateRate)
        {
            transform.position = target.transform.position; 
            timeSinceLastMove = 0;
        }
    }
}
