/*
 * Plays a randomly chosen sound effect at random intervals between a minimum and a maximum, with
 * the volume supplied by the distance-decay base class. Ids come either from the serialized enum
 * list at Start or from Initialize. Update counts elapsed time against a target drawn by
 * UpdateNextPlayTime, which also restarts the count whenever the ids, the interval bounds or the
 * enabled state change.
 */
using UnityEngine;

/// <summary>
/// 一定の時間間隔で効果音を再生するクラス。
/// </summary>
public class IntervalPlaySoundController : AbstractDistanceDecaySoundController
{
    /// <summary>
    /// 再生する効果音のID
    /// </summary>
    [SerializeField]
    private Define.Sound.SEEnum[] mSoundIds;

    /// <summary>
    /// 再生される最小の間隔
    /// </summary>
    [SerializeField]
    private float mMinIntervalTime;

    /// <summary>
    /// 再生される最大の間隔
    /// </summary>
    [SerializeField]
    private float mMaxIntervalTime;

    /// <summary>
    /// 再生する効果音IDのint配列
    /// </summary>
    private int[] mSoundIdIntValues;

    /// <summary>
    /// 計測用のカウント
    /// </summary>
    private float mTime;

    /// <summary>
    /// 次に効果音が再生される時間（秒）
    /// </summary>
    private float mNextPlayTime;

    /// <summary>
    /// 効果音のIDを設定し、再生を開始するメソッド
    /// </summary>
    /// <param name="sound_ids">効果音のID配列</param>
    public void Initialize(int[] sound_ids)
    {
        // A null array deactivates the component and leaves any earlier ids in place.
        if (sound_ids == null)
        {
            SystemUtility.Deactivate(this);
            return;
        }

        SystemUtility.Activate(this);

        mSoundIdIntValues = sound_ids;
        UpdateNextPlayTime();
    }

    /// <summary>
    /// 最小と最大の時間間隔を設定する
    /// </summary>
    /// <param name="min">間隔の最小値</param>
    /// <param name="max">間隔の最大値</param>
    public void SetIntervalTime(float min, float max)
    {
        mMinIntervalTime = min;
        mMaxIntervalTime = max;
        UpdateNextPlayTime();
    }

    private void Start()
    {
        // Only a non-empty serialized list is converted; otherwise the component waits for an
        // outside call to Initialize, and Update returns while no ids are set.
        if (mSoundIds != null && mSoundIds.Length > 0)
        {
            int[] ids = new int[mSoundIds.Length];
            for (int i = 0; i < ids.Length; ++i)
            {
                ids[i] = (int)mSoundIds[i];
            }
            Initialize(ids);
        }
    }

    private void OnEnable()
    {
        // Re-enabling restarts the count with a fresh random interval.
        UpdateNextPlayTime();
    }

    private void Update()
    {
        if (mSoundIdIntValues == null)
        {
            return;
        }

        // Time accumulates each frame; when it reaches the target, one id is picked uniformly and
        // played, and a new interval starts.
        mTime += Time.deltaTime;

        if (mTime >= mNextPlayTime)
        {
            SoundManager.Instance.PlayOneShotSE(mSoundIdIntValues[Random.Range(0, mSoundIdIntValues.Length)], GetVolume());
            UpdateNextPlayTime();
        }
    }

    private void UpdateNextPlayTime()
    {
        mTime = 0;
        // The float overload of Random.Range includes both ends, e.g. min 2 and max 5 give a delay
        // anywhere from 2 to 5 seconds.
        mNextPlayTime = Random.Range(mMinIntervalTime, mMaxIntervalTime);
    }
}
