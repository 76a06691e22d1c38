/*
 * Text, cell and world position for a scrolling message, plus a Kill event.
 */
using GalsaNia.Core.Game;
using System;
using UnityEngine;

public interface IScrollingMessageStateProvider
{
    event EventHandler Kill;

    string Text { get; }

    Cell Cell { get; }

    Vector3 WorldPosition { get; }
}
