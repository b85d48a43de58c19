/*
 * Loads the mini-game tutorial master table into one id-keyed dictionary and serves either a
 * single record by id or all records as an array. Setup clears the dictionary and refills it.
 * ShouldSetup is true until the tutorial loader reports its setup finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameTutorialMasterCollection : IMasterCollection {
    Dictionary<int, MiniGameTutorialMasterModel> mMiniGameTutorialDatas = new Dictionary<int, MiniGameTutorialMasterModel>();

    public MiniGameTutorialMasterModel GetMiniGameTutorialData(int id) {
        return SystemUtility.GetValue(mMiniGameTutorialDatas, id);
    }

    public MiniGameTutorialMasterModel[] GetAllMiniGameTutorialData() {
        return SystemUtility.ValueToArray(mMiniGameTutorialDatas);
    }

    public void Setup() {
        // Clearing first keeps a repeated Setup from making Dictionary.Add throw on ids already
        // loaded; a duplicate Id in the data would still throw.
        mMiniGameTutorialDatas.Clear();
        CMiniGameTutorialData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/MiniGameTutorialData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );

        CMiniGameTutorialData.SMiniGameTutorialData[] tutorial_datas = SystemUtility.ValueToArray( CMiniGameTutorialData.mMiniGameTutorialDataStructDic );
        for (int i = 0; i < tutorial_datas.Length; ++i) {
            MiniGameTutorialMasterModel data = new MiniGameTutorialMasterModel(tutorial_datas[i]);
            this.mMiniGameTutorialDatas.Add(data.Id, data);
        }
    }

    public bool ShouldSetup() {
        return CMiniGameTutorialData.IsSetupEnd() == false;
    }
}
