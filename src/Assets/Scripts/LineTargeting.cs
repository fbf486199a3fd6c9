using UnityEngine;

public class LineTargeting : MonoBehaviour
{
    // This keeps the line stretched between the start point and the target
    public LineRenderer lineRenderer;
    private Transform start;
    private Transform target;

    /// <summary>
    /// SetStartpoint and SetTarget must both be called before the first Update, since neither
    /// transform is null-checked.
    /// </summary>
    private void Update()
    {
        lineRenderer.SetPosition(0, start.position);
        lineRenderer.SetPosition(1, target.position);
    }

    public void SetStartpoint(Transform start)
    {
        this.start = start;
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }
}
