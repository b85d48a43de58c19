using UnityEngine;

/// <summary>
/// 出荷箱の保存用データ
/// </summary>
[System.Serializable]
public class ShippingBoxModel : StorageModel
{

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ShippingBoxModel() : base( Define.Storage.TypeEnum.ShippingBox )
	{}

	/// <summary>
	/// 入れられるアイテムの数を取得する
	/// </summary>
	/// <param name="sell_price"></param>
	/// <returns></returns>
	public int GetAddableCount( int sell_price )
	{
		// 入る余地があるかどうか
		int sales		= Define.Character.Player.MAX_MONEY - GetSales();	// 余地
		// Division by zero throws when sell_price is 0.
		int addable	= sales / sell_price;	// 入る個数
		// Rounds up, e.g. 50 room at price 30 gives 2, so the total may go past MAX_MONEY;
		// GetSales caps it again when read.
		if( sales % sell_price > 0 )	// あまり（No.0のアイテムを返した時に入りきらないものがある場合を考慮）
		{
			addable++;
		}
		return addable;
	}

	/// <summary>
	/// 出荷箱にアイテムを入れる
	/// </summary>
	/// <param name="item"></param>
	/// <returns>出荷箱に入れたアイテムの数</returns>
	public int AddItem( ItemModel item )
	{
		// もう入る場所がないかどうか
		int temp_sales	= GetSales();
		// Early exit when GetSales already reports the cap, which it returns as soon as the
		// running total reaches it.
		if( temp_sales >= Define.Character.Player.MAX_MONEY )
		{
			return 0;
		}

		// アイテムを追加する
		int add_num	= Mathf.Min( GetAddableCount( item.SellingPrice ), item.Count );
		TryAddItem( item.Id, item.Quality, add_num );

		return add_num;
	}

	/// <summary>
	/// 出荷箱に入っているアイテムの価格合計を計算する
	/// </summary>
	/// <returns>合計金額</returns>
	public int CalculateSales()
	{
		// 合計金額計算
		int sales	= GetSales();
		
		// クリア
		System.Array.Clear( this.mSlots, 0, this.mSlots.Length );

		return sales;
	}

	/// <summary>
	/// 出荷箱に入っているアイテムの価格合計を取得する
	/// </summary>
	/// <returns>合計金額</returns>
	private int GetSales()
	{
		// 合計金額計算
		int sales	= 0;
		for( int i=0; i<this.mSlots.Length; ++i )
		{
			// アイテムがあるならカウント
			if( this.mSlots[i] != null )
			{
				// The running total is checked after every slot, so overflow needs a single slot
				// above int.MaxValue, not the whole box.
				sales	+= this.mSlots[i].SellingPrice * this.mSlots[i].Count;
			}
			// 上限までカウントしたら終了
			if( sales >= Define.Character.Player.MAX_MONEY )
			{
				return Define.Character.Player.MAX_MONEY;
			}
		}

		return sales;
	}
}
