/*
 * Bulletin board screen. Initialize sets the open and close animations for the base class, stores
 * the event count, shows the first three card slots, loads the weather labels and icons, and picks
 * the season's word of the day. CancelAction closes the board and pops the UI stack.
 * GetCardTransform picks a card position from the set matching the stored event count.
 */
using UnityEngine;

public class BulletinBoardBoardUIPartController : UIPartController {
    private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Board_01_01");
	private static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash("UI_Board_01_02");

    [SerializeField]
    private Animator mAnimator;

    [SerializeField]
    private UnityEngine.UI.Text mTodayWeatherText;
    [SerializeField]
    private UnityEngine.UI.Text mTomorrowWeatherText;
    [SerializeField]
    private UnityEngine.UI.Image[] mWeatherIcon;
    [SerializeField]
    private UnityEngine.UI.Text mTodayWord;

    [SerializeField]
    private Transform[] mCardPosCases;
    [SerializeField]
    private Transform[] mCardTransformCase4;
    [SerializeField]
    private Transform[] mCardTransformCase5;
    [SerializeField]
    private Transform[] mCardTransformCase6;

    [SerializeField]
    private Transform mButtonInfoTransform;

    private int mEventNum;

    public void Initialize(int event_num)
	{
		//遷移アニメーションを設定する
		SetOpenAnimationHash(ENTER_ANIMATION_HASH);
		SetCloseAnimationHash(EXIT_ANIMATION_HASH);

        mEventNum = event_num;

        SystemUtility.Activate(mCardPosCases[0].gameObject);
        SystemUtility.Activate(mCardPosCases[1].gameObject);
        SystemUtility.Activate(mCardPosCases[2].gameObject);

        mTodayWeatherText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1721_0003);
        mTomorrowWeatherText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1721_0004);
        
        //天気を取得
        TimeModel time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        int spriteId = 0;
        // The order alternates the arguments 6 and 15, first without the flag and then with it.
        // The icon loop matches this order by index parity.
        Define.Weather.TypeEnum[] weatherTypeEnums = {
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Weather.GetOriginalWeather(6),
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Weather.GetOriginalWeather(15),
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Weather.GetOriginalWeather(6, true),
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Weather.GetOriginalWeather(15, true)
        };

        // weatherTypeEnums has four entries, so mWeatherIcon may have at most four.
        for (int i = 0; i < mWeatherIcon.Length; i++)
        {
            // The for-loop variable is shared by every closure, so each callback needs this copy
            // to write its own icon.
            int iconIndex = i;
            // An even index passes 6 and an odd index passes 15, matching the entry at the same
            // index in weatherTypeEnums.
            spriteId = Define.Sprite.Weather.GetSpriteId(time.Season, weatherTypeEnums[i], (i % 2 == 0) ? 6 : 15);
            SingletonMonoBehaviour < AtlasFactory > .Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, spriteId,
                (Sprite sprite) =>
                    {
                        mWeatherIcon[iconIndex].sprite = sprite;
                    }
            );
        }

        TodaysWordMasterModel[] todaysWord = SingletonMonoBehaviour<MasterManager>.Instance.TodaysWordMaster.GetSeasonTodaysWordData(time.Season);

		// The modulo wraps the board number into the list, so 7 with 3 words gives index 1. The
		// season needs at least one word.
		int targetIndex = SingletonMonoBehaviour<UserManager>.Instance.User.BulletinBoardNumber % todaysWord.Length;

		int todayWordId = todaysWord[targetIndex].TextId;

		mTodayWord.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(todayWordId);
	}

	public override void CancelAction()
	{
		Close();

		// Close runs first and the screen is popped afterward.
		SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
	}

    public Transform GetCardTransform(int pos_no)
    {
        Transform[] trans = null;
        // Events 1 to 4 share one layout, and 5 and 6 have their own. mEventNum must be 1 to 6 so
        // that trans is set.
        switch(mEventNum)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                trans = mCardTransformCase4;
                break;
            case 5:
                trans = mCardTransformCase5;
                break;
            case 6:
                trans = mCardTransformCase6;
                break;
        }
        // index range check.
        if (0 <= pos_no && pos_no < trans.Length)
        {
            return trans[pos_no];
        }
        return null;
    }

    public Transform GetButtonInfoTransform()
    {
        return mButtonInfoTransform;
    }
}
