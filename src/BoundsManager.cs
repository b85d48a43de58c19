/*
 * Keeps a list of world-space boxes around active ground-tagged meshes so that Contains can tell
 * whether a point lies over ground. UpdateBoundsList rebuilds the list through CheckAdd, which
 * skips boxes already covered and small decorative meshes, and then removes boxes lying inside the
 * largest one. Until it runs, Contains returns false.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoundsManager : SingletonMonoBehaviour<BoundsManager>, IDontDestroy {

  /// <summary>
  /// Added to extents, so each kept box grows 1.5 up and 1.5 down, 3 in total height.
  /// </summary>
  private readonly float EXTENTS_Y = 1.5f;
  /// <summary>
  /// Threshold on the box's x*z footprint; a 40 by 100 footprint (4000) under a listed name is
  /// dropped.
  /// </summary>
  private readonly float IGNORE_BOUNDS_AREA = 5000.0f;

  private readonly string[] IGNORE_MESH_NAME_ARRAY = {
    "grass",
    "said",
    "bush",
    "soil",
    "flower",
    "step"
  };

  private List<Bounds> mListBounds = new List<Bounds>();

  public void UpdateBoundsList() {
    if (mListBounds == null) { return; }

    mListBounds.Clear();

    GameObject[] ground_array = GameObject.FindGameObjectsWithTag(Define.Tag.GROUND);
    int largest_bounds_index = 0;
    Bounds largest_bounds = new Bounds();
    for (int i = 0; i < ground_array.Length; i++) {
      if (!ground_array[i].activeInHierarchy) { continue; }
      MeshFilter mesh_filter = ground_array[i].GetComponent<MeshFilter>();
      if (mesh_filter == null) { continue; }

      // CheckAdd appends only when it returns true, so the new box is the last element. Boxes are
      // ranked by x plus z, not by area.
      if (CheckAdd(ground_array[i], mesh_filter.sharedMesh.bounds)) {
        int index = mListBounds.Count - 1;
        if (mListBounds[index].size.x + mListBounds[index].size.z > largest_bounds.size.x + largest_bounds.size.z) {
          largest_bounds_index = index;
          largest_bounds = mListBounds[index];
        }
      }
    }

    // Bounds is a struct, so this pads a copy by 0.5 on each side as slack for boxes touching the
    // largest one, while the stored box stays unchanged.
    largest_bounds.size += Vector3.one;
    // Iterating backward means RemoveAt shifts no index that is still to be visited.
    for (int i = mListBounds.Count - 1; i >= 0; --i) {
      if (i == largest_bounds_index) { continue; } // 不包含最大的包围盒自己
      if (largest_bounds.Contains(mListBounds[i].min)) {
        if (largest_bounds.Contains(mListBounds[i].max)) {
          mListBounds.RemoveAt(i);
        }
      }
    }
  }

  public bool Contains(Vector3 pos) {
    if (mListBounds == null) { return false; }

    for (int i = 0; i < mListBounds.Count; i++) {
      if (mListBounds[i].Contains(pos)) {
        return true;
      }
    }
    return false;
  }

  // 根据网格空间包围盒计算世界包围盒 检查是否已被完全包含
  bool CheckAdd(GameObject obj, Bounds mesh_bounds) {
    Matrix4x4 local_to_world = obj.transform.localToWorldMatrix;
    Bounds add_bounds = new Bounds(local_to_world.MultiplyPoint3x4(mesh_bounds.min), Vector3.zero);
    for (int c = 1; c < 8; c++) {
      // The bits of c pick min or max per axis: c = 5 (binary 101) takes max x, min y and max z,
      // and corner 0 seeds the box above. Transforming all eight corners keeps rotation and scale
      // inside the world box.
      Vector3 corner = new Vector3((c & 1) == 0 ? mesh_bounds.min.x : mesh_bounds.max.x,
                                   (c & 2) == 0 ? mesh_bounds.min.y : mesh_bounds.max.y,
                                   (c & 4) == 0 ? mesh_bounds.min.z : mesh_bounds.max.z);
      add_bounds.Encapsulate(local_to_world.MultiplyPoint3x4(corner));
    }

    for (int i = 0; i < mListBounds.Count; i++) {
      // An axis-aligned box holding both the new min and max holds the whole new box. The new box
      // is compared before its own vertical padding.
      if (mListBounds[i].Contains(add_bounds.min)) {
        if (mListBounds[i].Contains(add_bounds.max)) {
          return false;
        }
      }
    }

    float bounds_area_size = Mathf.Abs(add_bounds.size.x * add_bounds.size.z);
    for (int i = 0; i < IGNORE_MESH_NAME_ARRAY.Length; i++) {
      // Names are matched by a case-sensitive substring test.
      if (obj.name.Contains(IGNORE_MESH_NAME_ARRAY[i]) && bounds_area_size < IGNORE_BOUNDS_AREA) {
        return false;
      }
    }

    add_bounds.extents += Vector3.up * EXTENTS_Y;
    mListBounds.Add(add_bounds);
    return true;
  }

  #region IDontDestroy Methods
  public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }

  public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }
  #endregion
}
