/*
 * Runs the base asset creation, then starts the movie only when Contents carries a
 * MovieContentsController.
 */
using UnityEngine;

/// <summary>
/// シーンで使用するアセットのセットアップコントローラー
/// </summary>
public class MovieSceneController : SceneController
{
    ///
    /// コンテンツアセットを生成する
    ///
    public override void FixedCreate()
    {
        base.FixedCreate();

        var contents_controller = Contents.GetComponent<MovieContentsController>();

        if(contents_controller == null)
        {
            return;
        }

        contents_controller.Initialize();
    }
}
