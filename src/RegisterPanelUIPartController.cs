using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop row: icon, name, count and price. The icon is loaded asynchronously and set from the
/// callback.
/// </summary>
public class RegisterPanelUIPartController : MonoBehaviour
{
    /// <summary>
    /// イメージ用アイテムアイコン
    /// </summary>
	[SerializeField]
	private Image mImageIconItem;

	/// <summary>
	/// イメージのアイテムの名前
	/// </summary>
	[SerializeField]
	private Text mTextItemName;

	/// <summary>
	/// イメージのアイテムの数
	/// </summary>
	[SerializeField]
	private Text mTextItemNum;
    
	/// <summary>
	/// イメージのアイテムの値段
	/// </summary>
	[SerializeField]
	private Text mTextItemPrice;

	/// <summary>
	/// 空のカップ、空の瓶の一覧にしようもの
	/// </summary>
	public void SetItemIcon( int sprite_id , int item_atlas_id )
	{
		SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item_atlas_id,sprite_id,LoadedSpriteCallback);
	}

	/// <summary>
	/// アイテムアイコンに名前を入力する
	/// </summary>
	/// <param name="item_name"></param>
	public void SetName( string item_name )
	{
		mTextItemName.text = item_name;
	}

	/// <summary>
	/// アイテムアイコンに入力する数を設定する
	/// </summary>
	/// <param name="num"></param>
	public void SetNum( int num )
	{
		mTextItemNum.text = num.ToString();
	}

	/// <summary>
	/// 値段を実際に使う
	/// </summary>
	/// <param name="price"></param>
	public void SetPrice( int price )
	{
		mTextItemPrice.text = price.ToString();
	}

	/// <summary>
	/// アイテムのアイコンを設定する
	/// </summary>
	/// <param name="item_sprite"></param>
	void LoadedSpriteCallback(Sprite item_sprite)
	{
		// Checked because the sprite may arrive after the row is torn down. A null sprite hides
		// the icon instead of showing an empty image.
		if( mImageIconItem != null )
		{
			mImageIconItem.sprite = item_sprite;

			if( item_sprite != null )
			{
				SystemUtility.Activate(mImageIconItem);
			}
			else
			{
				SystemUtility.Deactivate(mImageIconItem);
			}
		}
	}
}
