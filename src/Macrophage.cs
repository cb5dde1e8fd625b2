/*
 * Drives a unit that moves toward the nearest bacterium and slows down over time. Every lifespan
 * seconds its speed drops by m_attenuation, and each ToxinParticle it touches cuts it by 0.2. At
 * speed 1 or below its material fades toward grey, and once speed reaches zero it is destroyed
 * with a sound and particles.
 */
using UnityEngine;

public class Macrophage : Token
{
    public Transform m_target;
    public float m_speed; // 移動速度
    public float m_attenuation;
    public float lifespan;
    float timeleft;
    static GameObject _prefab;

    public static Macrophage Add(float x, float y)
    {
        // The prefab is loaded once and kept in the static field for later spawns.
        _prefab = GetPrefab(_prefab, "Macrophage");
        return CreateInstance2<Macrophage>(_prefab, x, y, 0.0f, 0.0f);
    }

    // 一番近い対象のベクトル(オブジェクトの位置ではない)を返す
    Vector2 FindClosestTargetVector(string trgt)
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(trgt);
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;

        foreach (GameObject go in gameObjects)
        {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude; // .magnitudeより処理負荷が小さい
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        // Returns the offset from this unit to the target, not the target's position; FixedUpdate
        // only calls this when at least one bacterium exists.
        return closest.transform.position - this.transform.position;
    }

    void FixedUpdate()
    {
        // 近い対象に移動
        if (GameObject.FindGameObjectsWithTag("Bacteria").Length > 0)
        {
            Vector3 velocity = FindClosestTargetVector("Bacteria").normalized * this.m_speed;
            this.transform.position += velocity * Time.deltaTime;
        }

        // 徐々に移動速度が下がる
        timeleft -= Time.deltaTime;
        // timeleft starts at 0, so the first slowdown happens on the first fixed step and then
        // repeats every lifespan seconds.
        if (timeleft <= 0.0f)
        {
            timeleft = lifespan;
            this.m_speed -= m_attenuation;
        }
    }

    void Update()
    {
        // 移動速度が下がる → HSL彩度が変化 → 灰色に近くなる
        // (スクリプト内部で色を上書きする場合transform,Rendererのコンポーネント異常)
        if (this.m_speed <= 1.0f)
        {
            // Saturation is speed minus 1: speed 1 gives 0 (full colour), 0.5 gives -0.5, and 0
            // gives -1 (fully grey).
            float saturation = -1.0f + this.m_speed;
            GetComponent<Renderer>().material.SetVector("_HSLAAdjust", new Vector4(0.0f, saturation, 0.0f, 0.0f));
        }
        // In Tutorial, a speed of 0.1 or below is nudged up each frame before the zero check
        // below, so a unit at 0.005 rises to 0.015 and survives.
        if (this.m_speed <= 0.1f && GameController.difficulty == "Tutorial")
        {
            this.m_speed += 0.01f;
        }

        // 移動速度がなくなる → やがて消滅
        if (this.m_speed <= 0.0f)
        {
            Singleton<SoundPlayer>.instance.playSE("destroySE");
            for (int j = 0; j < 6; j++)
            {
                DestroyParticle.Add(this.X, this.Y);
            }
            DestroyObj();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // ToxinParticleに触れると弱体化
        if (collision.gameObject.tag == "ToxinParticle")
        {
            for (int i = 0; i < 2; i++)
            {
                DestroyParticle.Add(this.X, this.Y);
            }
            this.m_speed -= 0.2f;
        }
    }
}
