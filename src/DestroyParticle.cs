/*
 * Spawned where bacteria or B cells die, each particle flies in a random direction at a speed
 * between rdmin and rdmax, calls MulScale(0.9f) every physics step, and removes itself once beyond
 * range of its start.
 */
using UnityEngine;

public class DestroyParticle : Token
{
    public static DestroyParticle Add(float x, float y)
    {
        _prefab = Token.GetPrefab(_prefab, "DestroyParticle");
        return Token.CreateInstance2<DestroyParticle>(_prefab, x, y, 0f, 0f);
    }

    private void Start()
    {
        this.startpoint = base.transform.position;
        float direction = UnityEngine.Random.Range(0, 359);
        float speed = UnityEngine.Random.Range(this.rdmin, this.rdmax);
        this.SetVelocity(direction, speed);
    }

    private void FixedUpdate()
    {
        this.MulScale(0.9f);
        Vector3 position = base.transform.position;
        // range is compared with the squared distance, so range 9 removes the particle 3 units
        // from its start.
        if ((this.startpoint - position).sqrMagnitude > this.range)
        {
            this.DestroyObj();
        }
    }

    public float rdmin;

    public float rdmax;

    public float range;

    private Vector3 startpoint;

    private static GameObject _prefab;
}
