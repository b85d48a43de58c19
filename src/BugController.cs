/*
 * Drives one bug in the farm scene. Initialize builds its unit, sound and catch command, picks an
 * action-pattern object from the bug data, and wires the approach collider to that pattern. Update
 * passes each frame's time to the pattern unless Stay holds the bug, and starts a fade-out when
 * the pattern reports elimination. The fade lerps the alpha of every child material to zero, then
 * calls SystemUtility.Deactivate on this component and runs the callback given to Initialize.
 * Catch stops the approach handler, navigation, any fade and the sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BugController : MonoBehaviour, ICommandHolderObject
{
    [SerializeField]
    private NavMeshAgentController mAgentController;

    private UnitController mUnitController;

    private ICommand[] mCommands;

    [SerializeField]
    private ApproachCollisionExecutor mApproachCollisionExecutor;

    [SerializeField]
    private EnvironmentSoundController mEnvironmentSoundController;

    private BugDataModel mBugModel;

    private BugActionPattern mBugActionPatternController;

    private bool mIsStay = false;

    private static readonly Color FADE_START_COLOR = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    private static readonly Color FADE_END_COLOR = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    private float mFadeTime;

    private Action mFadeOutEndCallback;

    private bool mIsFadeOut;

    private Material[] mMaterials;

    /// <summary>
    /// Gives -1 when no model has been stored.
    /// </summary>
    public int Id { get { return mBugModel != null ? mBugModel.Id : -1; } }

    public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Animal; } }

    public Vector3 LocalPosition { get { return transform.localPosition; } }

    public ICommand[] Commands { get { return mCommands; } }

    /// <summary>
    /// ユニットコントローラを返します。
    /// </summary>
    /// <returns></returns>
    public IUnitController UnitController
    {
        get
        {
            return mUnitController;
        }
    }

    /// <summary>
    /// ナビメッシュコントローラを返します.
    /// </summary>
    /// <returns></returns>
    public INavMeshAgentController NavMeshAgentController
    {
        get
        {
            return mAgentController;
        }
    }

    public BugDataModel BugModel { get { return mBugModel; } }

    public bool IsFadeOut { get { return mIsFadeOut; } }

    /// <summary>
    /// The model is stored before the null check. A model lacking BugData is therefore kept, but
    /// the bug gets no unit, commands or pattern, and Update then does nothing.
    /// </summary>
    public void Initialize(BugDataModel model, Action end_callback)
    {
        mBugModel = model;
        if (mBugModel == null || mBugModel.BugData == null) {
            return;
        }

        // Both flags are cleared so that a later Initialize starts neither fading nor held.
        mIsFadeOut = false;
        mIsStay = false;

        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateBug(mBugModel.BugData.Id, transform);

        if (mEnvironmentSoundController != null) {
            mEnvironmentSoundController.Initialize(mBugModel.BugData.SoundId);
        }

        transform.position = model.Position;
        transform.rotation = model.Rotation;

        mCommands = new ICommand[]
        {
            new BugCatchingCommand(this)
        };

        var action_pattern_id = (Define.Bug.ActionPatternEnum)mBugModel.BugData.ActionPatternId;
        // The pattern receives this bug's transform, unit and navigation controllers, so it moves
        // this object directly.
        mBugActionPatternController = Define.Bug.GetActionPatternController(action_pattern_id,
            mBugModel.BugData.MoveSpeed, transform, UnitController, NavMeshAgentController);

        // Tree-sticking bugs use the id one above their sound id as the fly-away sound, for
        // example 300 gives 301. A sound id of -1 skips this.
        if (action_pattern_id == Define.Bug.ActionPatternEnum.StickTree && mBugModel.BugData.SoundId != -1) {
            mBugActionPatternController.SetFlyAwaySoundId(mBugModel.BugData.SoundId + 1);
        }

        if (mApproachCollisionExecutor != null && mBugActionPatternController != null) {
            mApproachCollisionExecutor.Initialize(mBugActionPatternController.OnApproach, mBugActionPatternController.OnLeave);
        }

        // This callback runs when any fade-out completes, whether it was started by elimination in
        // Update or by a FadeOut call.
        mFadeOutEndCallback = end_callback;
    }

    /// <summary>
    /// The flag is set even when navigation is missing or disabled, so Update still freezes the
    /// pattern and the fade.
    /// </summary>
    public void Stay()
    {
        mIsStay = true;

        if (mAgentController != null && mAgentController.IsEnabled()) {
            mAgentController.Stay();
        }
    }

    public void Resume()
    {
        // Resume acts only after a prior Stay.
        if (!mIsStay) {
            return;
        }

        mIsStay = false;

        if (mAgentController != null && mAgentController.IsEnabled()) {
            mAgentController.Resume();
        }
    }

    public void FadeOut(Action end_callback = null)
    {
        if (mBugActionPatternController != null) {
            mBugActionPatternController.OnFadeOut();
        }

        if (mEnvironmentSoundController != null) {
            mEnvironmentSoundController.Stop();
        }

        mMaterials = null;

        // Renderer.materials gives per-renderer material instances, so recoloring them affects
        // only this bug.
        var renderers = GetComponentsInChildren<Renderer>();
        if (renderers == null) {
            return;
        }
        var material_list = new List<Material>();
        for (int i = 0; i < renderers.Length; i++) {
            material_list.AddRange(renderers[i].materials);
        }
        mMaterials = material_list.ToArray();

        // With no materials there is nothing to fade, so mIsFadeOut stays false and the end
        // callback does not run.
        if (mMaterials == null || mMaterials.Length == 0) {
            return;
        }

        // The fade restarts from full opacity at time zero.
        mFadeTime = 0.0f;
        mIsFadeOut = true;
    }

    /// <summary>
    /// 捕獲対象状態にします.
    /// </summary>
    public void Catch()
    {
        SystemUtility.Deactivate(mApproachCollisionExecutor);

        // 当たり判定を無くす
        NavMeshAgentController.SetEnabled(false);

        // A bug caught mid-fade is restored to full opacity.
        CancelFadeOut();

        if (mEnvironmentSoundController != null) {
            mEnvironmentSoundController.Stop();
        }
    }

    public void ShowOutline()
    {

    }

    public void HideOutline()
    {

    }

    private void CancelFadeOut()
    {
        if (!mIsFadeOut) {
            return;
        }

        mIsFadeOut = false;

        // This loop is reached only while fading, and mIsFadeOut is set only after mMaterials has
        // been filled with at least one material.
        for (int i = 0; i < mMaterials.Length; i++) {
            mMaterials[i].color = FADE_START_COLOR;
        }
    }

    void Awake()
    {

    }

    void Update()
    {
        // While the bug is held by Stay, neither the fade nor the pattern advances.
        if (mIsStay) {
            return;
        }

        if (mIsFadeOut) {

            // At a rate of 1.25 per second the fade reaches 1 after 0.8 seconds, for example 48
            // frames at 60 fps.
            mFadeTime += Time.deltaTime * 1.25f;

            // Color.Lerp clamps its parameter to the 0 to 1 range. The color stays white and only
            // the alpha falls from 1 to 0.
            var alpha = Color.Lerp(FADE_START_COLOR, FADE_END_COLOR, mFadeTime);
            for (int i = 0; i < mMaterials.Length; i++) {
                mMaterials[i].color = alpha;
            }

            if (mFadeTime >= 1.0f) {
                // In BugGroupController the end callback removes the bug from its list and
                // destroys its GameObject.
                SystemUtility.Deactivate(this);
                if (mFadeOutEndCallback != null) {
                    mFadeOutEndCallback();
                }
            }
        }

        if (mBugActionPatternController != null) {
            mBugActionPatternController.Update(Time.deltaTime);

            // The check against mIsFadeOut keeps an already fading bug from restarting its fade.
            if (!mIsFadeOut && mBugActionPatternController.IsElimination) {
                FadeOut();
            }

            // The sound stops as soon as the pattern stops reporting chirping. Nothing here
            // restarts it.
            if (!mBugActionPatternController.IsChirp && mEnvironmentSoundController != null) {
                mEnvironmentSoundController.Stop();
            }
        }
    }
}
