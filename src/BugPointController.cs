/*
 * Spawns at most one bug at this point into a bug group. If the user's farm holds a record for
 * this point with a catch less than POP_INTERVAL minutes ago, nothing happens. Otherwise the
 * record is dropped, and the bug ids the master lists for mPointId are filtered by catchability
 * and by the season, hour and weather rules of both the point data and the bug data. One survivor
 * is then drawn by weight and handed to the group.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BugPointController : MonoBehaviour
{
    [SerializeField]
    private int mId;

    [SerializeField]
    private int mPointId;

    public int PointId { get { return mPointId; } }

    public void PopBug(BugGroupController bug_group, TimeModel now_time, Define.Weather.TypeEnum now_weather)
    {
        // 最終採取時間が前回のチェック時から 採取可能時間を超えたら昆虫を再設定
        var data = UserManager.Instance.User.Farm.GetBugPoint(mId);
        if (data != null) {
            if (data.CatchTime.GetDiffDateTimeMinutes(UserManager.Instance.User.Time) < Define.Bug.POP_INTERVAL) {
                return;
            }
            // The record is removed only once the interval has passed, which makes the point
            // eligible again.
            UserManager.Instance.User.Farm.RemoveBugPoint(data);
        }

        var bug_ids = MasterManager.Instance.BugMaster.GetBugPointIds(mPointId);
        if (bug_ids == null) {
            return;
        }

        // 出現条件を満たしているか.
        var bug_datas = new List<BugDataModel>();
        var position = transform.position;
        for (int i = 0; i < bug_ids.Length; i++) {
            var data2 = UserManager.Instance.User.Farm.GetBugData(bug_ids[i]);
            if (data2 == null) {
                // A bug without a saved record gets a fresh model placed at this point's position
                // and rotation.
                data2 = new BugDataModel(mId, bug_ids[i], position, transform.rotation);
            }
            if (!data2.CanCatch) {
                continue;
            }

            // ポイントの条件
            if (data2.BugPointData != null) {
                // A value of -1 leaves a field unconstrained. Hour ranges include StartTime and
                // exclude EndTime.
                if (data2.BugPointData.Season != -1 && data2.BugPointData.Season != (int)now_time.Season) {
                    continue;
                }
                if (data2.BugPointData.StartTime != -1 && data2.BugPointData.StartTime > now_time.Hour) {
                    continue;
                }
                if (data2.BugPointData.EndTime != -1 && data2.BugPointData.EndTime <= now_time.Hour) {
                    continue;
                }
                if (data2.BugPointData.Weather != -1 && data2.BugPointData.Weather != (int)now_weather) {
                    continue;
                }
            }

            // 虫の条件
            if (data2.BugData != null) {
                if (data2.BugData.Season != -1 && data2.BugData.Season != (int)now_time.Season) {
                    continue;
                }
                if (data2.BugData.StartTime != -1 && data2.BugData.StartTime > now_time.Hour) {
                    continue;
                }
                if (data2.BugData.EndTime != -1 && data2.BugData.EndTime <= now_time.Hour) {
                    continue;
                }
                if (data2.BugData.Weather != -1 && data2.BugData.Weather != (int)now_weather) {
                    continue;
                }
            }

            // 条件を満たした昆虫リスト
            bug_datas.Add(data2);
        }

        // A null result from GetBugData is passed straight on, and the group creates nothing for
        // null.
        bug_group.AddBug(GetBugData(bug_datas.ToArray()));
    }

    private BugDataModel GetBugData(BugDataModel[] bug_datas)
    {
        if (bug_datas == null) {
            return null;
        }

        var list = new int[bug_datas.Length];
        for (int i = 0; i < bug_datas.Length; i++) {
            // Each candidate is weighted by its point data. A -1 index from the lottery yields
            // null instead of a bug.
            list[i] = bug_datas[i].BugPointData.Weight;
        }
        var index = SystemUtility.GetLotteryIndex(list);
        if (index == -1) {
            return null;
        }

        return bug_datas[index];
    }
}
