/// <summary>
/// Track piece kinds: normal, the start, middle and end of a compound piece, and the start and end
/// of environment and environment-set transitions.
/// </summary>
public enum TrackPieceTypeCategory
{
    kTrackPieceCategoryNormal,
    kTrackPieceCategoryCompoundPieceStart,
    kTrackPieceCategoryCompoundPieceMiddle,
    kTrackPieceCategoryCompoundPieceEnd,
    kTrackPieceCategoryEnvironmentTransitionStart,
    kTrackPieceCategoryEnvironmentTransitionEnd,
    kTrackPieceCategoryEnvironmentSetTransitionStart,
    kTrackPieceCategoryEnvironmentSetTransitionEnd
}
