/*
 * Display settings for a scrolling message: start and end colour, time, scroll distance, offset,
 * icon and state.
 */
using UnityEngine;

public interface IScrollingMessageData
{
    Color StartColor { get; }

    Color EndColor { get; }

    float Time { get; }

    float ScrollDistance { get; }

    IScrollingMessageStateProvider State { get; }

    Vector2 FixOffset { get; }

    Sprite Icon { get; }
}
