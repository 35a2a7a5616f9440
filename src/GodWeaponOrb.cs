public class GodWeaponOrb
{
}
