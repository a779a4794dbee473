/*
 * Covers UI behaviour in the main scene and in helper classes: language switching through the
 * flag, reading the language XML, missing keys and languages, the on-screen keyboard, the video
 * slider, and MultiKeyDictionary. LoadMain resets prefs, loads scene 1 with a 12×8×12 map and runs
 * a tenth of a second. The UI is then driven with pointer and key commands. Shown reads a Text by
 * its parent and own name. Errors gathers the error messages logged after it is called.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Codes.Elnevan.IntVectors;
using Fenvatec.Farm.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ScreenTests
    {
        static void LoadMain()
        {
            Stage.FreshPrefs();
            Player.Scenes.Register();
            Engine.LoadScene(1);
            Object.FindObjectOfType<MapGenerator>().Bounds = new Vector3i(12, 8, 12);
            Stage.Run(0.1f);
        }

        static void Play(params string[] commands)
        {
            foreach (var command in commands) Player.Program.Execute(command);
        }

        /// <summary>
        /// Single throws when no Text, or more than one Text, has that parent/name path, so the
        /// path must be unique in the scene.
        /// </summary>
        static string Shown(string path) =>
            Object.FindObjectsOfType<Text>().Single(t => t.transform.parent.name + "/" + t.name == path).text;

        static List<string> Errors()
        {
            var errors = new List<string>();
            // The handler is never removed, so the returned list keeps filling with every later
            // error for the rest of the process.
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Error) errors.Add(message);
            };
            return errors;
        }

        [Fact]
        public void FlagSwitchesTranslatedTextsAndMessages()
        {
            LoadMain();
            Assert.Equal("My Farm", Shown("Canvas/FarmTitle"));
            // A TextMesh created at runtime with TranslatedText param "farm" checks that texts
            // outside the Canvas are translated too.
            var sign = new GameObject("Sign").AddComponent<TextMesh>();
            sign.gameObject.AddComponent<TranslatedText>().param = "farm";

            Play("move 1210 400", "click", "move 1090 400", "click");
            Assert.Equal("Ma ferme", Shown("Canvas/FarmTitle"));
            Assert.Equal("Retour", Shown("Return/Text"));
            Assert.Equal("Ma ferme", sign.text);
            Assert.Equal("Bienvenue dans votre ferme !", Shown("Message/Text"));
            Assert.Equal("Fermer", Shown("Close/Text"));

            var message = Object.FindObjectOfType<Message>();
            // KeypadEnter alone must close the message without clicking Close.
            Play("key KeypadEnter");
            Assert.False(message.gameObject.activeSelf);
        }

        [Fact]
        public void LocalAndTextFormsReadTheFileAlike()
        {
            // The manager is created here without loading a scene; fileName names the file that is
            // read from streaming assets.
            var manager = new GameObject("LangManager").AddComponent<LangManager>();
            var file = new XmlDocument();
            file.Load(Path.Combine(Application.streamingAssetsPath, manager.fileName));
            Assert.Equal(2, file.DocumentElement.ChildNodes.Count);
            foreach (XmlElement language in file.DocumentElement)
            {
                // Each language is read once with the local flag true and once with it false; the
                // first reader is kept so both can be compared.
                manager.SelectLanguage(language.Name, true);
                var local = manager.langReader;
                manager.SelectLanguage(language.Name, false);
                // Both readers must report update and return each element's inner text when asked
                // for its name attribute.
                Assert.True(local.update && manager.langReader.update);
                foreach (XmlElement text in language)
                {
                    Assert.Equal(text.InnerText, local.getString(text.GetAttribute("name")));
                    Assert.Equal(text.InnerText, manager.langReader.getString(text.GetAttribute("name")));
                }
            }
        }

        [Theory]
        [InlineData(true, "The specified language does not exist: German")]
        [InlineData(false, "Language does not exists: German")]
        public void UnknownNameShowsEmptyAndUnknownLanguageKeepsTexts(bool isLocal, string error)
        {
            LoadMain();
            var errors = Errors();
            // Pointing the "play" text at the missing key "harvest" must empty it and log the
            // not-present error.
            Object.FindObjectsOfType<TranslatedText>().Single(t => t.param == "play").param = "harvest";
            Stage.Run(0.1f);
            Assert.Equal("", Shown("Play/Text"));
            Assert.Contains("This string is not present in the XML file where you're reading: harvest", errors);

            // The error wording depends on isLocal, but in both cases the English texts already
            // shown stay in place.
            Object.FindObjectOfType<LangManager>().SelectLanguage("German", isLocal);
            Stage.Run(0.1f);
            Assert.Contains(error, errors);
            Assert.Equal("My Farm", Shown("Canvas/FarmTitle"));
            Assert.Equal("Return", Shown("Return/Text"));
        }

        [Fact]
        public void KeyboardKeysTypeIntoTheFocusedFieldAndClosingSavesIt()
        {
            LoadMain();
            var input = Object.FindObjectOfType<InputFieldCaretPosition>();
            Play("move 1080 300", "click", "move 1070 270", "click");
            var keyboard = Object.FindObjectOfType<ButtonListener>().gameObject;
            Assert.Equal("You selected B", Shown("Canvas/Selected"));
            Assert.Equal("", input.text);

            // Two key clicks type "CC" into the focused field; the last click moves the selection
            // label to D.
            Play("move 1160 340", "click", "move 1070 270", "click", "move 1150 270", "click");
            Assert.Equal("CC", input.text);
            Assert.Equal("You selected D", Shown("Canvas/Selected"));

            Play("move 1210 230", "click");
            Assert.False(keyboard.activeSelf);
            // Reloading PlayerPrefs shows that the field's text was written to storage when the
            // keyboard closed, not only kept in memory.
            PlayerPrefs.Reload();
            Assert.Equal("CC", PlayerPrefs.GetString("AddonInput"));
        }

        [Fact]
        public void SliderFollowsTheVideoAndSeeksOnRelease()
        {
            LoadMain();
            Stage.Run(2);
            var video = Object.FindObjectOfType<VideoManager>().videoPlayer;
            var slider = Object.FindObjectOfType<Slider>();
            Assert.InRange(video.frame, 60, 70);
            // While the video plays, the slider shows frame / frameCount to three decimal places.
            Assert.Equal((float)video.frame / video.frameCount, slider.value, 3);

            // The drag is held during the second of play, so the slider stays at 0.75; the seek
            // happens only on "up", landing on frame 225 or 226.
            Play("move 90 100", "down", "move 210 100");
            Stage.Run(1);
            Assert.Equal(0.75f, slider.value, 3);
            Play("up");
            Assert.InRange(video.frame, 225, 226);
        }

        [Fact]
        public void MultiKeyIndexerAddsAnEmptyInnerDictionaryTwoKeyCheckDoesNot()
        {
            var dictionary = new MultiKeyDictionary<string, int, string>();
            Assert.False(dictionary.ContainsKey("cow", 1));
            Assert.False(dictionary.ContainsKey("cow"));

            // Reading through the indexer creates an empty inner dictionary, which makes the
            // one-key ContainsKey true afterwards.
            Assert.Empty(dictionary["cow"]);
            Assert.True(dictionary.ContainsKey("cow"));
            dictionary["cow"][1] = "Daisy";
            Assert.True(dictionary.ContainsKey("cow", 1));
            Assert.False(dictionary.ContainsKey("cow", 2));
        }
    }
}
