/*
 * Sets the player and enemy bug name labels. Each setter skips its label when that Text is not
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BugNameUIPartController : UIPartController
{
    [SerializeField]
    private Text mPlayerBugName;
    [SerializeField]
    private Text mEnemyBugName;

    public void SetPlayerBugName(string str)
    {
        if (mPlayerBugName != null)
        {
            mPlayerBugName.text = str;
        }
    }

    public void SetEnemyBugName(string str)
    {
        if (mEnemyBugName != null)
        {
            mEnemyBugName.text = str;
        }
    }
}
