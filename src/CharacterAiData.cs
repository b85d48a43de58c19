/*
 * ScriptableObject asset holding a list of NPC AI entries. Each element is plain serialized data.
 * The list is reached through a getter-only property, but the returned list itself can still be
 * modified.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterAiData : ScriptableObject {
  [System.Serializable]
  public class CharacterAiElement {
    public int mAIId;
    public int mPriority;
    public int mAIType;
    public int mWeight;
    public int mDuration;
    public int mEnergyVariation;
    public int mHungerVariation;
    public int mDestinationHookId;
    public int mDestinationMapId1;
    public int mDestinationMapId2;
    public int mMinEnergy;
    public int mMaxEnergy;
    public int mMinHunger;
    public int mMaxHunger;
    public int mFromHour;
    public int mFromMinute;
    public int mToHour;
    public int mToMinute;
    public bool mIsSunday;
    public bool mIsMonday;
    public bool mIsTuesday;
    public bool mIsWednesday;
    public bool mIsThursday;
    public bool mIsFriday;
    public bool mIsSaturday;
    public bool mIsSpring;
    public bool mIsSummer;
    public bool mIsAutumn;
    public bool mIsWinter;
    public bool mIsSunny;
    public bool mIsCloudy;
    public bool mIsRainy;
    public bool mIsShower;
    public int mEventId1;
    public bool mIsClearedEvent1;
    public int mEventId2;
    public bool mIsClearedEvent2;
    public int mEventId3;
    public bool mIsClearedEvent3;
  }

  [SerializeField]
  private List<CharacterAiElement> mListCharacterAiElement;

  /// <summary>
  /// Starts with an empty list, so a freshly created instance never returns null from the property.
  /// </summary>
  public CharacterAiData() {
    mListCharacterAiElement = new List<CharacterAiElement>();
  }

  public List<CharacterAiElement> ListCharacterAiElement {
    get { return mListCharacterAiElement; }
  }
}
