using TMPro;
using TordeVel.Internationalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LanguageTests
    {
        static string Title(string menu) => GameObject.Find("UI/Menus/" + menu + "/Title").GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void J7_TheOptionsMenuSwitchesTheLanguageAndTheNextStartKeepsIt()
        {
            World.Open();
            LineReader.Run(":press Pause");
            LineReader.Run(":wait 0.1");
            Assert.Equal("Paused", Title("Pause"));

            LineReader.Run(":click UI/Menus/Pause/Options");
            LineReader.Run(":click UI/Menus/Options/Portugues");
            LineReader.Run(":wait 0.1");
            Assert.Equal("Opções", Title("Options"));
            Assert.Equal("PT", PlayerPrefs.GetString("GlobalLanguage"));

            // The next start loads English first, then the saved choice once the selector's delay has passed.
            Scenes.Open(Scenes.World);
            EngineHost.RunSeconds(1f);
            Assert.Equal("PT", InternationalizationManager.CURRENT_LANGUAGE);
            Assert.Equal("Pausado", InternationalizationManager.GetString("pause_title", 0, "Pause"));
        }

        [Fact]
        public void J7_AMissingKeyGivesItsDefaultAndAMissingLanguageKeepsTheLoadedTexts()
        {
            World.Open();
            Assert.Equal("Pause", InternationalizationManager.GetString("no_such_key", 0, "Pause"));
            Assert.Equal("", InternationalizationManager.GetString("pause_title", 4, "Pause"));

            InternationalizationManager.Load("XX");
            Assert.Equal("XX", InternationalizationManager.CURRENT_LANGUAGE);
            Assert.Equal("Paused", InternationalizationManager.GetString("pause_title", 0, "Pause"));
        }
    }
}
