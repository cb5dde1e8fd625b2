/*
 * Moves a unit along a weighted sum of the directions to all bacteria, with near bacteria pulling
 * much harder than far ones. Every lifespan seconds it loses m_attenuation speed and releases 10
 * ToxinParticles. Once its speed is 1 or less it is destroyed.
 */
using UnityEngine;

public class Neutrophil : Token
{
    public Transform m_target;
    public float m_speed;
    public float m_attenuation;
    public float lifespan;
    Vector3 m_velocity;
    float timeleft;
    static GameObject _prefab;

    public static Neutrophil Add(float x, float y)
    {
        _prefab = GetPrefab(_prefab, "Neutrophil");
        return CreateInstance2<Neutrophil>(_prefab, x, y, 0.0f, 0.0f);
    }

    // 自分から見た対象のオブジェクトのベクトル
    Vector3 Sumvector(string trgt)
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(trgt);
        Vector3 sum = new Vector3(0, 0, 0);
        Vector3 position = transform.position;

        foreach (GameObject go in gameObjects)
        {
            Vector3 diff = go.transform.position - position;
            var sqrMagnitude = diff.sqrMagnitude; // .magnitudeより処理負荷が小さい
            if (sqrMagnitude < 10.0f)
            {
                // Near targets (squared distance under 10, distance about 3.16) pull with strength
                // 1/distance. Farther ones get 1/distance³: at distance 2 the pull is 0.5, at
                // distance 4 it is 4/256, about 0.016.
                diff *= (1.0f / sqrMagnitude);
            }
            else
            {
                diff *= (1.0f / Mathf.Pow(sqrMagnitude, 2));
            }
            sum += diff;
        }
        return sum;
    }

    void FixedUpdate()
    {
        // 近い対象に移動
        if (GameObject.FindGameObjectsWithTag("Bacteria") != null)
        {
            var velocity = Sumvector("Bacteria").normalized * this.m_speed;
            this.transform.position += velocity * Time.deltaTime;
        }

        // 徐々に移動速度が下がる
        timeleft -= Time.deltaTime;
        if (timeleft <= 0.0f)
        {
            timeleft = lifespan;
            this.m_speed -= m_attenuation;
            for (int i = 0; i < 10; i++)
            {
                ToxinParticle.Add(this.X, this.Y);
            }
        }
    }

    void Update()
    {
        // 移動速度がなくなる → やがて消滅
        if (this.m_speed <= 1.0f)
        {
            Singleton<SoundPlayer>.instance.playSE("destroySE");
            for (int j = 0; j < 6; j++)
            {
                DestroyParticle.Add(this.X, this.Y);
            }
            DestroyObj();
        }
    }
}
