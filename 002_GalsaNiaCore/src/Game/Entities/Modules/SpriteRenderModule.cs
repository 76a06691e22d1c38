/*
 * Holds what rendering needs for an entity: sprite name, layer and current state. HasState looks a
 * name up in a private list that the constructor creates empty.
 */
using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities.Modules
{
    public class SpriteRenderModule: IRenderModule
    {
        private List<string> _states;
        #region implementation of IRenderModule

        public string SpriteName { get; set; }
        /// <summary>
        /// EntityCollection groups entities by this string.
        /// </summary>
        public string Layer { get; set; }
        
        public bool HasState(string state)
        {
            return _states.Contains(state);
        }


        #endregion

        public SpriteRenderModule()
        {
            _states = new List<string>();
        }

        #region implementation of IGameEntityModule

        public string State { get; set; }
        public GameEntity Owner { get; set; }

        #endregion
    }
}
