/*
 * Draws one horse marker on the race minimap: it tints the player's sprite, can set a sibling
 * index on a child UISiblingIndex, and sets the icon when AtlasFactory's sprite load callback
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorseRaceIndicatorUIPartController : UIPartController {
	public static readonly Color PLAYER_INDICATOR_COLOR = new Color32(255, 128, 0, 255);

	[SerializeField]
	private Image mIcon;
	[SerializeField]
	private Image mSprite;

	public void Initialize(bool isPlayer, int sibling_index = -1) {
		if (isPlayer) {
			mSprite.color = PLAYER_INDICATOR_COLOR;
		}

		// A negative sibling_index, the default, leaves the child's sibling index untouched.
		if (sibling_index >= 0) {
			UISiblingIndex sibling = gameObject.GetComponentInChildren<UISiblingIndex>();
			sibling.mSiblingIndex = sibling_index;
		}
	}

	public void SetIcon(int icon_id) {
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, icon_id, (Sprite sprite) => {
            mIcon.sprite = sprite;
		});
	}
}
