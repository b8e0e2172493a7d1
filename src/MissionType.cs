/// <summary>
/// Kinds of daily mission; Mission.IntType gives their numbers by order: Kill 0, Shoot 1, ClearWave
/// 2.
/// </summary>
public enum MissionType
{
    Kill,
    Shoot,
    ClearWave
}
