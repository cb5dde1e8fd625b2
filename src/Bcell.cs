/*
 * Controls a summoned B cell: each physics step it moves at m_speed toward the weighted pull of
 * nearby bacteria, and every lifespan seconds it releases ten AntibodyParticles and loses
 * m_attenuation life. It dies in a burst of six DestroyParticles when life reaches zero or when a
 * ToxinParticle touches it.
 */
using UnityEngine;

public class Bcell : Token
{
    public static Bcell Add(float x, float y)
    {
        _prefab = Token.GetPrefab(_prefab, "Bcell");
        return Token.CreateInstance2<Bcell>(_prefab, x, y, 0f, 0f);
    }

    /// <summary>
    /// Adds each non-antibodied target's offset scaled by 1/d⁴, so each pulls with strength 1/d³; a
    /// bacterium 1 unit away counts 8 times as much as one 2 units away.
    /// </summary>
    private Vector3 Sumvector(string trgt)
    {
        Vector3 sum = new Vector3(0f, 0f, 0f);
        Vector3 position = base.transform.position;
        foreach (GameObject target in GameObject.FindGameObjectsWithTag(trgt))
        {
            if (target.layer != LayerMask.NameToLayer("Antibodied"))
            {
                Vector3 diff = target.transform.position - position;
                float sqrMagnitude = diff.sqrMagnitude;
                diff *= (1f / Mathf.Pow(sqrMagnitude, 2f));
                sum += diff;
            }
        }
        return sum;
    }

    /// <summary>
    /// Copies the object under the same parent with the same local position and scale, carrying
    /// this cell's current life over to the copy.
    /// </summary>
    private GameObject Clone(GameObject cln)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(cln);
        gameObject.transform.parent = cln.transform.parent;
        gameObject.transform.localPosition = cln.transform.localPosition;
        gameObject.transform.localScale = cln.transform.localScale;
        gameObject.GetComponent<Bcell>().life = this.life;
        return gameObject;
    }

    private void Start()
    {
        // Silences the prefab's AudioSource when the cell appears.
        base.GetComponent<AudioSource>().Stop();
    }

    private void FixedUpdate()
    {
        // Only objects still tagged Bcell move, emit or age here.
        if (base.gameObject.tag == "Bcell")
        {
            if (GameObject.FindGameObjectsWithTag("Bacteria") != null)
            {
                Vector3 velocity = this.Sumvector("Bacteria").normalized * this.m_speed;
                velocity *= UnityEngine.Time.deltaTime;
                base.transform.position += velocity;
            }
            this.timeleft -= UnityEngine.Time.deltaTime;
            // timeleft starts at 0, so the first burst comes on the first physics step; with life
            // 3 and m_attenuation 1, the third burst leaves life 0 and the cell is destroyed in
            // that same step.
            if (this.timeleft <= 0.0)
            {
                this.timeleft = this.lifespan;
                this.life -= this.m_attenuation;
                for (int i = 0; i < 10; i++)
                {
                    AntibodyParticle.Add(this.X, this.Y);
                }
            }
            if (this.life <= 0f)
            {
                for (int j = 0; j < 6; j++)
                {
                    DestroyParticle.Add(this.X, this.Y);
                }
                this.DestroyObj();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ToxinParticle")
        {
            SoundPlayer.instance.playSE("destroySE");
            for (int i = 0; i < 6; i++)
            {
                DestroyParticle.Add(this.X, this.Y);
            }
            this.DestroyObj();
        }
    }

    public float m_speed;

    public float m_attenuation;

    public float lifespan;

    private float timeleft;

    public float life;

    private static GameObject _prefab;
}
