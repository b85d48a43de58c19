/*
 * Wraps a spawned particle effect. Initialize collects every ParticleSystem under the object,
 * inactive ones included, and treats the first as the top particle whose loop flag and liveness
 * stand for the whole effect. Play activates the object and restarts all particles. With automatic
 * removal on, Update calls Remove once the top particle is neither alive nor playing. Remove stops
 * the particles and hands the object to the removal callback, or destroys it if no callback was
 * given. Most members do nothing until Initialize has collected the particles.
 */
using System;
using UnityEngine;

public class EffectController : MonoBehaviour
{
    private ParticleSystem[] mParticles;

    private Transform mTransform;

    private Action<EffectController> mRemovedCallback;
    private bool mShouldRemoveAutomatically;

    /// <summary>
    /// The two tint colors differ only in alpha: 0.5 when visible, 0 when fully transparent.
    /// </summary>
    private static readonly Color VISIBLE_COLOR = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    private static readonly Color INVISIBLE_COLOR = new Color(0.5f, 0.5f, 0.5f, 0f);

    private ParticleSystem TopParticle
    {
        get { return mParticles != null && mParticles.Length > 0 ? mParticles[0] : null; }
    }
    public int Id { get; private set; }

	public bool IsLoop { get; private set; }

	/// <summary>
	/// The effect counts as alive while its top particle still has live particles or is playing;
	/// with no particles it is never alive.
	/// </summary>
	public bool IsAlive { get { return TopParticle != null && (TopParticle.IsAlive() || TopParticle.isPlaying); } }

	public void Initialize(int id, Action<EffectController> removed_callback)
    {
        Id = id;
        mTransform = transform;
        mRemovedCallback = removed_callback;
        mParticles = mTransform.GetComponentsInChildren<ParticleSystem>(true);
        if (TopParticle != null)
        {
            IsLoop = TopParticle.main.loop;
        }
    }

    public void SetPrewarm(bool prewarm)
    {
        if (TopParticle == null)
        {
            return;
        }

        for (int i = 0; i < mParticles.Length; i++)
        {
            var main = mParticles[i].main;
            main.prewarm = prewarm;
        }
    }

    public void Play(bool should_remove_automatically = true, float start_time = 0)
    {
        if (TopParticle == null)
        {
            return;
        }

        mShouldRemoveAutomatically = should_remove_automatically;
		SystemUtility.Activate(this);
        for (int i = 0; i < mParticles.Length; i++)
        {
            // Simulate advances the particles to start_time before Play. A start_time of 2 begins
            // the effect as if it had already run 2 seconds, and the default 0 starts it fresh.
            mParticles[i].Simulate(start_time);
            mParticles[i].Play();
        }
    }

    public void Stop(bool is_clear = false)
    {
        if (TopParticle == null)
        {
            return;
        }

        for (int i = 0; i < mParticles.Length; ++i)
        {
            // Clear removes particles already emitted, so the effect vanishes at once instead of
            // fading out as Stop alone allows.
            if (is_clear)
            {
                mParticles[i].Clear();
            }

            mParticles[i].Stop();
        }
    }

    public void Remove()
    {
        // Cleared first so Update does not call Remove again while the effect winds down.
        mShouldRemoveAutomatically = false;
        Stop();
        if (mRemovedCallback != null)
        {
            mRemovedCallback(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetPosition(Vector3 pos)
    {
        if (mTransform != null)
        {
            mTransform.position = pos;
        }
    }

    public void SetLocalPosition(Vector3 pos)
    {
        if (mTransform != null)
        {
            mTransform.localPosition = pos;
        }
    }

    public void SetRotation(Quaternion rot)
    {
        if (mTransform != null)
        {
            mTransform.rotation = rot;
        }
    }

    public void SetLocalRotation(Quaternion rot)
    {
        if (mTransform != null)
        {
            mTransform.localRotation = rot;
        }
    }

    /// <summary>
    /// 画面内に見えるように設定する
    /// </summary>
    public void Visible()
    {
        for (int i = 0; i < mParticles.Length; i++)
        {
            var renderer = mParticles[i].GetComponent<Renderer>();
            if (renderer == null)
            {
                continue;
            }
            // Only materials with a _TintColor property are changed; all others keep their look.
            if (renderer.material.HasProperty("_TintColor"))
            {
                renderer.material.SetColor("_TintColor", VISIBLE_COLOR);
            }
        }
    }

    /// <summary>
    /// 画面内に見えないように設定する
    /// </summary>
    public void Invisible()
    {
        for (int i = 0; i < mParticles.Length; i++)
        {
            var renderer = mParticles[i].GetComponent<Renderer>();
            if (renderer == null)
            {
                continue;
            }
            if (renderer.material.HasProperty("_TintColor"))
            {
                renderer.material.SetColor("_TintColor", INVISIBLE_COLOR);
            }
        }
    }

    private void Update()
    {
        if (mShouldRemoveAutomatically == true && !IsAlive)
        {
            Remove();
        }
    }
}
