/*
 * Tracks the player's lives and runs the hit, respawn and shield sequences. Collisions with
 * enemies or enemy projectiles call TakeDamage, which, unless the shield's invincibility is
 * active, costs a life, hides the player, resets the score multiplier and starts Respawn; at zero
 * lives the UI shows the game-over screen. Spawn and Respawn both lock input, drop the model and
 * shield in from 9 units above and run InvincibilityTimer.
 */
using System.Collections;
using UnityEngine;

public class PlayerDamage : MonoBehaviour
{
    // This script handles all possible damaging cases when the player's moving through the different cases of events in the game

    private PlayerInput playerInput;
    private PlayerAudio playerAudio;
    private UserInterface ui;
    private ParticleSystem damageParticles;
    private ParticleSystem spawnEffect;
    private MeshRenderer playerMeshRenderer;
    private ParticleSystem shield;
    private Rigidbody playerRigidbody;
    public Color32 standardShieldColor;
    public Color32 endShieldColor;
    private ScoreSystem scoreSystem;
    private ParticleSystem laser;
    private GameObject playerModel;
    private int currentLives;
    private bool invincible = false;
    private int maxLives;

    private void Start()
    {
        playerInput = GetComponent<PlayerInput>();
        playerAudio = GetComponent<PlayerAudio>();
        ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UserInterface>();
        // Child particle systems are taken by index, so reordering the player's child hierarchy
        // changes which effect each field holds.
        damageParticles = GetComponentsInChildren<ParticleSystem>()[0];
        spawnEffect = GetComponentsInChildren<ParticleSystem>()[3];
        playerMeshRenderer = GetComponentsInChildren<MeshRenderer>()[0];
        shield = GetComponentsInChildren<ParticleSystem>()[2];
        playerRigidbody = GetComponent<Rigidbody>();
        laser = GetComponentsInChildren<ParticleSystem>()[8];
        playerModel = transform.GetChild(0).gameObject;
        // With ExtraLivesLevel stored as 2 the player starts with 3 lives; with no stored value
        // GetInt gives 0, so 1 life.
        maxLives = 1 + PlayerPrefs.GetInt("ExtraLivesLevel");
        currentLives = maxLives; 
        ui.SetLives(currentLives);
        scoreSystem = GameObject.FindGameObjectWithTag("ScoreSystem").GetComponent<ScoreSystem>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Enemy"))
        {
            // The enemy takes 10 damage even when the player is invincible and ignores the hit.
            collision.collider.gameObject.GetComponent<Enemy>().TakeDamage(10);
            TakeDamage();
        }
        else if (collision.collider.CompareTag("EnemyProjectile"))
        {
            TakeDamage();
        }
    }

    private void OnEnable()
    {
        // On the first enable OnEnable runs before Start, so the fields are still unset here; the
        // 0.05 s wait in Spawn lets Start fill them.
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        // This avoids the player moving off the screen
        yield return (new WaitForSeconds(0.05f));

        playerInput.CanMove = false;
        playerInput.CanFire = false;
        // Started by name so Respawn can stop it with StopCoroutine("InvincibilityTimer").
        StartCoroutine("InvincibilityTimer", 4.5f);

        playerModel.transform.position += new Vector3(0, 9, 0);
        shield.transform.position += new Vector3(0, 9, 0);
        LeanTween.moveY(playerModel, transform.position.y, 1.5f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.moveY(shield.gameObject, transform.position.y, 1.5f).setEase(LeanTweenType.easeOutQuad);
        spawnEffect.Play();
        playerAudio.PlayPlayerSpawnSound();

        yield return new WaitForSeconds(1.5f);

        playerInput.CanMove = true;
        playerInput.CanFire = true;
    }

    public void TakeDamage()
    {
        if (!invincible)
        {
            laser.Stop();
            playerAudio.PlayPlayerDestroySound(); 
            damageParticles.Play();
            currentLives--;
            ui.SetLives(currentLives);
            // Calls this class's own Destroy below, which only hides the player and starts
            // Respawn; the object itself stays.
            Destroy();

            if (currentLives < 1)
            {
                GameOver();
            }

            // Reset the score multiplier every time the player takes damage
            scoreSystem.ResetMultiplier();
        }
    }

    private void Destroy()
    {
        playerInput.CanMove = false;
        playerInput.CanFire = false;
        playerMeshRenderer.enabled = false;
        // Turning off collision detection keeps further hits from landing during the one-second
        // wait before Respawn.
        playerRigidbody.detectCollisions = false;
        StartCoroutine("Respawn");
    }

    IEnumerator Respawn()
    {
        yield return (new WaitForSeconds(1f));

        // I want the InvincibilityTimer to have the same value whether the player respawns normally or uses the shield upgrade
        StopCoroutine("InvincibilityTimer");
        // Restarting rather than stacking gives a fresh 4.5 s of invincibility from the moment of
        // respawn.
        StartCoroutine("InvincibilityTimer", 4.5f);
        playerMeshRenderer.enabled = true;
        playerModel.transform.position += new Vector3(0, 9, 0);
        shield.transform.position += new Vector3(0, 9, 0);
        LeanTween.moveY(playerModel, transform.position.y, 1.5f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.moveY(shield.gameObject, transform.position.y, 1.5f).setEase(LeanTweenType.easeOutQuad);
        spawnEffect.Play();
        playerAudio.PlayPlayerSpawnSound();

        yield return new WaitForSeconds(1.5f);

        playerInput.CanMove = true;
        playerInput.CanFire = true;
        playerRigidbody.detectCollisions = true;
    }

    public IEnumerator InvincibilityTimer(float time)
    {
        invincible = true;
        shield.startColor = standardShieldColor;
        shield.Play();

        // With time 4.5 the shield shows standardShieldColor for 3.5 s, then endShieldColor for
        // the final second.
        yield return (new WaitForSeconds(time - 1f));
        shield.startColor = endShieldColor;

        yield return (new WaitForSeconds(1f));
        shield.startColor = standardShieldColor;
        shield.Stop();
        invincible = false;
    }

    public void HealthUp()
    {
        // Lives are not capped here, so currentLives can rise above maxLives.
        currentLives++;
        ui.SetLives(currentLives);
    }

    private void GameOver()
    {
        ui.ShowGameOverScreen();
    }

    public void AddLife()
    {
        // Does the same as HealthUp: one more life, shown at once on the UI.
        currentLives++;
        ui.SetLives(currentLives);
    }
}
