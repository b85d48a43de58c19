/*
 * Shows a quality rating as a row of star images taken from the Image components on this object's
 * direct children. Initialize collects those images and hides them all, and it must run before
 * SetRate or SetSprite, which both use the collected array. SetRate enables the first rate stars,
 * disables the rest and activates the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>料理の品質をアイコンで表示するコンポーネント</summary>
public class RateIconController : MonoBehaviour
{
    /// <summary>レーティングの星画像</summary>
    private Image[] mImages;

    /// <summary>アイコンの初期化</summary>
    public void Initialize()
    {
        Transform rate_parent = gameObject.transform;
        List<Image> images = new List<Image>();
        for (int j = 0; j < rate_parent.childCount; j++)
        {
            Transform child = rate_parent.GetChild(j);
            Image image = child.GetComponent<Image>();
            if (image != null)
            {
                images.Add(image);

                //デフォルトでは全て消す
                image.enabled = false;
            }
        }
        mImages = images.ToArray();
    }

    /// <summary>品質を示す数値の星アイコンの更新</summary>
    /// <param name="rate">半角数値での品質</param>
    public void SetRate(int rate)
    {
        int i = 0;
        // Rate 3 with five images enables images 0 to 2 and disables 3 and 4; a rate above the
        // image count enables all of them, and zero or a negative rate disables all of them.
        for (; i < rate && i < mImages.Length; i++)
        {
            mImages[i].enabled = true;
        }
        for (; i < mImages.Length; i++)
        {
            mImages[i].enabled = false;
        }

        SystemUtility.Activate(this);
    }

    /// <summary>アイコンのスプライト変更</summary>
    public void SetSprite(int atlas_id, int sprite_id)
    {
        for (int j = 0; j < mImages.Length; j++)
        {
            Image image = mImages[j];
            // image is declared inside the loop, so each callback captures its own image.
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(atlas_id, sprite_id, (sprite) => { image.sprite = sprite; });
        }
    }
}
