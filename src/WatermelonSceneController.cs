/*
 * Skips data loading: it calls end_callback at once and returns no load helper.
 */
using UnityEngine;

///
/// スイカシーンコントローラー
///
public class WatermelonSceneController : SceneController
{
    public override IMultipleLoadHelper LoadData(System.Action end_callback)
    {
        end_callback();
        return null;
    }
}
