using UnityEngine;

public class Laser : MonoBehaviour
{
    // This scripts handles what happens when the player activates the energy beam
    public int damage = 1; // Damage dealt per frame it collides in

    /// <summary>
    /// Called for each object the beam's particles hit. Tagged objects must carry the matching
    /// component.
    /// </summary>
    private void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<Enemy>().TakeDamage(damage);
        }
        else if (other.CompareTag("DimensionBomb"))
        {
            other.GetComponent<DimensionBomb>().TakeDamage(damage);
        }
    }
}
