/*
 * Loads Unity asset bundles from the platform folder under StreamingAssets and hands out assets
 * from them, either synchronously or as a coroutine, and unloads them on request. Each entry point
 * first sets the language for text paths. It then lazily reads the platform settings and the
 * manifest, and maps the asset path to a bundle name through the settings' regex table. Loaded
 * bundles, dependencies included, are cached by bundle name in one dictionary that all calls
 * share. Dependencies are loaded before the bundle that needs them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>, IDontDestroy {
  /// <summary>
  /// Read from the bundle named after the platform folder, and never put in the bundle cache. Its
  /// dependency lists decide which bundles must load first.
  /// </summary>
  AssetBundleManifest mManifest = null;
  /// <summary>
  /// Cache keyed by bundle name with its language suffix, e.g. "texture/icon.jp"; dependencies are
  /// keyed by the names the manifest returns. An entry stays until Unload removes it.
  /// </summary>
  Dictionary<string, AssetBundle> mDictionaryAssetBundle = new Dictionary<string, AssetBundle>();
  /// <summary>
  /// Scratch buffer shared by every path build. Each use clears Length, formats and calls ToString
  /// with no yield in between, so coroutines and synchronous calls never see a half-built string.
  /// </summary>
  StringBuilder mStringBuilder = new StringBuilder();
  string mPlatform;
  AssetBundleSettingsRuntime mSettings;

  public T LoadAsset<T>(string path, string extension, string language) where T : UnityEngine.Object {
    // Runs before the path is mapped so that text assets carry the user's language in their bundle
    // name.
    SetTextAssetSetting(ref path, ref language);
    int time_start = System.Environment.TickCount;
    // InitPlatform must run before InitManifest because both the manifest path and the settings
    // table depend on mPlatform.
    if (string.IsNullOrEmpty(mPlatform)) { InitPlatform(); }
    if (mManifest == null) { InitManifest(); }

    mStringBuilder.Length = 0;

    AssetBundle asset_bundle = null;
    string bundle_path = string.Empty;
    string bundle_path_all = string.Empty;
    SetAssetBundlePath(ref bundle_path, ref bundle_path_all, path, extension, language);

    // A path that matched no settings entry resolves to the platform folder itself, which
    // File.Exists reports as missing, so it also returns null here.
    if (!System.IO.File.Exists(bundle_path_all)) {
      return null;
    }

    mStringBuilder.Length = 0;
    if (!mDictionaryAssetBundle.ContainsKey(bundle_path)) {
      // Dependencies are loaded and cached first so that references from this bundle to their
      // assets resolve when it loads.
      ResolveDependencies(bundle_path);
      mStringBuilder.Length = 0;

      byte[] asset_bundle_binary = System.IO.File.ReadAllBytes(bundle_path_all);
      asset_bundle = UnityEngine.AssetBundle.LoadFromMemory(asset_bundle_binary);

      mDictionaryAssetBundle.Add(bundle_path, asset_bundle);
    } else {
      asset_bundle = mDictionaryAssetBundle[bundle_path];
    }

    // The asset name is the text after the last slash, so "UI/Icon/sword" loads "sword". A path
    // with no slash gives LastIndexOf -1, so the whole path is used.
    return asset_bundle.LoadAsset<T>(path.Substring(path.LastIndexOf("/") + 1));
  }

  /// <summary>
  /// Coroutine version of LoadAsset. The callback receives the loaded object and is not called when
  /// the bundle file is missing.
  /// </summary>
  public IEnumerator LoadAssetAsync(string path, string extension, string language, System.Action<UnityEngine.Object> func_load_async_end) {
    SetTextAssetSetting(ref path, ref language);
    int time_start = System.Environment.TickCount;
    if (string.IsNullOrEmpty(mPlatform)) { InitPlatform(); }
    if (mManifest == null) { InitManifest(); }

    mStringBuilder.Length = 0;

    AssetBundle asset_bundle = null;
    string bundle_path = string.Empty;
    string bundle_path_all = string.Empty;
    SetAssetBundlePath(ref bundle_path, ref bundle_path_all, path, extension, language);

    if (!System.IO.File.Exists(bundle_path_all)) {
      yield break;
    }

    // The cache check happens before any yield, so the cache is checked again after each load
    // completes in case another load added the same bundle meanwhile.
    if (!mDictionaryAssetBundle.ContainsKey(bundle_path)) {
      // Dependencies load one at a time, and each is awaited before the next. Each is checked
      // against the cache again after its wait.
      foreach (var dependence in mManifest.GetAllDependencies(bundle_path)) {
        if (!mDictionaryAssetBundle.ContainsKey(dependence)) {
          int dependence_time_start = System.Environment.TickCount;
          mStringBuilder.Length = 0;

          byte[] dependence_asset_bundle_binary = System.IO.File.ReadAllBytes(mStringBuilder.AppendFormat("{0}/AssetBundle/{1}/{2}",
                                                                                                           Application.streamingAssetsPath,
                                                                                                           mPlatform,
                                                                                                           dependence).ToString());

          AssetBundleCreateRequest dependence_request = AssetBundle.LoadFromMemoryAsync(dependence_asset_bundle_binary);
          while (!dependence_request.isDone) { yield return null; }

          if (!mDictionaryAssetBundle.ContainsKey(dependence)) {
            mDictionaryAssetBundle.Add(dependence, dependence_request.assetBundle);
          }
        }
      }
      mStringBuilder.Length = 0;

      byte[] asset_bundle_binary = System.IO.File.ReadAllBytes(bundle_path_all);
      AssetBundleCreateRequest asset_bundle_create_request = AssetBundle.LoadFromMemoryAsync(asset_bundle_binary);
      while (!asset_bundle_create_request.isDone) { yield return null; }
      asset_bundle = asset_bundle_create_request.assetBundle;

      if (mDictionaryAssetBundle.ContainsKey(bundle_path)) {
        asset_bundle = mDictionaryAssetBundle[bundle_path];
      } else {
        mDictionaryAssetBundle.Add(bundle_path, asset_bundle);
      }
    } else {
      asset_bundle = mDictionaryAssetBundle[bundle_path];
    }

    string asset_name = path.Substring(path.LastIndexOf("/") + 1);
    AssetBundleRequest asset_bundle_request = asset_bundle.LoadAssetAsync(asset_name);
    while (!asset_bundle_request.isDone) { yield return null; }

    func_load_async_end(asset_bundle_request.asset);
  }

  /// <summary>
  /// Resolves the bundle name with the same mapping as the loaders, so the same path, extension and
  /// language must be passed to find the cached bundle. Its dependencies stay loaded, and removing
  /// the entry makes the next load read the file again.
  /// </summary>
  public void Unload(string path, string extension, string language, bool unload_all_loaded_objects) {
    if (string.IsNullOrEmpty(mPlatform)) { InitPlatform(); }
    if (mManifest == null) { InitManifest(); }

    SetTextAssetSetting(ref path, ref language);

    AssetBundle asset_bundle = null;
    string bundle_path = string.Empty;
    string bundle_path_all = string.Empty;
    SetAssetBundlePath(ref bundle_path, ref bundle_path_all, path, extension, language);

    asset_bundle = mDictionaryAssetBundle.GetValue(bundle_path, null);
    if (asset_bundle != null) {
      asset_bundle.Unload(unload_all_loaded_objects);
      mDictionaryAssetBundle.Remove(bundle_path);
    }
  }

  #region IDontDestroy Methods
  public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }

  public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }
  #endregion

  #region Private Methods
  /// <summary>
  /// GetAllDependencies returns direct and indirect dependencies, so one pass covers the whole
  /// chain. Skipping cached bundles also avoids a duplicate-key Add.
  /// </summary>
  void ResolveDependencies(string bundle_path) {
    foreach (var dependence in mManifest.GetAllDependencies(bundle_path)) {
      if (!mDictionaryAssetBundle.ContainsKey(dependence)) {
        int dependence_time_start = System.Environment.TickCount;
        mStringBuilder.Length = 0;
        byte[] dependence_asset_bundle_binary = System.IO.File.ReadAllBytes(mStringBuilder.AppendFormat("{0}/AssetBundle/{1}/{2}",
                                                                                                         Application.streamingAssetsPath,
                                                                                                         mPlatform,
                                                                                                         dependence).ToString());

        AssetBundle dependence_asset_bundle = AssetBundle.LoadFromMemory(dependence_asset_bundle_binary);
        mDictionaryAssetBundle.Add(dependence, dependence_asset_bundle);
      }
    }
  }

  void InitManifest() {
    mStringBuilder.Length = 0;
    // The manifest bundle has the platform folder's name, e.g.
    // "<StreamingAssets>/AssetBundle/Win/Win".
    byte[] platform_asset_bundle_binary = System.IO.File.ReadAllBytes(mStringBuilder.AppendFormat("{0}/AssetBundle/{1}/{1}",
                                                                                                  Application.streamingAssetsPath,
                                                                                                  mPlatform).ToString());
    AssetBundle platform_asset_bundle = AssetBundle.LoadFromMemory(platform_asset_bundle_binary);
    mManifest = platform_asset_bundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
    mStringBuilder.Length = 0;
  }

  void InitPlatform() {
    mPlatform = "Win";

    mSettings = new AssetBundleSettingsRuntime();
    mSettings.Load(mPlatform);
  }

  /// <summary>
  /// Uses the first settings entry whose pattern matches
  /// "Assets/Resources/&lt;path&gt;.&lt;extension&gt;", ignoring case, so list order decides
  /// overlaps. For example, path "Texture/Icon/sword" with extension "png", a pattern capturing
  /// "Icon" and mBundlePath "Texture/{1}" give "texture/icon", and language "jp" then gives
  /// "texture/icon.jp". The language suffix is not lowercased. When nothing matches, bundle_path
  /// keeps its incoming value.
  /// </summary>
  void SetAssetBundlePath(ref string bundle_path, ref string bundle_path_all, string path, string extension, string language) {
    int tick_count = System.Environment.TickCount;

    for (int i = 0; i < mSettings.mListAssetBundleMap.Count; i++) {
      Regex regex = new Regex(mSettings.mListAssetBundleMap[i].mAssetPath, RegexOptions.IgnoreCase);
      Match match = regex.Match("Assets/Resources/" + path + "." + extension);
      if (!match.Success) { continue; }

      bundle_path = mSettings.mListAssetBundleMap[i].mBundlePath;
      // Only the first capture group is substituted, and only into a literal "{1}" placeholder.
      if (match.Groups.Count > 1) {
        bundle_path = bundle_path.Replace("{1}", match.Groups[1].Value);
      }

      bundle_path = mStringBuilder.AppendFormat("{0}.{1}", bundle_path.ToLower(), language).ToString();
      mStringBuilder.Length = 0;

      break;
    }

    bundle_path_all = mStringBuilder.AppendFormat("{0}/AssetBundle/{1}/{2}", Application.streamingAssetsPath, mPlatform, bundle_path).ToString();
    mStringBuilder.Length = 0;
  }

  /// <summary>
  /// Only paths that start with the text resource prefix change. The language comes from the user's
  /// option, and a code outside the listed cases leaves the passed language as it is.
  /// </summary>
  void SetTextAssetSetting(ref string path, ref string language) {
    if (string.IsNullOrEmpty(path)) {
      return;
    }

    if (!path.StartsWith(Define.Text.RESOURCE_PATH)) {
      return;
    }

    switch (SingletonMonoBehaviour<UserManager>.Instance.Option.GetLanguage()) {
      case "en-US": {
          language = Define.System.Language.ENGLISH;
          break;
        }
      case "fr": {
          language = Define.System.Language.FRENCH;
          break;
        }
      case "es": {
          language = Define.System.Language.SPANISH;
          break;
        }
      case "es-419": {
          language = Define.System.Language.NEUTRAL_SPANISH;
          break;
        }
      case "de": {
          language = Define.System.Language.GERMAN;
          break;
        }
      case "it": {
          language = Define.System.Language.ITALIAN;
          break;
        }
      case "zh-Hans": {
          language = Define.System.Language.SIMPLIFIED_CHINESE;
          break;
        }
      case "zh-Hant": {
          language = Define.System.Language.TRADITIONAL_CHINESE;
          break;
        }
      case "ko": {
          language = Define.System.Language.KOREAN;
          break;
        }
    }
  }
  #endregion
}
