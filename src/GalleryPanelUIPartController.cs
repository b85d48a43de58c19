/*
 * Shows one gallery texture by assigning it to the serialized RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryPanelUIPartController : MonoBehaviour {

  [SerializeField]
  private RawImage mRawImage;

  public void SetImage(Texture texture) {
    mRawImage.texture = texture;
  }
}
