/*
 * Picks fonts for the player's system language at startup and writes them, followed by a fallback,
 * into the fontNames lists of the Default font assets. Awake saves Default's original first names,
 * looks up a language override and rebuilds both lists. OnDestroy puts the saved single names
 * back.
 */
using System;
using UnityEngine;

namespace GalsaNia.Quatatia.Fonts
{
    public class FontManager : MonoBehaviour
    {
        public Fonts Default;
        public Fonts Fallback;
        public OverrideFonts[] Overrides;

        /// <summary>
        /// Captured in Awake before SetFonts overwrites the lists, so that ResetFonts has the
        /// original names to restore.
        /// </summary>
        private string _defaultPrimaryFont;
        private string _defaultSecondaryFont;

        private void Awake()
        {
            _defaultPrimaryFont = Default.PrimaryFont.fontNames[0];
            _defaultSecondaryFont = Default.SecondaryFont.fontNames[0];

            var systemLanguage = Application.systemLanguage;
            var current = GetFonts(systemLanguage);
            SetFonts(current, Fallback);
        }

        /// <summary>
        /// Each list becomes two names: the chosen font's first name, then the fallback's first
        /// name. Every Font involved needs at least one fontNames entry, or the index throws.
        /// </summary>
        private void SetFonts(Fonts current, Fonts fallback)
        {
            Default.PrimaryFont.fontNames = new[] {current.PrimaryFont.fontNames[0], fallback.PrimaryFont.fontNames[0]};
            Default.SecondaryFont.fontNames = new[] {current.SecondaryFont.fontNames[0], fallback.SecondaryFont.fontNames[0]};
        }

        private void ResetFonts()
        {
            Default.PrimaryFont.fontNames = new[] {_defaultPrimaryFont};
            Default.SecondaryFont.fontNames = new[] {_defaultSecondaryFont};
        }

        /// <summary>
        /// The first override whose language matches wins. With no match, Default itself is
        /// returned, and the lists become Default's original first name followed by Fallback's
        /// first name.
        /// </summary>
        private Fonts GetFonts(SystemLanguage language)
        {
            for(var i = 0; i < Overrides.Length; i++)
            {
                if(Overrides[i].Language == language)
                {
                    return Overrides[i].Fonts;
                }
            }

            return Default;
        }

        private void OnDestroy()
        {
            ResetFonts();
        }

        [Serializable]
        public class Fonts
        {
            public Font PrimaryFont;
            public Font SecondaryFont;
        }

        [Serializable]
        public class OverrideFonts
        {
            public SystemLanguage Language;
            public Fonts Fonts;
        }
    }
}
