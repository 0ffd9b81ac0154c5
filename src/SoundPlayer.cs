/*
 * Plays sound effects and background music from one object that survives scene loads. Sound
 * effects are looked up by name in SEAudioClips. Each entry gets a pool of AudioSource components
 * when Init runs, and PlaySE hands out an idle one from that pool. Background music uses a single
 * AudioSource created in Init. Its clips come from BGMAudioClips, or are loaded from an asset
 * bundle by name. Init must run before PlayBGM, because PlayBGMCore uses that source without a
 * null check, and before PlaySE, which returns null while the pools are empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 音の再生を管理
/// </summary>
public class SoundPlayer : SingletonMonoBehaviour<SoundPlayer>
{

    //==================================================================
    // Settings
    //==================================================================

    private const int MAX_SE_NUM_PER_CLIP = 5;

    //==================================================================
    // Member Variables
    //==================================================================

    // currently active audio sources
    private AudioSource _audioBGM;
    /// <summary>
    /// Set by FadeOutBGM and cleared by PlayBGMCore, StopBGM and ChangeBGMProc. The FadeOut
    /// coroutine checks it on every step and quits without stopping when it goes false, so starting
    /// new music cancels a running fade instead of letting the fade stop the new track.
    /// </summary>
    private bool _doFadeOutBGM;

    /// <summary>
    /// Ensures the BGM source and SE pools are created only on the first Init, or again when Init
    /// is called with reset set.
    /// </summary>
    private bool _bInit = false;

    //　ボリュームタイプ
    public enum VOLUME_TYPE
    {
        TITLE,
        CITY,
        BATTLE
    }

    /// <summary>
    /// Starts at TITLE, the enum's zero value. So the first Init with TITLE stops nothing, while a
    /// first Init with CITY or BATTLE runs StopAllSE and StopBGM.
    /// </summary>
    private VOLUME_TYPE _volumeType;

    // audio clips that can get played
    public AudioClipInfo[] SEAudioClips;
    public BGMAudioClipInfo[] BGMAudioClips;

    //==================================================================
    // Settings
    //==================================================================

    /// <summary>
    /// Title 画面のデフォルトのボリューム
    /// </summary>
    public float TitleBGMVolume = 0.5f;
    public float TitleSEVolume = 0.5f;

    /// <summary>
    /// City 画面のデフォルトのボリューム
    /// </summary>
    public float CityBGMVolume = 0.5f;
    public float CitySEVolume = 0.5f;

    /// <summary>
    /// Battle 画面のデフォルトのボリューム
    /// </summary>
    public float BattleBGMVolume = 0.65f;
    public float BattleSEVolume = 0.2f;

    /// <summary>
    /// マスターボリューム
    /// </summary>
    public float BGMMasterVolume = 0.5f;
    /// <summary>
    /// Each source's volume is the current volume times the matching master. For example,
    /// BattleSEVolume 0.2 times SEMasterVolume 0.5 gives 0.1 on every SE started in battle.
    /// </summary>
    public float SEMasterVolume = 0.5f;

    /// <summary>
    /// 現在のSEボリューム
    /// </summary>
    private float _volumeSE;
    public float VolumeSE { get { return _volumeSE; } set { _volumeSE = value; } }

    /// <summary>
    /// 現在のBGMボリューム
    /// </summary>
    private float _volumeBGM;
    public float VolumeBGM { get { return _volumeBGM; } set { _volumeBGM = value; } }



    //==================================================================
    // SEの追加で利用
    //==================================================================
    public void AddOnSE(AudioClip[] clips) 
    {
        // Copies the existing entries and appends one per clip, named after the clip asset. The
        // new entries have no pooled sources until Init creates them, and Init only does that
        // before the first init or with reset. Until then PlaySE finds no idle source for them and
        // returns null.
        List<AudioClipInfo> SEAudioClipsList = new List<AudioClipInfo>();
        SEAudioClipsList.AddRange(SEAudioClips);

        for(int i = 0; i < clips.Length; i++) 
        {
            AudioClipInfo clipinfo = new AudioClipInfo();

            clipinfo.Name = clips[i].name;
            clipinfo.Clip = clips[i];
            SEAudioClipsList.Add(clipinfo);
        }

        SEAudioClips = SEAudioClipsList.ToArray();
    }

    //==================================================================
    // Overrided MonoBehavior
    //==================================================================

    protected override void ChildAwake()
    {
        // If another object with this tag already exists, this copy destroys itself; otherwise it
        // is kept across scene loads.
        GameObject[] obj = GameObject.FindGameObjectsWithTag("SoundPlayer");

        if (obj.Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void Init(VOLUME_TYPE type , bool reset = false)
    {
        // Only VolumeBGM and VolumeSE change here. Sources that are already playing keep their
        // volume until PlaySE, PlayBGMCore or a SetVolume call writes it again.
        switch (type)
        {
            case VOLUME_TYPE.TITLE:

                 VolumeBGM = TitleBGMVolume;
                 VolumeSE = TitleSEVolume;

            break;
            case VOLUME_TYPE.CITY:

                VolumeBGM = CityBGMVolume;
                VolumeSE = CitySEVolume;


            break;
            case VOLUME_TYPE.BATTLE:

                VolumeBGM = BattleBGMVolume;
                VolumeSE = BattleSEVolume;

            break;

            default: break;
        }


        // On a change of type, StopAllSE runs with its default, so SEs played with isPause set
        // keep playing while the BGM stops.
        if (_volumeType != type)
        {
            StopAllSE();
            StopBGM();

            _volumeType = type;
        }


        if (!_bInit || reset)
        {
            // A reset stops the old BGM source but leaves it attached, then adds a fresh source as
            // the one in use.
            if (_audioBGM) { _audioBGM.Stop(); }
            _audioBGM = gameObject.AddComponent<AudioSource>();
            _audioBGM.loop = true;

            // create SE audio sources
            foreach (AudioClipInfo clipInfo in SEAudioClips)
            {
                // Adds MAX_SE_NUM_PER_CLIP (5) sources to each entry's list without clearing it,
                // so each reset grows every pool by five more components.
                clipInfo.Init(gameObject);  // preallocate sources
            }

            _bInit = true;

        }

    }

    // Update is called once per frame
    void Update()
    {
    }

    //==================================================================
    // SE再生系
    //==================================================================

    /// <summary>
    /// 指定のガイド音声を再生する
    /// </summary>
    public AudioSource PlaySE(string name, bool loop = false, bool bCheckDuplicate = true, bool isPause = false )
    {
        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            if (!clipInfo.Name.Equals(name))
            {
                continue;
            }

            // Counts requests per clip. With bCheckDuplicate false, only the request that brings
            // the count to 1 can play. For example, count 0 becomes 1 and plays; the next call
            // makes it 2 and returns null until StopSE or StopAllSE lowers it.
            clipInfo._nPlayNum++;

            if (clipInfo._nPlayNum == 1 || bCheckDuplicate == true)
            {
                if (clipInfo.Clip == null)
                {
                    return null;
                }

                // 1フレ518で同じSEは再生しない
                if (clipInfo._listSources.Exists(si => si._audio.isPlaying && si._audio.time == 0))
                {
                    return null;
                }
 
                // 再生していない SE を再生する
                foreach (SEInfo se in clipInfo._listSources.FindAll(si => !si._audio.isPlaying && si._audio.time == 0))
                {
                    se._audio.loop = loop;
                    se._audio.volume = VolumeSE * SEMasterVolume;
                    se._audio.clip = clipInfo.Clip;
                    se._audio.Play();
                    se._isPause = false;
                    // The isPause argument marks the source so that StopAllSE without isAllStop
                    // leaves it running.
                    se._isPauseIgnore = isPause;

                    return se._audio;
                }
            }

            // Stops after the first entry with this name, so a later entry with the same name is
            // never played.
            break;
        }
        return null;
    }
    
    /// <summary>
    /// 指定のガイド音声を停止する
    /// </summary>
    public void StopSE(string clipName, bool bIgnoreCheck = true)
    {
        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            if (!clipInfo.Name.Equals(clipName))
            {
                continue;
            }

            // With bIgnoreCheck false, the clip stops only when the count reaches zero. Two PlaySE
            // calls followed by one StopSE leave it playing. When it does stop, all of the clip's
            // sources stop, including pause-ignored ones.
            clipInfo._nPlayNum--;
            if (clipInfo._nPlayNum <= 0 || bIgnoreCheck == true)
            {
                clipInfo._nPlayNum = 0;
                foreach (SEInfo se in clipInfo._listSources)
                {
                    se._audio.Stop();
                    se._isPause = false;
                }
            }
            break;
        }
    }

    /// <summary>
    /// SEをすべて停止とする
    /// </summary>
    public void StopAllSE( bool isAllStop = false  )
    {
        // Every counter is reset, even for clips whose sources are skipped below as pause-ignored.
        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            clipInfo._nPlayNum = 0;
            foreach (SEInfo se in clipInfo._listSources)
            {
                if (isAllStop == false && se._isPauseIgnore == true)
                {
                    continue;
                }
                se._audio.Stop();
                se._isPause = false;
            }
        }
    }

    /// <summary>
    /// SEを徐々に下げる
    /// </summary>
    public void FadeOutSE(string clipName, float fadeTime, bool bIgnoreCheck = true)
    {
        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            if (!clipInfo.Name.Equals(clipName))
            {
                continue;
            }

            clipInfo._nPlayNum--;
            if (clipInfo._nPlayNum <= 0 || bIgnoreCheck == true)
            {
                clipInfo._nPlayNum = 0;
                // Starts one FadeOutUpdate coroutine per source that is playing. The count rule is
                // the same as in StopSE.
                foreach (SEInfo se in clipInfo._listSources.FindAll(si => si._audio.isPlaying))
                {
                    se._fadeOutTime = fadeTime;
                    StartCoroutine("FadeOutUpdate", se);
                }
            }
            break;
        }
    }

    /// <summary>
    /// エフェクトの徐々に下げる
    /// </summary>
    private IEnumerator FadeOutUpdate(SEInfo se )
    {
        float ct = 0;
        // The volume falls linearly from its starting value to zero over _fadeOutTime seconds. For
        // example, 0.1 over 1 s is about 0.05 after 0.5 s. A fade time of zero or less skips the
        // loop, so the source stops at once.
        float initialTime = se._audio.volume;

        while (se._fadeOutTime > ct)
        {
            // 徐々に0へ下げる
            se._audio.volume = Mathf.Lerp(initialTime, 0, ct / se._fadeOutTime);
            ct += Time.deltaTime;

            yield return new WaitForSeconds(Time.deltaTime);
        }
        se._fadeOutTime = 0;
        se._audio.Stop();

        yield return 0;
    }

    //==================================================================
    // BGM系
    //==================================================================
    /// <summary>
    /// 指定のBGMを再生する
    /// </summary>
    public AudioSource PlayBGM(string name, bool loop= true )
    {
        // Prefers an entry from BGMAudioClips. Otherwise it builds one from the asset bundle path
        // "Sound/BGM/<name>". That entry is not stored, so the same name is loaded again on the
        // next call. A failed load only logs, and PlayBGMCore then returns null.
        var clipInfo = IsCheckClipInfo(name);   // ロード済みの場合はそれを取得、無ければ再読み込みを行う

        if (clipInfo == null)
        {
            clipInfo = new BGMAudioClipInfo();
            clipInfo.Name = name;
            clipInfo.Clip = TelretiaAssetBundle.BlokingLoad("Sound/BGM/" + name, name) as AudioClip;

            if (clipInfo.Clip == null)
            {
                Debug.Log("Can not load BGM " + name);
            }     
        }
        else if (clipInfo.Clip == null)
        {
            Debug.Log("Can not load Sound " + name);
        }
        return PlayBGMCore(clipInfo, loop);
    }

    private BGMAudioClipInfo IsCheckClipInfo(string name)
    {
        // Skips null entries and entries without a name, and returns the first exact match.
        foreach (BGMAudioClipInfo clipInfo in BGMAudioClips)
        {
            if (clipInfo == null)
            {
                continue;
            }
            if (string.IsNullOrEmpty(clipInfo.Name))
            {
                continue;
            }
            if (!clipInfo.Name.Equals(name))
            {
                continue;
            }
            return clipInfo;
        }
        return null;
    }

    private AudioSource PlayBGMCore(BGMAudioClipInfo clipInfo, bool loop = true )
    {
        if (clipInfo.Clip == null)
        {
            return null;
        }

        // Clearing the flag before the new clip starts cancels any running FadeOut. The volume is
        // written again because a fade may have left it lowered.
        _doFadeOutBGM = false;
        _audioBGM.Stop();
        _audioBGM.clip = clipInfo.Clip;
        _audioBGM.volume = VolumeBGM * BGMMasterVolume;
        _audioBGM.loop = loop;
        _audioBGM.Play();

        return _audioBGM;
    }

    /// <summary>
    /// BGMを停止とする
    /// </summary>
    public void StopBGM()
    {
        if (_audioBGM)
        {
            _audioBGM.Stop();
        }
        // Also cancels a fade in progress, so its coroutine ends without a further Stop.
        _doFadeOutBGM = false;
    }

    /// <summary>
    /// BGMを徐々に下げる
    /// </summary>
    public void FadeOutBGM(float fadeTime = 1.0f)
    {
        // Each call starts another coroutine, and all of them share the one flag. Overlapping
        // fades keep running until their own time ends or something clears the flag.
        _doFadeOutBGM = true;
        StartCoroutine("FadeOut", fadeTime);
    }

    /// <summary>
    /// エフェクトの徐々に下げる
    /// </summary>
    private IEnumerator FadeOut( float seconds )
    {
        float ct = 0;
        // Fades from the volume at the start. For example, BattleBGMVolume 0.65 times master 0.5
        // gives 0.325, which is about 0.1625 halfway through a 0.5 s fade.
        float initialTime = _audioBGM.volume;

        while (seconds > ct && _doFadeOutBGM)
        {
            // 徐々に0へ下げる
            _audioBGM.volume = Mathf.Lerp(initialTime, 0, ct / seconds);
            ct += Time.deltaTime;

            yield return new WaitForSeconds(Time.deltaTime);

        }
        // Stops only when the fade ran to the end rather than being cancelled by new music or
        // StopBGM.
        if (_doFadeOutBGM)
        {
            _audioBGM.Stop();
        }

        yield return 0;
    }

    /// <summary>
    /// BGM 変更処理
    /// 　※バックグラウンドで実行
    /// 　BGM 停止処理から BGM 再生処理まで １秒かかるのでそれを戻す
    /// </summary>
    public void ChangeBGM(string name)
    {
        StartCoroutine ("ChangeBGMProc", name);
    }

    /// <summary>
    /// BGM 変更処理
    /// 　※バックグラウンドで実行
    /// 　BGM 停止処理から BGM 再生処理まで １秒かかるのでそれを戻す
    /// </summary>
    private IEnumerator ChangeBGMProc(string name)
    {
        // Fades out over 0.5 s and then plays the new track. The flag is cleared here as well,
        // because PlayBGMCore returns before touching it when the clip is missing.
        float time = 0.5f;

        FadeOutBGM(time);

        yield return new WaitForSeconds(time);

        _doFadeOutBGM = false;

        PlayBGM(name);
    }

    //==================================================================
    // ポーズ
    //==================================================================

    /// <summary>
    /// SEをポーズとする
    /// </summary>
    public void Pause(string[] ignoreSE = null)
    {
        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            // Clips named in ignoreSE are left alone. Only sources that are playing are paused and
            // marked, so Resume restarts just those.
            if (ignoreSE != null)
            {
                bool bExist = false;
                foreach (string name in ignoreSE)
                {
                    if (clipInfo.Name.Equals(name))
                    {
                        bExist = true;
                        break;
                    }
                }
                if (bExist)
                {
                    continue;
                }
            }

            foreach (SEInfo se in clipInfo._listSources.FindAll(si => si._audio.isPlaying))
            {
                se._audio.Pause();
                se._isPause = true;
            }
        }
    }

    /// <summary>
    /// 指定した SE をポーズとする
    /// </summary>
    public void Pause(string clipName)
    {
        // Unlike StopSE, there is no break here, so every entry with this name is paused.
        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            if (!clipInfo.Name.Equals(clipName))
            {
                continue;
            }

            foreach (SEInfo se in clipInfo._listSources.FindAll(si => si._audio.isPlaying))
            {
                se._audio.Pause();
                se._isPause = true;
            }
        }
    }

    /// <summary>
    /// ポーズしている音再生を解除する
    /// </summary>
    public void Resume()
    {
        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            // Only sources marked by Pause are restarted. Stop calls clear the mark, so stopped
            // sounds are not brought back.
            foreach (SEInfo se in clipInfo._listSources.FindAll(si => si._isPause))
            {
                se._audio.Play();
                se._isPause = false;
            }
        }
    }

    /// <summary>
    /// BGMをポーズとする
    /// </summary>
    public void PauseBGM()
    {
        // No paused state is recorded for the BGM. ResumeBGM plays whenever the source is not
        // playing, so it also restarts music stopped by StopBGM or a finished fade.
        if (_audioBGM && _audioBGM.isPlaying)
        {
            _audioBGM.Pause();
        }
    }

    /// <summary>
    /// ポーズしているBGMを再生する
    /// </summary>
    public void ResumeBGM()
    {
        if (_audioBGM && !_audioBGM.isPlaying)
        {
            _audioBGM.Play();
        }
    }

    //==================================================================
    // ボリューム
    //==================================================================
    /// <summary>
    /// SE のボリュームを変更する
    /// </summary>
    public void SetSEVolume(float volume)
    {
        // Writes the new level to every pooled source, idle or not. PlaySE applies the same
        // product again when it starts a source.
        VolumeSE = volume;

        foreach (AudioClipInfo clipInfo in SEAudioClips)
        {
            foreach (SEInfo se in clipInfo._listSources)
            {
                se._audio.volume = VolumeSE * SEMasterVolume;
            }
        }
    }

    /// <summary>
    /// BGM のボリュームを変更する
    /// </summary>
    public void SetBGMVolume(float volume)
    {
        VolumeBGM = volume;
        if (_audioBGM)
        {
            _audioBGM.volume = VolumeBGM * BGMMasterVolume;
        }
    }

    /// <summary>
    /// SE のマスターボリュームを変更する
    /// </summary>
    public void SetSEMasterVolume(float volume)
    {
        SEMasterVolume = volume;
        // Re-applies the stored current SE volume so the new master takes effect on every source.
        SetSEVolume( _volumeSE );
    }

    /// <summary>
    /// BGM のマスターボリュームを変更する
    /// </summary>
    public void SetBGMMasterVolume(float volume)
    {
        BGMMasterVolume = volume;
        // Re-applies the stored current BGM volume with the new master.
        SetBGMVolume(_volumeBGM );
    }

    //==================================================================
    // 保険 ( 本来は名前で管理すべきだけど )
    //==================================================================
    public AudioSource PlaySE_UI( int seNo )
    {
        // Pads the number to three digits: 7 gives "SE_007" and 42 gives "SE_042". The sound plays
        // once, with the duplicate check on and not marked pause-ignored.
        string particleName = "SE_" + seNo.ToString ( "D3" );
        return PlaySE( particleName , false, true, false);
    }

    /// <summary>
    /// 再生中BGM名を取得する
    /// </summary>
    public string GetPlayingBGMClip()
    {
        // A paused or stopped track counts as not playing and gives an empty string.
        if ((_audioBGM != null) && (_audioBGM.clip != null) && (_audioBGM.isPlaying))
        {
            return _audioBGM.clip.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// SEの実体用
    /// </summary>
    public class SEInfo
    {
        /// <summary>
        /// Each SEInfo adds one more AudioSource component to the given object, so the pool size
        /// per clip equals the number of components added for it.
        /// </summary>
        public SEInfo(GameObject gameObject)
        {
            _audio = gameObject.AddComponent<AudioSource>();
            _fadeOutTime = 0.0f;
            _isPause = false;
            _isPauseIgnore = false;
        }

        // 再生管理用
        private AudioSource m_audio;
        public AudioSource _audio { get { return m_audio; } set { m_audio = value; } }

        private float m_fadeOutTime;
        public float _fadeOutTime { get { return m_fadeOutTime; } set { m_fadeOutTime = value; } }

        private bool m_isPause;
        public bool _isPause { get { return m_isPause; } set { m_isPause = value; } }

        private bool m_isPauseIgnore;
        public bool _isPauseIgnore { get { return m_isPauseIgnore; } set { m_isPauseIgnore = value; } }
    }

    /// <summary>
    /// Only Name and Clip are serialized public fields for editing. The pool, limit and counter
    /// live in private fields filled at run time.
    /// </summary>
    [Serializable]
    public class AudioClipInfo
    {
        public string Name;
        public AudioClip Clip;

        private int m_nPlayNumMax;
        /// <summary>
        /// Set by Init to MAX_SE_NUM_PER_CLIP and used as the number of sources Init creates.
        /// </summary>
        public int _nPlayNumMax { get { return m_nPlayNumMax; } set { m_nPlayNumMax = value; } }

        private List<SEInfo> m_listSources = new List<SEInfo>();
        public List<SEInfo> _listSources { get { return m_listSources; } set { m_listSources = value; } }

        private int m_nPlayNum;
        /// <summary>
        /// Raised by PlaySE and lowered by StopSE and FadeOutSE, with a floor of zero. StopAllSE
        /// resets it.
        /// </summary>
        public int _nPlayNum { get { return m_nPlayNum; } set { m_nPlayNum = value; } }

        //　初期化
        public void Init(GameObject parent)
        {
            _nPlayNumMax = MAX_SE_NUM_PER_CLIP;
            _nPlayNum = 0;

            for (int i = 0; i < _nPlayNumMax; i++)
            {
                SEInfo si = new SEInfo(parent);
                _listSources.Add(si);
            }
        }
    }

    /// <summary>
    /// Pairs a name with a clip and holds no sources of its own. All BGM plays through the single
    /// shared BGM source.
    /// </summary>
    [Serializable]
    public class BGMAudioClipInfo
    {
        public string Name;
        public AudioClip Clip;
    }
}
