/*
 * Colors every material of this object's MeshRenderer from its own serialized gradients, one per
 * season and weather, without using a shared controller. LateUpdate derives the time of day and
 * the position inside the weather interval the same way ColorToneController does. It then blends
 * the current and next weather colors by an interpolation curve and writes the result, together
 * with the blend factors chosen by mBlendType, to each material.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 独立した色調コントローラー
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class IndependentColorTone : MonoBehaviour
{


    /// <summary>
    /// Unity組み込みのプロパティ.
    /// </summary>
    private static class Uniforms
    {
        /// <summary>
        /// The IDs are resolved once, so the per-frame SetColor and SetInt calls skip a string
        /// lookup.
        /// </summary>
        internal static readonly int _Color     = Shader.PropertyToID("_Color");
        internal static readonly int _SrcBlend  = Shader.PropertyToID("_SrcBlend");
        internal static readonly int _DstBlend  = Shader.PropertyToID("_DstBlend");
    }

    /// <summary>
    /// Gradientのリストまで含めた構造体
    /// </summary>
    [System.Serializable]
    private class WeatherList
    {
        public List<Gradient> mListWeather = new List<Gradient>();
    }

    /// <summary>
    /// 補間の際に使う係数のカーブ.
    /// </summary>
    [SerializeField]
    private AnimationCurve mInterpolationCurve;

    /// <summary>
    /// Selects the source and destination blend factors written in SetupMaterialWithBlendType; the
    /// material's shader must read _SrcBlend and _DstBlend for this to take effect.
    /// </summary>
    private enum BlendType
    {
        AlphaBlend,
        Additive
    }

    [SerializeField]
    private BlendType mBlendType;

    /// <summary>
    /// MeshRenderer.
    /// </summary>
    private MeshRenderer mMeshRenderer;

    /// <summary>
    /// Gradientのリスト
    /// </summary>
    [SerializeField]
    private List<WeatherList> mListSeason = new List<WeatherList>();

    /// <summary>
    /// 開始時に呼び出される処理.
    /// </summary>
    private void Start()
    {
        mMeshRenderer = gameObject.GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// 色の更新.
    /// </summary>
    private void LateUpdate()
    {
        if (mInterpolationCurve == null) { return; }
        if(mMeshRenderer == null) { return; }
        if (mListSeason == null) { return; }
        if (mListSeason.Count < 4) { return; }
        // Requires four seasons and four weather gradients in the first season, and weather
        // indices of 4 or more are swapped for Sunny below.
        if (mListSeason[0].mListWeather.Count < 4) { return; }

        TimeModel user_time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        Define.Time.SeasonEnum season = user_time.Season;
        Define.Weather.TypeEnum current_weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather();
        Define.Weather.TypeEnum next_weather    = SingletonMonoBehaviour<UserManager>.Instance.User.GetNextWeather();

        if ((int)current_weather >= 4) { current_weather = Define.Weather.TypeEnum.Sunny; }
        if ((int)next_weather >= 4) { next_weather = Define.Weather.TypeEnum.Sunny; }

        float sec_t = (user_time.Minute + user_time.Second) / Define.Time.MAX_MINUTES;
        float time = (user_time.Hour + sec_t) / Define.Time.MAX_HOURS;

        int hour = user_time.Hour;
        if (hour < Define.Time.MORNING)
        {
            // Early hours are counted past the end of the day so the modulo below keeps rising
            // across midnight.
            hour += Define.Time.MAX_HOURS;
        }

        // 天気が切り替わるタイミングを基準として、0.0～1.0の値に変換する
        float weather_time = (hour %Define.Weather.WEATHER_INTERVAL)/(float)Define.Weather.WEATHER_INTERVAL;
        weather_time += sec_t / Define.Weather.WEATHER_INTERVAL;

        // A rate of 0 keeps the current weather's color and a rate of 1 gives the next weather's
        // color.
        float transition_rate = mInterpolationCurve.Evaluate(weather_time);

        Color current_color = mListSeason[(int)season].mListWeather[(int)current_weather].Evaluate(time);
        Color next_color    = mListSeason[(int)season].mListWeather[(int)next_weather].Evaluate(time);
        // Example: a rate of 0.4 with current red (1,0,0,1) and next blue (0,0,1,1) gives
        // (0.6,0,0.4,1).
        Color blend_color = current_color * (1.0f - transition_rate) + next_color * transition_rate;

        // Every material gets the same color, and its blend factors are rewritten each frame, so a
        // change to mBlendType takes effect on the next frame.
        for (int i = 0; i < mMeshRenderer.materials.Length; i++)
        {
            mMeshRenderer.materials[i].SetColor(Uniforms._Color, blend_color);
            SetupMaterialWithBlendType(mMeshRenderer.materials[i]);
        }
    }

    private void SetupMaterialWithBlendType(Material material)
    {
        switch (mBlendType)
        {
            case BlendType.AlphaBlend:
                {
                    material.SetInt(Uniforms._SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    material.SetInt(Uniforms._DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    break;
                }

            case BlendType.Additive:
                {
                    material.SetInt(Uniforms._SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    // Additive keeps the destination at full weight (One) and adds the source
                    // scaled by its alpha.
                    material.SetInt(Uniforms._DstBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    break;
                }

            // Any other value leaves the material's blend factors unchanged.
            default:
                break;
        }
    }
}
