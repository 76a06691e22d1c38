using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Handler for cutscene events, receiving the sender and a CutsceneEventArgs.
    /// </summary>
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    /// <summary>
    /// Indicates whether a CutsceneItem is associated with an Actor, is a Global Item, is multiple actors, or deals with a CameraShot
    /// </summary> 
    public enum CutsceneItemGenre
    {
        /// <summary>
        /// An Actor Item  only stores a reference to the actor in the cutscene.
        /// </summary>
        ActorItem,

        /// <summary>
        /// An AudioClipItem manages the running of audio clips within a Shot. AudioClips are non-spatial.
        /// </summary>
        AudioClipItem,

        /// <summary>
        /// A CameraShot manages the activation and deactivation of cameras within a Cutscene.
        /// </summary>
        CameraShot,

        /// <summary>
        /// CurveClipItem manages the procedural animation of an actor's property using a curve clip. Calls CurvePlayer component.
        /// </summary>
        CurveClipItem,

        /// <summary>
        /// A Global Item is a CutsceneItem that doesn't directly use an Actor, but rather effects an outside system. e.g. Lightmapping
        /// </summary>
        GlobalItem,

        /// <summary>
        /// MecanimItem Does the same thing as an ActorItem, but only expects that the Actor will have at least an Animator component. Can also play animations from AnimationClips.
        /// </summary>
        MecanimItem,

        MultiActorCurveClipItem,

        TransformItem,

        ComponentItem
    }


    /// <summary>
    /// Track bound to a single actor transform.
    /// </summary>
    public interface IActorTrack
    {
        Transform Actor { get; }
    }

    /// <summary>
    /// Track bound to a list of actor transforms.
    /// </summary>
    public interface IMultiActorTrack
    {
        List<Transform> Actors { get; }
    }

    /// <summary>
    /// Internal interface for Optimize and CanOptimize functionality.
    /// </summary>
    interface IOptimizable
    {
        /// <summary>
        /// Gets or sets whether the collection can be optimized.
        /// </summary>
        bool CanOptimize { get; set; }

        /// <summary>
        /// Optimize the data.
        /// </summary>
        void Optimize();
    }


    /// <summary>
    /// The PlaybackMode Enumeration specifies whether a Cutscene will play in Edit Mode, Runtime, Or both.
    /// </summary>
    public enum PlaybackMode
    {
        /// <summary>
        /// Disables this cutscene from playing.
        /// </summary>
        Disabled = 0x00,

        /// <summary>
        /// Only plays this cutscene during runtime.
        /// </summary>
        Runtime = 0x01,

        /// <summary>
        /// Only runs this cutscene while using the editor.
        /// </summary>
        EditMode = 0x02,

        /// <summary>
        /// Plays this cutscene both in the editor, and runtime.
        /// </summary>
        RuntimeAndEdit = EditMode | Runtime,
    }
    /// <summary>
    /// Describes the type of information being stored in a PropertyItem.
    /// </summary> 
    public enum PropertyTypeInfo
    {
        /// <summary>
        /// Stores Color data.
        /// </summary>
        Color,

        /// <summary>
        /// Stores Double data.
        /// </summary>
        Double,

        /// <summary>
        /// Stores Float data.
        /// </summary>
        Float,

        /// <summary>
        /// Stores Int data.
        /// </summary>
        Int,

        /// <summary>
        /// Stores Long data.
        /// </summary>
        Long,

        /// <summary>
        /// Marks that no property data type is stored.
        /// </summary>
        None,

        /// <summary>
        /// Stores Quaternion data.
        /// </summary>
        Quaternion,

        /// <summary>
        /// Stores Vector2 data.
        /// </summary>
        Vector2,

        /// <summary>
        /// Stores Vector3 data.
        /// </summary>
        Vector3,

        /// <summary>
        /// Stores Vector4 data.
        /// </summary>
        Vector4
    }
    // After Cutscene has executed, operation to run on the actor
    public enum RevertMode
    {
        /// <summary>
        /// Restores the actor's state once the cutscene has run.
        /// </summary>
        Revert,
        /// <summary>
        /// Keeps the actor in the state the cutscene left it in.
        /// </summary>
        Finalize
    }

    /// <summary>
    /// Raised when a shot begins, with ShotEventArgs.
    /// </summary>
    public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);

    /// <summary>
    /// Raised when a shot ends, with ShotEventArgs.
    /// </summary>
    public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);

    /// <summary>
    /// The StartMethod Enumeration defines when a Cutscene will start.
    /// </summary>
    public enum StartMethod
    {
        /// <summary>
        /// Start this cutscene automatically when its loaded and ready to execute. Default value.
        /// </summary>
        OnStart,

        /// <summary>
        /// Start this cutscene when its triggered by an outside source. Calls Cutscene.Play();
        /// </summary>
        OnTrigger,

        /// <summary>
        /// This cutscene will only run when called from another cutscene or script.
        /// </summary>
        None
    }

    /// <summary>
    /// The TimelineTrackGenre enumerated type.
    /// </summary>
    public enum TimelineTrackGenre
    {
        /// <summary>
        /// Track that is not tied to an actor.
        /// </summary>
        GlobalTrack,

        /// <summary>
        /// Track for one actor, matching IActorTrack.
        /// </summary>
        ActorTrack,

        /// <summary>
        /// Track for several actors, matching IMultiActorTrack.
        /// </summary>
        MultiActorTrack,

        CharacterTrack,

        ShotTrack
    }
}
