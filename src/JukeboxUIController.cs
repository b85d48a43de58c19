/*
 * Lists every BGM from the master data for a jukebox piece of furniture, marking which tracks are
 * playing now and which the user has played before. Initialize builds the list descriptions and a
 * button guide for submit and close, and hands PlayBgmCallback to the list part. When an entry is
 * chosen, the callback sends a floor chip id and the BGM id to the caller's BgmSetCallback. It
 * then moves the playing flag in both the stored descriptions and the list part, and forces the
 * shared WeatherController to change the music at once. That controller is static and is set from
 * outside through the setter.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Define;
using UnityEngine;

/// <summary>
/// ジュークボックスUIコントローラー
/// </summary>
public class JukeboxUIController : UIController
{
    // ボタン入力をしたときに反応するボタンインデックス
    private static readonly int[] EVENT_LIST_TOP_BUTTON = new int[]{ SUBMIT_BUTTON, CANCEL_BUTTON };

    //--------------------------------------------------
    /// <summary>
    /// JukeboxUIControllerが使用する引数UIArgument
    /// </summary>    
    public class Argument : UIArgument
    {
        public FurnitureController FurnitureController;
        /// <summary>
        /// Called with a floor chip id (or -1) and a BGM id when a played entry is chosen.
        /// </summary>
        public Action<int, int> BgmSetCallback;

        public Argument(FurnitureController furniture_controller, Action<int, int> bgm_set_callback)
        {
            this.FurnitureController = furniture_controller;
            this.BgmSetCallback = bgm_set_callback;
        }
    }
    //--------------------------------------------------

    private PictureBookListUIPartController mPictureBookListUIPartController;               // リスト
    private ButtonGridUIPartController mButtonGrid;                                         // ボタングリッド
    /// <summary>
    /// Built in the same order as the master BGM array, so a list index maps directly to an entry
    /// here; PlayBgmCallback updates it in place.
    /// </summary>
    private List<PictureBookListUIPartController.PictureBookListDesc> mPictureBookListDesc; // 図鑑リスト項目の設定データ

    private FurnitureController mFurnitureController;                                       // jukeboxにひもづいているfurntureController
    private Action<int, int> mBgmSetCallback;

    /// <summary>
    /// Static, so one instance is shared by every jukebox screen; it is assigned only through the
    /// WeatherController setter.
    /// </summary>
    private static WeatherController mWeatherController;

    // ---------------------------------------------------
    // accessor
    // ---------------------------------------------------
    public static WeatherController WeatherController { set { mWeatherController = value; } }

    /// <summary>
    /// このUIを使用可能な状態にします
    /// </summary>
    /// <param name="arg"></param>
    public override void Initialize(UIArgument arg)
    {
        mPictureBookListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.PictureBookList, transform) as PictureBookListUIPartController;
        AttachUIParts(mPictureBookListUIPartController);
        RegisterActionTargetUIPart(mPictureBookListUIPartController);


        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);
        // ボタン情報を作成
        string[] button_info_texts = new string[]{
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0002),	// "決定"
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0004),	// "閉じる"
        };
        mButtonGrid.Initialize();
        // Texts and button indices are matched by position, so "決定" goes with SUBMIT_BUTTON and
        // "閉じる" goes with CANCEL_BUTTON.
        mButtonGrid.SetButtonInformations(button_info_texts, EVENT_LIST_TOP_BUTTON);

        // The argument's values are copied into fields so that PlayBgmCallback can use them after
        // Initialize returns.
        Argument jukebox_arg = arg as Argument;
        mFurnitureController = jukebox_arg.FurnitureController;
        mBgmSetCallback = jukebox_arg.BgmSetCallback;

        mPictureBookListDesc = new List<PictureBookListUIPartController.PictureBookListDesc>();
        // 図鑑リスト項目の外見を作る
        var all_bgms = SingletonMonoBehaviour<MasterManager>.Instance.BgmMaster.GetAllBgmData();
        // Fetched once before the loop, and each BGM id is compared against every id in it.
        var playing_bgm_ids = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmIds();
        for (int i = 0; i < all_bgms.Length; ++i)
        {
            var current_bgm = all_bgms[i];
            var current_list_desc = new PictureBookListUIPartController.PictureBookListDesc();
            current_list_desc.BgmId = current_bgm.Id;
            // Starts as not playing; the inner loop sets it on the first matching playing id and
            // then stops.
            current_list_desc.IsPlaying = false;
            // 再生中のインデックスの場合は再生中
            foreach (var current_playing_bgm_id in playing_bgm_ids)
            {
                if (current_playing_bgm_id == current_bgm.Id)
                {
                    current_list_desc.IsPlaying = true;
                    break;
                }
            }
            // PlayBgmCallback ignores entries that are not marked as played.
            current_list_desc.IsPlayed = SingletonMonoBehaviour<UserManager>.Instance.User.IsPlayedBgm(current_bgm.Id);
            mPictureBookListDesc.Add(current_list_desc);
        }

        mPictureBookListUIPartController.Initialize(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1723_0005),
                                                                                                    PlayBgmCallback, true
                                                                                                    );
        mPictureBookListUIPartController.CreatePicureBookList(mPictureBookListDesc, 0);
    }

    /// <summary>
    /// ボタンが入力されたときのコールバック
    /// </summary>
    /// <param name="buttons"></param>
    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        // Adds nothing to the base handling.
        base.InputButtonDownCallback(buttons);
    }

    /// <summary>
    /// BGMを再生するときのコールバック
    /// </summary>
    /// <param name="show_list_index">リストの中の再生したいBGMのインデックス</param>
    private void PlayBgmCallback(int show_list_index)
    {
        // Negative indices are ignored.
        if (show_list_index < 0) return;

        var list_desc = mPictureBookListDesc[show_list_index];
        // A track the user has never played cannot be chosen.
        if (!list_desc.IsPlayed) return;

        int bgm_id = list_desc.BgmId;

        // 指定のBGMをセットするためのコールバックを呼ぶ
        bool is_set_default_and_playing = (bgm_id == -1);    // tentativeで設定したDefaultかつ再生中のパターン 
        // For the -1 entry the floor chip is replaced by -1 as well; otherwise the furniture's
        // current floor chip id is sent. For example, choosing BGM 12 on furniture with floor chip
        // 3 calls the callback with (3, 12), while the -1 entry gives (-1, -1).
        int balance_weather_set_floor_chip = is_set_default_and_playing ? -1 : mFurnitureController.FloorChipId;    // 何かしらの足ふみタイルが置いてある場合
        mBgmSetCallback(balance_weather_set_floor_chip, bgm_id);

        // 再生中のBGM以外が選択肢Defaultの処理
        if (is_set_default_and_playing)
        {
            // After the default entry is chosen, the playing marker moves to the entry that
            // matches the BGM the weather controller reports. If no entry matches, the default row
            // keeps the marker.
            int current_play_bgm_id = mWeatherController.GetBgmId();
            for (int j = 0; j < mPictureBookListDesc.Count; ++j)
            {
                if (mPictureBookListDesc[j].BgmId == current_play_bgm_id)
                {
                    show_list_index = j;
                    bgm_id = mPictureBookListDesc[j].BgmId;
                    break;
                }
            }
        }

        // リストの中の現在BGMを再生中設定に切り替え
        for (int i = 0; i < mPictureBookListDesc.Count; ++i)
        {
            // Each entry is copied out, changed and stored back, and the same value is passed to
            // the list part so both stay equal.
            var next_list_desc = mPictureBookListDesc[i];
            next_list_desc.IsPlaying = (i == show_list_index);
            mPictureBookListDesc[i] = next_list_desc;
            mPictureBookListUIPartController.SetListDesc(i, next_list_desc);
        }

        // Called last, after the caller's callback has received the new setting.
        mWeatherController.UpdateBgm(is_force_changing: true);    // 即座にBGMを変更する
    }
}
