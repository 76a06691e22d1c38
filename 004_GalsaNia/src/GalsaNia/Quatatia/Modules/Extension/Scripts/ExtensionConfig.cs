/*
 * Editor object that turns its own scene placement into a VOParkExtension template. The object's
 * name becomes the id, prerequisites are referenced by their objects' names, and the price is
 * RequiredSunStones units of product_sunstone.
 */
using System;
using System.Linq;

using GalsaNia.TerrainCreation.LevelEditor;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Extension.Scripts
{
  public class ExtensionConfig : SnappableObject
  {
    public int RequiredSunStones = 1;
    public int RequiredLevel = 1;
    public int Range;
    public ExtensionConfig[] PrevExtensions;

    public VOParkExtension GetTemplateData()
    {
      // Cell coordinates are truncated toward zero, with y and z swapped and z negated: position
      // (12.7, 3.2, -40.9) gives CellX 12, CellY 40 and CellZ 3.
      var extension = new VOParkExtension
      {
        id = gameObject.name,
        Level = RequiredLevel,
        Range = Range,

        CellX = (int)transform.position.x,
        CellY = (int)-transform.position.z,
        CellZ = (int)transform.position.y,

        PrevExtensions = PrevExtensions.Select(e => e.gameObject.name).ToList(),

        Price = new ProductPrice
        {
          Amount = (uint)RequiredSunStones,
          ProductId = "product_sunstone"
        }
      };

      return extension;
    }
  }
}
