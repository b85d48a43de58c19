/*
 * Shrinks the owning NavMeshAgentController's radius once it has stayed in trigger contact with
 * other enabled agents for a set time, and restores the radius once every contact has left. Start
 * caches the agent and its radius and pauses the timer. OnTriggerEnter records each enabled agent
 * and starts the timer only when it is paused. Update drives the timer, whose callback applies the
 * small radius. OnTriggerExit drops the leaving agent, and on an empty list pauses the timer and
 * puts back the cached radius.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エージェントのすり抜けコントローラ
/// </summary>
public class AgentSlipPastController : MonoBehaviour
{
    /// <summary>
    /// 自身すり抜け時に指定するRadius
    /// </summary>
    private static readonly float MIN_RADIUS = 0.03f;

    /// <summary>
    /// 自身すり抜け開始するまでの最低限の衝突時間
    /// </summary>
    private static readonly float TIME_UNTIL_SLIP_PAST = 1f;

    /// <summary>
    /// 自分のAgent
    /// </summary>
    private NavMeshAgentController mOwnAgent = null;

    /// <summary>
    /// 元のRadius
    /// </summary>
    private float mOriginalRadius = 0f;

    /// <summary>
    /// 衝突しているAgent群
    /// </summary>
    List<NavMeshAgentController> mCollidedAgents = new List<NavMeshAgentController>();

    /// <summary>
    /// 衝突を経過した時間
    /// </summary>
    private WaitTimer mTimer = new WaitTimer();

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Start()
    {
        mOwnAgent = this.gameObject.GetComponent<NavMeshAgentController>();
        // The radius is read once here and is what OnTriggerExit restores, so later changes made
        // elsewhere are overwritten on restore; with no agent it falls back to 0.
        mOriginalRadius = this.mOwnAgent != null ? this.mOwnAgent.GetAgentRadius() : 0f;
        // Starting paused lets the IsPaused check in OnTriggerEnter begin the count on the first
        // contact.
        this.mTimer.Pause();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // The timer only advances here, so the radius change in the Start callback happens during
        // this call.
        this.mTimer.Update();
    }

    /// <summary>
    /// 他のオブジェクトに衝突したときに呼ばれる
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(this.mOwnAgent == null || !this.mOwnAgent.IsEnabled())
        {
            return;
        }

        var otherAgent = other.GetComponent<NavMeshAgentController>();

        if(otherAgent == null || !otherAgent.IsEnabled())
        {
            return;
        }

        // Each enter adds an entry, so the same agent can be listed more than once; OnTriggerExit
        // removes every entry for that object at once.
        this.mCollidedAgents.Add(otherAgent);

        // 破棄済みを考慮してお掃除しておく
        this.mCollidedAgents.RemoveAll(obj => { return obj == null || obj.gameObject == null; });

        // タイマーが止まっていたら開始
        if(this.mTimer.IsPaused)
        {
            // Later contacts do not restart the count, so after TIME_UNTIL_SLIP_PAST (1 second)
            // from the first contact the radius drops to MIN_RADIUS (0.03).
            this.mTimer.Start(
                TIME_UNTIL_SLIP_PAST,
                () =>
                {
                    this.mOwnAgent.SetAgentRadius(MIN_RADIUS);
                });
        }
    }

    /// <summary>
    /// 他のオブジェクトから離れたときに呼ばれる
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if(this.mOwnAgent == null)
        {
            return;
        }

        var otherAgent = other.GetComponent<NavMeshAgentController>();

        if(otherAgent == null)
        {
            return;
        }

        this.mCollidedAgents.RemoveAll(obj => 
        {
            // Entries are matched by the hash of their game object, and destroyed entries are
            // swept here as well.
            return obj == null || obj.gameObject == null || obj.gameObject.GetHashCode() == other.gameObject.GetHashCode();
        });

        // 衝突オブジェクトが無くなった場合はタイマー強制終了＆Radius設定を元に戻す
        if(mCollidedAgents.Count == 0)
        {
            // Pausing stops the pending shrink if it has not fired yet, and the original radius is
            // set either way.
            this.mTimer.Pause();
            this.mOwnAgent.SetAgentRadius(this.mOriginalRadius);
        }
    }
}
