/*
 * Holds a square grid of visibility flags, copied from the given array so later changes to the
 * caller's array don't affect it, and answers whether a cell at an offset from the grid centre, or
 * at a flat index, is visible.
 */
using System;
using System.Collections;

public class CellVisibleData
{
    private BitArray VisibleDataArray;
    private int TempIndex;

    public CellVisibleData(BitArray DataArray)
    {
        VisibleDataArray = new BitArray(DataArray);
    }

    public int DataLength
    {
        get { return VisibleDataArray.Length; }
    }

    public bool IsVisible(int PosX, int PosY)
    {
        // Offsets are shifted by the maximum visible distance so (0,0) lands on the centre cell;
        // with distance 2 and side 5, (-2,-2) gives index 0 and (0,0) gives 12.
        TempIndex = (PosY + GalbetecFogOfWar.sMaxVisibleDistance) * GalbetecFogOfWar.sCellVisibleDataSideLength + (PosX + GalbetecFogOfWar.sMaxVisibleDistance);
        return IsVisible(TempIndex);
    }

    public bool IsVisible(int Index)
    {
        // An index outside the array reads as not visible instead of throwing.
        if (Index >= 0 && Index < DataLength)
        {
            return VisibleDataArray[Index];
        }
        return false;
    }
}
