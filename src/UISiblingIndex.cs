/*
 * Orders the children of this object's parent by each child's mSiblingIndex. SortProcess runs at
 * Start and again whenever mSiblingIndex changes; it builds a sorted list by insertion, then moves
 * each child to the end of the hierarchy in list order, which leaves them ascending, and Unity UI
 * draws later siblings on top. Every child of the parent needs this component, or the pass is
 * dropped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIの描画順にかかわる。親以下の子オブジェクトの描画幅を再計算させる
/// </summary>
public class UISiblingIndex : MonoBehaviour {
	public int mSiblingIndex;	//自身の描画順位
    private int mSiblingIndexPre;	//前Tickの描画順位
    // Use this for initialization
    void Start () {
        mSiblingIndexPre = mSiblingIndex;
		SortProcess();	//ゲーム開始時に整頓処理
    }
	
    // Update is called once per frame
    void Update () {
		//IndexをpublicにしてデバッガーでIndexを動的に変更したいと思ったときに使う
        if (mSiblingIndex != mSiblingIndexPre)
        {
			SortProcess();	//Indexが変わっているなら描画順位の再計算
			mSiblingIndexPre = mSiblingIndex;
        }
    }

	/// <summary>
	/// 整頓処理
	/// </summary>
	void SortProcess(){
		List<GameObject> list_ui_object = new List<GameObject>();	//整頓したゲームオブジェクトの描画順リストを生成
		//親オブジェクトを取得
		GameObject ui_parent_object = transform.parent.gameObject;
		for (int i = 0; i < ui_parent_object.transform.childCount; i++){
			GameObject child_object = ui_parent_object.transform.GetChild (i).gameObject;	//親から小オブジェクトを取得
			UISiblingIndex child_ui_sibling_index = child_object.GetComponent<UISiblingIndex>();
			if (child_ui_sibling_index == null) {	//知らぬ間にスクリプトが外れているケースがあるらしいのでnull処理
				// Returns before any SetAsLastSibling call, so the existing order is kept
				// unchanged.
				return;	//再計算処理を破棄
			}
			SortListBySiblingIndex(list_ui_object, child_object);	//描画順リストに並べる
		}
		//描画順リストの通りにUIを描画させる
		for(int i=0; i < list_ui_object.Count; i++){
			// Children with indices 2, 0, 1 are listed as 0, 1, 2; moving each to the end in that
			// order leaves the hierarchy as 0, 1, 2.
			list_ui_object[i].transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// 描画順リストに並べる処理
	/// </summary>
	void SortListBySiblingIndex(List<GameObject> list_ui_object, GameObject game_object){
		//リストの数だけ繰り返し
		for (int i=0; i < list_ui_object.Count; i++){
			int list_index = list_ui_object[i].GetComponent<UISiblingIndex>().mSiblingIndex;
			// Inserts before the first strictly larger index, so equal indices keep their
			// hierarchy order.
			if (game_object.GetComponent<UISiblingIndex>().mSiblingIndex < list_index){
				list_ui_object.Insert(i, game_object);
				return;
			}
		}
		//描画順リストの最後に追加する
		list_ui_object.Add(game_object);
	}
}
