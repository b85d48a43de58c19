/*
 * Maps game enums and ids to localized strings from MasterManager's TextMaster, covering seasons,
 * weekdays, harvest commands, storage tab formats, item sizes, recovery amounts and map names. The
 * TextId methods return a text id, or -1 for values with no case, and the matching ToText methods
 * pass that id to GetText.
 */
using UnityEngine;


public static class TextUtility
{
    public static int SeasonToTextId(Define.Time.SeasonEnum season)
    {
        switch (season)
        {
            case Define.Time.SeasonEnum.Spring:
                return Define.Text.Common.ID_0000_0005;

            case Define.Time.SeasonEnum.Summer:
                return Define.Text.Common.ID_0000_0006;

            case Define.Time.SeasonEnum.Autumn:
                return Define.Text.Common.ID_0000_0007;

            case Define.Time.SeasonEnum.Winter:
                return Define.Text.Common.ID_0000_0008;

            default:
                break;
        }

        // A -1 here marks a season with no case; SeasonToText passes it to GetText unchanged.
        return -1;
    }

    public static string SeasonToText(Define.Time.SeasonEnum season)
    {
        int textId = SeasonToTextId(season);
        return MasterManager.Instance.TextMaster.GetText(textId);
    }

    public static int DayOfWeekToTextId(Define.Time.DayOfWeek day_of_week)
    {
        switch (day_of_week)
        {
            case Define.Time.DayOfWeek.Sunday:
                return Define.Text.Common.ID_0000_0009;

            case Define.Time.DayOfWeek.Monday:
                return Define.Text.Common.ID_0000_0010;

            case Define.Time.DayOfWeek.Tuesday:
                return Define.Text.Common.ID_0000_0011;

            case Define.Time.DayOfWeek.Wednesday:
                return Define.Text.Common.ID_0000_0012;

            case Define.Time.DayOfWeek.Thursday:
                return Define.Text.Common.ID_0000_0013;

            case Define.Time.DayOfWeek.Friday:
                return Define.Text.Common.ID_0000_0014;

            case Define.Time.DayOfWeek.Saturday:
                return Define.Text.Common.ID_0000_0015;

            default:
                break;
        }

        // As with seasons, -1 marks a day with no case and is passed on to GetText by
        // DayOfWeekToText.
        return -1;
    }

    public static string DayOfWeekToText(Define.Time.DayOfWeek day_of_week)
    {
        int textId = DayOfWeekToTextId(day_of_week);
        return MasterManager.Instance.TextMaster.GetText(textId);
    }

    public static string AnimalIdToHarvestCommandText(int animal_id)
    {
        // Only animal ids 110 and 112 have a harvest command text; every other id returns null.
        switch (animal_id)
        {
            case 110:	// コッコ.
                return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5017_0000);

            case 112:	// タツコ.
                return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5018_0000);

            default:
                break;
        }

        return null;
    }

    public static string GetTabNameFormat(Define.Storage.TypeEnum storage_type)
    {
        // Storage types without a case return null instead of a text.
        switch (storage_type)
        {
            case Define.Storage.TypeEnum.Chest:
                return MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1100_0000);

            case Define.Storage.TypeEnum.Refrigerator:
                return MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1102_0000);

            case Define.Storage.TypeEnum.MaterialStoringSite:
                return MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1103_0000);

            case Define.Storage.TypeEnum.ShippingBox:
                return MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1105_0000);

            default:
                break;
        }

        return null;
    }

    public static string GetSizeString(int item_id, float size)
    {
        int categoryId = Define.Item.GetCategoryId(item_id);

        // The decimal point is written as a comma, so 12.5 becomes "12,5". The unit text appended
        // depends on the item's category: category 60 gets one unit text and every other category
        // gets another.
        var sizeStr = size.ToString().Replace(".", ",");
        switch (categoryId)
        {
            default:
                return sizeStr + MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0030);

            case 60:
                return sizeStr + MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0029);
        }
    }

    // 回復量の文字列を取得する
    public static string GetRecoveryValueString(int value)
    {
        // -1 は examine.json に回復量 0 がない代わりの値
        if( value == -1 ) {
            return MasterManager.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0033 );
        }
        // The bands run upward. -1 has its own text; any other value up to 30, including 0 and
        // other negatives, gets the first band; 31 to 60 the second; 61 to 90 the third; and
        // anything above 90 the last. For example, 45 returns ID_0000_0035.
        if( value <= 30 ) {
            return MasterManager.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0034 );
        }
        else if( value <= 60 ) {
            return MasterManager.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0035 );
        }
        else if( value <= 90 ) {
            return MasterManager.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0036 );
        }
        return MasterManager.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0037 );
    }

	// マップ名の文字列を取得する
	public static string GetMapName(int map_text_id)
	{
		string text = MasterManager.Instance.TextMaster.GetText(map_text_id);
		// Null or empty text is returned as it is; otherwise every {FarmName} placeholder is
		// replaced with the player's farm name.
		if(string.IsNullOrEmpty(text)) { return text; }

		// 牧場名で置換する
		text = text.Replace("{FarmName}", UserManager.Instance.User.Farm.Name);

		return text;
	}
}
