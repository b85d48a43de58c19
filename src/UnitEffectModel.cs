using UnityEngine;

/// <summary>
/// ユニットエフェクト情報
/// </summary>
public class UnitEffectModel
{
	/// <summary>
	/// Node picks where on the unit the effect appears.
	/// </summary>
	private UnitNodeHolder.TypeEnum	mNode;			// エフェクトの位置
	/// <summary>
	/// -1 marks no effect until the constructor sets one.
	/// </summary>
	private int											mEffectId			= -1;	// エフェクトID（エフェクトで使用するテクスチャと位置が入ったアセットを特定するID）

	/// <summary>
	/// エフェクトID
	/// </summary>
	public int EffectId { get { return this.mEffectId; } }
	/// <summary>
	/// ノード
	/// </summary>
	public UnitNodeHolder.TypeEnum Node { get { return this.mNode; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="effect_id"></param>
	/// <param name="node"></param>
	public UnitEffectModel( int effect_id, UnitNodeHolder.TypeEnum node )
	{
		this.mEffectId	= effect_id;
		this.mNode			= node;
	}
}
