/*
 * Extends ButtonController with a number label whose text and color can be set; unlike the base
 * parts, mNumText is not null-checked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComponentListButtonController : ButtonController
{
    [SerializeField]
    private Text mNumText;

    public void SetNumText(int num)
    {
        mNumText.text = num.ToString();
    }

    public void SetNumTextColor(Color color)
    {
        mNumText.color = color;
    }
}
