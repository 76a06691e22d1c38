/*
 * Holds a scene root's camera and terrain prefabs, registers binary formatters before the type is
 * first used, and finds named child objects.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class TerrainCreator : MonoBehaviour
{
	static TerrainCreator()
	{
		BinarySerializationRegistration.RegisterBinaryFormatters();
	}

	public Transform TerrainObject
	{
		get
		{
			// The match ignores case by upper-casing names, only direct children are searched, and
			// null comes back when none matches.
			return transform.Cast<Transform>().FirstOrDefault(each => each.gameObject.name.ToUpperInvariant() == "TERRAIN");
		}
	}

	public Transform EntitiesObject
	{
		get
		{
			return transform.Cast<Transform>().FirstOrDefault(each => each.gameObject.name.ToUpperInvariant() == "ENTITIES");
		}
	}

	public Transform AtmoObject
	{
		get
		{
			return transform.Cast<Transform>().FirstOrDefault(each => each.gameObject.name.ToUpperInvariant() == "ATMO");
		}
	}

	public Camera Camera;
	[SerializeField] public GameObject[] TerrainPrefabs;
}
