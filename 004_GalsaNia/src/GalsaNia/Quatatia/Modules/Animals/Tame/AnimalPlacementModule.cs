/*
 * Decides where a dragged animal may be placed. GetInvalidCells inspects the non-ground entities
 * on the animal's cells. With no enclosure there, or with another animal there, every occupied
 * cell is invalid; otherwise the enclosure's own check decides. The latest reasons are kept so
 * PlacementCanceled can start an advisor dialogue when the enclosure reported too little space.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Advisor;

namespace GalsaNia.Quatatia.Modules.Animals.Tame
{
    public class AnimalPlacementModule : IPlacableModule
    {
        private readonly GameEntity _entity;
        /// <summary>
        /// This list is reused between calls: it is cleared at each GetInvalidCells and handed out
        /// as the reasons output, so callers see it change on the next check.
        /// </summary>
        private List<NotPlacableReason> _reasons;
        private IDialogueManager _dialogues;

        public AnimalPlacementModule(GameEntity entity, IDialogueManager dialogues)
        {
            _entity = entity;
            _dialogues = dialogues;
            _reasons = new List<NotPlacableReason>();
        }

        #region IPlacableModule implementation
        public IEnumerable<Cell> GetInvalidCells(out IEnumerable<NotPlacableReason> reasons)
        {
            List<Cell> result = new List<Cell>();
            _reasons.Clear();

            GameEntity enclosure = _entity.Spatial.OccupiedCells.SelectMany(each => _entity.EntityManager.GetNonGroundEntitiesAt(each)).FirstOrDefault(each => each.HasModule<EnclosureContainerModule>());
            GameEntity otherAnimal = _entity.Spatial.OccupiedCells.SelectMany(each => _entity.EntityManager.GetNonGroundEntitiesAt(each)).FirstOrDefault(each => each.HasModule<AnimalPlacementModule>() && each != _entity);

            // The enclosure test comes first, so an animal outside any enclosure reports only
            // NoEnclosure even if another animal overlaps. Example: a 2x2 animal with no enclosure
            // beneath returns its 4 cells and NoEnclosure.
            if (enclosure == null)
            {
                _reasons.Add(NotPlacableReason.NoEnclosure);
                result.AddRange(_entity.Spatial.OccupiedCells);
            }
            else if (otherAnimal != null)
            {
                _reasons.Add(NotPlacableReason.PlaceOccupied);
                result.AddRange(_entity.Spatial.OccupiedCells);
            }
            else
            {
                IEnumerable<NotPlacableReason> _enclosureReasons;
                result.AddRange(enclosure.GetModule<EnclosureContainerModule>().GetInvalidCells(_entity, out _enclosureReasons, false));
                _reasons.AddRange(_enclosureReasons);
            }

            // Removes duplicate cells before returning.
            result = result.Distinct().ToList();
            reasons = _reasons;
            return result;
        }

        public IEnumerable<Cell> GetOccupiedCells()
        {
            return _entity.Spatial.OccupiedCells;
        }

        public bool PlacementCanceled()
        {
            // NotEnoughPlace can only arrive through the enclosure's reasons. When it is present,
            // the dialogue starts and true is returned.
            if (_reasons.Any(e => e == NotPlacableReason.NotEnoughPlace))
            {
                _dialogues.StartDialogue(AdvisorModule.Instance.Owner, "not_enough_space_for_animal_text", DialogueType.Talk);
                return true;
            }

            return false;
        }

        public void PlacementCommit()
        {
        }
        #endregion
    }
}
