/*
 * Immutable description of one action request: an action id plus an optional item, sprite
 * visibility, node type, direction and transition duration, each supplied through a longer
 * constructor overload and otherwise left at its default.
 */
using UnityEngine;

public class ActionModel {
  private Define.Action.Id mId;
  public Define.Action.Id Id { get { return mId; } }
  /// <summary>
  /// -1 marks that no item is attached, which is what the id-only constructor leaves.
  /// </summary>
  private int mItemId = -1;
  public int ItemId { get { return mItemId; } }
  private bool mShouldShowItemSprite = false;
  public bool ShouldShowItemSprite { get { return mShouldShowItemSprite; } }
  private UnitNodeHolder.TypeEnum mNodeType = UnitNodeHolder.TypeEnum.None;
  public UnitNodeHolder.TypeEnum NodeType { get { return mNodeType; } }
  /// <summary>
  /// Stays at Vector3.zero unless an overload that takes dir is used.
  /// </summary>
  private Vector3 mDirection = Vector3.zero;
  public Vector3 Direction { get { return mDirection; } }
  /// <summary>
  /// Only the six-argument constructor overrides this; every other overload keeps the shared
  /// default duration from Define.Action.
  /// </summary>
  private float mTransitionDuration = Define.Action.TRANSITION_DURATION;
  public float TransitionDuration { get { return mTransitionDuration; } }

  public ActionModel(Define.Action.Id id) {
    mId = id;
  }

  public ActionModel(Define.Action.Id id, int item_id) {
    mId = id;
    mItemId = item_id;
  }

  public ActionModel(Define.Action.Id id, int item_id, bool should_show_item_sprite, UnitNodeHolder.TypeEnum node_type) {
    mId = id;
    mItemId = item_id;
    mShouldShowItemSprite = should_show_item_sprite;
    mNodeType = node_type;
  }

  public ActionModel(Define.Action.Id id, int item_id, bool should_show_item_sprite, Vector3 dir, UnitNodeHolder.TypeEnum node_type) {
    mId = id;
    mItemId = item_id;
    mShouldShowItemSprite = should_show_item_sprite;
    mDirection = dir;
    mNodeType = node_type;
  }

  public ActionModel(Define.Action.Id id, int item_id, bool should_show_item_sprite, Vector3 dir, UnitNodeHolder.TypeEnum node_type, float transition_duration) {
    mId = id;
    mItemId = item_id;
    mShouldShowItemSprite = should_show_item_sprite;
    mDirection = dir;
    mNodeType = node_type;
    mTransitionDuration = transition_duration;
  }

}
