/*
 * Command bound to one ground chip: CanExecute reports whether the chip can still be dug, and
 * Execute digs it and always returns true with no response.
 */
using UnityEngine;

public class TreasureDigCommand : AbstractCommand
{
    private TreasureGroundChipController mChipController;

    public TreasureDigCommand(TreasureGroundChipController controller)
    {
        mChipController = controller;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;

        mChipController.DigExecute();
        return true;
    }

    public override bool CanExecute()
    {
        return mChipController.CanDig;
    }
}
