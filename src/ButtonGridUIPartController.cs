/*
 * Lays out up to five button guides on mGrid through a ButtonInformationController. Initialize
 * creates that controller and hides every entry. SetCommands and both SetButtonInformations
 * overloads use the controller, so Initialize must run before any of them.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 各メニューのボタンガイドを格子状に制御するクラス
/// </summary>
public class ButtonGridUIPartController : UIPartController
{
    /// <summary>
    /// 最大ボタンガイド数
    /// </summary>
    private static readonly int MAX_BUTTON_INFORMATIONS = 5;

    /// <summary>
    /// ボタンガイドを並べるグリッド
    /// </summary>
    [SerializeField]
    private Transform mGrid = null;

    /// <summary>
    /// ボタンインフォメーション制御クラス
    /// </summary>
    private ButtonInformationController mButtonInformationController = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        mButtonInformationController =
                    new ButtonInformationController(mGrid, MAX_BUTTON_INFORMATIONS);
        mButtonInformationController.DeactivateButtonInformations();
    }

    /// <summary>
    /// 任意のコマンドリストをガイドに設定
    /// </summary>
    public void SetCommands(ICommand[] commands)
    {
        // Every call hides the previous guides first, so a null array leaves the grid empty.
        mButtonInformationController.DeactivateButtonInformations();

        if (commands == null)
        {
            return;
        }

        // Input longer than five is cut: with 7 commands, slots 0 to 4 are filled and commands 5
        // and 6 get no guide.
        int size = Mathf.Min(commands.Length, MAX_BUTTON_INFORMATIONS);
        for (int i = 0; i < size; i++)
        {
            mButtonInformationController.SetButtonInformation(
                            i,
                            commands[i].GetCommandName(),
                            commands[i].GetButton());
        }
    }

    /// <summary>
    /// 説明文とボタンの関連付けを行い格子上に整列
    /// </summary>
    public void SetButtonInformations(string[] info_texts, int[] buttons)
    {
        mButtonInformationController.SetButtonInformations(info_texts, buttons);
    }

    /// <summary>
    /// 説明文に複数ボタンを関連付けて格子上に整列
    /// </summary>
    public void SetButtonInformations(string[] info_texts, int[][] buttons)
    {
        mButtonInformationController.SetButtonInformations(info_texts, buttons);
    }
}
