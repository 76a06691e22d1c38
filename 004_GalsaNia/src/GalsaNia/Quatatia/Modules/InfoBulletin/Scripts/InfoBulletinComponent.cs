/*
 * Keeps the set of active info bulletins, grouped by BulletinType, and shows at most three of them
 * as bulletin points. The ShowBulletinMessage and HideBulletinMessage handlers add or remove
 * providers in _allActiveBulletins, and each change ends in RefreshCurrentActiveBulletins. That
 * method orders the types by BulletinPriority and hands the first three to the list provider,
 * which passes each entry to an InfoBulletinPointViewModel through UpdateBulletinPoint.
 * AllInitializedMessage and ParkSwitchedMessage both empty the set and refresh. A switch to a
 * daily park drops the show and hide subscriptions, and a later init or switch to another park
 * subscribes them again.
 */
#region

using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Park.Messages;
using UnityEngine;

#endregion

namespace GalsaNia.Quatatia.Modules.InfoBulletin.Scripts
{
    public class InfoBulletinComponent : ViewModelBehavior
    {
        public ListConfig BulletinListConfig;
        /// <summary>
        /// Each type maps to a list in which a provider can appear several times, once per unit of
        /// the Count it was shown with, so the list length is the badge number; a type is removed
        /// once hides empty its list.
        /// </summary>
        private readonly Dictionary<BulletinType, List<IBulletinProvider>> _allActiveBulletins = new Dictionary<BulletinType, List<IBulletinProvider>>();

        /// <summary>
        /// Created in OnAwake only if not set yet, and fed by RefreshCurrentActiveBulletins.
        /// </summary>
        private ListProvider<KeyValuePair<BulletinType, List<IBulletinProvider>>, InfoBulletinPointViewModel> _bulletinPointProvider;

        /// <summary>
        ///   Data
        /// </summary>
        private readonly MessageSubscriptionHelper _subscriptions = new MessageSubscriptionHelper();

        /// <summary>
        /// A lower number means a higher priority. Every BulletinType that can arrive in a show
        /// message needs an entry here, because RefreshCurrentActiveBulletins reads it with the
        /// indexer, which throws KeyNotFoundException for a missing key.
        /// </summary>
        public static Dictionary<BulletinType, int> BulletinPriority = new Dictionary<BulletinType, int>
        {
            { BulletinType.QuestFinished, 1 },
            { BulletinType.NewMail, 2 },
            { BulletinType.BuildingReady, 3 },
            { BulletinType.PlantReadyToHarvest, 4 },
            { BulletinType.QuestAvailable, 5 },
            { BulletinType.PlantNeedsWater, 6 },
            { BulletinType.VillagerProductionReady, 7 },
            { BulletinType.MachineProductionReady, 8 },
            { BulletinType.PortalReady, 9 },
            { BulletinType.SunstoneUsePossible, 10 }
        };

        #region INIT

        public override void OnAwake()
        {
            base.OnAwake();

            // Init ui list Provider
            if (_bulletinPointProvider == null)
            {
                _bulletinPointProvider = new ListProvider<KeyValuePair<BulletinType, List<IBulletinProvider>>, InfoBulletinPointViewModel>(
                    BulletinListConfig)
                {
                    UpdateDelegate = UpdateBulletinPoint
                };
            }

            _subscriptions.RegisterMessage(_bus.Subscribe<AllInitializedMessage>(OnInit));
            _subscriptions.RegisterMessage(_bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));
            _subscriptions.RegisterMessage(_bus.Subscribe<ShowBulletinMessage>(OnShowBulletinPoint));
            _subscriptions.RegisterMessage(_bus.Subscribe<HideBulletinMessage>(OnHideBulletinPoint));
            if (!_subscriptions.IsRegistered<ShowBulletinMessage>())
            {
                _subscriptions.RegisterMessage(_bus.Subscribe<ShowBulletinMessage>(OnShowBulletinPoint));
            }
        }

        public void OnDestroy()
        {
            _subscriptions.Dispose();
        }

        private void OnInit(AllInitializedMessage obj)
        {
            // Starts from an empty set, so the list provider first receives an empty selection
            // until providers show bulletins again.
            _allActiveBulletins.Clear();
            RefreshCurrentActiveBulletins();

            if (!_subscriptions.IsRegistered<ShowBulletinMessage>())
            {
                _subscriptions.RegisterMessage(_bus.Subscribe<ShowBulletinMessage>(OnShowBulletinPoint));
            }
            if (!_subscriptions.IsRegistered<HideBulletinMessage>())
            {
                _subscriptions.RegisterMessage(_bus.Subscribe<HideBulletinMessage>(OnHideBulletinPoint));
            }
        }

        private void OnParkSwitched(ParkSwitchedMessage obj)
        {
            _allActiveBulletins.Clear();
            RefreshCurrentActiveBulletins();
            // In a daily park both handlers are unsubscribed, so bulletins published there are not
            // collected; any other park restores whichever subscription is missing.
            if (obj.New.IsDaily)
            {
                _subscriptions.Unsubscribe<ShowBulletinMessage>();
                _subscriptions.Unsubscribe<HideBulletinMessage>();
            }
            else
            {
                if (!_subscriptions.IsRegistered<ShowBulletinMessage>())
                {
                    _subscriptions.RegisterMessage(_bus.Subscribe<ShowBulletinMessage>(OnShowBulletinPoint));
                }
                if (!_subscriptions.IsRegistered<HideBulletinMessage>())
                {
                    _subscriptions.RegisterMessage(_bus.Subscribe<HideBulletinMessage>(OnHideBulletinPoint));
                }
            }
        }

        /// <summary>
        /// Setting Data makes the view model refresh its visibility, badge and icon at once.
        /// </summary>
        private void UpdateBulletinPoint(InfoBulletinPointViewModel comp, KeyValuePair<BulletinType, List<IBulletinProvider>> data)
        {
            comp.Data = data;
        }

        protected override void registerServices()
        {
            base.registerServices();
        }

        protected override void Init()
        {
            base.Init();
        }

        #endregion

        /// <summary>
        /// Acts only if the provider is already listed under the message's type, compared by
        /// reference, and refreshes only then. Without ClearAll, List.Remove takes out one
        /// occurrence, so a provider shown with Count 3 needs three such hides before the type
        /// disappears; ClearAll drops the whole type, other providers included.
        /// </summary>
        private void OnHideBulletinPoint(HideBulletinMessage obj)
        {
            IBulletinProvider toDeactivate = null;
            if (_allActiveBulletins.ContainsKey(obj.BulletinType))
            {
                toDeactivate = _allActiveBulletins[obj.BulletinType].FirstOrDefault(each => each == obj.Provider);
            }
            if (toDeactivate != null)
            {
                if (obj.ClearAll)
                {
                    _allActiveBulletins.Remove(obj.BulletinType);
                }
                else
                {
                    _allActiveBulletins[obj.BulletinType].Remove(toDeactivate);
                    if (_allActiveBulletins[obj.BulletinType].Count <= 0)
                    {
                        _allActiveBulletins.Remove(obj.BulletinType);
                    }
                }
                RefreshCurrentActiveBulletins();
            }
        }

        private void OnShowBulletinPoint(ShowBulletinMessage obj)
        {
            // A provider without a target cannot be focused, so it is handled as a
            // single-occurrence hide instead.
            if (obj.Provider.BulletinTarget == null)
            {
                OnHideBulletinPoint(new HideBulletinMessage(obj.Sender, obj.BulletinType, obj.Provider, false));
                return;
            }
            if (!_allActiveBulletins.ContainsKey(obj.BulletinType))
            {
                _allActiveBulletins.Add(obj.BulletinType, new List<IBulletinProvider>());
            }
            // A provider already listed is not added again, so repeating a show with another Count
            // leaves the badge as it is. A new one is added Count times: Count 2 gives two entries
            // and a badge of 2. Count 0 adds nothing but leaves the empty list from above in the
            // set, where it can take one of the three slots while its point hides itself.
            if (_allActiveBulletins[obj.BulletinType].FirstOrDefault(each => each == obj.Provider) == null)
            {
                for (int i = 0; i < obj.Count; i++)
                {
                    _allActiveBulletins[obj.BulletinType].Add(obj.Provider);
                }
            }
            RefreshCurrentActiveBulletins();
        }

        private void RefreshCurrentActiveBulletins()
        {
            List<KeyValuePair<BulletinType, List<IBulletinProvider>>> toShow = new List<KeyValuePair<BulletinType, List<IBulletinProvider>>>();
            // Example: active QuestFinished (1), PortalReady (9), NewMail (2) and PlantNeedsWater
            // (6) give QuestFinished, NewMail, PlantNeedsWater, and PortalReady stays out until
            // one of these goes away. An empty set yields an empty list.
            int i = 0;
            // The three highest-priority types are taken, ordered by BulletinPriority before the
            // cut; the sort below keeps the chosen three in that order.
            foreach (var each in _allActiveBulletins.OrderBy(e => BulletinPriority[e.Key]))
            {
                toShow.Add(each);
                i++;
                if (i >= 3)
                {
                    break;
                }
            }
            // sort it
            toShow.Sort((x, y) =>
            {
                // Keys are unique and all priorities differ, so no tie reaches the zero branch.
                if (BulletinPriority[x.Key] < BulletinPriority[y.Key])
                {
                    return -1;
                }
                if (BulletinPriority[x.Key] > BulletinPriority[y.Key])
                {
                    return 1;
                }
                return 0;
            });

            // The list provider's UpdateDelegate is UpdateBulletinPoint, which assigns each entry
            // to its view model.
            _bulletinPointProvider.UpdateData(toShow);
        }

        #region DEINIT

        protected override void DeInit()
        {
            base.DeInit();
        }

        #endregion
    }
}
