using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the surroundings of the farm and event scenes in step with the weather, the season and the
/// time of day: the map's effect locators, the camera effect of the current map (rain, shower, day
/// and night particles), the ambient sound and the BGM of the current area, or the jukebox's track
/// when a speaker plays one. The colour tone follows the clock by itself (ColorToneController).
/// </summary>
public class WeatherController : MonoBehaviour
{
    //========================================
    // 定数
    //========================================
    /// <summary> BGMを切り替える時間 </summary>
    private static readonly float BGM_FADE_TIME = 2.0f;
    /// <summary> 強制的にBGMを切り替える時間 </summary>
    private static readonly float BGM_FORCE_FADE_TIME = 0.5f;
    /// <summary> 環境音を切り替える時間 </summary>
    private static readonly float SE_FADE_TIME = 2.0f;

    //========================================
    // 変数
    //========================================
    private List<EffectLocatorController> mEffectLocatorControllers = null;

    /// <summary>
    /// A speaker stands on the current map, so the jukebox's choice may replace the area's BGM.
    /// </summary>
    private bool mIsJukeboxSet = false;

    private bool mIsPlayEnviromentSE = true;

    /// <summary>
    /// Set in the farm scene, where this controller owns the BGM and checks it every frame. In the
    /// event scene the script owns the BGM.
    /// </summary>
    private bool mShouldUpdateBgm = false;

    private int mBgmId = -1;
    private int mBgmKey = -1;

    private int mEnvironmentSEId = -1;
    private int mEnvironmentSEKey = -1;

    private int mCameraEffectId = -1;
    private EffectController mCameraEffect = null;

    //========================================
    // プロパティ
    //========================================
    /// <summary>
    /// The effect locators of the map that was loaded last.
    /// </summary>
    public List<EffectLocatorController> EffectLocatorControllers
    {
        set { mEffectLocatorControllers = value; }
    }

    public bool IsJukeboxSet
    {
        set { mIsJukeboxSet = value; }
    }

    /// <summary>
    /// Turning the ambient sound off stops it at once; turning it on starts the current one.
    /// </summary>
    public bool IsPlayEnviromentSE
    {
        set
        {
            if (mIsPlayEnviromentSE == value)
            {
                return;
            }

            mIsPlayEnviromentSE = value;
            if (mIsPlayEnviromentSE)
            {
                UpdateEnvironmentSE(true);
            }
            else
            {
                StopEnvironmentSE(SE_FADE_TIME);
            }
        }
    }

    //========================================
    // publicメソッド
    //========================================
    /// <summary>
    /// この画面ではBGMを常に更新する
    /// </summary>
    public void ConfigureToUpdateBgm()
    {
        mShouldUpdateBgm = true;
    }

    /// <summary>
    /// The BGM that belongs to now: the jukebox's track when a speaker on this map plays one (-1
    /// means the default), otherwise the area's track for the weather, season and time. -1 when the
    /// current map has no area.
    /// </summary>
    public int GetBgmId()
    {
        UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;

        if (mIsJukeboxSet)
        {
            int jukebox_bgm_id = user.GetJukeboxBgmId();
            if (jukebox_bgm_id != -1)
            {
                return jukebox_bgm_id;
            }
        }

        AreaMasterModel area = SingletonMonoBehaviour<MasterManager>.Instance.AreaMaster.GetArea(user.CurrentAreaId);
        if (area == null)
        {
            return -1;
        }

        return area.GetBgmId(user.GetCurrentWeather(), user.Time.Season, user.Time.Hour, user.Time.Minute);
    }

    /// <summary>
    /// Cross-fades to the BGM of GetBgmId when it differs from the one playing, or when the one
    /// chosen before is no longer there. Forcing cross-fades even to the same track, with a short
    /// fade, so a choice made on the jukebox takes over at once. Only where this controller owns
    /// the BGM (ConfigureToUpdateBgm); in events the script plays it.
    /// </summary>
    public void UpdateBgm(bool is_force_changing)
    {
        if (!mShouldUpdateBgm)
        {
            return;
        }

        int bgm_id = GetBgmId();
        if (!is_force_changing && bgm_id == mBgmId && (bgm_id <= 0 || IsBgmAlive()))
        {
            return;
        }

        mBgmId = bgm_id;
        // -1 until the new track is playing, which counts as alive.
        mBgmKey = -1;
        float fade_time = is_force_changing ? BGM_FORCE_FADE_TIME : BGM_FADE_TIME;

        // An area without music fades out what plays.
        if (bgm_id <= 0)
        {
            int[] keys = SingletonMonoBehaviour<SoundManager>.Instance.GetBgmKeys();
            for (int i = 0; i < keys.Length; i++)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(keys[i], fade_time);
            }
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.CrossFadeBgm(bgm_id, fade_time, (key) =>
        {
            // A later change may have been asked for while this one was loading.
            if (mBgmId == bgm_id)
            {
                mBgmKey = key;
            }
        });
    }

    /// <summary>
    /// 時間帯や天気が変わったとき: effects and sounds change over with their fades.
    /// </summary>
    public void UpdateEnvironment()
    {
        CheckEffectLocators(false);
        UpdateCameraEffect(false);
        UpdateEnvironmentSE(false);
        UpdateBgm(false);
    }

    /// <summary>
    /// After a map load or a skipped time: effects start as if already running and the ambient
    /// sound switches without a fade. is_force_changing is handed to UpdateBgm.
    /// </summary>
    public void UpdateEnvironmentImmediately(bool is_force_changing = false)
    {
        CheckEffectLocators(true);
        UpdateCameraEffect(true);
        UpdateEnvironmentSE(true);
        UpdateBgm(is_force_changing);
    }

    //========================================
    // privateメソッド
    //========================================
    private void Update()
    {
        if (mShouldUpdateBgm)
        {
            UpdateBgm(false);
        }
    }

    private void LateUpdate()
    {
        // The camera effect surrounds the view, so it follows the camera.
        if (mCameraEffect != null && Camera.main != null)
        {
            mCameraEffect.SetPosition(Camera.main.transform.position);
        }
    }

    private void OnDestroy()
    {
        if (SingletonMonoBehaviour<SoundManager>.Instance != null)
        {
            StopEnvironmentSE(0.0f);
        }

        if (mCameraEffect != null)
        {
            mCameraEffect.Remove();
            mCameraEffect = null;
        }
    }

    private void CheckEffectLocators(bool is_immediately)
    {
        if (mEffectLocatorControllers == null)
        {
            return;
        }

        for (int i = 0; i < mEffectLocatorControllers.Count; i++)
        {
            mEffectLocatorControllers[i].CheckPlayEffect(is_immediately);
        }
    }

    private void UpdateCameraEffect(bool is_immediately)
    {
        UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
        MapModel map = user.CurrentMap;
        int effect_id = -1;
        if (map != null && map.Master != null)
        {
            effect_id = map.Master.GetCameraEffectId(user.GetCurrentWeather(), user.Time.Season, user.Time.Hour, user.Time.Minute);
        }

        if (effect_id == mCameraEffectId)
        {
            return;
        }

        mCameraEffectId = effect_id;
        if (mCameraEffect != null)
        {
            mCameraEffect.Remove();
            mCameraEffect = null;
        }

        if (effect_id <= 0)
        {
            return;
        }

        SingletonMonoBehaviour<EffectFactory>.Instance.Create(effect_id, (effect) =>
        {
            if (effect == null)
            {
                return;
            }

            // The weather or the map changed again while this one was loading.
            if (mCameraEffectId != effect_id || this == null)
            {
                effect.Remove();
                return;
            }

            mCameraEffect = effect;
            if (Camera.main != null)
            {
                mCameraEffect.SetPosition(Camera.main.transform.position);
            }
            // An immediate change looks as if the effect had been running already.
            mCameraEffect.SetPrewarm(is_immediately);
            mCameraEffect.Play(false);
        });
    }

    private void UpdateEnvironmentSE(bool is_immediately)
    {
        if (!mIsPlayEnviromentSE)
        {
            return;
        }

        UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
        AreaMasterModel area = SingletonMonoBehaviour<MasterManager>.Instance.AreaMaster.GetArea(user.CurrentAreaId);
        int se_id = -1;
        if (area != null)
        {
            se_id = area.GetSEId(user.GetCurrentWeather(), user.Time.Season, user.Time.Hour, user.Time.Minute);
        }

        if (se_id == mEnvironmentSEId)
        {
            return;
        }

        mEnvironmentSEId = se_id;
        int old_key = mEnvironmentSEKey;
        mEnvironmentSEKey = -1;

        if (se_id <= 0)
        {
            StopSE(old_key, is_immediately ? 0.0f : SE_FADE_TIME);
            return;
        }

        System.Action<int> played_callback = (key) =>
        {
            // Another change, or a stop, may have come while this sound was loading.
            if (mEnvironmentSEId == se_id && mEnvironmentSEKey == -1)
            {
                mEnvironmentSEKey = key;
            }
            else
            {
                StopSE(key, 0.0f);
            }
        };

        if (is_immediately || old_key == -1)
        {
            StopSE(old_key, 0.0f);
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(se_id, 1.0f, true, played_callback);
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.CrossFadeSE(se_id, old_key, SE_FADE_TIME, played_callback);
        }
    }

    private void StopEnvironmentSE(float fade_time)
    {
        int key = mEnvironmentSEKey;
        mEnvironmentSEKey = -1;
        // The id is forgotten too, so the sound starts again when it is turned back on.
        mEnvironmentSEId = -1;
        StopSE(key, fade_time);
    }

    private static void StopSE(int key, float fade_time)
    {
        if (key == -1)
        {
            return;
        }

        if (fade_time > 0.0f)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(key, fade_time);
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(key, true);
        }
    }

    /// <summary>
    /// Whether the BGM chosen last is still held by the sound manager (someone else may have
    /// faded it out and destroyed it).
    /// </summary>
    private bool IsBgmAlive()
    {
        if (mBgmKey == -1)
        {
            // Still loading.
            return true;
        }

        int[] keys = SingletonMonoBehaviour<SoundManager>.Instance.GetBgmKeys();
        return System.Array.IndexOf(keys, mBgmKey) != -1;
    }
}
