/*
 * Checks the start menu and which progress and settings outlive a restart. Each test plays from
 * the menu or from a save built by Save. Restart starts new scenes on the same temporary save
 * folder, so only what reached the disk carries over. Printed returns just the lines since its
 * last call.
 */
using System.IO;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuAndSaveTests : GameTest
    {
        [Fact]
        public void Menu_opens_the_link_quits_and_plays()
        {
            Game.Call("Menu", "OpenLink", "https://example.org");
            Game.Call("Menu", "Quit");
            Assert.True(Game.HasQuit);
            Game.Call("Menu", "Play");
            Assert.Contains("URL opened https://example.org", Printed());
            Assert.True(Active("Player"));
        }

        [Fact]
        public void DeleteData_makes_the_next_play_a_first_attempt_without_items()
        {
            Play(Save(1, [0]));
            Assert.True(Active("Item0"));
            Game.Call("PauseManager", "LoadStartScene");
            Game.Call("Menu", "DeleteData");
            Assert.False(File.Exists(SaveFile));
            Printed();
            Play();
            Assert.Contains("ATTEMPT #1", Printed());
            Assert.False(Active("Item0"));
        }

        [Fact]
        public void Volume_slider_sets_the_mixer_in_decibels_and_keeps_the_value()
        {
            Assert.Contains("Mixer: MasterVolume = 0 dB", Printed());
            Game.Slide("VolumeSlider", 0.1f);
            // The expected -20 dB for a value of 0.1 equals 20 × log10(0.1).
            Assert.Contains("Mixer: MasterVolume = -20 dB", Printed());
            Restart();
            Assert.Equal(0.1f, Get<Slider>("VolumeSlider").value);
            Assert.Contains("Mixer: MasterVolume = -20 dB", Printed());
        }

        [Fact]
        public void Stage_items_kill_and_volume_survive_a_restart()
        {
            Game.Slide("VolumeSlider", 0.5f);
            Play();
            Use("Chest0");
            Game.Call("God", "Damage", "10");
            Restart();
            Assert.Equal(0.5f, Get<Slider>("VolumeSlider").value);
            Printed();
            Play();
            // The first play was attempt 1, so the count came back from the save.
            Assert.Contains("ATTEMPT #2", Printed());
            Assert.True(Active("Item0"));
            Game.Call("God", "Die");
            Game.Call("God", "Die");
            // The wait lets delayed calls, which fire on pool threads, finish before the restart.
            Game.Wait(900);
            Restart();
            Play();
            Assert.True(Active("RebootText"));
        }
    }
}
