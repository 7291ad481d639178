/*
 * Drives the player through input actions, trigger contacts and direct calls, and checks what
 * shows on screen, the printed lines and the save. Tap, Use, Press and Release work the actions,
 * and Contact puts an object into or out of boxes such as HitBox and UseBox. Covered are dialogue,
 * walking and facing, attack timing, using objects, and the damage that empties the hearts and
 * resets the world.
 */
using System;
using Entities;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests : GameTest
    {
        [Fact]
        public void Speakable_shows_replicas_one_per_Next_and_a_chained_dialogue_advances()
        {
            Play();
            Use("Npc");
            Assert.True(Active("DialogueBox"));
            // Dialogue disables the Move action; it is enabled again once the box closes.
            Assert.False(Game.Actions["Move"].enabled);
            Assert.Equal("The chests hold what the statues ask for.", Get<TMP_Text>("DialogueText").text);
            Tap("Next");
            Assert.Equal("Hero", Get<TMP_Text>("SpeakerName").text);
            Assert.Contains("Portrait: sprite HeroPortrait", Printed());
            // Its after-dialogue event opens the farewell, which Next still advances and closes.
            Tap("Next");
            Assert.Equal("Pull them all, and the way opens.", Get<TMP_Text>("DialogueText").text);
            Tap("Next");
            Assert.False(Active("DialogueBox"));
            Assert.True(Game.Actions["Move"].enabled);
            // The intro is once-only.
            Game.Contact("Intro", "Player", true);
            Assert.False(Active("DialogueBox"));
        }

        [Fact]
        public void Move_walks_Sprint_doubles_the_speed_and_footsteps_play()
        {
            Play();
            var player = Get<Player>("Player");
            Game.Press("Move", new Vector2(1, 0));
            Game.Step(50);
            var walking = player.Rb.linearVelocity.x;
            Assert.True(player.transform.position.x > 1);
            Game.Press("Sprint", 1f);
            Game.Step(50);
            // The check is to one decimal place, so the sprint speed must be twice the walking
            // speed within rounding.
            Assert.Equal(2 * walking, player.Rb.linearVelocity.x, 1);
            Game.Release("Move");
            var printed = Printed();
            Assert.Contains("Player: playing Footsteps", printed);
            Assert.Contains("Player: stopped", printed);
            // Facing right gives Direction 0.6 and turns the hit box to -90 degrees; the next test
            // shows up as 1 and 0 degrees, left as 0.3 and 90, down as 0 and -180.
            Assert.Contains("Player: animator Direction = 0.6", printed);
            Assert.Equal(-90, Game.Find("HitBox").transform.rotation.eulerAngles.z, 1);
        }

        [Fact]
        public void Facing_snaps_to_a_cardinal_direction_ties_face_up_and_release_keeps_it()
        {
            Play();
            var hitBox = Game.Find("HitBox").transform;
            // Equal x and y is a tie, and a tie faces up.
            Game.Press("Move", new Vector2(1, 1));
            Assert.Equal(0, hitBox.rotation.eulerAngles.z, 1);
            Assert.Contains("Direction = 1", Printed());
            // Here |x| of 1 beats |y| of 0.5, so the player faces left.
            Game.Press("Move", new Vector2(-1, 0.5f));
            Assert.Equal(90, hitBox.rotation.eulerAngles.z, 1);
            Assert.Contains("Direction = 0.3", Printed());
            // Down wins with |y| of 1; releasing Move afterwards leaves the facing at down.
            Game.Press("Move", new Vector2(0.5f, -1));
            Game.Release("Move");
            Assert.Equal(-180, hitBox.rotation.eulerAngles.z, 1);
            Assert.Contains("Direction = 0", Printed());
        }

        [Fact]
        public void Attack_damages_what_is_in_the_hit_box_50_ms_later_and_shows_its_hint()
        {
            Play();
            Game.Contact("HitBox", "God", true);
            Assert.True(Active("AttackHint"));
            Tap("Attack");
            // Right after the tap the god still has all 10 hp; 60 ms is past the 50 ms delay, so
            // by the next check the hit has landed.
            Assert.Equal("10/10", Get<TMP_Text>("HpText").text);
            Game.Wait(60);
            Assert.Equal("9/10", Get<TMP_Text>("HpText").text);
            Game.Contact("HitBox", "God", false);
            Assert.False(Active("AttackHint"));
        }

        [Fact]
        public void Attack_waits_for_stillness_and_the_attack_delay()
        {
            Play();
            Game.Contact("HitBox", "God", true);
            Game.Press("Move", new Vector2(1, 0));
            // Only two of the four taps land, so the god ends at 8/10: the tap while moving and
            // the immediate repeat are dropped, and the tap after 550 ms comes once the delay has
            // passed.
            Game.Step(5);
            Tap("Attack");
            Game.Release("Move");
            Game.Step(30);
            Tap("Attack");
            Tap("Attack");
            Game.Wait(550);
            Tap("Attack");
            Game.Wait(60);
            Assert.Equal("8/10", Get<TMP_Text>("HpText").text);
        }

        [Fact]
        public void Use_uses_everything_in_the_use_box_and_hides_the_hint()
        {
            Play();
            Game.Contact("UseBox", "Lever0", true);
            Game.Contact("UseBox", "Chest0", true);
            Assert.True(Active("UseHint"));
            Tap("Use");
            Assert.True(Get<Lever>("Lever0").State);
            Assert.True(typeof(Logic.PlayerUseLogic).IsDefined(typeof(SerializableAttribute), false));
            Assert.True(Active("Item0"));
            Assert.False(Active("UseHint"));
        }

        [Fact]
        public void Use_hint_shows_while_any_usable_in_the_use_box_can_be_used()
        {
            Play();
            Game.Call("Lever0", "Use");
            Game.Contact("UseBox", "Chest0", true);
            // The hint stays on for as long as the chest remains in the box, whatever the lever
            // does.
            Assert.True(Active("UseHint"));
            Game.Contact("UseBox", "Lever0", true);
            Assert.True(Active("UseHint"));
            Game.Contact("UseBox", "Lever0", false);
            Assert.True(Active("UseHint"));
            Game.Contact("UseBox", "Chest0", false);
            Assert.False(Active("UseHint"));
        }

        [Fact]
        public void Hits_cost_hearts_with_sound_and_flash_and_the_last_resets_the_world()
        {
            Play();
            var player = Get<Player>("Player");
            // The god loses 3 hp here so that the reset can be seen restoring it to 10/10.
            Game.Call("God", "Damage", "3");
            player.Damage(1);
            var printed = Printed();
            Assert.False(Active("Heart2"));
            Assert.Contains("Player: sound Hit", printed);
            Assert.Contains("Player: material _HitBlend = 1", printed);
            Game.Press("Move", new Vector2(1, 0));
            Game.Step(10);
            Game.Release("Move");
            // With the first hit these make three, and the third resets the world: the player goes
            // back to (0, 0), both hearts show again and the god's hp is full.
            player.Damage(1);
            player.Damage(1);
            Assert.Equal(new Vector3(0, 0), player.transform.position);
            Assert.True(Active("Heart1") && Active("Heart2"));
            Assert.Equal("10/10", Get<TMP_Text>("HpText").text);
        }

        [Fact]
        public void A_hit_at_or_past_the_last_hp_kills_without_wrapping()
        {
            Play();
            var player = Get<Player>("Player");
            // A hit of 2 reaches Heart1 at once; the next single hit is then the last, and the
            // reset shows Heart1 again.
            player.Damage(2);
            Assert.False(Active("Heart1"));
            player.Damage(1);
            Assert.True(Active("Heart1"));
            // 9 and then 3 go past the god's 10 hp; the kill saves stage 1 instead of letting the
            // hp wrap.
            Game.Call("God", "Damage", "9");
            Game.Call("God", "Damage", "3");
            Assert.Equal(1, (int)Saved("Stage"));
        }
    }
}
