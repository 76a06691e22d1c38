using System;
using System.Linq;
using Alvario.Modules.CrossPromotion;
using GalsaNia.Core.Application;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.CrossPromotion
{
    /// <summary>
    /// The cross-promotion pop-up, opened by its key (C): its tabs list the maker's games and news,
    /// which its promotion service (the server stand-in, where the host points it) answers.
    /// </summary>
    [Collection("UnityHost")]
    public class CrossPromotionTests : GameRun
    {
        [Fact]
        public void Each_tab_of_the_pop_up_lists_its_entries_with_their_pictures()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));

            UnityHost.PressKey(KeyCode.C);
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<CrossPromotionPopUp>() != null));
            var popUp = UnityEngine.Object.FindObjectOfType<CrossPromotionPopUp>();

            // The games tab shows first; the player turns to the news and back.
            var games = new[] { "Match the meadow's flowers.", "Sail the harbour's boats." };
            AssertListed<PromoContainer>(popUp.MenuList[0], c => c.ImageCom, c => c.TextCom.text, games);
            Press(popUp, 1);
            AssertListed<NewsContainer>(popUp.MenuList[1], c => c.ImageCom, c => c.HeaderString,
                "2017-04-02\n<b>Spring in the park</b>", "2017-03-20\n<b>The gambler is back</b>");
            Press(popUp, 0);
            AssertListed<PromoContainer>(popUp.MenuList[0], c => c.ImageCom, c => c.TextCom.text, games);
        }

        private static void Press(CrossPromotionPopUp popUp, int tab)
        {
            popUp.menuButtonsPanel.transform.GetChild(tab).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>The shown tab lists the entries, each with its picture.</summary>
        private void AssertListed<T>(CrossPromotionMenu menu, Func<T, RawImage> picture, Func<T, string> text, params string[] entries) where T : Component
        {
            Func<T[]> listed = () => menu.gameObject.activeInHierarchy ? menu.GridGO.GetComponentsInChildren<T>() : new T[0];
            RunUntil(() => listed().Select(text).SequenceEqual(entries) && listed().All(c => picture(c).texture != null), 60, 0.1f);
            Assert.Equal(entries, listed().Select(text));
            Assert.All(listed(), c => Assert.NotNull(picture(c).texture));
        }
    }
}
