/*
 * Tracks which navigation reservers hold each navigation node, so movers can check and claim nodes
 * before entering them. A reservation pairs a reserver with a time-to-live counted in cleaner
 * passes, and -1 keeps it until it is released. Callers check MayReserve before Reserve, and free
 * nodes with ReleaseReservation or ReleasePreviousReservations. A coroutine started in Awake
 * counts finite lifetimes down about once a second and drops expired claims and empty node lists.
 * Other code reaches the component through the static Instance, which Awake sets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalsaNia.Core.Util;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
    /// <summary>
    /// One reserver's claim on a node; the cleaner in NavigationReservations counts TimeToLive
    /// down, and -1 keeps the claim until it is released.
    /// </summary>
    public class NavigationReservation
    {
        public NavigationReservation(INavigationReserver reserver, int timeToLive = -1)
        {
            Reserver = reserver;
            TimeToLive = timeToLive;
        }

        public INavigationReserver Reserver { get; private set; }

        public int TimeToLive { get; set; }

        /// <summary>
        /// Two claims conflict only when they come from different reservers whose flag bits
        /// overlap: flags 0b011 and 0b110 share 0b010 and block each other, while 0b001 and 0b110
        /// do not. A reserver never blocks itself.
        /// </summary>
        public bool Blocks(INavigationReserver other)
        {
            if (Reserver != other && (Reserver.ReserveFlags & other.ReserveFlags) != 0)
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // Debug text: the reserver's type name, or a placeholder when it is null, followed by
            // the TTL, or '-' for a permanent claim.
            return (Reserver != null ? Reserver.GetType().Name : "XXXXX") + " TTL:" + (TimeToLive != -1 ? TimeToLive.ToString() : "-");
        }
    }

    public class NavigationReservations : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake; if more than one component wakes, the last one wins.
        /// </summary>
        public static NavigationReservations Instance { get; private set; }

        private Coroutine _reservationCleaningCoroutine = null;

        /// <summary>
        /// Claims per node; a node's list can stay empty after a release until the next cleaner
        /// pass removes it.
        /// </summary>
        private Dictionary<NavigationNode, List<NavigationReservation>> _reservations = new Dictionary<NavigationNode, List<NavigationReservation>>();

        public void Awake()
        {
            Instance = this;

            // The guard keeps a second Awake on this component from starting another cleaner.
            if (_reservationCleaningCoroutine == null)
            {
                _reservationCleaningCoroutine = StartCoroutine(CleanReservationsCoroutine());
            }
        }

        /// <summary>
        /// True when no existing claim on the node blocks this reserver, and a node with no entry
        /// is free. It only checks and records no claim.
        /// </summary>
        public bool MayReserve(NavigationNode node, INavigationReserver reserver)
        {
            List<NavigationReservation> reservations;
            if (_reservations.TryGetValue(node, out reservations))
            {
                foreach (var reservation in reservations)
                {
                    if (reservation.Blocks(reserver))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps at most one claim per reserver per node, so reserving again only replaces the TTL:
        /// a permanent claim reserved again with 5 then expires after five passes. Blocks is not
        /// consulted here.
        /// </summary>
        public void Reserve(NavigationNode node, INavigationReserver reserver, int timeToLive = -1)
        {
            List<NavigationReservation> reservations;
            if (!_reservations.TryGetValue(node, out reservations))
            {
                reservations = new List<NavigationReservation>();
                _reservations.Add(node, reservations);
            }
            bool found = false;
            foreach (var res in reservations)
            {
                if (res.Reserver == reserver)
                {
                    res.TimeToLive = timeToLive;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                reservations.Add(new NavigationReservation(reserver, timeToLive));
            }
        }

        /// <summary>
        /// Removes the reserver's claim from every node not in exceptions, and null means no
        /// exceptions. Only the lists change, not the dictionary, so enumerating the dictionary
        /// here is allowed; emptied lists are left for the cleaner.
        /// </summary>
        public void ReleasePreviousReservations(INavigationReserver reserver, List<NavigationNode> exceptions)
        {
            foreach (var kvp in _reservations)
            {
                if (exceptions != null && exceptions.Contains(kvp.Key))
                {
                    continue;
                }

                NavigationReservation toRemove = null;
                foreach (var reservation in kvp.Value)
                {
                    if (reservation.Reserver == reserver)
                    {
                        toRemove = reservation;
                        break;
                    }
                }
                if (toRemove != null)
                {
                    // Reserve never stores two claims by one reserver on a node, so removing the
                    // first match clears it.
                    kvp.Value.Remove(toRemove);
                }
            }
        }

        /// <summary>
        /// Removes only this reserver's claim on this one node; an unknown node or reserver is
        /// ignored.
        /// </summary>
        public void ReleaseReservation(NavigationNode node, INavigationReserver reserver)
        {
            List<NavigationReservation> reservations;
            if (_reservations.TryGetValue(node, out reservations))
            {
                NavigationReservation toRemove = null;
                foreach (var reservation in reservations)
                {
                    if (reservation.Reserver == reserver)
                    {
                        toRemove = reservation;
                        break;
                    }
                }
                if (toRemove != null)
                {
                    reservations.Remove(toRemove);
                }
            }
        }

        /// <summary>
        /// Runs for the component's lifetime. It waits a second, decrements every TTL other than -1
        /// and removes claims that reach zero or below, so a TTL of 3 goes on the third pass and a
        /// TTL of 0 on the first.
        /// </summary>
        private System.Collections.IEnumerator CleanReservationsCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.0f);
                // Emptied nodes are collected and removed after the loop, because removing keys
                // while enumerating the dictionary would throw.
                List<NavigationNode> _nodesToRemove = new List<NavigationNode>();
                foreach (var kvp in _reservations)
                {
                    // Timed-out claims are also collected first, because removing from a list
                    // inside its foreach would throw.
                    var timedOut = new List<NavigationReservation>();
                    foreach (var reservationToCheck in kvp.Value)
                    {
                        if (reservationToCheck.TimeToLive != -1)
                        {
                            reservationToCheck.TimeToLive--;
                            if (reservationToCheck.TimeToLive <= 0)
                            {
                                timedOut.Add(reservationToCheck);
                            }
                        }
                    }

                    foreach (var reservationTimedOut in timedOut)
                    {
                        kvp.Value.Remove(reservationTimedOut);
                    }
                    if (kvp.Value.Count == 0)
                    {
                        _nodesToRemove.Add(kvp.Key);
                    }
                }

                foreach (var toRemove in _nodesToRemove)
                {
                    _reservations.Remove(toRemove);
                }
                // Waits one more frame before the next one-second delay.
                yield return null;
            }
        }
    }
}
