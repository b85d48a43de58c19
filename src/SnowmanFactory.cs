/*
 * Builds snowball and snowman objects by instantiating a base prefab under the given parent,
 * attaching a model as its child and placing it. Snowmen also get a randomly chosen model and a
 * scale that depends on their size.
 */
using System;
using UnityEngine;

public class SnowmanFactory
{

    /// <summary>
    /// 雪のボールを生成する
    /// </summary>
    /// <param name="pos"></param>
    public GameObject CreateSnowball(Transform parent, Vector3 pos)
    {
        var snowball = SystemUtility.CreateGameObject(Define.Snowman.SNOWBALL_PREFAB_PATH, parent);

        // モデル
        SystemUtility.CreateGameObject(Define.Snowman.SNOWBALL_MODEL_PATH, snowball.transform);

        // 初期配置
        snowball.transform.localPosition = pos;

        return snowball;
    }

    /// <summary>
    /// 雪だるまを生成する
    /// </summary>
    /// <param name="size">雪だるまのサイズ</param>
    /// <param name="pos"></param>
    public GameObject CreateSnowman(Transform parent, Vector3 pos, Define.Snowman.SizeEnum size)
    {
        var snowman = SystemUtility.CreateGameObject(Define.Snowman.SNOWMAN_PREFAB_PATH, parent);

        // モデル
        UnityEngine.Random.InitState((int)Time.realtimeSinceStartup);
        // Unity's integer Range excludes its upper bound, so the index is always a valid position
        // in the model-name array. The seed is the whole seconds since startup, so at 12.7 s it is
        // 12, and calls made within the same whole second pick the same model.
        int index = UnityEngine.Random.Range(0, Define.Snowman.SNOWMAN_MODEL_NAMES.Length);
        var model = SystemUtility.CreateGameObject(Define.Snowman.SNOWMAN_MODEL_PATH + Define.Snowman.SNOWMAN_MODEL_NAMES[index], snowman.transform);

        // 初期配置
        snowman.transform.localPosition = pos;
        model.transform.parent = snowman.transform;
        model.transform.localPosition = Vector3.zero;

        snowman.transform.localScale = Define.Snowman.GetScaleTable(size);

        return snowman;
    }
}
