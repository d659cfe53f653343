/*
 * Audio singleton that persists across scenes. The kept instance creates one AudioSource per BGM
 * channel and a fixed pool of SE sources, then registers the inspector clip entries by name. BGM
 * plays per channel by registered name and skips a name already set on that channel; effects and
 * voices take the first idle pool source, and a voice first stops every SE source. Clips load from
 * Resources at rootPath plus the registered resource name. Setting the BGM master volume rescales
 * each channel by its last requested volume.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// 生成時に登録する情報
    /// </summary>
    [System.Serializable]
    public class SetAudioClipInfo
    {
        /// <summary>名前</summary>
        public string name;

        /// <summary>リソース名</summary>
        public string resourceName;

        /// <summary>ループするか</summary>
        public bool isLoop;
    }

    void Awake()
    {
        // A duplicate instance destroys itself and returns before adding sources, so only the kept
        // instance owns AudioSources and registrations.
        if (Instance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // BGM用のAudioSourceを追加
        for (int i = 0; i < mBGMSources.Length; ++i)
        {
            // One source per BGMType entry before Num, so Primary and Secondary can play at the
            // same time.
            mBGMSources[i] = this.gameObject.AddComponent<AudioSource>();
        }

        // SE用のAudioSourceを追加
        for (int i = 0; i < mSESources.Length; ++i)
        {
            mSESources[i] = this.gameObject.AddComponent<AudioSource>();
        }

        // 生成時登録
        if (infos != null)
        {
            for (int i = 0; i < infos.Length; ++i)
            {
                // Entries with a null name are skipped. A repeated name throws from
                // Dictionary.Add, which stops registration of the later entries.
                if (infos[i].name != null)
                {
                    mAudioClipInfos.Add(infos[i].name, new AudioClipInfo(infos[i].resourceName, infos[i].name, infos[i].isLoop));
                }
            }
        }
    }

    //=====================================================================
    // システムに登録したい音 のフィールド
    //=====================================================================
    /// <summary>
    /// 生成時に登録する情報
    /// </summary>
    [SerializeField]
    private SetAudioClipInfo[] infos;

    /// <summary>管理するSE用AudioSource数</summary>
    static readonly int MaxSENum = 14;

    /// <summary>リソースの相対パス</summary>
    [SerializeField]
    private string rootPath = "Sound/";

    /// <summary>BGM用のAudioSource</summary>
    private AudioSource[] mBGMSources = new AudioSource[(int)BGMType.Num];

    /// <summary>SE用のAudioSource</summary>
    private AudioSource[] mSESources = new AudioSource[MaxSENum];

    /// <summary>再生対象の情報</summary>
    private Dictionary<string, AudioClipInfo> mAudioClipInfos = new Dictionary<string, AudioClipInfo>();

    /// <summary>BGM全体ボリューム</summary>
    private float mBGMVolume = 1.0f;
    /// <summary>SE全体ボリューム</summary>
    private float mSEVolume = 1.0f;

    /// <summary>再生中BGM名</summary>
    private string[] mBGMNames = new string[(int)BGMType.Num];

    /// <summary>
    /// The per-channel volume from the last PlayBGM call, kept so a BGMVolume change can recompute
    /// each source's volume.
    /// </summary>
    private float[] mBGMRequestVolume = new float[(int)BGMType.Num];

    /// <summary>
    /// 登録用情報
    /// </summary>
    private class AudioClipInfo
    {
        public AudioClipInfo(string resourceName, string name, bool isLoop)
        {
            this.resourceName = resourceName;
            this.name = name;
            this.isLoop = isLoop;
        }

        /// <summary>リソース名</summary>
        public string resourceName;

        /// <summary>登録を呼び出すための名前</summary>
        public string name;

        /// <summary>BGMを繰り返すか</summary>
        public bool isLoop;
    }

    public enum BGMType
    {
        Primary,
        Secondary,
        Num
    }

    /// <summary>
    /// リソースからBGMを再生
    /// </summary>
    /// <param name="bgmName">登録した名前</param>
    public bool PlayBGM(string bgmName, BGMType type)
    {
        // The BGM switch gates only this overload; calling the volume overload directly plays even
        // when BGM is off.
        if (Game.Instance.SystemData.IsBGM == false)
        {
            return false;
        }
        return PlayBGM(bgmName, type, 1.0f);
    }

    /// <summary>
    /// リソースからBGMを再生
    /// </summary>
    /// <param name="bgmName">登録した名前</param>
    public bool PlayBGM(string bgmName, BGMType type, float volume)
    {
        if (mAudioClipInfos.ContainsKey(bgmName) == false)
        {
            Debug.Log("not register bgm:" + bgmName);
            return false;
        }

        // 再生中BGM名と同じだったら処理を抜けます
        if (mBGMNames[(int)type] == bgmName)
        {
            // The same name on the same channel returns false and leaves playback untouched, even
            // when that channel is paused.
            Debug.Log(bgmName + " is already playing.");
            return false;
        }

        // 保持しておく
        mBGMNames[(int)type] = bgmName;

        // The name was recorded before loading, so it stays set even if the clip fails to load.
        var audioSource = mBGMSources[(int)type];
        audioSource.Stop();

        var info = mAudioClipInfos[bgmName];

        string path = rootPath + info.resourceName;
        audioSource.clip = Resources.Load(path) as AudioClip;
        // Effective volume is master times request: a master of 0.5 and a request of 0.8 give 0.4.
        audioSource.volume = mBGMVolume * volume;
        audioSource.loop = info.isLoop;
        audioSource.Play();

        mBGMRequestVolume[(int)type] = volume;

        return true;
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    public void StopBGM(BGMType type)
    {
        var audioSource = mBGMSources[(int)type];
        audioSource.Stop();
        // Clearing the recorded name lets the same BGM start again on this channel.
        audioSource.clip = null;
        mBGMNames[(int)type] = null;
    }

    /// <summary>
    /// 一時停止
    /// </summary>
    public void PauseBGM(BGMType type)
    {
        var audioSource = mBGMSources[(int)type];
        audioSource.Pause();
    }

    /// <summary>
    /// リソースからSEを再生
    /// </summary>
    /// <param name="seName">登録した名前</param>
    public bool PlaySE(string seName)
    {
        if (Game.Instance.SystemData.IsSE == false)
        {
            return false;
        }

        return PlaySE(seName, 1.0f, false);
    }

    public bool PlayVoice(string voiceName)
    {
        if (Game.Instance.SystemData.IsVoice == false)
        {
            return false;
        }
        // Voices are gated by the voice switch rather than the SE switch, and they take the voice
        // path that clears the pool.
        return PlaySE(voiceName, 1.0f, true);
    }


    /// <summary>
    /// リソースからSEを再生（全体ボリューム適用）
    /// </summary>
    /// <param name="seName">登録した名前</param>
    /// <param name="volume">再生ボリューム(0.0～1.0)</param>
    public bool PlaySE(string seName, float volume, bool isVoice = false)
    {
        // A voice stops and clears every SE source first, even when its name turns out to be
        // unregistered.
        if (isVoice)
        {
            // ボイスを再生するときは他の音を全て消す
            AllSeStop();
        }


        if (mAudioClipInfos.ContainsKey(seName) == false)
        {
            Debug.Log("not register se:" + seName);
            return false;
        }

        // Pool search: the first source that is not playing takes the clip. When all 14 are busy,
        // the sound is dropped and false is returned.
        foreach (var source in mSESources)
        {
            if (source.isPlaying == true)
            {
                continue;
            }

            var info = mAudioClipInfos[seName];

            string path = rootPath + info.resourceName;
            source.clip = Resources.Load(path) as AudioClip;
            // SE volume is applied only at play time, so changing SEVolume does not affect sounds
            // already playing.
            source.volume = mSEVolume * volume;
            source.loop = info.isLoop;
            source.Play();
            return true;
        }

        return false;
    }

    public bool StopSE(string seName)
    {
        if (mAudioClipInfos.ContainsKey(seName) == false)
        {
            Debug.Log("not register se:" + seName);
            return false;
        }

        var info = mAudioClipInfos[seName];

        foreach (var source in mSESources)
        {
            if (source.isPlaying == false)
            {
                continue;
            }

            // 同じ音だったら
            if (source.clip.name != info.resourceName)
            {
                continue;
            }

            // Reached when the loaded clip's name matches the registered resource name; only the
            // first playing source that matches is stopped.
            source.Stop();
            source.clip = null;
            return true;
        }

        return false;
    }

    private void AllSeStop()
    {
        foreach (var source in mSESources)
        {
            source.Stop();
            source.clip = null;
        }

    }

    /// <summary>
    /// BGMマスターボリュームの設定と取得
    /// </summary>
    public float BGMVolume
    {
        set
        {
            mBGMVolume = value;
            // Reapplies master times each channel's last requested volume. A channel that has
            // never played has a request of 0 and stays silent.
            for (int i = 0; i < mBGMSources.Length; ++i)
            {
                mBGMSources[i].volume = mBGMVolume * mBGMRequestVolume[i];
            }
        }

        get
        {
            return mBGMVolume;
        }
    }

    /// <summary>
    /// SEマスターボリュームの設定と取得
    /// </summary>
    public float SEVolume
    {
        set
        {
            mSEVolume = value;
        }

        get
        {
            return mSEVolume;
        }
    }
}
