/*
 * Pops up a treasure's sprite and "+score" at the treasure's world position projected into UI
 * space; it stays hidden until ShowGetIcon is called. Everything is applied in the sprite load
 * callback, so the popup appears only once the sprite is delivered.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreasureGetUIPartController : UIPartController
{
	private static readonly int ANIMATION_HASH = Animator.StringToHash("UI_TreasureHunt_Get_01_01");

	[SerializeField]
	private Image mImage = null;
	[SerializeField]
	private Text mText = null;
	[SerializeField]
	private Animator mAnimator = null;

	public void Initialize()
	{
		Hide();
	}

	public void ShowGetIcon(Define.Treasure.BornEnum type, Vector3 pos)
	{
		SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Treasure.GetBornItemSpriteID(type), ((Sprite sprite) =>
		{
			mImage.sprite = sprite;
			mText.text = "+" + Define.Treasure.GetBornScore(type).ToString();
      transform.position = UIUtility.WorldToUIPosition(pos, Camera.main, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera());
			Show();
			// Restarts the animation from time 0 on each call, even while a previous popup is
			// still playing.
			mAnimator.PlayInFixedTime(ANIMATION_HASH, 0, 0.0f);
		}));
	}
}
