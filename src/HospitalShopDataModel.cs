/*
 * Keeps the hospital shop's daily sale lineup. It stores the serialized ids of the chosen items
 * and a resolved list of their master records. UpdateShopDatas compares the last update date with
 * the given time: on a new day it draws one random item per master group, otherwise it rebuilds
 * the item list from the saved ids if the list is not loaded yet. DailySaleItems needs
 * UpdateShopDatas to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HospitalShopDataModel : INullableModel {
	[SerializeField]
	private TimeModel mLastUpdateTime                     = null;
	[SerializeField]
	private List<int> mDailySaleShopDataIds  = null;
	private List<HospitalShopMasterModel> mDailySaleItems = null;
	
	public HospitalShopDataModel() {
	}
	
	public HospitalShopMasterModel[] DailySaleItems {
		get {
			return mDailySaleItems.ToArray();
		}
	}
	
	public bool IsNull() {
		// A missing mLastUpdateTime, for example after CleanupNullModel clears it, counts as null.
		return null == mLastUpdateTime || mLastUpdateTime.IsNull();
	}
	
	public void CleanupNullModel() {
		if (null != mLastUpdateTime && mLastUpdateTime.IsNull()) {
			mLastUpdateTime = null;
		}
	}
	
	/// <summary>
	/// 商品のデータ情報を現在時刻にあったものに更新する
	/// </summary>
	/// <param name="time">Time.</param>
	public void UpdateShopDatas(TimeModel time) {
		// 毎日、１週間、１ヶ月、四半期(季節単位)、初期化ありの商品ならば更新する
		bool is_refresh = false;
		
		// A refresh happens when the year, season or day differs, or when there has never been an
		// update.
		if (null == mLastUpdateTime || mLastUpdateTime.Year != time.Year || mLastUpdateTime.Season != time.Season || mLastUpdateTime.Day != time.Day) {
				is_refresh = true;
			}
		
		UpdateDailySaleItemDatas(is_refresh);
		
		// The time is recorded even if the master returned nothing and the lineup was left as it
		// was.
		mLastUpdateTime = new TimeModel(time);
	}
	
	/// <summary>
	/// 毎日売る商品が購入された
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void BoughtDailySaleItem(int id) {
		// Removes the item from both lists, so it is not restored on the next load.
		mDailySaleShopDataIds.Remove(id);
		mDailySaleItems.RemoveAll(x => x.Id == id);
	}
	
	/// <summary>
	/// 毎日売る商品を更新する
	/// </summary>
	private void UpdateDailySaleItemDatas(bool is_refresh_data) {
		if (is_refresh_data) {
			Dictionary<int, List<HospitalShopMasterModel>> sale_items = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetDailySaleHospitalShopDatas();
			
			// With no master data, the previous lineup is kept.
			if (null == sale_items) {
				return;
			}
			
			mDailySaleShopDataIds = new List<int>(sale_items.Count);
			mDailySaleItems = new List<HospitalShopMasterModel>(sale_items.Count);
			
			foreach(KeyValuePair<int, List<HospitalShopMasterModel>> val in sale_items) {
				// Picks one random item from each group's candidates.
				HospitalShopMasterModel item = val.Value[UnityEngine.Random.Range(0, val.Value.Count)];
				mDailySaleShopDataIds.Add(item.Id);
				mDailySaleItems.Add(item);
			}
		} else {
			// Once loaded, the resolved list is reused until the next day's refresh.
			if (null != mDailySaleItems) {
				return;
			}
			
			// Rebuilds the list in the same order as the saved ids, using the master record for
			// each id.
			mDailySaleItems = new List<HospitalShopMasterModel>(mDailySaleShopDataIds.Count);
			
			for (int i = 0; i < mDailySaleShopDataIds.Count; ++i) {
				mDailySaleItems.Add(SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetHospitalShopData(mDailySaleShopDataIds[i]));
			}
		}
	}
}
