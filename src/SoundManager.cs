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


	private AudioSource[] mBgmListener = new AudioSource[2];
	private AudioSource[] mSeListener = new AudioSource[6];
    private AudioSource[] mVoiceListener = new AudioSource[1];
    private AudioListener mListener;

	private float mBgmVolume = 1f;
	private float mSeVolume = 1f;
    private float mVoiceVolume = 1f;

    private bool mPauseBgm = false;
	private bool mBgmMute = false;
	private bool mSeMute = false;
    private bool mVoiceMute = false;

    private bool mCrossfad = false;
    private bool mFad = false;

    private float mDeltaTime = 0;
    private float mFadTime;
    private float mCrossfadTime;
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
        return (mBgmListener[0].clip == null) ? null : BgmSound.Find((item) => item.Clip == mBgmListener[0].clip).Nmae;
    }

    /// <summary>
    /// 再生中のBGMのインデックスを取得する
    /// </summary>
    /// <returns>再生中のBGMのインデックスか-1</returns>
    public int GetBGMClipIndex()
    {
        return (mBgmListener[0].clip == null) ? -1 : BgmSound.FindIndex((item) => item.Clip == mBgmListener[0].clip);
    }

    private void Awake()
	{
		//先に残っているSoundManagerがあれば、こちらは使わない
		if (Instance != this)
		{
			Destroy(this);
			return;
		}

		//全てのBGM、SEを同時に再生できるように配列へ格納する
		for (int i = 0; i < mBgmListener.Length; ++i)
        {
			mBgmListener[i] = gameObject.AddComponent<AudioSource>();
			mBgmListener[i].playOnAwake = false;
			mBgmListener[i].loop = true;
		}
		
		for (int i = 0; i < mSeListener.Length; i++)
		{
			mSeListener[i] = gameObject.AddComponent<AudioSource>();
			mSeListener[i].playOnAwake = false;
			mSeListener[i].loop = false;
		}

        for (int i = 0; i < mVoiceListener.Length; ++i)
        {
            mVoiceListener[i] = gameObject.AddComponent<AudioSource>();
            mVoiceListener[i].playOnAwake = false;
            mVoiceListener[i].loop = false;
        }

        mListener = FindObjectOfType<AudioListener>();

		//Scene上にAudioListenerが無い場合はアタッチする
		if (!mListener)
        {
			mListener = gameObject.AddComponent<AudioListener>();
		}

		//自オブジェクトの破棄を禁止
		if (IsDontDestroy)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

    private void Update()
    {
        if (mFad == true)
        {
            float deltaTime = Time.deltaTime;
            mDeltaTime += deltaTime;

            if (mDeltaTime >= mFadTime)
            {
                mBgmListener[0].volume = mBgmVolume;
                mFad = false;
            }

            if (mFad == true && mSilentTime <= mDeltaTime)
            {
                float volume = mBgmListener[0].volume + mdivisionVolume * deltaTime;
                mBgmListener[0].volume = Mathf.Clamp(volume, 0, 1f);
            }
        }
        else if (mCrossfad == true)
        {
            float deltaTime = Time.deltaTime;
            mDeltaTime += deltaTime;

            if (mDeltaTime >= mFadTime)
            {
                //配列の入れ替え
                var temp = mBgmListener[0];
                mBgmListener[0] = mBgmListener[1];
                mBgmListener[1] = temp;

                //クロスフェードが終了したらstopする
                mBgmListener[1].Stop();
                mBgmListener[0].volume = mBgmVolume;
                mCrossfad = false;
            }

            if (mCrossfad)
            {
                float volume = mBgmListener[0].volume - (mdivisionVolume * deltaTime);
                mBgmListener[0].volume = Mathf.Clamp(volume, 0, 1f);

                if (mDeltaTime >= mCrossfadTime)
                {
                    volume = mBgmListener[1].volume + mdivisionVolume * deltaTime;
                    mBgmListener[1].volume = Mathf.Clamp(volume, 0, 1f);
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

        if(fadtime < 0 || silenttime < 0)
        {
            return;
        }

        if (0 > index || BgmSound.Count <= index)
        {
            return;
        }

        if (mBgmListener[0].clip == BgmSound[index].Clip)
        {
            return;
        }

        mFadTime = fadtime + silenttime;

        mSilentTime = silenttime;
        mDeltaTime = 0;

        mdivisionVolume = mBgmVolume / fadtime;

        mBgmListener[0].Stop();
        mBgmListener[0].clip = BgmSound[index].Clip;
        mBgmListener[0].volume = 0f;
        mBgmListener[0].Play();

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

        if (mBgmListener[0].clip == null || !mBgmListener[0].isPlaying)
        {
            return;
        }

        if (fadtime < 0 || crosstime < 0 || fadtime < crosstime)
        {
            return;
        }

        if (0 > index || BgmSound.Count <= index)
        {
            return;
        }

        if(mBgmListener[0].clip == BgmSound[index].Clip)
        {
            return;
        }

        mFadTime = fadtime + crosstime;

        mCrossfadTime = crosstime;
        mDeltaTime = 0;

        mdivisionVolume = mBgmVolume / fadtime;

        mBgmListener[1].Stop();
        mBgmListener[1].clip = BgmSound[index].Clip;
        mBgmListener[1].volume = 0f;
        mBgmListener[1].Play();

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

        if (mPauseBgm)
		{
			mBgmListener[0].Play();
			mBgmListener[0].volume = mBgmVolume;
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
		if (mBgmListener[0].clip == BgmSound[index].Clip)
		{
			if (!mBgmListener[0].isPlaying)
			{
				PlayBGM();
			}
			return;
		}

		mBgmListener[0].Stop();
		mBgmListener[0].clip = BgmSound[index].Clip;
		mBgmListener[0].volume = mBgmVolume;
		mBgmListener[0].Play();
	}

	/// <summary>
	/// 全てのBGMを止める
	/// </summary>
	public void StopAllBGM()
	{
		for (int i = 0; i < mBgmListener.Length; ++i)
		{
			mBgmListener[i].Stop();
			mBgmListener[i].clip = null;
			mBgmListener[i].volume = mBgmVolume;
            mCrossfad = false;
        }
	}

	/// <summary>
	/// BGMを止める
	/// </summary>
	public void StopBGM()
	{
		mBgmListener[0].Stop();
		mBgmListener[0].clip = null;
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

		mPauseBgm = true;

		for (int i = 0; i < mBgmListener.Length; ++i)
		{
			mBgmListener[0].Pause();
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

		for (int i = 0; i < mSeListener.Length; ++i)
		{
			if (!mSeListener[i].isPlaying)
			{
				mSeListener[i].clip = SeSound[index].Clip;
				mSeListener[i].Play();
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

		for (int i = 0; i < mSeListener.Length; ++i)
		{
			if (!mSeListener[i].isPlaying)
			{
				mSeListener[i].clip = SeSound[index].Clip;
				mSeListener[i].PlayDelayed(delay);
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

		for (int i = 0; i < mSeListener.Length; ++i)
		{
            if (SeSound[index].Clip == mSeListener[i].clip && mSeListener[i].isPlaying)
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

		for (int i = 0; i < mSeListener.Length; ++i)
		{
            if (mSeListener[i].clip == SeSound[index].Clip)
            {
                mSeListener[i].Stop();
                mSeListener[i].clip = null;
                return;
            }
        }
	}

	/// <summary>
	/// 全ての効果音を止める
	/// </summary>
	public void StopAllSE()
	{
		for (int i = 0; i < mSeListener.Length; ++i)
		{
			mSeListener[i].Stop();
			mSeListener[i].clip = null;
		}
	}

	/// <summary>
	/// ボタン押下音再生
	/// </summary>
	public void PlayButtonSE()
	{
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

        for (int i = 0; i < mVoiceListener.Length; ++i)
        {
            if (!mVoiceListener[i].isPlaying)
            {
                mVoiceListener[i].clip = VoiceSound[index].Clip;
                mVoiceListener[i].Play();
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

		for (int i = 0; i < mVoiceListener.Length; ++i)
		{            
			if (mVoiceListener[i].clip == VoiceSound[index].Clip)
			{
				mVoiceListener[i].Stop();
				mVoiceListener[i].clip = null;
				return;
			}
		}
	}

	/// <summary>
	/// 全てのボイスを止める
	/// </summary>
	public void StopAllVoice()
	{
		for (int i = 0; i < mVoiceListener.Length; ++i)
		{
			mVoiceListener[i].Stop();
			mVoiceListener[i].clip = null;
		}
	}
	/// <summary>
	/// BGMのボリュームを設定する
	/// </summary>
	public void SetBgmVolume(float volume)
	{
        if (IsFadePlay() == true)
        {
            return;
        }

        mBgmVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
		for (int i = 0; i < mBgmListener.Length; ++i)
		{
			mBgmListener[i].volume = mBgmVolume;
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
		for (int i = 0; i < mBgmListener.Length; ++i)
		{
			mBgmListener[i].mute = mBgmMute;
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
		mSeVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
		for (int i = 0; i < mSeListener.Length; ++i)
		{
			mSeListener[i].volume = mSeVolume;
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
		for (int i = 0; i < mSeListener.Length; ++i)
		{
			mSeListener[i].mute = mSeMute;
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
        mVoiceVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
        for (int i = 0; i < mVoiceListener.Length; ++i)
        {
            mVoiceListener[i].volume = mVoiceVolume;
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
        for (int i = 0; i < mVoiceListener.Length; ++i)
        {
            mVoiceListener[i].mute = mVoiceMute;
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
