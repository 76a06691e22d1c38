/*
 * Internal input mode contract that takes a rotation amount in degrees.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Input
{
    interface IRotationInputMode
    {        
        void Rotate(float degree);
    }
}
