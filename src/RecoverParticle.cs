/*
 * Makes a short-lived effect particle that flies off at a random angle and speed from rdmin to
 * rdmax, shrinks by 10% each fixed step, and is destroyed once it has moved far enough from where
 * it started.
 */
using UnityEngine;

public class RecoverParticle : Token
{
    public float rdmin, rdmax;
    public float range;
    Vector3 startpoint;
    static GameObject _prefab;

    public static RecoverParticle Add(float x, float y)
    {
        _prefab = GetPrefab(_prefab, "RecoverParticle");
        return CreateInstance2<RecoverParticle>(_prefab, x, y, 0.0f, 0.0f);
    }

    void Start()
    {
        startpoint = this.transform.position;

        int deg = UnityEngine.Random.Range(0, 359);
        float speed = UnityEngine.Random.Range(rdmin, rdmax);
        SetVelocity(deg, speed);
    }

    void FixedUpdate()
    {
        MulScale(0.9f);

        Vector3 endpoint = this.transform.position;

        // range is compared against the squared distance, so a range of 4 destroys the particle at
        // a distance of 2.
        if ((startpoint - endpoint).sqrMagnitude > range)
        {
            DestroyObj();
        }
    }
}
