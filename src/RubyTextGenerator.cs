using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the rubies of a Typewriter message over the base text: one small Text per ruby, placed
/// above its base characters once they have been typed and while their page is shown.
/// </summary>
public class RubyTextGenerator : MonoBehaviour
{
    /// <summary>
    /// Size of a ruby against the base text.
    /// </summary>
    private static readonly float RUBY_SCALE = 0.5f;

    /// <summary>
    /// The text the rubies go over; when unset, the Text on this object.
    /// </summary>
    [SerializeField]
    private Text mBaseText = null;

    private Typewriter.RubyData[] mRubyDatas = null;
    private List<Text> mRubyTexts = new List<Text>();
    private int mCurrentCount = 0;

    /// <summary>
    /// Creates the ruby texts for a message, all hidden until SetCurrentCount reaches them.
    /// </summary>
    public void Setup(Typewriter.RubyData[] ruby_datas)
    {
        Clear();

        if (mBaseText == null)
        {
            mBaseText = GetComponent<Text>();
        }
        if (ruby_datas == null || mBaseText == null)
        {
            return;
        }

        mRubyDatas = ruby_datas;
        for (int i = 0; i < mRubyDatas.Length; ++i)
        {
            GameObject obj = new GameObject("Ruby");
            obj.transform.SetParent(mBaseText.transform, false);
            obj.transform.localScale = new Vector3(RUBY_SCALE, RUBY_SCALE, 1.0f);
            Text ruby_text = obj.AddComponent<Text>();
            ruby_text.font = mBaseText.font;
            ruby_text.color = mBaseText.color;
            ruby_text.raycastTarget = false;
            ruby_text.text = mRubyDatas[i].Ruby;
            SystemUtility.Deactivate(ruby_text);
            mRubyTexts.Add(ruby_text);
        }
        UpdateRubies();
    }

    /// <summary>
    /// Number of characters typed, as Typewriter.CurrentCharacterCount counts them.
    /// </summary>
    public void SetCurrentCount(int count)
    {
        mCurrentCount = count;
        UpdateRubies();
    }

    /// <summary>
    /// Removes the rubies of the last message.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < mRubyTexts.Count; ++i)
        {
            if (mRubyTexts[i] != null)
            {
                Destroy(mRubyTexts[i].gameObject);
            }
        }
        mRubyTexts.Clear();
        mRubyDatas = null;
        mCurrentCount = 0;
    }

    private void UpdateRubies()
    {
        if (mRubyDatas == null)
        {
            return;
        }

        for (int i = 0; i < mRubyTexts.Count; ++i)
        {
            Typewriter.RubyData data = mRubyDatas[i];
            // Shown once its base characters are typed, until the next page starts.
            bool is_visible = mCurrentCount >= data.Start + data.Length && mCurrentCount < data.PageLimit;
            if (!is_visible)
            {
                SystemUtility.Deactivate(mRubyTexts[i]);
                continue;
            }

            PlaceRuby(mRubyTexts[i], data);
            SystemUtility.Activate(mRubyTexts[i]);
        }
    }

    /// <summary>
    /// Centres the ruby over its base characters, just above them. Each character of the base text
    /// has four vertices, in the order the text's generator lays them out.
    /// </summary>
    private void PlaceRuby(Text ruby_text, Typewriter.RubyData data)
    {
        var verts = mBaseText.cachedTextGenerator.verts;
        int first = data.IndexInPage * 4;
        int last = (data.IndexInPage + data.Length - 1) * 4;
        if (verts == null || last + 3 >= verts.Count)
        {
            return;
        }

        float left = Mathf.Min(verts[first].position.x, verts[first + 2].position.x);
        float right = Mathf.Max(verts[last].position.x, verts[last + 2].position.x);
        float top = Mathf.Max(verts[first].position.y, verts[first + 2].position.y);
        float bottom = Mathf.Min(verts[first].position.y, verts[first + 2].position.y);

        float unit = 1.0f / mBaseText.pixelsPerUnit;
        float height = (top - bottom) * unit;
        ruby_text.transform.localPosition = new Vector3((left + right) * 0.5f * unit, top * unit + height * RUBY_SCALE * 0.5f, 0.0f);
    }
}
