/*
 * Builds a gathering group from a raw record by packing its ten numbered gathering slots into one
 * compact array. It also holds a lookup table that SetGatheringTable supplies later; the
 * constructor does not set it.
 */
using System.Collections.Generic;

public class GatheringGroupMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int[] mGatherings;
    /// <summary>
    /// Not readonly, and null until SetGatheringTable runs; the dictionary passed in is stored by
    /// reference.
    /// </summary>
    private Dictionary<int, int[][]> mGatheringTable;

    public GatheringGroupMasterModel(CGatheringGroupData.SGatheringGroupData group)
    {
        mId = group.mGroupId;
        var gatherings = new List<int>();
        // Slots are checked in order from 1 to 10, and any slot below 0 is dropped, so gaps close
        // up: slots 1=4, 2=-1, 3=9 give [4, 9].
        if (group.mGathering1 > -1)
        {
            gatherings.Add(group.mGathering1);
        }

        if (group.mGathering2 > -1)
        {
            gatherings.Add(group.mGathering2);
        }

        if (group.mGathering3 > -1)
        {
            gatherings.Add(group.mGathering3);
        }

        if (group.mGathering4 > -1)
        {
            gatherings.Add(group.mGathering4);
        }

        if (group.mGathering5 > -1)
        {
            gatherings.Add(group.mGathering5);
        }

        if (group.mGathering6 > -1)
        {
            gatherings.Add(group.mGathering6);
        }

        if (group.mGathering7 > -1)
        {
            gatherings.Add(group.mGathering7);
        }

        if (group.mGathering8 > -1)
        {
            gatherings.Add(group.mGathering8);
        }

        if (group.mGathering9 > -1)
        {
            gatherings.Add(group.mGathering9);
        }

        if (group.mGathering10 > -1)
        {
            gatherings.Add(group.mGathering10);
        }

        // When every slot is empty this is a zero-length array, not null.
        mGatherings = gatherings.ToArray();
    }

    public int Id => mId;

    public int[] Gatherings => mGatherings;

    public Dictionary<int, int[][]> GatheringTable => mGatheringTable;

    public void SetGatheringTable(Dictionary<int, int[][]> table)
    {
        mGatheringTable = table;
    }
}
