/*
 * Holds cooking recipes keyed by ID and works out which item a cooking tool makes from a given set
 * of ingredients. GetCookingItemId first narrows the recipes to the given tool. It then checks
 * each ingredient against each recipe's five material slots, by exact item ID first and then by
 * the food group read from the item master. A recipe survives only if every ingredient used a slot
 * and no slot is left unused. Setup must have run, and the item master must be loaded, before that
 * method is called.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// CookingRecipeMaster のコレクション。
/// </summary>
public class CookingRecipeMasterCollection : IMasterCollection {
	//========================================
	// 変数
	//========================================
	/// <summary>キーにIDを持つ情報。</summary>
	private Dictionary<int, CookingRecipeMasterModel> mRecipeDatas = new Dictionary<int, CookingRecipeMasterModel>();

	//========================================
	// コンストラクタ
	//========================================
	public CookingRecipeMasterCollection() { }

	//========================================
	// パブリックメソッド
	//========================================
	/// <summary>
	/// ID に一致する料理レシピ情報を返します。
	/// </summary>
	public CookingRecipeMasterModel GetRecipeData( int id ) {
		return this.mRecipeDatas.GetValue( id );
	}

	public CookingRecipeMasterModel[] GetAllRecipeData() {
		return this.mRecipeDatas.ValueToArray();
	}

	/// <summary>
	/// 調理器具を使用した時に作成できるアイテムを返却する。
	/// </summary>
	/// <param name="material_item_ids">調理に使った材料のアイテムID</param>
	/// <param name="cooking_tool_id">調理器具のID</param>
	public int GetCookingItemId( int[] material_item_ids , int cooking_tool_id ) {
		if( material_item_ids == null ) { return -1; }
		// Holds the food group of each ingredient, read from the item master in the same order as
		// the IDs.
		int[] material_item_group = new int[ material_item_ids.Length ];
		for( int i = 0; i < material_item_group.Length; i++ ) {
			material_item_group[ i ] = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem( material_item_ids[ i ] ).FoodGroup;
		}
		CookingRecipeMasterModel[] recipes = this.mRecipeDatas.ValueToArray();
		List<CookingRecipeMasterModel> pickUp = new List<CookingRecipeMasterModel>();
		for( int i = 0; i < recipes.Length; i++ ) {
			if( recipes[i].CookingToolId != cooking_tool_id) { continue; }
			pickUp.Add( recipes[ i ] );
		}
		// Fresh per-call copies of each candidate's five slots. Matched slots are overwritten with
		// -1 here, so the master models stay untouched.
		int[][] recipeMaterialIds = new int[pickUp.Count][];
		int[][] recipeMaterialGroup = new int[pickUp.Count][];
		for( int i = 0; i < pickUp.Count; i++ ) {
			recipeMaterialIds[ i ] = new int[] {
				pickUp[i].MaterialItemId1,
				pickUp[i].MaterialItemId2,
				pickUp[i].MaterialItemId3,
				pickUp[i].MaterialItemId4,
				pickUp[i].MaterialItemId5
			};
			recipeMaterialGroup[ i ] = new int[] {
				pickUp[i].MaterialItemFoodGroup1,
				pickUp[i].MaterialItemFoodGroup2,
				pickUp[i].MaterialItemFoodGroup3,
				pickUp[i].MaterialItemFoodGroup4,
				pickUp[i].MaterialItemFoodGroup5
			};
		}
		// count tracks how many candidates have been ruled out. Once it equals the number of
		// candidates, no recipe can remain and -1 is returned early.
		int match,count=0;
		for( int matIndex = 0; matIndex < material_item_ids.Length; matIndex++ ) {
			// An ingredient ID of -1 marks an empty input slot and is skipped.
			if( material_item_ids[ matIndex ] == -1 ) { continue; }
			for( int index = 0; index < recipeMaterialIds.Length; index++ ) {
				if( recipeMaterialIds[ index ] == null ) { continue; }
				match = Array.IndexOf( recipeMaterialIds[ index ] , material_item_ids[ matIndex ] );
				if( match == -1 ) {
					//材料が一致しなくても素材カテゴリが重複している物を判定する
					if( material_item_group[ matIndex ] != -1 ) {
						match = Array.IndexOf( recipeMaterialGroup[ index ] , material_item_group[ matIndex ] );
					}
					if( match == -1 ) {
						// A ruled-out candidate is nulled in all three lists at once. Its index
						// still lines up with the others, and later ingredients skip it.
						pickUp[index] = null;
						recipeMaterialIds[index] = null;
						recipeMaterialGroup[index] = null;
						count++;
						if( pickUp.Count == count ) {
							return -1;
						}
						continue;
					}
				}
				//ループして同じ材料で比較しないように
				recipeMaterialIds[index][match] = -1;
				recipeMaterialGroup[index][match] = -1;
			}
		}
		// A surviving recipe must have every slot used, so a slot whose item ID or food group is
		// still not -1 rules it out. For example, slots 10,20,-1,-1,-1 with groups 1,2,-1,-1,-1
		// and inputs 10 and 20 end all -1, and that recipe's ItemId is returned.
		for( int index = 0; index < recipeMaterialIds.Length; index++ ) {
			if( recipeMaterialIds[ index ] == null ) { continue; }
			for( int find = 0; find < recipeMaterialIds[index].Length; find++ ) {
				if( recipeMaterialIds[ index ][ find ] != -1 || recipeMaterialGroup[ index ][ find ] != -1 ) {
					pickUp[index] = null;
					break;
				}
			}
		}
		pickUp.RemoveAll( x => x == null );
		// When several recipes survive, the first in dictionary value order is used.
		return pickUp.Count==0 ? -1 : pickUp[ 0 ].ItemId;
	}
	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup() {
		this.mRecipeDatas.Clear();
		CCookingRecipeData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/CookingRecipeData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CCookingRecipeData.SCookingRecipeData[] tDatas = CCookingRecipeData.mCookingRecipeDataStructDic.ValueToArray();
		for( int i = 0; i < tDatas.Length; i++ ) {
			CookingRecipeMasterModel tData = new CookingRecipeMasterModel( tDatas[ i ] );
			this.mRecipeDatas.Add( tData.Id , tData );
		}
	}

	public bool ShouldSetup() {
		return !CCookingRecipeData.IsSetupEnd();
	}
}
