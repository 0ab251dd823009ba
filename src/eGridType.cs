/// <summary>
/// Labels a grid entry as empty, main, one of three turrets, energy or shield.
/// </summary>
public enum eGridType
{
	Empty,
	Main,
	Turret1,
	Turret2,
	Turret3,
	Energy,
	Shield,
}
