/// <summary>
/// The weapons a body can swap between.
/// </summary>
public enum GunType
{
	Rifle,
	Pistol
}
