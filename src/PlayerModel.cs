/*
 * Extends the character model with a money balance and a stamina model. The balance starts at the
 * configured initial amount and is capped when money is added.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModel : CharacterModel
{

    [SerializeField] private int mMoney = 0;

    [SerializeField] private StaminaModel mStamina = new StaminaModel();

    public PlayerModel(int id) : base(id)
    {
        this.mMoney = Define.Character.Player.INITIAL_MONEY;
    }

    public int Money
    {
        get
        {
            return this.mMoney;
        }
    }

    public StaminaModel Stamina
    {
        get
        {
            return this.mStamina;
        }
    }

    public void AddMoney(int num)
    {
        // Clamps to MAX_MONEY: adding 500 to a balance that is 200 below the cap stops at the cap.
        this.mMoney = Mathf.Min(Define.Character.Player.MAX_MONEY, this.mMoney + num);
    }

    /// <summary>
    /// Leaves the balance unchanged and returns false when it is smaller than the amount.
    /// </summary>
    public bool TryReduceMoney(int num)
    {
        if(this.mMoney < num)
        {
            return false;
        }
        this.mMoney -= num;
        return true;
    }
}
