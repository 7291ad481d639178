/*
 * Checks the scene-wide flow around the boss fight with timed waits on the shared GameTest
 * harness. It covers the attempt banner, objects tied to a stage, the boss's attacks and health
 * display, stage advance on boss death, the win and kill sequences, and pausing. Most waits run a
 * little past the timing under test, such as 2100 ms for a two-second banner, so the state is
 * checked just after it changes. Some tests leave for the start menu and call Play again to see
 * what carries across scenes.
 */
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WorldTests : GameTest
    {
        [Fact]
        public void Starting_shows_the_attempt_for_2_s_and_only_the_current_stage_objects()
        {
            Play(Save(1));
            Assert.Contains("AttemptText: text \"ATTEMPT #2\"", Printed());
            Assert.True(Game.Actions["Move"].enabled);
            Assert.True(Active("Plate0"));
            // A stage 1 save shows only the plates, not the levers seen at stage 0 or the statues
            // of stage 2.
            Assert.False(Active("Lever0") || Active("Statue0"));
            Game.Wait(2100);
            Assert.False(Active("AttemptCanvas"));
        }

        [Fact]
        public void After_the_kill_the_reboot_text_scrolls_then_the_thanks_screen_shows()
        {
            Play(Save(0, killed: true));
            var reboot = Game.Find("RebootText").transform;
            Assert.True(Active("RebootText"));
            Game.Wait(2100);
            // By 2.1 s the reboot text has scrolled to y 600, checked to one decimal place; the
            // thanks screen appears only after the further 3 s wait.
            Assert.Equal(600, reboot.localPosition.y, 1);
            Assert.False(Active("Thanks"));
            Game.Wait(3000);
            Assert.True(Active("Thanks"));
            Assert.False(Active("RebootText"));
        }

        [Fact]
        public void Boss_attacks_a_player_in_sight_with_explosions_and_homing_projectiles()
        {
            // Its rolls are then: explosion, projectile, projectile.
            UnityEngine.Random.InitState(7);
            Play();
            // The sight box contact puts the player in the boss's view, and the explosion box
            // contact puts the player in the blast's range.
            Game.Contact("SightBox", "Player", true);
            Game.Contact("ExplosionBox", "Player", true);
            Game.Wait(2100);
            Assert.Contains("Explosion: animator trigger Boom", Printed());
            Assert.True(Active("Heart2"));
            Game.Wait(250);
            // Heart2 survives the Boom trigger and goes out within the next 250 ms, so the
            // explosion's damage lands later.
            Assert.False(Active("Heart2"));
            Game.Wait(2000);
            Game.Step(10);
            // Ten steps after the projectile spawns, it has moved below y 8.
            Assert.True(Game.Find("GodProjectile(Clone)").transform.position.y < 8);
            Game.Contact("Player", "GodProjectile(Clone)", true);
            Assert.False(Active("Heart1"));
            Game.Wait(2000);
            Game.Contact("HitBox", "GodProjectile(Clone)", true);
            Tap("Attack");
            Game.Wait(60);
            // With the projectile inside HitBox, an attack removes it within 60 ms, so looking it
            // up throws.
            Assert.Throws<Example.CommandException>(() => Game.Find("GodProjectile(Clone)"));
            Game.Call("God", "Damage", "3");
            Assert.Equal("7/10", Get<TMP_Text>("HpText").text);
            // Damage of 3 from 10 leaves 7/10 and a bar fill of 0.7.
            Assert.Equal(0.7f, Get<Image>("HpBar").fillAmount, 3);
        }

        [Fact]
        public void Boss_death_advances_the_stage_and_at_stage_2_marks_the_kill_after_800_ms()
        {
            Play();
            Game.Call("God", "Die");
            Assert.Equal(1, (int)Saved("Stage"));
            Game.Call("God", "Die");
            Assert.Equal(2, (int)Saved("Stage"));
            Game.Call("God", "Die");
            // Each Die raises the stage by one up to 2. After that a further death keeps the stage
            // and sets HasKillGod only after a delay, checked at 850 ms.
            Assert.False((bool)Saved("HasKillGod"));
            Game.Wait(850);
            Assert.True((bool)Saved("HasKillGod"));
            Assert.Equal(2, (int)Saved("Stage"));
        }

        [Fact]
        public void A_new_stage_shows_win_crossfades_the_music_then_the_next_attempt()
        {
            Play();
            // Damage of 10 drains the boss's full health and starts the win sequence.
            Game.Call("God", "Damage", "10");
            Assert.Contains("AttemptText: text \"WIN!\"", Printed());
            Game.Wait(2100);
            Assert.True(Active("Music2"));
            Game.Wait(1500);
            Assert.Contains("ERROR: TARGET NOT", Printed());
            // The error text and the music switch both appear within 1.5 s of Music2 starting.
            Assert.False(Active("Music0"));
            Game.Wait(5500);
            Assert.Contains("ATTEMPT #2", Printed());
            // The next attempt at stage 1 hides the banner and the levers and shows the plates.
            Assert.False(Active("AttemptCanvas") || Active("Lever0"));
            Assert.True(Active("Plate0"));
        }

        [Fact]
        public void The_kill_shows_the_end_scroll_and_error_then_stage_0_again()
        {
            Play(Save(2));
            Game.Call("God", "Damage", "10");
            Game.Wait(900);
            Assert.True(Active("EndText"));
            Game.Wait(5600);
            Assert.Contains("ERROR: TARGET NOT TERMINATED! REQUIRED", Printed());
            Game.Wait(6600);
            // The kill runs EndText, then the error message, then a reset to stage 0 with attempt
            // 1, the stage 0 levers and the stage 0 music.
            Assert.Equal(0, (int)Saved("Stage"));
            Assert.Contains("ATTEMPT #1", Printed());
            Assert.True(Active("Lever0") && Active("Music0"));
            Use("Chest0");
            // Using Chest0 after the reset leaves the end text hidden.
            Assert.False(Active("EndText"));
        }

        [Fact]
        public void Pause_blurs_turns_the_actions_off_and_shows_the_menu_then_exits()
        {
            Play();
            Game.Contact("UseBox", "Chest1", true);
            Tap("Pause");
            Assert.False(Game.Actions["Move"].enabled);
            Game.Wait(350);
            Assert.True(Active("PauseMenu"));
            Game.Wait(700);
            // The menu shows by 350 ms and the blur reaches full weight by 1050 ms, while the
            // actions are off at once.
            Assert.Equal(1, Get<Volume>("Blur").weight, 2);
            Tap("Pause");
            Assert.True(Game.Actions["Move"].enabled);
            Game.Wait(1050);
            Assert.False(Active("PauseMenu"));
            // Unpausing turns the actions on at once; the menu and the blur are gone after 1050
            // ms.
            Assert.Equal(0, Get<Volume>("Blur").weight, 2);
            Game.Call("PauseManager", "LoadStartScene");
            Assert.True(Active("Menu"));
            // The actions outlive the scene: the old scene's pause manager and chest stay out of play.
            Play();
            Tap("Use");
            Tap("Pause");
            Game.Wait(350);
            // After the scene change, a Use tap followed by a Pause tap still opens the new
            // scene's pause menu.
            Assert.True(Active("PauseMenu"));
        }

        [Fact]
        public void After_the_kill_the_exit_button_is_disabled_and_the_end_plays_after_a_return_to_the_menu()
        {
            Play(Save(2));
            Game.Wait(2100);
            Game.Call("PauseManager", "LoadStartScene");
            Play();
            // The stage 2 save survives the trip to the menu, so this death runs the end sequence
            // with the exit button disabled.
            Game.Call("God", "Die");
            Game.Wait(900);
            Assert.False(Get<Button>("ExitButton").interactable);
            Assert.True(Active("EndText"));
        }
    }
}
