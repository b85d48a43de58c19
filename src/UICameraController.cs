/*
 * Forwards the OnPreRender message that Unity sends to scripts on a camera's GameObject to
 * PreRenderCallback subscribers; RequireComponent keeps a Camera present.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICameraController : MonoBehaviour
{
    #region Variable

    /// <summary>
    /// 描画前コールバック
    /// </summary>
    public event System.Action PreRenderCallback;

    #endregion


    #region Method

    /// <summary>
    /// コールバックをクリアする
    /// </summary>
    public void ClearCallback()
    {
        // Drops every subscriber at once.
        PreRenderCallback = null;
    }

    #endregion


    #region MonoBehaviour

    /// <summary>
    /// 描画前
    /// </summary>
    private void OnPreRender()
    {
        if (PreRenderCallback != null)
        {
            PreRenderCallback();
        }
    }

    #endregion
}
