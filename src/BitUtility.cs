/// <summary>
/// Extension helpers for flag sets on int, long and two enum types. Has tests whether value shares
/// a set bit with target, On sets value's bits and Off clears them. On and Off return a new value
/// instead of changing the receiver, so callers must assign the result back.
/// </summary>
public static class BitUtility {
  public static bool Has(this int target, int value) {
    // Has is true when any shared bit is set, not all of them; e.g. 6.Has(3) is true because 0110
    // & 0011 = 0010. A value of 0 always gives false.
    return (target & value) > 0;
  }

  public static int On(this int target, int value) {
    return (target | value);
  }

  public static int Off(this int target, int value) {
    return (target & ~value);
  }

  public static bool Has(this long target, long value) {
    return (target & value) > 0;
  }

  public static long On(this long target, long value) {
    return (target | value);
  }

  public static long Off(this long target, long value) {
    return (target & ~value);
  }

  public static bool Has(this Define.Hook.Attribute target, Define.Hook.Attribute value) {
    return ((int)target & (int)value) > 0;
  }

  public static bool Has(this Define.Character.Npc.AI.StatusEnum target, Define.Character.Npc.AI.StatusEnum value) {
    return ((int)target & (int)value) > 0;
  }

  public static Define.Character.Npc.AI.StatusEnum On(this Define.Character.Npc.AI.StatusEnum target, Define.Character.Npc.AI.StatusEnum value) {
    return (target | value);
  }

  public static Define.Character.Npc.AI.StatusEnum Off(this Define.Character.Npc.AI.StatusEnum target, Define.Character.Npc.AI.StatusEnum value) {
    return (target & ~value);
  }
}
