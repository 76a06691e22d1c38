/*
 * Holds an entity's five tint colours and mirrors them onto a material. Each colour setter caches
 * its value and writes it to its shader slot when a material is attached. Assigning
 * ColorableMaterial pushes all five cached colours at once, so colours can be set before or after
 * the material. A static counter tracks how many instances exist.
 */
using UnityEngine;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Agents
{
    public class ColorSchemeModule : IGameEntityModule
    {
        private GameEntity _owner;
        private Material _colorableMaterial;

        /// <summary>
        /// Raised in the constructor and lowered in the finalizer. It therefore counts instances
        /// the garbage collector has not yet finalized, which can include instances no longer in
        /// use.
        /// </summary>
        public static int InstanceCount;
        private Color _hairColor;
        private Color _skinColor;
        private Color _clothColor;
        private Color _shoeColor;
        private Color _accessoryColor;

        public ColorSchemeModule()
        {
            InstanceCount++;
        }

        public GameEntity Owner
        {
            get
            {
                return _owner;
            }

            set
            {
                _owner = value;
            }
        }



        /// <summary>
        /// Hair, skin, cloth, shoe and accessory map to _ColorA through _ColorE in that order. The
        /// individual setters must keep the same mapping.
        /// </summary>
        public Material ColorableMaterial
        {
            get
            {
                return _colorableMaterial;
            }

            set
            {
                _colorableMaterial = value;
                _colorableMaterial.SetColor("_ColorA",_hairColor);
                _colorableMaterial.SetColor("_ColorB", _skinColor);
                _colorableMaterial.SetColor("_ColorC", _clothColor);
                _colorableMaterial.SetColor("_ColorD", _shoeColor);
                _colorableMaterial.SetColor("_ColorE", _accessoryColor);
            }
        }

        ~ColorSchemeModule()
        {
            InstanceCount--;
        }

        public Color HairColor
        {
            get
            {
                return _hairColor;
            }

            set
            {
                _hairColor = value;
                // Without a material the colour is only cached; it is applied once
                // ColorableMaterial is assigned.
                if(_colorableMaterial != null)
                {
                    _colorableMaterial.SetColor("_ColorA", value);
                }
                
            }
        }

        public Color SkinColor
        {
            get
            {
                return _skinColor;
            }

            set
            {
                _skinColor = value;
                if (_colorableMaterial != null)
                {
                    _colorableMaterial.SetColor("_ColorB", value);
                }
            }
        }

        public Color ClothColor
        {
            get
            {
                return _clothColor;
            }

            set
            {
                _clothColor = value;
                if (_colorableMaterial != null)
                {
                    _colorableMaterial.SetColor("_ColorC", value);
                }
            }
        }

        public Color ShoeColor
        {
            get
            {
                return _shoeColor;
            }

            set
            {
                _shoeColor = value;
                if (_colorableMaterial != null)
                {
                    _colorableMaterial.SetColor("_ColorD", value);
                }
            }
        }

        public Color AccessoryColor
        {
            get
            {
                return _accessoryColor;
            }

            set
            {
                _accessoryColor = value;
                if (_colorableMaterial != null)
                {
                    _colorableMaterial.SetColor("_ColorE", value);
                }
            }
        }
    }

}
