/*
 * Holds one animal's master data from a CAnimalData.SAnimalData record: harvest and gathering ids,
 * growth and pregnancy day counts, snack and special harvest items, movement speed and shadow
 * placement. The constructor copies each value once into readonly fields, and the properties
 * return them unchanged, so the model cannot be altered after creation.
 */
using UnityEngine;
/*
 * 
 *  Created by MasterExtractor.   
 *  Edit is prohibited.
 * 
 */
public class AnimalMasterModel : IMasterModel {
	/// <summary>
	/// Ids are kept as plain ints and are not checked against any other table here.
	/// </summary>
	private readonly int mId;
	private readonly int mNameId;
	private readonly int mHarvestUseItemId;
	private readonly int mHarvestItemId;
	private readonly int mHarvestInterval;
	private readonly int mGatheringId;
	private readonly int mGrowthDays;
	private readonly int mPregnancyDays;
	private readonly int mSnackItemId;
	private readonly int mSpecialHarvestItemId;
	private readonly int mSpecialGatheringId;
	private readonly float mSpeed;
	private readonly float mShadowPositionX;
	private readonly float mShadowPositionY;
	private readonly float mShadowPositionZ;
	private readonly float mShadowScaleX;
	private readonly float mShadowScaleZ;

	public AnimalMasterModel(CAnimalData.SAnimalData animal) {
		// The id comes from the record's mAnimalId field rather than an mId field as in the other
		// models.
		mId = animal.mAnimalId;
		mHarvestUseItemId = animal.mHarvestUseItemId;
		mHarvestItemId = animal.mHarvestItemId;
		mHarvestInterval = animal.mHarvestInterval;
		mGatheringId = animal.mGatheringId;
		mGrowthDays = animal.mGrowthDays;
		mPregnancyDays = animal.mPregnancyDays;
		mNameId = animal.mNameId;
		mSnackItemId = animal.mSnackItemId;
		mSpecialHarvestItemId = animal.mSpecialHarvestItemId;
		mSpecialGatheringId = animal.mSpecialGatheringId;
		mSpeed = animal.mSpeed;
		// Shadow offset is kept on all three axes, but scale is kept only for X and Z.
		mShadowPositionX = animal.mShadowPositionX;
		mShadowPositionY = animal.mShadowPositionY;
		mShadowPositionZ = animal.mShadowPositionZ;
		mShadowScaleX = animal.mShadowScaleX;
		mShadowScaleZ = animal.mShadowScaleZ;
	}

	public int Id{
		get{ return mId; }
	}

	public int NameId{
		get{ return mNameId; }
	}
	public int HarvestUseItemId{
		get{ return mHarvestUseItemId; }
	}

	public int HarvestItemId{
		get{ return mHarvestItemId; }
	}

	public int HarvestInterval{
		get{ return mHarvestInterval; }
	}

	public int GatheringId{
		get{ return mGatheringId; }
	}

	public int GrowthDays{
		get{ return mGrowthDays; }
	}

	public int PregnancyDays{
		get{ return mPregnancyDays; }
	}

	public int SnackItemId{
		get{ return mSnackItemId; }
	}

	public int SpecialHarvestItemId{
		get{ return mSpecialHarvestItemId; }
	}

	public int SpecialGatheringId{
		get{ return mSpecialGatheringId; }
	}

	public float Speed{
		get{ return mSpeed; }
	}

	public float ShadowPositionX{
		get{ return mShadowPositionX; }
	}

	public float ShadowPositionY{
		get{ return mShadowPositionY; }
	}

	public float ShadowPositionZ{
		get{ return mShadowPositionZ; }
	}

	public float ShadowScaleX{
		get{ return mShadowScaleX; }
	}

	public float ShadowScaleZ{
		get{ return mShadowScaleZ; }
	}
}
