/*
 * Fills a mini-game tutorial panel with a title, an image and info text, and draws button icons
 * inside that text. SetInfoText swaps a quoted DOG_NAME token for the dog's nickname, then starts
 * a coroutine that turns each {name} token into a short separator and records where its icon goes.
 * One frame later it places Image objects at the centre of the glyph at each recorded position.
 * The two lists stay in step: entry i of the index list positions entry i of the image list, and
 * images are pooled across calls, not recreated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameTutorialPanelUIPartController : MonoBehaviour
{
	//----- field -----
	[SerializeField]
	private RawImage mRawImage = null;

    [SerializeField]
    private Text mTitleText = null;

    [SerializeField]
    private Text mInfoText = null;

    [SerializeField]
    private Transform mButtonInfoRoot = null;

    [SerializeField]
    private Transform mBugRaceButtonRoot = null;

    public Transform ButtonInfoRoot {
        get { return mButtonInfoRoot; }
    }

    public Transform BugRaceButtonRoot {
        get { return mBugRaceButtonRoot; }
    }

    /// <summary>
    /// Character positions of the icons in the current text; cleared at the start of each coroutine
    /// run.
    /// </summary>
    private List<int> mButtonIconTextIndexList = new List<int>();
    /// <summary>
    /// Pool of icon images; it only grows, and images not needed for the current text stay
    /// deactivated.
    /// </summary>
    private List<Image> mButtonIconImageList = new List<Image>();

	//----- method -----
    public void SetTitleText(string title) {
        mTitleText.text = title;
    }

    public void SetInfoText(string info) {
        
        const string DOG_NMAE_STRING = "\"DOG_NAME\"";
        // If the user has no dog, the token stays in the text unchanged.
        if ( info.Contains(DOG_NMAE_STRING) ) {
            AnimalModel[] animalModels = UserManager.Instance.User.GetAnimals(new int[] { Define.Animal.ID_DOG });
            if ( animalModels.Length != 0 )
            {
                // The token is replaced directly so other braces in info are kept for the button
                // icon tokens.
                info = info.Replace(DOG_NMAE_STRING, animalModels[0].NickName);
            }
        }

        mInfoText.text = info;

        // Started after the text is assigned because the coroutine reads it back from mInfoText.
        StartCoroutine(ReplaceButtonIconTextsCoroutine());
    }

    public void SetImange( Texture texture) {
        mRawImage.texture = texture;
    }

    private IEnumerator ReplaceButtonIconTextsCoroutine() {
        if (mButtonIconImageList != null)
        {
            // いったん非アクティブにしておく
            for (int i = 0; i < mButtonIconImageList.Count; ++i)
            {
                SystemUtility.Deactivate(mButtonIconImageList[i]);
            }
        }

        if (mButtonIconTextIndexList != null)
        {
            // Emptying the positions lets ReplaceButtonIconTexts reuse pooled images from index 0.
            mButtonIconTextIndexList.Clear();
        }

        string text = mInfoText.text;

        ReplaceButtonIconTexts(ref text);

        mInfoText.text = text;

        // Waits one frame so the Text component can regenerate its vertices for the new string
        // before UpdateButtonIcon reads them.
        yield return null;

        UpdateButtonIcon();
    }

    private void ReplaceButtonIconTexts(ref string text)
    {
        // The lazy pattern matches the shortest {...} span, so "{A} and {B}" yields A first, not
        // the whole span.
        var match = Regex.Match(text, @"{(?<name>.+?)}");
        Transform parentTransform = mInfoText.transform;
        while (match.Success)
        {
            if (match.Groups.Count > 0)
            {
                var g = match.Groups["name"];
                int inputActionValue = Define.Input.ConvertActionNameToValue(g.Value);
                // The loop stops here, leaving this token and every later one in the text as is.
                if (inputActionValue == 0)
                {
                    // ボタン名からボタンに対応する値の変換に失敗する場合は中断
                    break;
                }

                Image iconImage = null;

                if (mButtonIconImageList.Count > mButtonIconTextIndexList.Count)
                {
                    // リストの中身から取得
                    iconImage = mButtonIconImageList[mButtonIconTextIndexList.Count];
                }
                else
                {
                    GameObject go = new GameObject("TextButtonIcon");
                    go.transform.SetParent(parentTransform, false);
                    iconImage = go.AddComponent<Image>();
                }

                if (iconImage == null)
                {
                    // 画像の取得または作成に失敗した場合は処理しない
                    continue;
                }

                iconImage.rectTransform.sizeDelta = Define.Text.BUTTON_IMAGE_SIZE;
                // Kept hidden until UpdateButtonIcon has positioned it.
                SystemUtility.Deactivate(iconImage);

                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
                    Define.Sprite.COMMON_ATLAS_ID,
                    Define.Sprite.Button.GetSpriteId(inputActionValue),
                    sprite =>
                    {
                        iconImage.sprite = sprite;
                    }
                );

                // テキスト内のインデックスのある位置をアイコンで区切るテキストで置き換える
                text = text.Remove(match.Index, match.Length).Insert(match.Index, " - ");

                // テキスト内のアイコンを挿入する位置
                mButtonIconTextIndexList.Add(match.Index + 1);
                // Only a newly made image is appended; a reused image is already in the list.
                if (mButtonIconImageList.Count < mButtonIconTextIndexList.Count)
                {
                    mButtonIconImageList.Add(iconImage);
                }
            }
            // The search starts again from the beginning of the edited text; e.g. "Press {X}" with
            // a name that converts to a nonzero value becomes "Press  - " and records index 7, the
            // dash the icon is centred on.
            match = Regex.Match(text, @"{(?<name>.+?)}");
        }
    } 

    private void UpdateButtonIcon()
    {
        if( mButtonIconTextIndexList == null || mButtonIconTextIndexList.Count == 0)
        {
            // 置き換え箇所がない場合処理しない
            return;
        }

        // The generator emits four vertices per character, so character k starts at vertex 4k, and
        // vertices 4k and 4k+2 are opposite corners whose midpoint is the glyph's centre.
        IList<UIVertex> vertexList = mInfoText.cachedTextGenerator.verts;

        // Vertex positions are scaled by pixelsPerUnit; multiplying by its inverse brings them
        // into the Text's local space, where the icons are parented.
        float unitPerPixel = 1f / mInfoText.pixelsPerUnit;

        for ( int i = 0; i < mButtonIconTextIndexList.Count; ++i)
        {
            if (mButtonIconTextIndexList[i] >= mInfoText.text.Length)
            {
                // テキストインデックスが現在のテキスト文字列を超えている場合はスキップ
                continue;
            }

            // アイコンを置く位置の取得
            int vertexIndex = mButtonIconTextIndexList[i] * 4;
            if (vertexIndex >= vertexList.Count)
            {
                // 頭点一覧のインデックス範囲外の場合はスキップ
                continue;
            }
            UIVertex start = vertexList[vertexIndex];
            start.position *= unitPerPixel;
            UIVertex end = vertexList[vertexIndex + 2];
            end.position *= unitPerPixel;
            Vector3 setPosition = (start.position + end.position) / 2;

            // アイコンを置く位置の設定
            mButtonIconImageList[i].transform.localPosition = setPosition;
            // Only icons whose position was found are activated; skipped ones stay hidden.
            SystemUtility.Activate(mButtonIconImageList[i]);
        }
    }
}
