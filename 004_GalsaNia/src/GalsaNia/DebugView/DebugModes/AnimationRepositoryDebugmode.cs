/*
 * Listing debug mode for all animation definitions in the AnimationRepository service. Once the
 * service is ensured, UpdateList copies AllDefinitions into _myList. Each entry is drawn as a
 * bundle:name label, and the filter keeps definitions whose name contains the filter text,
 * case-sensitively.
 */
using GalsaNia.Quatatia.Helper;
using System.Linq;
using UnityEngine;
using GalsaNia.Code.Scripts.DebugView;
using AnimationDef = AnimationRepository.AnimationDef;

namespace GalsaNia.DebugView.DebugModes
{
    internal class AnimationRepositoryDebugmode : AbstractListDebugMode<AnimationDef>
    {
        private EnsuredService<AnimationRepository> _repository = new EnsuredService<AnimationRepository>();

        public AnimationRepositoryDebugmode() { }

        public override DebugViewCategory Category { get { return DebugViewCategory.Listing; } }

        public override string Name
        {
            get
            {
                return "Animation Repository";
            }
        }

        public override string Description
        {
            get
            {
                return "List of all Definitions of the current AnimationRepository";
            }
        }

        public override int Priority
        {
            get
            {
                return 101;
            }
        }

        protected override void UpdateList()
        {
            if (_repository.Ensured)
            {
                // ToList takes a snapshot, so definitions added later appear only after the next
                // UpdateList.
                _myList = _repository.Service.AllDefinitions.ToList();
            }
        }

        protected override void Draw(AnimationDef t)
        {
            GUILayout.Label(t.Bundle + ":" + t.Name);
        }

        protected override bool Filter(AnimationDef filterObj)
        {
            // An empty filter matches every definition because Contains of an empty string is
            // true.
            return filterObj.Name.Contains(_filter);
        }
    }
}
