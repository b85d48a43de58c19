/*
 * Holds the table that maps asset paths to bundle paths for one platform. Load reads it from a
 * JSON text asset in Resources and deserializes it with JsonUtility into a temporary instance,
 * whose list then replaces this one's.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssetBundleMap {
  public string mAssetPath;
  public string mBundlePath;

  public AssetBundleMap() {
    mAssetPath = string.Empty;
    mBundlePath = string.Empty;
  }
}

public class AssetBundleSettingsRuntime {
  public List<AssetBundleMap> mListAssetBundleMap;

  public AssetBundleSettingsRuntime() {
    mListAssetBundleMap = new List<AssetBundleMap>();
  }

  /// <summary>
  /// The platform string is appended verbatim; e.g. "Android" loads
  /// AssetBundleSettings/AssetBundleSettingSave_Android. The list is replaced wholesale, not
  /// merged.
  /// </summary>
  public void Load(string platform) {
    string bundle_load_path = "AssetBundleSettings/AssetBundleSettingSave_" + platform;
    TextAsset settings_json = Resources.Load<TextAsset>(bundle_load_path);
    string json = settings_json.text;

    AssetBundleSettingsRuntime model = JsonUtility.FromJson<AssetBundleSettingsRuntime>(json);

    mListAssetBundleMap = model.mListAssetBundleMap;
  }
}
