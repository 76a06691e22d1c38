/*
 * Paints the 512 by 512 fog texture from the extensions the player owns. RefreshTexture runs after
 * a park extension, a completely handled park or a park switch. Outside daily instances it fills
 * the texture white and draws a black disc for each owned extension. In a daily instance it fills
 * everything black, then uploads the texture with Apply.
 */
using System;
using System.Runtime.InteropServices;
using GalsaNia.Core.Game;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Extension.Scripts
{
  public class FogTextureUpdater : ViewModelBehavior
  {
    public Texture2D Texture;

    public Quatatia.Terrain.ITerrain Terrain;

    private IExtensionManager _extensionManager;

    protected override void Init()
    {
      base.Init();
    }

    /// <summary>
    /// Buffer reused by every fill; it is sized once, on first use, from the requested dimensions.
    /// </summary>
    private Color[] _colors;

    protected override void registerServices()
    {
      base.registerServices();

      _extensionManager = _serviceLocator.GetService<IExtensionManager>();

      AddSubscribtionForCleanup(_bus.Subscribe<ParkExtendedMessage>(_ => RefreshTexture()));
      AddSubscribtionForCleanup(_bus.Subscribe<CompleteParkHandledMessage>(_ => RefreshTexture()));
      AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchedMessage>(_ => RefreshTexture()));
    }

    private void RefreshTexture()
    {
      var instance = ServiceLocator.Instance.GetService<IInstanceManager>().Current;
      if (!instance.IsDaily)
      {
        var width = 512;
        var height = 512;
        var colors = GetColorArray(Color.white, height, width);
        Texture.SetPixels(0, 0, height, width, colors);
        foreach (var extension in _extensionManager.GetUserExtensions())
        {
          var currentExtension = _extensionManager.GetExtension(extension.id);
          // The disc rule is the same as in the manager's UnlockArea, so black pixels correspond
          // to cells set to 1 in its map.
          SetColor(Color.black, currentExtension.CellX, currentExtension.CellY, currentExtension.Range);
        }
      }
      else
      {
        var width = 512;
        var height = 512;

        // All black here matches IsPositionUnlocked, which treats every non-negative cell of a
        // daily instance as unlocked.
        var colors = GetColorArray(Color.black, height, width);
        Texture.SetPixels(0, 0, height, width, colors);
      }

      // No pixel change reaches the GPU until Apply, which is called once after all SetPixels and
      // SetPixel writes.
      Texture.Apply();
    }

    private void SetColor(Color color, int xPos, int yPos, int radius)
    {
      for (int x = xPos - radius; x < xPos + radius; x++)
      {
        for (int y = yPos - radius; y < yPos + radius; y++)
        {
          if (Mathf.Pow(x - xPos, 2) + Mathf.Pow(y - yPos, 2) <= Mathf.Pow(radius, 2))
          { 
            Texture.SetPixel(x, y, color);
          }
        }
      }
    }

    /// <summary>
    /// Overwrites the cached array with one colour and returns it, so every caller receives the
    /// same shared array.
    /// </summary>
    private Color[] GetColorArray(Color color, int width, int height)
    {
      if (_colors == null)
      {
        _colors = new Color[height*width];
      }

      int index = 0;
      for (int x = 0; x < width; x++)
      {
        for (int y = 0; y < height; y++)
        {
          _colors[index] = color;
          index++;
        }
      }

      return _colors;
    }
  }
}
