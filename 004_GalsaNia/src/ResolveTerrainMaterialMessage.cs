/*
 * Request sent on the message bus to turn a serialized material name into a Material; a handler
 * sets Material, which the publisher reads after Publish returns.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

public class ResolveTerrainMaterialMessage : MessageBase {
    private readonly string _materialName;
    private Material _material;

    public ResolveTerrainMaterialMessage( object sender, string materialName ) : base( sender ) {
        _materialName = materialName;
    }

    public string MaterialName {
        get { return _materialName; }
    }

    public Material Material {
        get { return _material; }

        set { _material = value; }
    }
}
