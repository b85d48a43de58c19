/*
 * Holds an array of area ids that is saved with the model and replaced wholesale through
 * SetAreaIds.
 */
using System;
using UnityEngine;

/*=========================================================================================
 エリア行き来のモデル
 ==========================================================================================*/
[System.Serializable]
public class DokodemoDoorModel : INullableModel
{
    /*========================================================
     メンバ変数
     =========================================================*/
    /// <summary>
    /// エリアのIDを入れておく
    /// </summary>
    [SerializeField]
    int[] mDokodemoDoorAreaIdArray;

    /*========================================================
     パブリックメソッド
     =========================================================*/
    // コンストラクター
    public DokodemoDoorModel(int[] array_area_id)
    {
        // The array reference is stored as given, not copied, so later changes to the caller's
        // array show through this model.
        mDokodemoDoorAreaIdArray = array_area_id;
    }
    /// <summary>
    /// エリアID配列
    /// </summary>
    public int[] DokodemoDoorAreaIdArray
    {
        get{ return mDokodemoDoorAreaIdArray; }
    }

    /// <summary>
    /// エリアID配列をセットします
    /// </summary>
    public void SetAreaIds(int[] array_area_id)
    {
        // Replaces the whole array by reference; a null argument leaves the model holding null.
        mDokodemoDoorAreaIdArray = array_area_id;
    }

    /// <summary>
    /// ６、最初から生成しなおしたか
    /// （LocalSaveDataから読み込んだときの処理用）
    /// </summary>
    /// <returns></returns>
    public bool IsNull()
    {
        // Always false, so the model is never rebuilt on load, even when the array is empty or
        // null.
        return false;
    }
    public void CleanupNullModel()
    {
        // nop
    }
}
