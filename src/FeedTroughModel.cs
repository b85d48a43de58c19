/*
 * Tracks up to 20 feed troughs as a serialized array where each slot is either empty (0) or filled
 * (1). SlopFeed fills one slot by index, FillFeedTroughs tops the troughs up to a target total,
 * and ConsumeFeed empties the lowest filled slot. An id of 0 or less makes the model count as
 * null.
 */
using System;
using UnityEngine;

[Serializable]
public class FeedTroughModel : INullableModel {
	private const int FEED_TROUGH_MAX = 20;
	private const int FEED_TROUGH_EMPTY = 0;
	private const int FEED_TROUGH_FILLED = 1;
	
	[SerializeField]
	private int mId             = 0;
	[SerializeField]
	private int[] mFeedTroughStates = new int[FEED_TROUGH_MAX];
	
	public FeedTroughModel(int id) {
		mId = id;
	}
	
	public int Id {
		get {
			return mId;
		}
	}
	
	public bool IsNull() {
		return Id <= 0;
	}
	
	public void CleanupNullModel() {
	}
	
	public void SlopFeed(int index) {
		// Out-of-range indexes are ignored rather than thrown on.
		if ((0 > index) || (FEED_TROUGH_MAX <= index)) {
			return;
		}
		
		mFeedTroughStates[index] = FEED_TROUGH_FILLED;
	}
	
	/// <summary>
	/// Expects an index from 0 to 19.
	/// </summary>
	public bool GetIsFeedTroughFilled(int index) {
		return mFeedTroughStates[index] == FEED_TROUGH_FILLED;
	}
	
	public bool ConsumeFeed() {
		// Finds the lowest-indexed filled slot; returns false when every slot is empty.
		int index = Array.IndexOf(mFeedTroughStates, FEED_TROUGH_FILLED);
		
		if (-1 == index) {
			return false;
		}
		
		mFeedTroughStates[index] = FEED_TROUGH_EMPTY;
		return true;
	}
	
	public void FillFeedTroughs(int count) {
		// count is a target total, not an amount to add: with 3 filled and count 5, only 2 more
		// slots are filled, lowest empty index first.
		int[] filled_feed_troughs = Array.FindAll(mFeedTroughStates, x => x == FEED_TROUGH_FILLED);
		
		if (null != filled_feed_troughs) {
			count -= filled_feed_troughs.Length;
		}
		
		for (int i = 0; (i < mFeedTroughStates.Length) && (0 < count); ++i) {
			if (FEED_TROUGH_EMPTY == mFeedTroughStates[i]) {
				mFeedTroughStates[i] = FEED_TROUGH_FILLED;
				--count;
			}
		}
	}
}
