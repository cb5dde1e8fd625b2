/*
 * Controls a helper unit that first picks a target: the nearest unclaimed VirginBcell, otherwise
 * the slowest unclaimed Macrophage. It claims the target by moving it to the "Targeted" layer,
 * which other THcells' searches skip, and then heads straight for it. On contact, a Macrophage has
 * its speed reset to 2 and its colour restored, and a VirginBcell becomes an excited Bcell. Both
 * are put back on the Default layer, which makes Update drop the target. Touching a ToxinParticle
 * destroys this unit and releases its claim.
 */
using UnityEngine;

public class THcell : Token
{
    public Sprite Standby;
    public Sprite Excited;
    public GameObject mytarget;
    public float m_speed;
    static GameObject _prefab;

    public static THcell Add(float x, float y)
    {
        _prefab = GetPrefab(_prefab, "THcell");
        return CreateInstance2<THcell>(_prefab, x, y, 0.0f, 0.0f);
    }

    // 最も移動速度の遅い対象オブジェクトを返す
    GameObject FindSlowestTarget(string trgt)
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(trgt);
        GameObject slowestTarget = null;
        float slowest = Mathf.Infinity;

        foreach (GameObject go in gameObjects)
        {
            // Objects on the Targeted layer are skipped, and that includes this unit's own current
            // target.
            if (go.layer != LayerMask.NameToLayer("Targeted"))
            {
                // Every Macrophage-tagged object is expected to carry a Macrophage component.
                var speed = go.GetComponent<Macrophage>().m_speed;
                if (speed < slowest)
                {
                    slowestTarget = go;
                    slowest = speed;
                }
            }
        }
        return slowestTarget;
    }


    // 一番近い対象オブジェクトを返す
    GameObject FindClosestTarget(string trgt)
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(trgt);
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;

        foreach (GameObject go in gameObjects)
        {
            if (go.layer != LayerMask.NameToLayer("Targeted"))
            {
                Vector3 diff = go.transform.position - position;
                float curDistance = diff.sqrMagnitude; // .magnitudeより処理負荷が小さい
                if (curDistance < distance)
                {
                    closest = go;
                    distance = curDistance;
                }
            }
        }
        return closest;
    }

    // 対象を決める
    void Targeting()
    {
        // マクロファージでもVirginBcellでもないとき
        if (mytarget == null)
        {
            // VirginBcellが存在するとき
            if (FindClosestTarget("VirginBcell") != null)
            {
                mytarget = FindClosestTarget("VirginBcell");
            }
            // VirginBcellが存在しないとき
            else
            {
                // This runs only when Update found an unclaimed Macrophage or VirginBcell, so with
                // no VirginBcell there is always a slowest Macrophage to take.
                mytarget = FindSlowestTarget("Macrophage");
            }
            mytarget.layer = LayerMask.NameToLayer("Targeted");
        }
        // マクロファージがターゲットのとき
        else if (mytarget.tag == "Macrophage")
        {
            // VirginBcellが存在するとき
            if (FindClosestTarget("VirginBcell") != null)
            {
                // The current Macrophage is released back to Default before switching, so other
                // THcells can claim it.
                mytarget.layer = LayerMask.NameToLayer("Default");
                // VirginBcellをターゲット
                mytarget = FindClosestTarget("VirginBcell");
                mytarget.layer = LayerMask.NameToLayer("Targeted");
            }
            // VirginBcellが存在しないとき
            else
            {
                // The search skips the current target because it is on the Targeted layer; this
                // branch is only reached when Update found another unclaimed Macrophage. For
                // example, a current target at 1.5 and an unclaimed one at 0.8 causes a switch.
                var slowestSpeed = FindSlowestTarget("Macrophage").GetComponent<Macrophage>().m_speed;
                var currentSpeed = mytarget.GetComponent<Macrophage>().m_speed;
                // 最遅のマクロファージより現在のターゲットが早いなら変更
                if (slowestSpeed < currentSpeed)
                {
                    mytarget.layer = LayerMask.NameToLayer("Default");
                    mytarget = FindSlowestTarget("Macrophage");
                    mytarget.layer = LayerMask.NameToLayer("Targeted");
                }
            }
        }
    }

    void Update()
    {
        if (FindSlowestTarget("Macrophage") != null || FindClosestTarget("VirginBcell") != null)
        {
            Targeting();
        }
        // A target that something put back on Default, such as a contact restoring it, is dropped
        // here so the next frame picks a new one.
        if (mytarget != null && mytarget.layer != LayerMask.NameToLayer("Targeted"))
        {
            mytarget = null;
        }
    }

    void FixedUpdate()
    {
        if (mytarget != null)
        {
            // There is no stopping distance; the unit keeps moving until a collision handles the
            // target.
            Vector3 velocity = (mytarget.transform.position - this.transform.position).normalized * m_speed;
            this.transform.position += velocity * Time.deltaTime;
        }
    }

    // ターゲットに触れると、ターゲットを復元して、THcellを消滅、破壊
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Macrophage")
        {
            Singleton<SoundPlayer>.instance.playSE("recoverSE");
            for (int i = 0; i < 6; i++)
            {
                RecoverParticle.Add(collision.gameObject.transform.position.x, collision.gameObject.transform.position.y);
            }
            // Macrophage.Update only rewrites saturation at speed 1 or below, so at speed 2 the
            // colour must be reset here.
            collision.gameObject.GetComponent<Macrophage>().m_speed = 2.0f;
            collision.gameObject.layer = LayerMask.NameToLayer("Default");
            collision.gameObject.GetComponent<Renderer>().material.SetVector("_HSLAAdjust", new Vector4(0.0f, 0.0f, 0.0f, 0.0f));
        }
        if (collision.gameObject.tag == "VirginBcell")
        {
            Singleton<SoundPlayer>.instance.playSE("recoverSE");
            for (int i = 0; i < 6; i++)
            {
                RecoverParticle.Add(this.X, this.Y);
            }
            collision.gameObject.GetComponent<AudioSource>().Play();
            collision.gameObject.layer = LayerMask.NameToLayer("Default");
            collision.gameObject.GetComponent<SpriteRenderer>().sprite = Excited;
            // Retagging to Bcell removes it from VirginBcell searches and adds it to the objects
            // that GameController.StopAllSE silences.
            collision.gameObject.tag = "Bcell";
        }
    }
    /// <summary>
    /// While the two stay in contact, the Macrophage is held at speed 2 with full colour on every
    /// physics step.
    /// </summary>
    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Macrophage")
        {
            collision.gameObject.GetComponent<Macrophage>().m_speed = 2.0f;
            collision.gameObject.layer = LayerMask.NameToLayer("Default");
            collision.gameObject.GetComponent<Renderer>().material.SetVector("_HSLAAdjust", new Vector4(0.0f, 0.0f, 0.0f, 0.0f));
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // ToxinParticleに触れると弱体化
        if (collision.gameObject.tag == "ToxinParticle")
        {
            Singleton<SoundPlayer>.instance.playSE("destroySE");
            for (int j = 0; j < 6; j++)
            {
                DestroyParticle.Add(this.X, this.Y);
            }
            // The claim is released before destruction so that another THcell can take this
            // target.
            if (mytarget != null)
            {
                mytarget.layer = LayerMask.NameToLayer("Default");
            }
            DestroyObj();
        }
    }
}
