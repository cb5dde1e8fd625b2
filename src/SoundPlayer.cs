/*
 * Plays named sound effects. Each clip is loaded from Resources/Sounds the first time it is
 * requested and kept afterwards, and every clip plays through a single hidden GameObject with an
 * AudioSource, created on first use. A name that is not in the table plays nothing and returns
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayer
{
    // The scripts call SoundPlayer.instance; the one shared object is Singleton's.
    public static SoundPlayer instance
    {
        get { return Singleton<SoundPlayer>.instance; }
    }

    // サウンドを鳴らすためだけに生成するオブジェクトへの参照
    GameObject soundPlayerObj;

    // サウンドを鳴らすためだけに生成したオブジェクトにアタッチしたAudioSourceコンポーネントへの参照
    AudioSource audioSource;

    /// <summary>
    /// Maps each sound name to its resource name and cached clip; a duplicate key in the
    /// constructor would throw.
    /// </summary>
    Dictionary<string, AudioClipInfo> audioClips = new Dictionary<string, AudioClipInfo>();

    // コンストラクタ
    public SoundPlayer()
    {
        audioClips.Add("decisionSE", new AudioClipInfo("decisionSE", "decisionSE"));

        audioClips.Add("lanchSE", new AudioClipInfo("lanchSE", "lanchSE"));
        
        audioClips.Add("particleSE", new AudioClipInfo("particleSE", "particleSE"));

        audioClips.Add("antibodyparticleSE", new AudioClipInfo("antibodyparticleSE", "antibodyparticleSE"));

        audioClips.Add("recoverSE", new AudioClipInfo("recoverSE", "recoverSE"));

        audioClips.Add("destroySE", new AudioClipInfo("destroySE", "destroySE"));

        audioClips.Add("bacteriadestroySE", new AudioClipInfo("bacteriadestroySE", "bacteriadestroySE"));

        audioClips.Add("gameclearSE", new AudioClipInfo("gameclearSE", "gameclearSE"));

        audioClips.Add("gameoverSE", new AudioClipInfo("gameoverSE", "gameoverSE"));
    }

    // SE再生メソッド
    public bool playSE(string seName)
    {
        if (!audioClips.ContainsKey(seName))
        {
            return false;
        }

        AudioClipInfo info = audioClips[seName];

        // AudioClipInfo is a class, so storing the loaded clip here also caches it in the
        // dictionary entry.
        if (info.clip == null)
        {
            info.clip = Resources.Load("Sounds/" + info.resourceName) as AudioClip;
        }

        // audioClip を再生するための GameObject を生成する
        if (soundPlayerObj == null)
        {
            soundPlayerObj = new GameObject("SoundPlayer");
            audioSource = soundPlayerObj.AddComponent<AudioSource>();
        }
        // PlayOneShot lets calls overlap on the same source instead of cutting off earlier sounds.
        audioSource.PlayOneShot(info.clip);

        return true;
    }

    // 再生可能オーディオクリップの情報を格納するクラス
    class AudioClipInfo
    {
        public string resourceName;
        public string name;
        public AudioClip clip;
        public AudioClipInfo(string resourceName, string name)
        {
            this.resourceName = resourceName;
            this.name = name;
        }
    }
}
