/*
 * Builds a table of map-to-map transition points from a scene hierarchy and searches it for a
 * chain of maps between two map IDs. Start reads each child of mOffMeshLinks whose name is the map
 * prefix plus an integer, and turns that child's own children, named by an integer, into
 * RoutePoints holding the adjacent map ID and a world position. GetRoute grows candidate Route
 * objects by one map per pass, and each Route rejects a point whose parent map it already holds.
 * GetRouteToDestination turns the found route into positions and appends the final destination.
 * Lookups made before Start has filled the table find no routes.
 */
using System.Collections.Generic;
using UnityEngine;

public class RouteManager : SingletonMonoBehaviour<RouteManager> , IDontDestroy
{
	// =================================================================================
	// 定数
	// =================================================================================
	private const string			MAP_OBJECT_NAME_PREFIX = "Map_";	// マップオブジェクト名のプレフィックス

	// =================================================================================
	// 構造体クラス
	// =================================================================================
	public struct RoutePoint
	{
		/// <summary>
		/// Map this transition point stands on; Route uses it as the key that stops a map from
		/// being visited twice.
		/// </summary>
		public int ParentMapId;
		/// <summary>
		/// Map reached through this point; GetRoute looks up the next points stored under this ID.
		/// </summary>
		public int DestinationMapId;
		public Vector3 Position;

		public RoutePoint( int parent_map_id , int dest_map_id , Vector3 pos )
		{
			ParentMapId = parent_map_id;
			DestinationMapId = dest_map_id;
			Position = pos;
		}
	}

	// 経路
	public class Route
	{
		/// <summary>
		/// Points in travel order; the constructor always adds one, so the list is never empty and
		/// LatestRoutePoint can always index its last element.
		/// </summary>
		private List<RoutePoint>	mRoutePointList = new List<RoutePoint>();
		/// <summary>
		/// Parent map IDs already on the route, kept in step with mRoutePointList by AddRoute.
		/// </summary>
		private HashSet<int>		mRouteMapIdHash = new HashSet<int>();

		// =================================================================================
		// [ public ] : 関数
		// =================================================================================
		/// <summary>
		/// 最初の経路を登録する
		/// </summary>
		public Route( RoutePoint first_point )
		{
			AddRoute( first_point );
		}

		/// <summary>
		/// 最後の経路ポイントを取得する
		/// </summary>
		public RoutePoint LatestRoutePoint { get { return mRoutePointList[ mRoutePointList.Count - 1 ]; } }

		/// <summary>
		/// 次の経路を登録する
		/// </summary>
		public bool AddRoute( RoutePoint point )
		{
			// HashSet.Add returns false for a known ID, so a point is appended only when its
			// parent map is new: with parents 1 then 2 on the route, a point with parent 1 is
			// rejected and false is returned.
			if( mRouteMapIdHash.Add( point.ParentMapId ) )
			{
				mRoutePointList.Add( point );
				return true;
			}
			return false;
		}

		/// <summary>
		/// 経路の座標配列を取得する
		/// </summary>
		public Vector3[] GetPositions()
		{
			Vector3[]	pos_array = new Vector3[ mRoutePointList.Count ];
			for( int i = 0; i < pos_array.Length; ++i )
			{
				pos_array[ i ] = mRoutePointList[ i ].Position;
			}
			return pos_array;
		}

		/// <summary>
		/// コピーする
		/// </summary>
		public Route Copy()
		{
			// Rebuilds through AddRoute so the copy gets its own list and hash set; every add
			// succeeds because the source's parent IDs are already unique.
			Route	copy = new Route( mRoutePointList[ 0 ] );
			for( int i=1; i<mRoutePointList.Count; ++i )
			{
				copy.AddRoute( mRoutePointList[ i ] );
			}
			return copy;
		}

		/// <summary>
		/// インデックス番目の経路ポイントを取得する
		/// </summary>
		public RoutePoint GetRoutePoint( int index )
		{
			// An out-of-range index yields a point with both map IDs set to -1 and a zero position
			// instead of throwing.
			return ( index >= 0 && index < mRoutePointList.Count ) ? mRoutePointList[ index ] : new RoutePoint( -1 , -1 , Vector3.zero );
		}

		/// <summary>
		/// 指定したマップIDが存在しているかどうか
		/// </summary>
		public bool ContainsMapId( int id )
		{
			return mRouteMapIdHash.Contains( id );
		}
	};

	// =================================================================================
	// フィールドプロパティ
	// =================================================================================
	[SerializeField] private Transform								mOffMeshLinks;	// マップオブジェクトたちの親
	/// <summary>
	/// Key is a map ID and value is the transition points on that map, filled by Start.
	/// </summary>
	private Dictionary<int, RoutePoint[]>							mRouteDic = new Dictionary<int, RoutePoint[]>();		// 経路辞書

	// =================================================================================
	// [ public ] : 関数
	// =================================================================================
	/// <summary>
	/// 指定したマップの経路を取得する
	/// </summary>
	public RoutePoint[] GetRoutePoint( int key )
	{
		// Returns null for a map with no entry.
		return mRouteDic.ContainsKey( key ) ? mRouteDic.GetValue( key ) : null;
	}

	// =================================================================================
	// [ private ] : 関数
	// =================================================================================
	/// <summary>
	/// 開始
	/// </summary>
	private void Start()
	{
		// Without the assigned parent transform, Start returns early and no routes are registered.
		if( mOffMeshLinks == null ) { return; }
		mRouteDic.Clear();
		{// 経路を登録する
			for( int i = 0; i < mOffMeshLinks.childCount; ++i )
			{
				Transform	parent = mOffMeshLinks.GetChild( i );
				int	map_id;
				// Strips the prefix, then parses the rest: a child named Map_12 gives map ID 12.
				// Names that don't parse are skipped.
				if( !int.TryParse( parent.name.Replace( MAP_OBJECT_NAME_PREFIX , string.Empty ) , out map_id ) ) { continue; }

				RoutePoint[]	positions = new RoutePoint[ parent.childCount ];
				for( int j = 0; j < parent.childCount; ++j )
				{
					Transform	child = parent.GetChild( j );
					int			adjacent_map_id;
					// A child named 13 gives adjacent map 13. A child whose name doesn't parse
					// leaves its slot at the default RoutePoint, with both IDs 0 and a zero
					// position.
					if( !int.TryParse( child.name , out adjacent_map_id ) ) { continue; }
					positions[ j ] = new RoutePoint( map_id , adjacent_map_id , child.position );
				}
				// Two children that parse to the same map ID make Dictionary.Add throw.
				mRouteDic.Add( map_id , positions );
			}
		}
	}

	/// <summary>
	/// ルートを取得する
	/// </summary>
	public Vector3[] GetRouteToDestination( int from_map_id , int to_map_id , Vector3 destination_pos )
	{
		List<Vector3>	pos_list = new List<Vector3>();
		{
			// Null for same-map or unreachable requests, in which case the result holds only the
			// destination.
			Route	route = GetRoute( from_map_id , to_map_id );
			if( route != null )
			{
				pos_list.AddRange( route.GetPositions() );
			}
		}
		// 最後に目的地の座標を入れる
		pos_list.Add( destination_pos );
		// 戻り値に変換する
		return pos_list.ToArray();
	}

	/// <summary>
	/// マップIDからマップIDまでの経路を取得する
	/// </summary>
	public Route GetRoute( int from_map_id , int to_map_id )
	{
		// When start and goal are the same map, no intermediate points are needed.
		if( from_map_id == to_map_id )
		{
			return null;
		}

		RoutePoint[]		first_adjacent_route_array;
		{// 第一候補経路を探す
			first_adjacent_route_array = mRouteDic.GetValue( from_map_id );
			// 経路が見つからなかったら
			if( first_adjacent_route_array == null )
			{
				return null;
			}
		}

		List<Route>	route_list = new List<Route>();
		// ルート候補リストに第一候補経路を追加していく
		for( int i = 0; i < first_adjacent_route_array.Length; ++i )
		{
			route_list.Add( new Route( first_adjacent_route_array[ i ] ) );
		}

		// Each pass extends every current candidate by one map; the loop ends when all candidates
		// have been removed, and the method then returns null.
		while( route_list.Count > 0 )
		{// ルート候補リストが空になるまでループ
			// The count is taken up front so that branches appended during this pass wait until
			// the next pass. It is decremented with each removal so that i stays in range.
			int	route_list_count = route_list.Count;
			for( int i = 0; i < route_list_count; ++i )
			{
				// 今見ているルートの最後に通過したマップIDと隣接している経路を取得する
				RoutePoint[]	adjacent_route_array = mRouteDic.GetValue( route_list[ i ].LatestRoutePoint.DestinationMapId );
				// 経路が見つからなかったら
				if( adjacent_route_array == null )
				{
					// ルートリストから消して抜ける
					route_list.RemoveAt( i-- );
					--route_list_count;
					continue;
				}

				// Index 0 is kept to extend the current route in place, so only indices from 1
				// upward branch into copies.
				for( int j = 1; j < adjacent_route_array.Length; ++j )
				{
					// ルートを分岐させる
					Route	route_copy = route_list[ i ].Copy();
					// ここでゴールのマップかどうか
					if( adjacent_route_array[ j ].ParentMapId == to_map_id )
					{
						// ゴールに到達したので完成
						return route_copy;
					}
					// 通るルートがすでに登録されているかどうか
					if( route_copy.AddRoute( adjacent_route_array[ j ] ) )
					{
						// ルートリストに登録
						route_list.Add( route_copy );
					}
				}

				// Same goal test for maps with a single transition point, where the branch loop
				// does not run.
				if( adjacent_route_array[ 0 ].ParentMapId == to_map_id )
				{
					// ゴールに到達したので完成
					return route_list[ i ];
				}

				// 通るルートがすでに登録されているかどうか
				if( !route_list[ i ].AddRoute( adjacent_route_array[ 0 ] ) )
				{
					// ルートリストから消して抜ける
					route_list.RemoveAt( i-- );
					--route_list_count;
					continue;
				}
			}
		}
		return null;
	}

	// =================================================================================
	// IDontDestroy : 関数
	// =================================================================================
	/// <summary>
	/// シーンが切り替わった時のゲームの状態を生成する
	/// </summary>
	public void CreateAtScene( Define.Scene.NameEnum from , Define.Scene.NameEnum to )
	{
	}

	/// <summary>
	/// シーンが切り替わった時にバックアップする
	/// </summary>
	public void DisposeAtScene( Define.Scene.NameEnum from , Define.Scene.NameEnum to )
	{
	}
}
