/*
 * Gizmo shapes to draw: a sphere or cube, each wire or solid.
 */
namespace ExitGames.Client.GUI
{
	public enum GizmoType
	{
		WireSphere,
		Sphere,
		WireCube,
		Cube
	}
}
