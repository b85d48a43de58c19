/*
 * Drives a wind-sway shader on the materials of objects tagged as trees. Each frame it scrolls
 * every wind entry's offset and picks entry 1 for Shower weather (Disaster counts as Shower) or
 * entry 0 otherwise. It then samples that entry's curve at each tree's world z plus the offset.
 * Near the end of each weather interval it cross-fades toward the next weather's wind.
 * UpdateTargets must be called to fill the target list, and Update does nothing with fewer than
 * two wind entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WindShakeController : MonoBehaviour
{
	private static readonly float BLEND_TIME = 0.025f; // 天気の切り替わり前のこの割合の時間から次の天気の風へブレンドし始める
	/// <summary>
	/// Wind entry used for Shower weather; FIRST_INDEX is used for all other weather.
	/// </summary>
	private static readonly int SECOND_INDEX = 1;
	private static readonly int FIRST_INDEX = 0;

	private static class Uniforms
	{
		internal static readonly int _MorphIntensity = Shader.PropertyToID( "_MorphIntensity" );
		internal static readonly int _MorphVector = Shader.PropertyToID( "_MorphVector" );
		internal static readonly int _AnchorLocalPosY = Shader.PropertyToID( "_AnchorLocalPosY" );
	}

	[Serializable]
	private class WindData
	{
		public AnimationCurve mIntensityCurve = null; // カーブ

		public float mSpeed = 0.0f; // 進行速度

		[Range( 1.0f, 100.0f )]
		public float mScale = 0.0f; // 周期
		[HideInInspector]
		public float mOffset = 0.0f; // スクロール値
	}

	private class TargetData
	{
		public Transform mTransform = null;
		public Material mMaterial = null;
		public TargetData( Transform tf, Material mat )
		{
			mTransform	= tf;
			mMaterial	= mat;
		}
	}

	[SerializeField]
	private Vector3 mMorphVector = Vector3.right;

	[SerializeField]
	private List<WindData> mListWindData = new List<WindData>(); // 使用する風のリスト
	
	
	private List<TargetData> mListTarget = new List<TargetData>(); // 効果を適用する対象リスト

	public void WindShakeDisable( bool isDisable = true )
	{
		// Deactivating the GameObject stops Update, so materials keep their last written values.
		gameObject.SetActive( !isDisable );
	}

	public void UpdateTargets()
	{
		mListTarget.Clear();
		
		var list_target = GameObject.FindGameObjectsWithTag( Define.Tag.TREE );
		for( int index = 0; index < list_target.Length; ++index )
		{
			Renderer render = list_target[ index ].GetComponent<Renderer>();
			if( render == null )
				continue;
			
			// Reading materials yields per-renderer material instances, so each tree's sway values
			// are set independently.
			for( int mat_index = 0; mat_index < render.materials.Length; ++mat_index )
			{
				TargetData data = new TargetData( render.transform, render.materials[ mat_index ] );
				mListTarget.Add( data );
			}
		}
	}

	void Start()
	{
		WindShakeDisable( !SingletonMonoBehaviour<UserManager>.Instance.Option.IsEnabledWindShake );
	}

	void Update()
	{
		if( mListWindData == null )
			return;

		if( mListWindData.Count < ( SECOND_INDEX + 1 ) ) // データが２種類入ってない場合
			return;

		Vector3 morph_vec = mMorphVector.normalized;
		Define.Weather.TypeEnum current_original_weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentOriginalWeather();
		Define.Weather.TypeEnum next_original_weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetNextOriginalWeather();

		// 災厄は時雨と同等にする
		if( current_original_weather == Define.Weather.TypeEnum.Disaster )
			current_original_weather = Define.Weather.TypeEnum.Shower;
		if( next_original_weather == Define.Weather.TypeEnum.Disaster )
			next_original_weather = Define.Weather.TypeEnum.Shower;

		// 現在時間
		TimeModel user_time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		float inner_time = ( user_time.Minute + user_time.Second ) / Define.Time.MAX_MINUTES;
		int hour = user_time.Hour;
		// Hours before MORNING are counted after MAX_HOURS, so late-night hours continue the
		// previous day's weather windows.
		if( hour < Define.Time.MORNING )
			hour += Define.Time.MAX_HOURS;
		// Fraction through the current weather interval, extended by the sub-hour part below.
		float day_time_window = ( hour % ( Define.Weather.WEATHER_INTERVAL ) )/ ( float )Define.Weather.WEATHER_INTERVAL;
		day_time_window += inner_time / Define.Weather.WEATHER_INTERVAL;

		// ブレンドフラグとブレンド時の効果データ
		bool is_blend = false;
		float blend_intensity = 0.0f;
		int first_intensity_index = FIRST_INDEX;
		int second_intensity_index = FIRST_INDEX;

		if( current_original_weather == Define.Weather.TypeEnum.Shower )
		{
			first_intensity_index = SECOND_INDEX;
		}

		// Blending covers the last BLEND_TIME of the window. Example: a window of 0.99 gives a
		// blend of (0.99 - 0.975) / 0.025 = 0.6.
		if( day_time_window > ( 1.0f - BLEND_TIME ) )
		{
			is_blend = true;
			blend_intensity = ( day_time_window - ( 1.0f - BLEND_TIME ) ) / ( BLEND_TIME );

			if( next_original_weather == Define.Weather.TypeEnum.Shower )
			{
				second_intensity_index = SECOND_INDEX;
			}
		}




		// 風データを更新
		for( int i = 0; i < mListWindData.Count; i ++ ) 
		{
			// オフセットを更新
			mListWindData[ i ].mOffset += mListWindData[ i ].mSpeed * SystemUtility.GetUVScrollCorrectValue( Time.deltaTime );
			
			// Wrapping keeps the offset small, so float precision does not degrade as time passes.
			if( mListWindData[ i ].mOffset > mListWindData[ i ].mScale ) 
			{
				mListWindData[ i ].mOffset %= mListWindData[ i ].mScale; // オフセット値が周期を超えたら周期で剰余を取って元に戻す
			}
		}

		// 各マテリアルに適応する風の効果の強さを変更
		for( int i = 0; i < mListTarget.Count; i ++ ) 
		{
			if( mListTarget[ i ] == null )
				continue;

			if( mListTarget[ i ].mTransform == null )
				continue;

			if( mListTarget[ i ].mMaterial == null )
				continue;

			// 揺れているオブジェクトのZ座標から該当の風データの強さを求めてシェーダに送る
			float local_offset = mListTarget[ i ].mTransform.parent.localPosition.y;
			// Using world z as the curve phase makes trees at different depths sway out of step,
			// so a wave travels along z as the offset grows.
			float morph = mListTarget[ i ].mTransform.position.z;
			
			float attenuate_intensity;

			if( is_blend )
			{
				float current = EvaluateIntensity( morph, first_intensity_index );
				float next = EvaluateIntensity( morph, second_intensity_index );
				// Linear cross-fade from the current weather's wind to the next.
				attenuate_intensity = current * ( 1.0f - blend_intensity ) + next * blend_intensity;
			}
			else
			{
				attenuate_intensity = EvaluateIntensity( morph, first_intensity_index );
			}
			mListTarget[ i ].mMaterial.SetFloat( Uniforms._MorphIntensity, attenuate_intensity );
			mListTarget[ i ].mMaterial.SetVector( Uniforms._MorphVector, morph_vec );
			mListTarget[ i ].mMaterial.SetFloat( Uniforms._AnchorLocalPosY, local_offset );
		}
	}
	private float EvaluateIntensity( float pos, int index )
	{
		pos += mListWindData[ index ].mOffset;
		// C# remainder keeps the sign of pos, so negative positions stay negative until the next
		// check. Example: pos -3 with scale 10 gives -0.3, then 0.7.
		pos %= mListWindData[ index ].mScale;
		
		pos = pos / mListWindData[ index ].mScale;
		if( pos < 0 ) pos += 1;
		
		return mListWindData[ index ].mIntensityCurve.Evaluate( pos );
	}
}
