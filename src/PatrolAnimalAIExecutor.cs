/*
 * Drives a roaming animal through the list of pattern steps held by its PatrolAnimalModel.
 * ExecPattern acts on the current step. Move steps go through the NavMesh agent and advance on
 * arrival, and interval steps start a random timer that Update counts down before advancing.
 * Disappear steps hide the unit and sleep steps play sleep animations. TryChangePattern switches
 * patterns when the model accepts the time and weather. SkipExecutePattern applies steps
 * instantly, by warping and zero-length fades, so a restored or skipped animal ends up where those
 * steps would leave it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

public class PatrolAnimalAIExecutor
{
    // Const.
    private const float FADE_TIME = 0.2f;

    // Public.

    // Private.
    private PatrolAnimalModel mPatrolAnimalModel = null;
    private IUnitController mUnitController = null;
    private INavMeshAgentController mNavMeshAgentController = null;
    private AbstractDistanceDecaySoundController mSoundController = null;

    /// <summary>
    /// Seconds accumulated since the current interval step began; ExecPattern resets it to 0.
    /// </summary>
    private float mTimeCount = 0f;

    private bool mIsDormancy = false;

    /// <summary>
    /// A value of -1 means no interval is running, and Update does nothing while it holds that
    /// value.
    /// </summary>
    private float mIntervalTime = -1f;

    // Property.
    public bool IsDormancy
    {
        get
        {
            return mIsDormancy;
        }
    }

    // Function.
    public PatrolAnimalAIExecutor(PatrolAnimalModel patrol_animal, IUnitController unit, INavMeshAgentController agent, AbstractDistanceDecaySoundController sound)
    {
        mPatrolAnimalModel = patrol_animal;

        mUnitController = unit;
        mNavMeshAgentController = agent;
        mSoundController = sound;

        // Replays the steps before the saved index instantly, so visibility, map id and sleep
        // state match that point. For a saved index of 3, steps 0 through 2 are applied.
        if (mPatrolAnimalModel.PatrolPatternIndex > 0)
        {
            SkipExecutePattern(mPatrolAnimalModel.PatrolPatternIndex);
        }

        // The warp to the saved position runs after the replay, so the stored position wins over
        // wherever the replayed moves ended.
        mNavMeshAgentController.Warp(mPatrolAnimalModel.Position, false);

        // An id of -1 means no pattern, so no step starts until TryChangePattern succeeds.
        if (mPatrolAnimalModel.PatrolPatternId != -1)
        {
            ExecPattern();
        }
    }


    public void TryChangePattern(int hour, int minute, Define.Weather.TypeEnum weather, bool when_skipped)
    {
        // When the model rejects the change nothing here is touched, so a running move or interval
        // carries on.
        if (!mPatrolAnimalModel.TryChangePattern(hour, minute, weather))
        {
            return;
        }

        // 間隔時間のクリア
        mIntervalTime = -1f;
        // 経路のクリア
        mNavMeshAgentController.ChangeStateNone();

        // With when_skipped, the whole new pattern is applied instantly first. NextPattern then
        // advances the model and runs whichever step it lands on.
        if (when_skipped)
        {
            SkipExecutePattern();
        }

        NextPattern();
    }


    public void Update(float delta_time)
    {
        // 時間制御判定がなかったら抜ける
        if (mIntervalTime == -1f)
        {
            return;
        }

        // 時間制御判定中
        if (mTimeCount >= mIntervalTime)
        {
            // 時間制御判定完了
            mIntervalTime = -1f;

            // 次のパターンに進む
            NextPattern();

            return;
        }

        // The counter is bumped after the check, so completion is seen one call late. With an
        // interval of 0.5 and 0.2 per call, the count goes 0, 0.2, 0.4, 0.6, and the step ends on
        // the fourth call.
        mTimeCount += delta_time;
    }

    private void ExecPattern()
    {
        PatrolAnimalPatternElementMasterModel pattern_model = mPatrolAnimalModel.GetCurrentPattern();
        if (pattern_model == null)
        {
            return;
        }

        if (pattern_model.Type != Define.Animal.PatrolPatternTypeEnum.Disappear)
        {
            // A visible step brings a hidden unit back, re-enabling the agent first so the move
            // check in ExecMovePattern does not drop the step.
            if(!mUnitController.IsEnabledRenderers())
            {
                mNavMeshAgentController.SetEnabled(true);
                mUnitController.FadeIn(FADE_TIME);
                if (mSoundController != null)
                {
                    mSoundController.enabled = true;
                }
            }
        }

        mIsDormancy = false;

        switch (pattern_model.Type)
        {
            case Define.Animal.PatrolPatternTypeEnum.Move:
                ExecMovePattern(pattern_model.Position);
                break;
            case Define.Animal.PatrolPatternTypeEnum.Interval:
                // Unity's float Random.Range includes both ends, so the wait lies between
                // MinInterval and MaxInterval seconds.
                mIntervalTime = Random.Range(pattern_model.MinInterval, pattern_model.MaxInterval);
                mTimeCount = 0;
                break;
            case Define.Animal.PatrolPatternTypeEnum.RandomMove:
                // y of the random offset is zeroed, so the target stays at the pattern's height;
                // the sample is then snapped onto the NavMesh.
                Vector3 dest_pos = Random.insideUnitSphere * pattern_model.Radius;
                dest_pos.y = 0f;

                ExecMovePattern(pattern_model.Position + dest_pos);
                break;
            case Define.Animal.PatrolPatternTypeEnum.Disappear:
                // Hiding happens only while renderers are on, so consecutive disappear steps do
                // not start the fade again.
                if (mUnitController.IsEnabledRenderers())
                {
                    mNavMeshAgentController.SetEnabled(false);
                    mUnitController.FadeOut(FADE_TIME);
                    if (mSoundController != null)
                    {
                        mSoundController.enabled = false;
                    }
                }
                break;
            case Define.Animal.PatrolPatternTypeEnum.Sleep:
                // Dormancy stops the controller's per-frame walk or idle selection from replacing
                // the sleep animations. No timer or destination is set here, so this step does not
                // advance through Update or arrival.
                mIsDormancy = true;
                mNavMeshAgentController.ClearDestination();
                mUnitController.PlayAction(Define.Action.Id.Sleep, Define.Action.TRANSITION_DURATION, () =>
                {
                    mUnitController.PlayAction(Define.Action.Id.Sleeping, Define.Action.TRANSITION_DURATION);
                });
                break;
            default:
                break;
        }
    }

    private void NextPattern()
    {
        mPatrolAnimalModel.NextPattern();
        ExecPattern();
    }

    private void ExecMovePattern(Vector3 destination_pos)
    {
        // With the agent disabled, for example after a disappear step, the move is dropped and no
        // arrival callback will advance the pattern.
        if (!mNavMeshAgentController.IsEnabled())
        {
            return;
        }

        destination_pos = mNavMeshAgentController.GetAvailablePosition(destination_pos);
        mNavMeshAgentController.GoToDestination(new Vector3[] { destination_pos }, ArrivedCallback);
    }

    // 目的地に到達
    private void ArrivedCallback()
    {
        mNavMeshAgentController.ClearDestination();
        NextPattern();
    }


    // 座標などが移動として扱われない場合の変更を扱う
    private void SkipExecutePattern(int limit_index = -1)
    {
        PatrolAnimalPatternElementMasterModel[] pattern_model = mPatrolAnimalModel.GetCurrentPatterns();
        if (pattern_model == null)
        {
            return;
        }

        // A limit of -1 means replay every step. The loop bound also caps larger limits, so a
        // limit of 10 on a 4-step pattern replays 4.
        if(limit_index == -1)
        {
            limit_index = pattern_model.Length;
        }

        for (int i = 0; i < limit_index && i < pattern_model.Length; i++)
        {
            mIsDormancy = false;

            if (pattern_model[i].Type != Define.Animal.PatrolPatternTypeEnum.Disappear && !mUnitController.IsEnabledRenderers())
            {
                mNavMeshAgentController.SetEnabled(true);
                // Zero-length fades make visibility change at once, since no time passes during a
                // skip.
                mUnitController.FadeIn(0);
                if (mSoundController != null)
                {
                    mSoundController.enabled = true;
                }
            }

            // Interval steps have no case here, so a skip passes over waits entirely.
            switch (pattern_model[i].Type)
            {
                case Define.Animal.PatrolPatternTypeEnum.Move:
                    SkipExecMovePattern(pattern_model[i].MapId, pattern_model[i].Position);
                    break;
                case Define.Animal.PatrolPatternTypeEnum.RandomMove:
                    Vector3 dest_pos = Random.insideUnitSphere * pattern_model[i].Radius;
                    dest_pos.y = 0f;

                    SkipExecMovePattern(pattern_model[i].MapId, pattern_model[i].Position + dest_pos);
                    break;
                case Define.Animal.PatrolPatternTypeEnum.Disappear:
                    if (mUnitController.IsEnabledRenderers())
                    {
                        mNavMeshAgentController.SetEnabled(false);
                        mUnitController.FadeOut(0);
                        if (mSoundController != null)
                        {
                            mSoundController.enabled = false;
                        }
                    }
                    break;
                case Define.Animal.PatrolPatternTypeEnum.Sleep:
                    mIsDormancy = true;
                    // Sleeping is played directly with no transition, without the Sleep lead-in
                    // that ExecPattern uses.
                    mUnitController.PlayAction(Define.Action.Id.Sleeping, 0f);
                    break;
                default:
                    break;
            }
        }

        // Idle is requested after the replay whatever the last step was, while mIsDormancy keeps
        // the value set by the last replayed step.
        mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
    }

    private void SkipExecMovePattern(int map_id, Vector3 destination_pos)
    {
        if (!mNavMeshAgentController.IsEnabled())
        {
            return;
        }

        // Skipped moves set the map id here, because warping crosses no off-mesh link for the
        // controller's map-change callback to see.
        mPatrolAnimalModel.SetCurrentMapId(map_id);

        destination_pos = mNavMeshAgentController.GetAvailablePosition(destination_pos);
        // The animal is turned toward the target before the warp, so it ends up facing along the
        // direction it would have travelled.
        mNavMeshAgentController.LookAtImmediately(destination_pos);

        mNavMeshAgentController.Warp(destination_pos, false);
    }

}
