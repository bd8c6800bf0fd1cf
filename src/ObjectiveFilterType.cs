/// <summary>
/// Objective filter kinds; None is the only member, so its value is 0.
/// </summary>
public enum ObjectiveFilterType
{
    None
}
