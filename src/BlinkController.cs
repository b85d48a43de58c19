/*
 * Animates eye blinks by shifting the horizontal texture offset of the first material on a named
 * SkinnedMeshRenderer child. Initialize stores the random wait ranges and starts automatic
 * blinking. Each timer expiry toggles open and closed, applies the offset and restarts the timer
 * with a fresh random wait. Open and Close fix the state and turn automatic mode off, and Blink
 * then returns without rescheduling, so the chain of timers ends. The timer only advances through
 * this component's Update.
 */
using UnityEngine;

public class BlinkController : MonoBehaviour
{
	private static readonly int _MainTex = Shader.PropertyToID("_MainTex");

	private Material mMaterial = null;
	private float mToOpenTimeMin;
	private float mToOpenTimeMax;
	private float mToCloseTimeMin;
	private float mToCloseTimeMax;
	private float mFastBlinkProbability;
	private float mClosedTextureOffset;

	private bool mIsClosed = false;
	/// <summary>
	/// Gates Blink: when false, a firing timer neither toggles the eye nor starts another wait.
	/// </summary>
	private bool mIsAutomatically = false;
	private WaitTimer mBlinkTimer = new WaitTimer();


	public void Initialize(string eye_mesh_name, float to_open_time_min, float to_open_time_max, float to_close_time_min, float to_close_time_max ,float fast_blink_probability, float closed_texture_offset)
	{
		mMaterial = GetMaterial(eye_mesh_name);
		mToOpenTimeMin = to_open_time_min;
		mToOpenTimeMax = to_open_time_max;
		mToCloseTimeMin = to_close_time_min;
		mToCloseTimeMax = to_close_time_max;
		mFastBlinkProbability = fast_blink_probability;
		mClosedTextureOffset = closed_texture_offset;

		BlinkAutomatically();
	}

	public void Open()
	{
		mIsClosed = false;
		mIsAutomatically = false;

		SetTextureOffset(mIsClosed);
	}

	public void Close()
	{
		mIsClosed = true;
		mIsAutomatically = false;

		SetTextureOffset(mIsClosed);
	}

	public void BlinkAutomatically()
	{
		mIsAutomatically = true;
		StartmBlinkTimer();
	}

	private void Update()
	{
		mBlinkTimer.Update();
	}

	private Material GetMaterial(string eye_mesh_name)
	{
		// Searches this object and all its children, taking the first object with the matching
		// name that has a SkinnedMeshRenderer.
		Transform[] transform = GetComponentsInChildren<Transform>();
		if (transform == null) {
			return null;
		}
		SkinnedMeshRenderer skinned_mesh_renderer;
		for (int i = 0; i < transform.Length; i++) {

			if (transform[i].name == eye_mesh_name) {
				skinned_mesh_renderer = transform[i].GetComponent<SkinnedMeshRenderer>();
				if (skinned_mesh_renderer != null) {
					// Reading materials gives the renderer its own material instances, so offset
					// changes here affect only this renderer.
					return skinned_mesh_renderer.materials[0];
				}
			}
		}

		return null;
	}

	private void StartmBlinkTimer()
	{
		// A closed eye always waits from the open range before reopening; an open eye uses that
		// same range with a chance of mFastBlinkProbability on a 0 to 100 scale, so a value of 30
		// makes about 30 percent of open periods short.
		if (mIsClosed || UnityEngine.Random.Range(0.0f, 100.0f) < mFastBlinkProbability) {

			mBlinkTimer.Start(UnityEngine.Random.Range(mToOpenTimeMin, mToOpenTimeMax), Blink);
		}
		else {

			mBlinkTimer.Start(UnityEngine.Random.Range(mToCloseTimeMin, mToCloseTimeMax), Blink);
		}

	}

	private void Blink()
	{
		if (!mIsAutomatically) {
			return;
		}
		mIsClosed = !mIsClosed;
		SetTextureOffset(mIsClosed);

		StartmBlinkTimer();
	}

	private void SetTextureOffset(bool is_closed)
	{
		if (mMaterial == null) {
			return;
		}

		Vector2 offset = Vector2.zero;
		offset.x = is_closed ? mClosedTextureOffset : 0.0f;
		// The vertical offset is kept, so only the horizontal column changes: mClosedTextureOffset
		// when closed, 0 when open.
		offset.y = mMaterial.GetTextureOffset(_MainTex).y;
		mMaterial.SetTextureOffset(_MainTex, offset);
	}
}
