/*
 * Registers binary formatters for Vector2, Vector3, Vector4 and Mesh values, then calls the static
 * RegisterFormatters of each listed terrain, navigation, supplier, atmosphere and puzzle type so
 * they add their own.
 */
using GalsaNia.Quatatia.Modules.Atmo;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;
using GalsaNia.Quatatia.Park.MaterialSupplier.Scripts;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

public static class BinarySerializationRegistration
{
	private static bool _registered;

	public static void RegisterBinaryFormatters()
	{
		// The static flag is set before any formatter is registered, and every later call returns
		// here, so nothing is registered twice.
		if (BinarySerializationRegistration._registered)
		{
			return;
		}
		BinarySerializationRegistration._registered = true;
		BinarySerializer.RegisterFormatter(new Vector2ValueFormatter());
		BinarySerializer.RegisterFormatter(new Vector3ValueFormatter());
		BinarySerializer.RegisterFormatter(new Vector4ValueFormatter());
		BinarySerializer.RegisterFormatter(new MeshValueFormatter());
		World.RegisterFormatters();
		MaterialdMesh.RegisterFormatters();
		Triangle.RegisterFormatters();
		Vertex.RegisterFormatters();
		NavigationNode.RegisterFormatters();
		StaticMaterialSupplier.RegisterFormatters();
		AtmoManager.RegisterFormatters();
		PuzzleManager.RegisterFormatters();
	}
}
