using System.Collections.Generic;
using Define;

public class NpcConditionModel {
	/// <summary>
	/// Starts as the enum default and is updated only by SetValue.
	/// </summary>
	private Character.Npc.Condition.TypeEnum mLargestCondition;
	private Dictionary< Character.Npc.Condition.TypeEnum, int > mCondition = new Dictionary< Character.Npc.Condition.TypeEnum, int>();

	public Character.Npc.Condition.TypeEnum LargestCondition {
		get {
			return mLargestCondition;
		}
	}

	public int GetValue( Character.Npc.Condition.TypeEnum type ) {
		// Types that were never set read as 0.
		return SystemUtility.GetValue( mCondition, type, 0 );
	}

	public void SetValue( Character.Npc.Condition.TypeEnum type, int value ) {
		if( mCondition.ContainsKey( type ) ) {
			mCondition[ type ] = value;

		} else {
			mCondition.Add( type, value );
		}

		// Compared against the stored value after the write; when the current largest type is
		// lowered, the stored types are scanned again so the pointer moves to the new largest.
		if( GetValue( mLargestCondition ) < value ) {
			mLargestCondition = type;
		} else if( type == mLargestCondition ) {
			foreach( var pair in mCondition ) {
				if( GetValue( mLargestCondition ) < pair.Value ) {
					mLargestCondition = pair.Key;
				}
			}
		}
	}
}
