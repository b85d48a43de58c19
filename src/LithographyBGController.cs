/*
 * Loads the lithography background model under this object and indexes its children. A direct
 * child whose name starts with the part prefix adds its own children as background parts, and
 * those parts are deactivated. A direct child whose name starts with the locator prefix adds its
 * children as locators. Both lists are exposed through getters that return the lists themselves.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リトグラフミニゲーム 背景部品に関するクラス
/// </summary>
public class LithographyBGController : MonoBehaviour
{
  [SerializeField]
  private string                              mPartNamePreFix         = null;
  [SerializeField]
  private string                              mLocatorNamePreFix      = null;
  private List<GameObject>                    mPartObjectList         = new List<GameObject>();
  private List<GameObject>                    mPartLocatorList        = new List<GameObject>();

  //-----------------------------------------------------------------
  /// <summary>
  /// 背景部品オブジェクトのリスト
  /// </summary>
  public List<GameObject> PartObjectList
  {
    get { return this.mPartObjectList; }
  }

  //-----------------------------------------------------------------
  /// <summary>
  /// 背景ロケータのリスト
  /// </summary>
  public List<GameObject> PartLocatorList
  {
    get { return this.mPartLocatorList; }
  }

  //-----------------------------------------------------------------
  /// <summary>
  /// BGArtを親にしてモデルをロードする
  /// そのあと、モデルデータから部品オブジェクトとロケータを探し、リストに登録する
  /// </summary>
  public void Initialize()
  {
    GameObject bgModel = SystemUtility.CreateGameObject( BG_PATH, this.transform );
    // Cleared first so calling Initialize again does not keep entries from an earlier model.
    this.mPartObjectList.Clear();
    this.mPartLocatorList.Clear();
    for( int i = 0; i < bgModel.transform.childCount; ++i )
    {
      Transform childTransform = bgModel.transform.GetChild( i );
      // Only grandchildren are collected; a matching child with three children adds three parts.
      // The two checks run independently, so a child matching both prefixes fills both lists.
      if( childTransform.name.StartsWith( this.mPartNamePreFix ) == true )
      {
        for( int j = 0; j < childTransform.childCount; ++j )
        {
          Transform partTransform = childTransform.GetChild( j );
          SystemUtility.Deactivate( partTransform.gameObject );
          this.mPartObjectList.Add( partTransform.gameObject );
        }
      }

      if( childTransform.name.StartsWith( this.mLocatorNamePreFix ) == true )
      {
        for( int j = 0; j < childTransform.childCount; ++j )
        {
          Transform locatorTransform = childTransform.GetChild( j );
          this.mPartLocatorList.Add( locatorTransform.gameObject );
        }
      }
    }
  }

  // =================================================================
  // definition
  // =================================================================
  // 背景パス
  private static readonly string  BG_PATH  = "Prefabs/Mgbg/pre_mgbg_400";  // リトグラフの背景
}
