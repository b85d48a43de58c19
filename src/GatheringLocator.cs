/*
 * Scene-placed marker for a gathering spot. It holds a group and five rarity weights that can be
 * set in the inspector or through the properties. CreateGatheringModel packs them, with the
 * marker's world position and the given season, into a new GatheringModel.
 */
using UnityEngine;

public class GatheringLocator : MonoBehaviour
{
  [SerializeField]
  private Define.Gathering.GroupEnum mGroup = Define.Gathering.GroupEnum.Forest00;
  // 各ランクの出現率
  [SerializeField]
  private int mNormalProbability = Define.Gathering.Rarity.N_DEFAULT_PROBABILITY;
  [SerializeField]
  private int mRareProbability = Define.Gathering.Rarity.R_DEFAULT_PROBABILITY;
  [SerializeField]
  private int mSRProbability = Define.Gathering.Rarity.SR_DEFAULT_PROBABILITY;
  [SerializeField]
  private int mSSRProbability = Define.Gathering.Rarity.SSR_DEFAULT_PROBABILITY;
  [SerializeField]
  private int mNoneProbability = Define.Gathering.Rarity.NONE_DEFAULT_PROBABILITY;

  //-------------------------------------------------------
  public Define.Gathering.GroupEnum Group {
    get{ return mGroup; } 
    set{ mGroup = value; }
  }

  public int NormalProbability
  {
    get { return mNormalProbability; }
    set { mNormalProbability = value; }
  }
  public int RareProbability
  {
    get { return mRareProbability; }
    set { mRareProbability = value; }
  }
  public int SRProbability
  {
    get { return mSRProbability; }
    set { mSRProbability = value; }
  }
  public int SSRProbability
  {
    get { return mSSRProbability; }
    set { mSSRProbability = value; }
  }
  public int NoneProbability
  {
    get { return mNoneProbability; }
    set { mNoneProbability = value; }
  }

  public GatheringModel CreateGatheringModel(Define.Time.SeasonEnum season)
  {
    // The weights go in the fixed order normal, rare, SR, SSR, none, so only the array index tells
    // the model which weight is which. The group is passed as its integer value.
    return new GatheringModel((int)Group, new int[] { NormalProbability, RareProbability, SRProbability, SSRProbability, NoneProbability }, transform.position, season);
  }
}
