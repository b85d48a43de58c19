/*
 * Scene component describing one hook: an attribute flag set and an anchor position set in the
 * Inspector, plus the component's own transform. CreateHook copies these values into a HookModel
 * under an id chosen by the caller; HookHolder parses that id from the object name.
 */
using UnityEngine;

/// <summary>
/// ポイント生成クラス
/// </summary>
public class HookCreator : MonoBehaviour
{
	//----------public変数----------
	//----------private, protected変数----------

	//----------SerializeField変数----------
	//ポイント属性		
	[SerializeField]
	Define.Hook.Attribute mAttribute;
	public Define.Hook.Attribute Attribute {
		get {
			return this.mAttribute;
		}
		set {
			this.mAttribute = value;
		}
	}

	//ポイント座標
	[SerializeField]
	Vector3 mAnchorPosition;
	public Vector3 AnchorPosition {
		get {
			return this.mAnchorPosition;
		}
		set {
			this.mAnchorPosition = value;
		}
	}
	//--------------------------------------------------------------//
	//----------public関数
	//--------------------------------------------------------------//
	/// <summary>
	/// 生成
	/// </summary>
	public HookModel CreateHook(int id)
	{
		// Values are copied when this runs: localPosition is relative to the parent, forward is
		// the world-space facing, and later transform changes do not reach the model.
		return new HookModel(id, mAttribute, this.transform.localPosition, this.transform.forward, mAnchorPosition);
	}

	//----------private, protected関数----------
}
