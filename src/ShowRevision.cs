/*
 * Draws the build revision, stripped to its digits and prefixed with "rev", as a label near the
 * top right of the screen, and destroys its own object in non-debug builds.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ShowRevision : MonoBehaviour
{
    public Rect mShowPos;
    public GUIStyle mGUIStype;
    private string mRevision;

    private void Start()
    {
        mShowPos = new Rect(Screen.width - 144, 24, 128, 32);

        var str = CurrentRevision.REVISION_NO;
        str = Regex.Replace(str, @"[^0-9]", "");
        mRevision = "rev" + str;

        if(Debug.isDebugBuild == false)
        {
            Destroy(gameObject);
        }
    }

    void OnGUI()
    {
        mShowPos.x = Screen.width - 144;
        GUI.Label(mShowPos, mRevision, mGUIStype);
    }
}
