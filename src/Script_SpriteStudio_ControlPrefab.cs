/*
 * Instantiates the assigned prefab as a child of this object on Start, then links the child's
 * Script_SpriteStudio_Root back to this object and gives it this component's draw manager.
 */
using System;
using Library_SpriteStudio.Miscellaneousness;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;

	public UnityEngine.Object PrefabUnderControl;

	private void Start()
	{
		if (null != PrefabUnderControl)
		{
			// The field must hold a GameObject, because any other asset type makes this cast
			// throw.
			GameObject gameObject = Asset.PrefabInstantiateChild(base.gameObject, (GameObject)PrefabUnderControl, null, false);
			if ((bool)gameObject)
			{
				Script_SpriteStudio_Root component = gameObject.GetComponent<Script_SpriteStudio_Root>();
				if ((bool)component)
				{
					component.InstanceGameObjectControl = base.gameObject;
					// A draw manager already set on the prefab's root is kept.
					if (null == component.InstanceManagerDraw)
					{
						component.InstanceManagerDraw = InstanceManagerDraw;
					}
				}
			}
		}
	}
}
