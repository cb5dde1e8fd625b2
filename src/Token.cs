using UnityEngine;

/// <summary>
/// The base of the game's objects: position, velocity and look of the object it sits on, and the
/// prefab helpers that each Add uses.
/// </summary>
public class Token : MonoBehaviour
{
    public float X
    {
        get { return transform.position.x; }
        set { Vector3 position = transform.position; position.x = value; transform.position = position; }
    }

    public float Y
    {
        get { return transform.position.y; }
        set { Vector3 position = transform.position; position.y = value; transform.position = position; }
    }

    public float VX
    {
        get { return GetComponent<Rigidbody2D>().velocity.x; }
    }

    public float VY
    {
        get { return GetComponent<Rigidbody2D>().velocity.y; }
    }

    public float Speed
    {
        get { return GetComponent<Rigidbody2D>().velocity.magnitude; }
    }

    /// <summary>The velocity's heading in degrees.</summary>
    public float Direction
    {
        get { return Mathf.Atan2(VY, VX) * Mathf.Rad2Deg; }
    }

    /// <summary>The sprite's rotation in degrees.</summary>
    public float Angle
    {
        get { return transform.eulerAngles.z; }
        set { transform.eulerAngles = new Vector3(0f, 0f, value); }
    }

    public void SetVelocity(float direction, float speed)
    {
        float rad = direction * Mathf.Deg2Rad;
        SetVelocityXY(Mathf.Cos(rad) * speed, Mathf.Sin(rad) * speed);
    }

    public void SetVelocityXY(float vx, float vy)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(vx, vy);
    }

    public void MulScale(float factor)
    {
        transform.localScale *= factor;
    }

    public void SetColor(float r, float g, float b)
    {
        GetComponent<SpriteRenderer>().color = new Color(r, g, b);
    }

    public void DestroyObj()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Loads Prefabs/name from Resources while the cached prefab is null.
    /// </summary>
    public static GameObject GetPrefab(GameObject prefab, string name)
    {
        if (prefab == null)
        {
            prefab = Resources.Load("Prefabs/" + name) as GameObject;
        }
        return prefab;
    }

    /// <summary>
    /// A copy of the prefab at x, y, moving in direction (degrees) at speed.
    /// </summary>
    public static T CreateInstance2<T>(GameObject prefab, float x, float y, float direction, float speed) where T : Token
    {
        GameObject obj = Instantiate(prefab);
        obj.transform.position = new Vector3(x, y, 0f);
        T token = obj.GetComponent<T>();
        token.SetVelocity(direction, speed);
        return token;
    }
}
