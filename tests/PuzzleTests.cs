/*
 * Exercises the chest and the four puzzle kinds through the shared GameTest harness. Each test
 * starts a session, drives objects by use or by simulated contacts, then checks printed output,
 * which objects are active and what was saved. Play with a Save argument starts from a prepared
 * save that reaches the stage where plates or statues are in play. Restart followed by Play checks
 * what persists across a reload. A puzzle counts as complete when its door goes inactive.
 */
using System.IO;
using System.Linq;
using Entities;
using Interfaces;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class PuzzleTests : GameTest
    {
        [Fact]
        public void Chest_gives_its_item_and_is_open_on_the_next_load()
        {
            Play();
            Use("Chest2");
            var printed = Printed();
            Assert.Contains("Chest2: sprite OpenChest", printed);
            Assert.Contains("Player: sound Collect", printed);
            Assert.True(Active("Item2"));
            // Opening Chest2 leaves exactly one saved item, 2, in the Items list.
            Assert.Equal(new[] { 2 }, Saved("Items").Values<int>());
            Restart();
            Play();
            // After the reload the chest is already open and its item still shown, with no new
            // use.
            Assert.Contains("Chest2: sprite OpenChest", Printed());
            Assert.True(Active("Item2"));
        }

        [Fact]
        public void Pulling_every_lever_completes_the_levers_puzzle()
        {
            Play();
            Use("Lever0");
            // One lever alone leaves the door up; the puzzle needs both Lever0 and Lever1.
            Assert.True(Active("LeversDoor"));
            Use("Lever1");
            Assert.False(Active("LeversDoor"));
        }

        [Fact]
        public void Heavy_bodies_on_every_plate_complete_the_plates_puzzle()
        {
            Play(Save(1));
            Game.Contact("Plate0", "Player", true);
            // The player's contact does not press the plate; only the Box counts as heavy here.
            Assert.False(Get<PressurePlate>("Plate0").IsPressed);
            Game.Contact("Plate0", "Box", true);
            Assert.True(Active("PlatesDoor"));
            Game.Contact("Plate1", "Box", true);
            Assert.False(Active("PlatesDoor"));
        }

        [Fact]
        public void A_plate_releases_on_exit_only_if_set_to_and_otherwise_toggles_on_entry()
        {
            Play(Save(1));
            Game.Contact("Plate0", "Box", true);
            // Plate0 releases when the box leaves.
            Game.Contact("Plate0", "Box", false);
            Assert.False(Get<PressurePlate>("Plate0").IsPressed);
            var staying = Get<PressurePlate>("Plate1");
            Game.Contact("Plate1", "Box", true);
            Game.Contact("Plate1", "Box", false);
            // Plate1 stays pressed after the box leaves, and the next entry flips it back to
            // released.
            Assert.True(staying.IsPressed);
            Game.Contact("Plate1", "Box", true);
            Assert.False(staying.IsPressed);
        }

        [Fact]
        public void Lit_statues_take_their_items_and_complete_the_statues_puzzle()
        {
            // The save puts the game at stage 2 with items 0 and 1 held, so both statues can take
            // their items.
            Play(Save(2, [0, 1]));
            Use("Statue0");
            Assert.True(Active("Candle0"));
            Assert.False(Active("Item0"));
            // Lighting Statue0 uses up item 0, leaving only 1 saved, and hides Item0.
            Assert.Equal(new[] { 1 }, Saved("Items").Values<int>());
            Assert.True(Active("StatuesDoor"));
            Use("Statue1");
            Assert.False(Active("StatuesDoor"));
        }

        [Fact]
        public void A_statue_is_usable_only_at_stage_2_with_its_item()
        {
            Play(Save(1, [0]));
            Assert.False(((IUsable)Get<Statue>("Statue0")).CanUse());
            // Stage 1 with the right item fails, and so does stage 2 with the wrong one; the Use
            // attempt after that leaves the candle unlit.
            Play(Save(2, [1]));
            Assert.False(((IUsable)Get<Statue>("Statue0")).CanUse());
            Use("Statue0");
            Assert.False(Active("Candle0"));
        }

        [Fact]
        public void Using_the_switch_raises_its_event()
        {
            Play();
            Use("Switch");
            // The switch's event ends with SecretDoor inactive.
            Assert.False(Active("SecretDoor"));
        }
    }
}
