// Stand-in for the Unity engine: AssetBundleCreateRequest and AssetBundleRequest (done on the next frame).
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		AssetBundle mAssetBundle;

		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			mAssetBundle = bundle;
		}

		public AssetBundle assetBundle
		{
			get { return mAssetBundle; }
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		Object mAsset;

		internal AssetBundleRequest(Object asset)
		{
			mAsset = asset;
		}

		public Object asset
		{
			get { return mAsset; }
		}
	}
}
