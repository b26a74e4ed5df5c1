/*
 * Drives the game through scripted input lines to check three things: that the options menu
 * switches the interface language, that the choice is stored in player prefs and loaded again on
 * the next start, and how the internationalization manager answers a missing key, an out-of-range
 * index or an unknown language. Each test opens a scene and feeds commands to LineReader. It then
 * reads TextMeshPro texts found by their hierarchy paths, or asks InternationalizationManager
 * directly.
 */
using TMPro;
using TordeVel.Internationalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LanguageTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test and disposes it afterwards, so the Rewired
        /// input state is reset between tests and held or pressed buttons cannot carry over.
        /// </summary>
        public void Dispose() => Rewired.ReInput.Reset();

        /// <summary>
        /// GameObject.Find only finds active objects, so asking for the title of a menu that is not
        /// open throws a NullReferenceException instead of failing an assertion.
        /// </summary>
        static string Title(string menu) => GameObject.Find("UI/Menus/" + menu + "/Title").GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void J7_TheOptionsMenuSwitchesTheLanguageAndTheNextStartKeepsIt()
        {
            InterfaceTests.Open();
            LineReader.Run(":press Pause");
            LineReader.Run(":wait 0.1");
            // The short wait before this gives the pause menu time to come up, so its English
            // title can be read.
            Assert.Equal("Paused", Title("Pause"));

            LineReader.Run(":click UI/Menus/Pause/Options");
            // This one click both changes the shown texts and stores "PT" under GlobalLanguage, as
            // the next two assertions check.
            LineReader.Run(":click UI/Menus/Options/Portugues");
            LineReader.Run(":wait 0.1");
            Assert.Equal("Opções", Title("Options"));
            Assert.Equal("PT", PlayerPrefs.GetString("GlobalLanguage"));

            // The quest tracker and an item's tooltip speak Portuguese too.
            foreach (var line in new[] { ":press Cancel", ":press Cancel", "AddItem wooden_sword 1 Legendary", ":press Inventory", ":wait 0.6", ":hover UI/Menus/Inventory/Items/Item0" })
                LineReader.Run(line);
            Assert.Contains("Coletar Madeira 0/5", GameObject.Find("Canvas/QuestWindow/Tracker").GetComponent<TextMeshProUGUI>().text);
            var tooltip = Dravirel.UI.Tooltips.Tooltip_Item.Instance;
            Assert.Contains("Espada de Madeira", tooltip.itemName.text);
            Assert.Contains("Lendário", tooltip.itemRarity.text);
            Assert.Equal("Arma", tooltip.itemType.text);
            Assert.Contains("Poder de Ataque", tooltip.attributeText[0].text);
            // So does the talent window: Soul Steal's name, and its description with the numbers in place.
            foreach (var line in new[] { ":press Cancel", ":press Talents", ":wait 0.1", ":click UI/Talents/Talent2", ":wait 0.1" })
                LineReader.Run(line);
            var talents = Dravirel.UI.Controllers.UIController_Talents.Instance;
            Assert.Equal("Roubo de Alma", talents.name.text);
            // StartsWith and EndsWith leave out the middle of the description, which holds the
            // magic-power scaling value, so the test does not depend on that number.
            Assert.StartsWith("Avança, causando <color=#E6811F>150</color> + (<color=#8649E9>", talents.description.text);
            Assert.EndsWith("% Poder Mágico</color>) de dano em área e aplicando Praga de Sangue.", talents.description.text);

            // The next start loads English first, then the saved choice once the selector's delay has passed.
            Scenes.Open(Scenes.World);
            // One second of engine time lets the selector's delay pass, so the saved choice
            // replaces the English loaded first.
            EngineHost.RunSeconds(1f);
            Assert.Equal("PT", InternationalizationManager.CURRENT_LANGUAGE);
            Assert.Equal("Pausado", InternationalizationManager.GetString("pause_title", 0, "Pause"));
        }

        [Fact]
        public void J7_AMissingKeyGivesItsDefaultAndAMissingLanguageKeepsTheLoadedTexts()
        {
            World.Open();
            // Only an unknown key falls back to the default passed in.
            Assert.Equal("Pause", InternationalizationManager.GetString("no_such_key", 0, "Pause"));
            // A known key asked for with an index past its entries gives an empty string, not the
            // default.
            Assert.Equal("", InternationalizationManager.GetString("pause_title", 4, "Pause"));

            // An unknown language code is still taken as current, but the English texts already
            // loaded stay in use.
            InternationalizationManager.Load("XX");
            Assert.Equal("XX", InternationalizationManager.CURRENT_LANGUAGE);
            Assert.Equal("Paused", InternationalizationManager.GetString("pause_title", 0, "Pause"));
        }
    

        [Fact]
        public void J47_TheLanguageSetterStepsThroughTheLanguagesAndStopsAtTheEnds()
        {
            InterfaceTests.Open();
            LineReader.Run(":press Pause");
            LineReader.Run(":click UI/Menus/Pause/Options");
            LineReader.Run(":wait 0.1");
            // Reads the first TextMeshPro text under the selector's Options object, which holds
            // the name of the chosen language.
            string Shown() => GameObject.Find("UI/Menus/Options/Language/Options").GetComponentInChildren<TextMeshProUGUI>().text;
            Assert.Equal("English", Shown());

            // Trace: English, then Plus gives Português, and the second Plus stays on Português
            // because the list ends there. One Minus then returns to English, which is only
            // possible if the second Plus did not move past Português.
            LineReader.Run(":click UI/Menus/Options/Language/Plus");
            LineReader.Run(":click UI/Menus/Options/Language/Plus");
            LineReader.Run(":wait 0.1");
            Assert.Equal("Português", Shown());
            Assert.Equal("PT", InternationalizationManager.CURRENT_LANGUAGE);
            Assert.Equal("Opções", Title("Options"));

            LineReader.Run(":click UI/Menus/Options/Language/Minus");
            LineReader.Run(":wait 0.1");
            Assert.Equal("English", Shown());
            Assert.Equal("EN", PlayerPrefs.GetString("GlobalLanguage"));
        }
    }
}
