namespace AldaVo
{
    /// <summary>
    /// The first four values name the same corners, with the same numbers, as ChamferCorner.
    /// </summary>
    enum MarkLocation
    {
        eTopLeft = 0,
        eBottomLeft = 1,
        eTopRight = 2,
        eBottomRight = 3,
        eLeftMiddle = 4,
        eTopMiddle = 5,
        eBottomMiddle = 6,
        eRightMiddle = 7,
        eCenter = 8
    };

    enum ChipType
    {
        eChipCapacitor = 0,
        eChipInductor = 1,
        eChipResistor = 2,
        eChipDiode = 3
    };

    enum ChamferCorner
    {
        eTopLeft = 0,
        eBottomLeft = 1,
        eTopRight = 2,
        eBottomRight = 3
    }
}
