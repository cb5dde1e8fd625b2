using UnityEngine;

/// <summary>
/// Released by a Neutrophil. It flies and shrinks like an AntibodyParticle; what it touches reacts
/// to its tag.
/// </summary>
public class ToxinParticle : AntibodyParticle
{
    public static new ToxinParticle Add(float x, float y)
    {
        _prefab = Token.GetPrefab(_prefab, "ToxinParticle");
        return Token.CreateInstance2<ToxinParticle>(_prefab, x, y, 0f, 0f);
    }

    private static GameObject _prefab;
}
