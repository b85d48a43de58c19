/*
 * Keeps a pool of GatheringControllers for the current map. SetupGatherings first hides every
 * pooled controller. It then reuses pooled controllers by index for the map's gathering models and
 * creates new ones for any extra models. For example, with 3 pooled and 5 models, 3 are reused and
 * 2 are created; with 2 models, the third pooled controller stays hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class GatheringGroupController : MonoBehaviour
{
  private List<GatheringController> mGatherings = new List<GatheringController>();

  /*
   * public functions
   */
  public void SetupGatherings()
  {
    DiactivateGatherings();

    GatheringModel[] gatherings = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Gatherings;
    // A map without gatherings leaves every pooled controller hidden.
    if (gatherings == null) {
      return;
    }

    // ギミック生成
    for (int i = 0; i < gatherings.Length; ++i) {
      if (i < mGatherings.Count) {
        // 既存のものがある場合は情報を上書き、非表示を解除
        SetupGathering(mGatherings[i], gatherings[i]);
      }
      else {
        // 無い箱の数だけ作る
        CreateGathering(gatherings[i]);
      }
    }
  }

  /*
   * private functions
   */
  private void SetupGathering(GatheringController controller, GatheringModel gathering)
  {
    // 非表示状態だろう可能性を考慮
    SystemUtility.Activate(controller);

    // コントローラーの情報を更新
    controller.transform.position = gathering.Position;
    // The position is set before Initialize, so the sprite created there starts at the gathering's
    // place.
    controller.Initialize(gathering);
  }

  private void CreateGathering(GatheringModel gathering)
  {
    GatheringController controller = SingletonMonoBehaviour<GatheringFactory>.Instance.CreateGathering (this.transform);
    // A controller that could not be created is not added to the pool, and that model gets no
    // controller.
    if(controller != null)
    {
      // 各種データをコントローラに渡す
      SetupGathering(controller, gathering);
      mGatherings.Add(controller);
    }
  }

  private void DiactivateGatherings()
  {
    for (int i = 0; i < mGatherings.Count; ++i) {
      SystemUtility.Deactivate(mGatherings[i]);
    }
  }
}
