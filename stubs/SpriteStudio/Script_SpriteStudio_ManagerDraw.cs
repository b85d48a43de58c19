// Stand-in for the SpriteStudio player: Script_SpriteStudio_ManagerDraw, the draw manager of the roots under it.
using UnityEngine;

/// <summary>
/// The stand-in draws no sprites, so the draw manager has nothing to gather; roots and control
/// prefabs only hold a reference to it.
/// </summary>
public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
}
