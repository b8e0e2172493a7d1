/// <summary>
/// Attack styles a weapon can have, numbered by order from Single 0 to Bounce 4.
/// </summary>
public enum Weapon_Attack_Type
{
    Single,
    Multiple,
    Burst,
    Grenade,
    Bounce
}
