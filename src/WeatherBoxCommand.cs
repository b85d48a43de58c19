/// <summary>
/// Valid only when the weather box goods anchor is active and the item in hand is one of the three
/// weather cards. Execute chains a narration, a line naming the card, a gadget-use response
/// wrapping a narration that names the weather (card 2 uses a different name in winter), and a
/// closing line. When that weather narration finishes, ExecuteEvent removes one card from the hand;
/// if the removal fails, nothing else happens. Otherwise it requests the effect at the box
/// position, which plays a sound effect when it loads. It also rewrites tomorrow's weather to
/// Sunny, Cloudy or Rainy to match the card, independently of the effect callback.
/// </summary>
public class WeatherBoxCommand : AbstractCommand
{
    private WeatherBoxPointController mWeatherBoxPointController;

    public WeatherBoxCommand(WeatherBoxPointController point_controller)
    {
        mWeatherBoxPointController = point_controller;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            var item_id = UserManager.Instance.User.Inventory.GetItemIdInHand();

            response = ChoiceResponse(item_id);

            return true;
        }

        return false;
    }

    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5055_0000);
    }

    public override int GetButton()
    {
        return 12;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    public override bool IsValid()
    {
        var weather_box = UserManager.Instance.User.Farm.GetGoodsAnchor(Define.Goods.ID_WEATHER_BOX);
        if (!weather_box.IsActivate)
        {
            return false;
        }

        var item_id = UserManager.Instance.User.Inventory.GetItemIdInHand();
        if (item_id == Define.Item.ID_CARD_WEATHER_0 || item_id == Define.Item.ID_CARD_WEATHER_1 || item_id == Define.Item.ID_CARD_WEATHER_2)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private ResponseModel ChoiceResponse(int reservation_weather_card_id)
    {
        ResponseModel response = null;

        response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0023), UserManager.Instance.User.Player.Id);

        response.AddNextResponse(WeatherCardResponse(reservation_weather_card_id));

        response.AddNextResponse(new ResponseModel(string.Empty, UserManager.Instance.User.Player.Id, MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027)));

        return response;
    }

    private ResponseModel WeatherCardResponse(int reservation_weather_card_id)
    {
        ResponseModel response = null;
        ItemModel itemModel = new ItemModel(reservation_weather_card_id);

        response = new ResponseModel(string.Empty, UserManager.Instance.User.Player.Id, string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5056_0000), itemModel.Name));

        response.AddNextResponse(ShowingGadgetResponse(reservation_weather_card_id, itemModel.Name));

        return response;
    }

    private ResponseModel ShowingGadgetResponse(int reservation_weather_card_id, string reservation_weather_card_name)
    {
        int weatherNameId = -1;
        if (reservation_weather_card_id == Define.Item.ID_CARD_WEATHER_0)
        {
            weatherNameId = Define.Text.Common.ID_0000_0041;
        }
        else if (reservation_weather_card_id == Define.Item.ID_CARD_WEATHER_1)
        {
            weatherNameId = Define.Text.Common.ID_0000_0042;
        }
        else if (reservation_weather_card_id == Define.Item.ID_CARD_WEATHER_2)
        {
            if (UserManager.Instance.User.Time.Season != Define.Time.SeasonEnum.Winter)
            {
                weatherNameId = Define.Text.Common.ID_0000_0043;
            }
            else
            {
                weatherNameId = Define.Text.Common.ID_0000_0044;
            }
        }

        string text = string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0030), MasterManager.Instance.TextMaster.GetText(weatherNameId));

        ResponseModel nextResponse = new ResponseModel(text);
        nextResponse.FinishedCallback += () => { ExecuteEvent(reservation_weather_card_id); };

        return ResponseUtility.CreateUsingGadgetResponse(reservation_weather_card_id, reservation_weather_card_name, nextResponse);
    }

    private void ExecuteEvent(int reservation_weather_card_id)
    {
        if (!UserManager.Instance.User.Inventory.TryReduceItemInHand(1))
        {
            return;
        }

        EffectFactory.Instance.Create((int)Define.Effect.Id.WeatherBox, (effect) =>
        {
            if (effect == null)
            {
                return;
            }

            effect.SetPosition(mWeatherBoxPointController.transform.position);
            effect.Play(true, 0f);

            SoundManager.Instance.PlayOneShotSE(8000200);
        }, false);

        if (reservation_weather_card_id == Define.Item.ID_CARD_WEATHER_0)
        {
            UserManager.Instance.User.RewriteTomorrowWeathers(Define.Weather.TypeEnum.Sunny);
        }
        else if (reservation_weather_card_id == Define.Item.ID_CARD_WEATHER_1)
        {
            UserManager.Instance.User.RewriteTomorrowWeathers(Define.Weather.TypeEnum.Cloudy);
        }
        else if (reservation_weather_card_id == Define.Item.ID_CARD_WEATHER_2)
        {
            UserManager.Instance.User.RewriteTomorrowWeathers(Define.Weather.TypeEnum.Rainy);
        }
    }
}
