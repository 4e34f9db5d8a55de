/*
 * Plays background music, sound effects and voice clips chosen by name or by list index, through
 * AudioSource components that this object adds to itself on Awake. Background music uses two
 * sources: slot 0 is the audible track, and slot 1 takes the incoming track during a crossfade and
 * is swapped into slot 0 when the crossfade ends. Effects take the first idle source of six, and
 * voice has one source, so a request is silently dropped when every source is busy. Fade-in and
 * crossfade are advanced frame by frame in Update through shared timer fields, and each string
 * overload resolves a name to an index and defers to the index overload, which checks the range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// サウンドデータ
/// </summary>
[Serializable]
public class SoundData
{
	/// <summary>
	/// サウンド名
	/// </summary>
	public string Nmae;
	/// <summary>
	/// サウンドデータ
	/// </summary>
	public AudioClip Clip;
}
/// <summary>
/// サウンドマネージャークラス
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>SoundManagerのインスタンス</summary>
	private static SoundManager mInstance;

	/// <summary>BGMのリスト</summary>
	public List<SoundData> BgmSound = new List<SoundData>();
	/// <summary>SEのリスト</summary>
	public List<SoundData> SeSound = new List<SoundData>();
	/// <summary>ボイスのリスト</summary>
	public List<SoundData> VoiceSound = new List<SoundData>();


	/// <summary>
	/// Slot 0 is the track reported, paused, resumed and faded in; slot 1 only carries the incoming
	/// clip until a crossfade finishes and the two are swapped.
	/// </summary>
	private AudioSource[] mBgmSources = new AudioSource[2];
	private AudioSource[] mSeSources = new AudioSource[6];
    private AudioSource[] mVoiceSources = new AudioSource[1];
    private AudioListener mListener;

	private float mBgmVolume = 1f;
	private float mSeVolume = 1f;
    private float mVoiceVolume = 1f;

    private bool mPauseBgm = false;
	private bool mBgmMute = false;
	private bool mSeMute = false;
    private bool mVoiceMute = false;

    /// <summary>
    /// Set for the length of a crossfade; the public IsFadePlay returns this flag, so most BGM
    /// calls refuse to run while it is set.
    /// </summary>
    private bool mCrossfad = false;
    /// <summary>
    /// Set for the length of a fade-in; Update checks it before the crossfade flag, so a fade-in
    /// takes precedence.
    /// </summary>
    private bool mFad = false;

    /// <summary>
    /// Seconds since the current fade or crossfade began, reset to zero when one starts.
    /// </summary>
    private float mDeltaTime = 0;
    /// <summary>
    /// Total length of the current transition: fade time plus either the silent lead-in or the
    /// crossfade offset.
    /// </summary>
    private float mFadTime;
    private float mCrossfadTime;
    /// <summary>
    /// Volume change per second, the target BGM volume divided by the fade time.
    /// </summary>
    private float mdivisionVolume;

    // 音が減衰する時の時間
    private float mSilentTime;

    /// <summary>
    /// SoundManagerのインスタンス
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            // Cached lazily; the first call searches the scene, so the getter can still return
            // null if no SoundManager exists.
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<SoundManager>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// SoundManagerのインスタンスデータを破壊しない
    /// </summary>
    public bool IsDontDestroy = true;

    /// <summary>
    /// クロスフェードの最中かどうか
    /// </summary>
    /// <returns>クロスフェードの最中である場合はtrue</returns>
    public bool IsFadePlay()
    {
        // Reports crossfades only, not fade-ins; IsFadeInPlay covers those.
        return mCrossfad;
    }

    /// <summary>
    /// フェードインの最中かどうか
    /// </summary>
    /// <returns>フェードインの最中である場合はtrue</returns>
    public bool IsFadeInPlay()
    {
        return mFad;
    }

    /// <summary>
    /// 再生中のBGM名を取得する
    /// </summary>
    /// <returns>再生中のBGM名かnull</returns>
    public string GetBGMClipName()
    {
        // Matches the clip in slot 0 against the registered list by reference and returns that
        // entry's name.
        return (mBgmSources[0].clip == null) ? null : BgmSound.Find((item) => item.Clip == mBgmSources[0].clip).Nmae;
    }

    /// <summary>
    /// 再生中のBGMのインデックスを取得する
    /// </summary>
    /// <returns>再生中のBGMのインデックスか-1</returns>
    public int GetBGMClipIndex()
    {
        // Returns -1 both when no clip is loaded and when the loaded clip is not in BgmSound.
        return (mBgmSources[0].clip == null) ? -1 : BgmSound.FindIndex((item) => item.Clip == mBgmSources[0].clip);
    }

    private void Awake()
	{
		//先に残っているSoundManagerがあれば、こちらは使わない
		if (Instance != this)
		{
			// Only this component is removed, not its GameObject, so the instance found first
			// keeps its role.
			Destroy(this);
			return;
		}

		//全てのBGM、SEを同時に再生できるように配列へ格納する
		for (int i = 0; i < mBgmSources.Length; ++i)
        {
			// Every BGM source loops; effect and voice sources below play once.
			mBgmSources[i] = gameObject.AddComponent<AudioSource>();
			mBgmSources[i].playOnAwake = false;
			mBgmSources[i].loop = true;
		}
		
		for (int i = 0; i < mSeSources.Length; i++)
		{
			mSeSources[i] = gameObject.AddComponent<AudioSource>();
			mSeSources[i].playOnAwake = false;
			mSeSources[i].loop = false;
		}

        for (int i = 0; i < mVoiceSources.Length; ++i)
        {
            mVoiceSources[i] = gameObject.AddComponent<AudioSource>();
            mVoiceSources[i].playOnAwake = false;
            mVoiceSources[i].loop = false;
        }

        // The manager supplies a listener only when the scene has none.
        mListener = FindObjectOfType<AudioListener>();

		//Scene上にAudioListenerが無い場合はアタッチする
		if (!mListener)
        {
			mListener = gameObject.AddComponent<AudioListener>();
		}

		//自オブジェクトの破棄を禁止
		if (IsDontDestroy)
		{
			// Keeps the sources and the clip lists alive across scene loads.
			DontDestroyOnLoad(gameObject);
		}
	}

    private void Update()
    {
        if (mFad == true)
        {
            float deltaTime = Time.deltaTime;
            mDeltaTime += deltaTime;

            // At the end of the transition the volume snaps to the stored BGM volume, so rounding
            // in the per-frame steps does not accumulate.
            if (mDeltaTime >= mFadTime)
            {
                mBgmSources[0].volume = mBgmVolume;
                mFad = false;
            }

            // Example: fadtime 10, silenttime 2, volume 1 gives a rate of 0.1 per second; the
            // track stays silent for 2 seconds, then rises 0.1 each second and is set to 1 at 12
            // seconds.
            if (mFad == true && mSilentTime <= mDeltaTime)
            {
                float volume = mBgmSources[0].volume + mdivisionVolume * deltaTime;
                mBgmSources[0].volume = Mathf.Clamp(volume, 0, 1f);
            }
        }
        else if (mCrossfad == true)
        {
            float deltaTime = Time.deltaTime;
            mDeltaTime += deltaTime;

            // When the transition ends, the incoming source becomes slot 0 and the outgoing one is
            // stopped, so slot 0 again holds the audible track.
            if (mDeltaTime >= mFadTime)
            {
                //配列の入れ替え
                var temp = mBgmSources[0];
                mBgmSources[0] = mBgmSources[1];
                mBgmSources[1] = temp;

                //クロスフェードが終了したらstopする
                mBgmSources[1].Stop();
                mBgmSources[0].volume = mBgmVolume;
                mCrossfad = false;
            }

            if (mCrossfad)
            {
                // The outgoing track starts fading at once; the incoming one waits until the
                // crossfade offset has passed.
                float volume = mBgmSources[0].volume - (mdivisionVolume * deltaTime);
                mBgmSources[0].volume = Mathf.Clamp(volume, 0, 1f);

                // Example: fadtime 10, crosstime 4, volume 1 gives 0.1 per second; the old track
                // drops from the start, the new one rises from 4 seconds, and at 14 seconds they
                // swap.
                if (mDeltaTime >= mCrossfadTime)
                {
                    volume = mBgmSources[1].volume + mdivisionVolume * deltaTime;
                    mBgmSources[1].volume = Mathf.Clamp(volume, 0, 1f);
                }
            }
        }
    }

    /// <summary>
    /// BGMをフェードインで再生する
    /// </summary>
    public void PlayFadInBGM(string name, float fadtime = 10f, float silenttime = 0f)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        int index = BgmSound.FindIndex((item1) => item1.Nmae == name);

        PlayFadInBGM(index, fadtime, silenttime);
    }

    /// <summary>
    /// BGMをフェードインで再生する
    /// </summary>
    public void PlayFadInBGM(int index, float fadtime = 10f, float silenttime = 0f)
    {
        if (IsFadePlay() == true)
        {
            return;
        }

        // Negative durations are rejected; zero is not checked here.
        if(fadtime < 0 || silenttime < 0)
        {
            return;
        }

        if (0 > index || BgmSound.Count <= index)
        {
            return;
        }

        // Requesting the clip already in slot 0 does nothing, so a playing track is not restarted
        // from silence.
        if (mBgmSources[0].clip == BgmSound[index].Clip)
        {
            return;
        }

        // The fade finishes only after the silent lead-in plus the fade itself.
        mFadTime = fadtime + silenttime;

        mSilentTime = silenttime;
        mDeltaTime = 0;

        // The rate is computed from the volume at call time, so it reaches the stored BGM volume
        // in fadtime seconds.
        mdivisionVolume = mBgmVolume / fadtime;

        mBgmSources[0].Stop();
        mBgmSources[0].clip = BgmSound[index].Clip;
        // The new clip starts at zero volume and Update raises it.
        mBgmSources[0].volume = 0f;
        mBgmSources[0].Play();

        mFad = true;
    }

    /// <summary>
    /// BGMをクロスフェードで再生する
    /// </summary>
    public void PlayCrossfadBGM(string name, float fadtime = 10f, float crosstime = 10f)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        int index = BgmSound.FindIndex((item1) => item1.Nmae == name);

        PlayCrossfadBGM(index, fadtime, crosstime);
    }

    /// <summary>
    /// BGMをクロスフェードで再生する
    /// </summary>
    public void PlayCrossfadBGM(int index, float fadtime = 10f, float crosstime = 10f)
    {
        if (IsFadePlay())
        {
            return;
        }

        if (IsFadeInPlay())
        {
            return;
        }

        // A crossfade needs a track currently playing in slot 0 to fade out from.
        if (mBgmSources[0].clip == null || !mBgmSources[0].isPlaying)
        {
            return;
        }

        // The crossfade offset may not exceed the fade time, so the incoming track starts rising
        // while the old one is still fading.
        if (fadtime < 0 || crosstime < 0 || fadtime < crosstime)
        {
            return;
        }

        if (0 > index || BgmSound.Count <= index)
        {
            return;
        }

        if(mBgmSources[0].clip == BgmSound[index].Clip)
        {
            return;
        }

        mFadTime = fadtime + crosstime;

        mCrossfadTime = crosstime;
        mDeltaTime = 0;

        mdivisionVolume = mBgmVolume / fadtime;

        mBgmSources[1].Stop();
        // The incoming clip starts silently in slot 1; Update raises it after the offset.
        mBgmSources[1].clip = BgmSound[index].Clip;
        mBgmSources[1].volume = 0f;
        mBgmSources[1].Play();

		mCrossfad = true;
	}

	/// <summary>
	/// BGMを再生する
	/// </summary>
	public void PlayBGM()
	{
        if (IsFadePlay())
        {
            return;
        }

        // Resumes only after PauseBGM; otherwise it does nothing, and it resets the volume to the
        // stored level.
        if (mPauseBgm)
		{
			mBgmSources[0].Play();
			mBgmSources[0].volume = mBgmVolume;
			mPauseBgm = false;
		}
	}

	/// <summary>
	/// SoundManagerに登録してあるBGMを再生する
	/// </summary>
	/// <param name="name">再生したいBGMの名前</param>
	public void PlayBGM(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		int index = BgmSound.FindIndex((item1) => item1.Nmae == name);

		PlayBGM(index);
	}

	/// <summary>
	/// SoundManagerに登録してあるBGMを再生する
	/// </summary>
	/// <param name="index">再生したいBGMのインデックス</param>
	public void PlayBGM(int index)
	{
        if (IsFadePlay())
        {
            return;
        }

        if (0 > index || BgmSound.Count <= index)
		{
			return;
		}

		//BGMのリストに登録されている音楽と一緒であったら、音楽が流れているかどうかを判定する
		if (mBgmSources[0].clip == BgmSound[index].Clip)
		{
			if (!mBgmSources[0].isPlaying)
			{
				PlayBGM();
			}
			return;
		}

		mBgmSources[0].Stop();
		mBgmSources[0].clip = BgmSound[index].Clip;
		// A direct play uses the full stored volume with no fade.
		mBgmSources[0].volume = mBgmVolume;
		mBgmSources[0].Play();
	}

	/// <summary>
	/// 全てのBGMを止める
	/// </summary>
	public void StopAllBGM()
	{
		for (int i = 0; i < mBgmSources.Length; ++i)
		{
			mBgmSources[i].Stop();
			// Clearing the clips makes GetBGMClipName and GetBGMClipIndex report no track.
			mBgmSources[i].clip = null;
			mBgmSources[i].volume = mBgmVolume;
            mCrossfad = false;
        }
	}

	/// <summary>
	/// BGMを止める
	/// </summary>
	public void StopBGM()
	{
		// Only slot 0 is stopped and cleared.
		mBgmSources[0].Stop();
		mBgmSources[0].clip = null;
	}

	/// <summary>
	/// BGMを一時停止する
	/// </summary>
	public void PauseBGM()
	{
        if(IsFadePlay())
        {
            return;
        }

		// Records the pause so that the no-argument PlayBGM knows to resume.
		mPauseBgm = true;

		for (int i = 0; i < mBgmSources.Length; ++i)
		{
			mBgmSources[0].Pause();
		}
	}

	/// <summary>
	/// SoundManagerに登録してあるSEを再生する
	/// </summary>
	/// <param name="name">再生したいSEの名前</param>
	public void PlaySE(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}


		int index = SeSound.FindIndex((item1) => item1.Nmae == name);

		PlaySE(index);
	}

	/// <summary>
	/// SoundManagerに登録してあるSEを再生する
	/// </summary>
	/// <param name="index">再生したいSEのインデックス</param>
	public void PlaySE(int index)
	{
		if (0 > index || SeSound.Count <= index)
		{
			return;
		}

		// Takes the first idle source; with all six busy the effect is not played.
		for (int i = 0; i < mSeSources.Length; ++i)
		{
			if (!mSeSources[i].isPlaying)
			{
				mSeSources[i].clip = SeSound[index].Clip;
				mSeSources[i].Play();
				return;
			}
		}
	}

	/// <summary>
	/// SEを遅延再生する
	/// </summary>
	public void PlaySE(string name,  float delay)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		int index = SeSound.FindIndex((item1) => item1.Nmae == name);

		PlaySE(index, delay);
	}

	/// <summary>
	/// SEを遅延再生する
	/// </summary>
	public void PlaySE(int index, float delay)
	{
		if (0 > index || SeSound.Count <= index)
		{
			return;
		}

		for (int i = 0; i < mSeSources.Length; ++i)
		{
			if (!mSeSources[i].isPlaying)
			{
				mSeSources[i].clip = SeSound[index].Clip;
				// Same source choice as PlaySE, but the clip starts after the given delay in
				// seconds.
				mSeSources[i].PlayDelayed(delay);
				return;
			}
		}
	}
	/// <summary>
	/// 指定した効果音が再生中であるかどうかを確認する
	/// </summary>
	public bool IsPlayingSE(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}

		int index = SeSound.FindIndex((item1) => item1.Nmae == name);

		return IsPlayingSE(index);
	}

	/// <summary>
	/// 指定した効果音が再生中であるかどうかを確認する
	/// </summary>
	public bool IsPlayingSE(int index)
	{
		if (0 > index || SeSound.Count <= index)
		{
			return false;
		}

		for (int i = 0; i < mSeSources.Length; ++i)
		{
            // A source counts only if it holds the same clip reference and is still playing.
            if (SeSound[index].Clip == mSeSources[i].clip && mSeSources[i].isPlaying)
            {
                return true;
            }
        }

		return false;
	}
	/// <summary>
	/// 指定した効果音を止める
	/// </summary>
	public void StopSE(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		int index = SeSound.FindIndex((item1) => item1.Nmae == name);

		StopSE(index);
	}

	/// <summary>
	/// 指定した効果音を止める
	/// </summary>
	public void StopSE(int index)
	{
		if (0 > index || SeSound.Count <= index)
		{
			return;
		}

		for (int i = 0; i < mSeSources.Length; ++i)
		{
            // Stops the first source holding this clip, playing or not, and clears it so later
            // lookups do not match it.
            if (mSeSources[i].clip == SeSound[index].Clip)
            {
                mSeSources[i].Stop();
                mSeSources[i].clip = null;
                return;
            }
        }
	}

	/// <summary>
	/// 全ての効果音を止める
	/// </summary>
	public void StopAllSE()
	{
		for (int i = 0; i < mSeSources.Length; ++i)
		{
			mSeSources[i].Stop();
			mSeSources[i].clip = null;
		}
	}

	/// <summary>
	/// ボタン押下音再生
	/// </summary>
	public void PlayButtonSE()
	{
		// Plays the effect registered under this name; nothing happens if no entry in SeSound has
		// it.
		PlaySE("SE_Yes");
	}

	/// <summary>
	/// ボタン押下音を止める
	/// </summary>
	public void StopButtonSE()
	{
		StopSE("SE_Yes");
	}


    /// <summary>
    /// SoundManagerに登録してあるボイスを再生する
    /// </summary>
    /// <param name="name">再生したいボイスの名前</param>
    public void PlayVoice(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }


        int index = VoiceSound.FindIndex((item1) => item1.Nmae == name);

        PlayVoice(index);
    }

    /// <summary>
    /// SoundManagerに登録してあるボイスを再生する
    /// </summary>
    /// <param name="index">再生したいボイスのインデックス</param>
    public void PlayVoice(int index)
    {
        if (0 > index || VoiceSound.Count <= index)
        {
            return;
        }

        for (int i = 0; i < mVoiceSources.Length; ++i)
        {
            // With one voice source, a new voice is ignored while another is playing.
            if (!mVoiceSources[i].isPlaying)
            {
                mVoiceSources[i].clip = VoiceSound[index].Clip;
                mVoiceSources[i].Play();
                return;
            }
        }
    }

    /// <summary>
    /// 指定したボイスを止める
    /// </summary>
    public void StopVoice(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		int index = VoiceSound.FindIndex((item1) => item1.Nmae == name);

		StopVoice(index);
	}

	/// <summary>
	/// 指定したボイスを止める
	/// </summary>
	public void StopVoice(int index)
	{
		if (0 > index || VoiceSound.Count <= index)
		{
			return;
		}

		for (int i = 0; i < mVoiceSources.Length; ++i)
		{            
			// Matches by clip reference and clears the source after stopping it.
			if (mVoiceSources[i].clip == VoiceSound[index].Clip)
			{
				mVoiceSources[i].Stop();
				mVoiceSources[i].clip = null;
				return;
			}
		}
	}

	/// <summary>
	/// 全てのボイスを止める
	/// </summary>
	public void StopAllVoice()
	{
		for (int i = 0; i < mVoiceSources.Length; ++i)
		{
			mVoiceSources[i].Stop();
			mVoiceSources[i].clip = null;
		}
	}
	/// <summary>
	/// BGMのボリュームを設定する
	/// </summary>
	public void SetBgmVolume(float volume)
	{
        // Blocked during a crossfade, when Update sets the volume at the end of the crossfade.
        if (IsFadePlay() == true)
        {
            return;
        }

        // Values outside 0 to 1 are clamped and then applied to both BGM sources.
        mBgmVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
		for (int i = 0; i < mBgmSources.Length; ++i)
		{
			mBgmSources[i].volume = mBgmVolume;
		}
	}

	/// <summary>
	/// BGMのボリュームを取得する
	/// </summary>
	public float GetBgmVolume()
	{
		return mBgmVolume;
	}

	/// <summary>
	/// BGMのミュートを設定する
	/// </summary>
	public void SetBgmMute(bool mute)
	{
		mBgmMute = mute;
		for (int i = 0; i < mBgmSources.Length; ++i)
		{
			// Mute applies to both BGM sources, so a crossfade stays silent as well.
			mBgmSources[i].mute = mBgmMute;
		}
	}

	/// <summary>
	/// BGMのミュートを取得する
	/// </summary>
	public bool GetBgmMute()
	{
		return mBgmMute;
	}

	/// <summary>
	/// 効果音のボリュームを設定する
	/// </summary>
	public void SetSeVolume(float volume)
	{
		// The volume is kept on each source, so clips assigned later also play at this level.
		mSeVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
		for (int i = 0; i < mSeSources.Length; ++i)
		{
			mSeSources[i].volume = mSeVolume;
		}
	}

	/// <summary>
	/// 効果音のボリュームを取得する
	/// </summary>
	public float GetSeVolume()
	{
		return mSeVolume;
	}

	/// <summary>
	/// 効果音のミュートを設定する
	/// </summary>
	public void SetSeMute(bool mute)
	{
		mSeMute = mute;
		for (int i = 0; i < mSeSources.Length; ++i)
		{
			// Each effect source keeps its mute state when a new clip is assigned to it.
			mSeSources[i].mute = mSeMute;
		}
	}

	/// <summary>
	/// 効果音のミュートを取得する
	/// </summary>
	public bool GetSeMute()
	{
		return mSeMute;
	}

    /// <summary>
    /// ボイスのボリュームを設定する
    /// </summary>
    public void SetVoiceVolume(float volume)
    {
        // Clamped to 0 to 1 and stored on the voice source.
        mVoiceVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
        for (int i = 0; i < mVoiceSources.Length; ++i)
        {
            mVoiceSources[i].volume = mVoiceVolume;
        }
    }

    /// <summary>
    /// ボイスのボリュームを取得する
    /// </summary>
    public float GetVoiceVolume()
    {
        return mVoiceVolume;
    }

    /// <summary>
    /// ボイスのミュートを設定する
    /// </summary>
    public void SetVoiceMute(bool mute)
    {
        mVoiceMute = mute;
        for (int i = 0; i < mVoiceSources.Length; ++i)
        {
            // The voice source keeps this mute state for later clips.
            mVoiceSources[i].mute = mVoiceMute;
        }
    }

    /// <summary>
    /// ボイスのミュートを取得する
    /// </summary>
    public bool GetVoiceMute()
    {
        return mVoiceMute;
    }
}
