// Stands in for Cinema Director: what its cutscene and shot events pass along.
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }

    public class ShotEventArgs : EventArgs
    {
    }
}
