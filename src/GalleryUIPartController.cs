/*
 * Shows unlocked gallery images one at a time in a paged table view, paging between them with
 * TryLeftScroll and TryRightScroll. Initialize builds the list of image ids for finished events
 * and opens the table at the requested image. The table's callbacks then load each shown image's
 * texture from an asset bundle. mShowIndex tracks the position in that list separately from the
 * table's own index, and callers read it together with ShowGalleryListCount.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GalleryUIPartController : UIPartController {

  private static readonly int ENTER_ANIMATION = Animator.StringToHash("UI_Gallery_01");

  [SerializeField]
  private Animator mAnimator;

  [SerializeField]
  private UITableViewController mUITableViewController;

  private int mCurrentIndex;
  private int mShowIndex;

  public int ShowGalleryListCount {
    get {
      return mShowGalleryList.Count;
    }
  }

  public int ShowIndex {
    get {
      return mShowIndex;
    }
  }

  private Dictionary<int, int> mGalleryIndexTable = new Dictionary<int, int>();
  private List<int> mShowGalleryList = new List<int>();

  public void Initialize(int id) {
    SetOpenAnimationHash(ENTER_ANIMATION);

    mUITableViewController.Initialize();
    mUITableViewController.Setup(CreateGalleryCallback, UpdateGalleryCallback);

    mGalleryIndexTable.Clear();
    CreateShowList(id);

    // The table starts at mCurrentIndex, which CreateShowList set to the requested image's
    // position.
    mUITableViewController.SetData(mShowGalleryList.Count, mCurrentIndex);
  }

  public bool TryLeftScroll() {
    // Paging is refused while the table is moving or on the first image. On success the sound
    // plays, the table scrolls back, and mShowIndex drops by one.
    if (mUITableViewController.IsMoving() || mShowIndex - 1 < 0) return false;

    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(1001000);
    mUITableViewController.ScrollBack(ref mCurrentIndex, true, true, null);
    mShowIndex--;

    return true;
  }

  public bool TryRightScroll() {
    // On the last image (mShowIndex == Count - 1) no further right page is allowed.
    if (mUITableViewController.IsMoving() || mShowIndex + 1 > mShowGalleryList.Count - 1) return false;

    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(1001000);
    mUITableViewController.ScrollFront(ref mCurrentIndex, true, true, null);
    mShowIndex++;

    return true;
  }

  public override void CancelAction() {
    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
  }

  /// <summary>
  /// Keeps thumbnail order and skips locked entries. If image_id appears several times the last
  /// match wins; if it is absent, both indices keep their previous values.
  /// </summary>
  private void CreateShowList(int image_id) {
    for (var i = 0; i < Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS.Length; i++) {
      if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.UI.Gallery.GetGalleryIconEventId(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[i]))) {
        mShowGalleryList.Add(Define.UI.Gallery.GetGalleryImageId(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[i]));
      }
    }

    for (var i = 0; i < mShowGalleryList.Count; i++) {
      if (mShowGalleryList[i] == image_id) {
        mCurrentIndex = mShowIndex = i;
      }
    }
  }

  private void CreateGalleryCallback(int index, GameObject obj) {
    var galleryPanel = obj.GetComponent<GalleryPanelUIPartController>();
    mGalleryIndexTable.Add(galleryPanel.GetHashCode(), index);

    galleryPanel.SetImage(LoadTexture(mShowGalleryList[index]));
  }

  private void UpdateGalleryCallback(int index, GameObject obj) {
    var galleryPanel = obj.GetComponent<GalleryPanelUIPartController>();
    mGalleryIndexTable[galleryPanel.GetHashCode()] = index;

    galleryPanel.SetImage(LoadTexture(mShowGalleryList[index]));
  }

  /// <summary>
  /// The image id is turned into an event image resource path, and the Japanese language variant is
  /// requested.
  /// </summary>
  private Texture LoadTexture(int id) {
    return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Texture>(
      Define.Event.GetEventImageResourcePath(id), Define.System.Extension.TEXTURE, Define.System.Language.JAPAN);
  }
}
