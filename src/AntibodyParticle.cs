/*
 * Released ten at a time by Bcell, each particle flies off in a random direction at a speed
 * between rdmin and rdmax and calls MulScale(0.95f) every physics step; touching a bacterium marks
 * it Antibodied.
 */
using UnityEngine;

public class AntibodyParticle : Token
{
    public static AntibodyParticle Add(float x, float y)
    {
        _prefab = Token.GetPrefab(_prefab, "AntibodyParticle");
        return Token.CreateInstance2<AntibodyParticle>(_prefab, x, y, 0f, 0f);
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
        this.MulScale(0.95f);
        Vector3 position = base.transform.position;
        // range is compared with the squared distance, so range 4 removes the particle 2 units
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
