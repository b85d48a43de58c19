/*
 * Owns the list of live bugs. AddBug spawns a bug through the farm factory, initializes it with a
 * callback that removes it, and records it. Stay and Resume are forwarded to every bug.
 * CheckAllBugs fades out each bug whose bug or point conditions no longer match the given hour and
 * weather, and removal follows when that fade ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class BugGroupController : MonoBehaviour
{
    private List<BugController> mBugs = new List<BugController>();

    public void Stay()
    {
        for (int i = 0; i < mBugs.Count; ++i) {
            mBugs[i].Stay();
        }
    }

    public void Resume()
    {
        for (int i = 0; i < mBugs.Count; ++i) {
            mBugs[i].Resume();
        }
    }

    public void AddBug(BugDataModel data)
    {
        CreateBug(data);
    }

    /// <summary>
    /// Fade-out completion reaches this method, so the list entry and the GameObject are removed
    /// together.
    /// </summary>
    public void RemoveBug(BugController bug)
    {
        mBugs.Remove(bug);
        Destroy(bug.gameObject);
    }

    public void DestroyAllBugs()
    {
        for (int i = 0; i < mBugs.Count; i++) {
            Destroy(mBugs[i].gameObject);
        }

        mBugs.Clear();
    }

    public void CheckAllBugs(float hour, Define.Weather.TypeEnum weather)
    {
        for (int i = 0; i < mBugs.Count; i++) {
            if (!CheckBug(mBugs[i].BugModel, hour, weather)) {
                // The controller is copied into a local so the lambda captures this bug rather
                // than the loop index.
                var controller = mBugs[i];
                controller.FadeOut(() =>
                {
                    RemoveBug(controller);
                });
            }
        }
    }

    private BugController CreateBug(BugDataModel data)
    {
        // Null data, or data without BugData, spawns nothing. A null draw from a bug point
        // therefore adds no bug.
        if (data == null || data.BugData == null) {
            return null;
        }
        
        var controller = SingletonMonoBehaviour<FarmFactory>.Instance.CreateBug(transform);
        if (controller != null) {
            controller.Initialize(data, () =>
            {
                RemoveBug(controller);
            });
            mBugs.Add(controller);
        }

        return controller;
    }

    /// <summary>
    /// Missing data fails the check. A value of -1 in any field means no condition. Hour ranges
    /// include StartTime and exclude EndTime: with 6 and 18, hour 6 passes and hour 18 fails.
    /// Season is not checked here.
    /// </summary>
    private bool CheckBug(BugDataModel data, float hour, Define.Weather.TypeEnum weather)
    {
        if (data == null || data.BugData == null || data.BugPointData == null) {
            return false;
        }

        // 虫の条件(指定しない場合は-1)に当てはまるか
        if (data.BugData.StartTime != -1 && data.BugData.StartTime > hour) {
            return false;
        }
        if (data.BugData.EndTime != -1 && data.BugData.EndTime <= hour) {
            return false;
        }
        if (data.BugData.Weather != -1 && data.BugData.Weather != (int)weather) {
            return false;
        }

        // ポイントの条件(指定しない場合は-1)に当てはまるか
        if (data.BugPointData.StartTime != -1 && data.BugPointData.StartTime > hour) {
            return false;
        }
        if (data.BugPointData.EndTime != -1 && data.BugPointData.EndTime <= hour) {
            return false;
        }
        if (data.BugPointData.Weather != -1 && data.BugPointData.Weather != (int)weather) {
            return false;
        }

        return true;
    }
}
