/*
 * Collects status info parts added by callers and destroys their game objects all together. The
 * parent transform is only exposed and checked for null in Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

// ステータスUIコントローラー管理
public class StatusGridUIPartController : UIPartController {

  #region SerilizeField

  // 親オブジェクト座標
  [SerializeField]
  Transform mParentTransform;

  #endregion


  // ステータスUIリスト
  private List<StatusInfoUIPartController> mStatusInfoList = new List<StatusInfoUIPartController>();


  // 親オブジェクト座標
  public Transform ParentTransform {
    get { return mParentTransform; }
  }


  // 初期化処理
  public void Initialize() {
    Assert.IsNotNull( mParentTransform );
  }


  // ステータスUIの追加
  public void AddStatus( StatusInfoUIPartController controller ) {
    mStatusInfoList.Add( controller );
  }


  // ステータスUI全削除
  public void RemoveAll() {

    for( int i = 0; i < mStatusInfoList.Count; i++ ) {
      // Unity reports destroyed objects as equal to null, so entries already destroyed elsewhere
      // are skipped. The list is then emptied so later AddStatus calls start fresh.
      if( mStatusInfoList[i]!= null ) {
        Destroy( mStatusInfoList[i].gameObject );
      }
    }

    mStatusInfoList.Clear();
  }
}
