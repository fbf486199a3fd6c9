using UnityEngine;

public class ParticleMover : MonoBehaviour
{
    // This script manages a particle beam going from a start point to its target, making it wobble around the start point
    private Transform startTransform;
    private ParticleSystem.Particle[] particles;
    private ParticleSystem particleSys;
    public float speed = 60;
    public float lerpSpeed = 0.1f;
    private int lerpDirection = 1;
    private float lerp = 0;
    private Transform target;

    void Start()
    {
        particleSys = GetComponent<ParticleSystem>();
        // The buffer is sized to maxParticles, so GetParticles can return every live particle.
        particles = new ParticleSystem.Particle[particleSys.maxParticles];
    }

    private void Update()
    {

        // Does nothing until both the start point and the target are set.
        if (!target || !startTransform)
        {
            return;
        }

        // Make reward beam wobble a bit to look more interesting
        transform.position = new Vector3(Mathf.Lerp(startTransform.position.x - 0.3f, startTransform.position.x + 0.3f, lerp), Mathf.Lerp(startTransform.position.y, startTransform.position.y + 1f, lerp), Mathf.Lerp(startTransform.position.z - 0.3f, startTransform.position.z + 0.3f, lerp));

        // lerp ping-pongs between 0 and 1. At lerpSpeed 0.1 each sweep takes about 10 seconds. It
        // can overshoot by one frame's step, and Mathf.Lerp clamps that.
        if (lerpDirection == 1)
        {
            lerp += Time.deltaTime * lerpSpeed;
            if (lerp > 1)
            {
                lerpDirection = -1;
            }
        }
        else
        {
            lerp -= Time.deltaTime * lerpSpeed;
            if (lerp < 0)
            {
                lerpDirection = 1;
            }
        }

        int count = particleSys.GetParticles(particles);
        for (int i = 0; i < count; i++)
        {
            // Each particle moves speed units per second, 60 by default, toward the target.
            particles[i].position = Vector3.MoveTowards(particles[i].position, target.position, speed * Time.deltaTime);

            // When a particle arrives to target, make it disappear so not more than a certain number of particles exist at one time
            if (particles[i].position == target.position)
            {
                particles[i].color = Color.clear;
            }
        }

        // Only the first count particles are written back.
        particleSys.SetParticles(particles, count);
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    public void SetStartpoint(Transform start)
    {
        startTransform = start;
    }
}
