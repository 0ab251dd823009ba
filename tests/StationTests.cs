/*
 * Exercises the station game end to end with xUnit. Each test opens with Play.Menu or Play.Game
 * and continues with Play.More, passing command strings such as "mouse", "click", "send", "wait"
 * and "show". Each call returns text, and later calls carry on from where the previous one left
 * off, so command order matters. Assertions read that text through the Number, Distance and Count
 * helpers, and they also read live singletons such as EnergyBank.instance and
 * SpaceStation.instance.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StationTests
    {
        /// <summary>
        /// Returns the first capture group of the first match of pattern, so every pattern passed
        /// in needs a capture group. With no match, the test fails and the message shows the whole
        /// output. Invariant culture makes "33.60" parse with a dot on any locale.
        /// </summary>
        private static float Number(string output, string pattern)
        {
            Match match = Regex.Match(output, pattern);
            Assert.True(match.Success, pattern + " not in:\n" + output);
            return float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the first "name at x,y" entry and returns its length as a 2D vector, which is its
        /// distance from the origin: "at 3.10,5.40" gives about 6.23. Escaping the name makes the
        /// parentheses in "Wave1(Clone)" match literally.
        /// </summary>
        private static float Distance(string output, string name)
        {
            Match match = Regex.Match(output, Regex.Escape(name) + " at (-?[\\d.]+),(-?[\\d.]+)");
            Assert.True(match.Success, name + " not in:\n" + output);
            return new Vector2(float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                float.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)).magnitude;
        }

        /// <summary>
        /// Counts non-overlapping literal occurrences anywhere in the text, so "part " counts every
        /// part line in a dump.
        /// </summary>
        private static int Count(string output, string text)
        {
            return Regex.Matches(output, Regex.Escape(text)).Count;
        }

        // Cells link 0.4 s after they are laid, so builds next to new cells come 0.5 s apart.
        private static string Build(string cell, string module)
        {
            // The cell is an "x y" cursor position. The click selects it, and the Select message
            // then builds the module on it.
            return Play.More("mouse " + cell, "click", "send ShipBuilder Select" + module, "wait 0.5", "show");
        }

        [Fact]
        public void InfoNextAndPreviousStepThroughTheTargetsAndTurnTheCamera()
        {
            // On the freshly opened menu, the first panel shows and both step buttons report not
            // interactable.
            string start = Play.Menu("show");
            Assert.Contains("text InfoPanel1:", start);
            Assert.Contains("button Next not interactable", start);
            Assert.Contains("button Previous not interactable", start);

            // Two info presses land on the second panel. The 3 s wait lets the camera finish
            // turning before its y rotation is read, which is the second rotation component.
            string info = Play.More("send MainMenu OnInfoButton", "send MainMenu OnInfoButton", "wait 3", "show", "show MMCamera");
            Assert.Contains("text InfoPanel2:", info);
            Assert.DoesNotContain("InfoPanel1", info);
            Assert.DoesNotContain("InfoPanel3", info);
            Assert.Contains("button Next interactable", info);
            Assert.Contains("button Previous interactable", info);
            // Target 2 sits at (10, 5), the camera at (0, -10): atan(10 / 15).
            Assert.InRange(Number(info, "MMCamera .* rotation [\\d.]+,([\\d.]+),"), 33.5f, 33.8f);

            // Two steps from the second panel still end on the third, so stepping stops at the
            // last target.
            string last = Play.More("send MainMenu NextTarget", "send MainMenu NextTarget", "wait 3", "show", "show MMCamera");
            Assert.Contains("text InfoPanel3:", last);
            Assert.Contains("button Next not interactable", last);
            Assert.Contains("button Previous interactable", last);
            // This range is 360 minus the range for the second target, so the camera turns by the
            // same angle to the other side.
            Assert.InRange(Number(last, "MMCamera .* rotation [\\d.]+,([\\d.]+),"), 326.2f, 326.5f);

            // No wait is needed, because only panel text and button states are checked, not the
            // camera.
            string back = Play.More("send MainMenu PreviousTarget", "send MainMenu PreviousTarget", "show");
            Assert.Contains("text InfoPanel1:", back);
            Assert.Contains("button Next interactable", back);
            Assert.Contains("button Previous not interactable", back);
        }

        [Fact]
        public void PlayLoadsTheGameScene()
        {
            // The 0.1 s wait gives the scene load time before the level name and the core's 1000
            // integrity are checked.
            string game = Play.Menu("send MainMenu Play", "wait 0.1", "show");
            Assert.Equal("Game", Application.loadedLevelName);
            Assert.DoesNotContain("InfoPanel", game);
            Assert.Contains("text CoreIntegrityText: 1000", game);
            Assert.Contains("part Core at 0.00,0.00 hp 1000.00", game);
        }

        [Fact]
        public void ClickingAnEmptyCellSelectsItAndTheBuildPanelShowsOnlyZoomedIn()
        {
            // With no cell selected, the build panel is absent.
            Assert.DoesNotContain("button BuildTurret1", Play.Game("wait 0.5", "show"));

            // The cursor moves away to (30, 30) before the dump, so the highlight has to come from
            // the click's selection rather than from hovering.
            string picked = Play.More("mouse 0 3.6", "click", "mouse 30 30", "wait 0.2", "show");
            Assert.Contains("part GridPart_Empty at 0.00,3.60 empty links 0 highlight", picked);
            Assert.Equal(1, Count(picked, "highlight"));
            Assert.Contains("button BuildTurret1 interactable", picked);

            // Zooming out hides the build panel but keeps the selection highlight on the cell.
            string zoomedOut = Play.More("scroll -1", "wait 0.2", "show");
            Assert.DoesNotContain("button BuildTurret1", zoomedOut);
            Assert.Contains("at 0.00,3.60 empty links 0 highlight", zoomedOut);

            // After zooming back in, clicking empty space at (30, 30) clears the selection, and
            // the panel stays hidden.
            string cleared = Play.More("scroll 1", "wait 0.2", "mouse 30 30", "click", "wait 0.2", "show");
            Assert.DoesNotContain("highlight", cleared);
            Assert.DoesNotContain("button BuildTurret1", cleared);
        }

        [Fact]
        public void BuildingPaysTheCostAndHoveringPreviewsIt()
        {
            // The 0.9 s wait lets the core lay its cells first. Hovering Turret2 previews its
            // cost: the main energy bar drops to 0.70 while the transparent bar stays at 1.00, and
            // the white label marks it as affordable.
            string hover = Play.Game("wait 0.9", "mouse 0 3.6", "click", "send BuildTurret2 OnEnter", "wait 0.1", "show");
            Assert.Contains("slider EnergySlider 0.70", hover);
            Assert.Contains("slider EnergySliderTransparent 1.00", hover);
            Assert.Equal(Color.white, ShipBuilder.instance.Turret2.BuildLabel.color);

            // Turret1 is built, not the hovered Turret2. The energy range leaves room for recharge
            // during the waits.
            string built = Play.More("send ShipBuilder SelectTurret1", "wait 0.3", "show");
            Assert.Contains("part GridPart_Turret1 at 0.00,3.60 hp 150.00", built);
            Assert.Contains("sounds CoreExpand, Build", built);
            Assert.InRange(Number(built, "text EnergyText: (\\d+)"), 800, 808);
            Assert.DoesNotContain("button BuildTurret1", built);
        }

        [Fact]
        public void TheCoreLaysCellsAndBuildsLayMoreAndPulsesLightChains()
        {
            // After 0.9 s the core has laid six empty cells and has no links yet.
            string start = Play.Game("wait 0.9", "show");
            Assert.Equal(6, Count(start, "part GridPart_Empty"));
            Assert.Contains("part Core at 0.00,0.00 hp 1000.00 links 0", start);

            // A collider with no parent on a check point must not cut a new cell's search short.
            GameObject rock = new GameObject("Rock");
            rock.AddComponent<SphereCollider>();
            // The dump's second coordinate is z, which is why the rock at z 10.8 sits on the cell
            // listed as "0.00,10.80".
            rock.transform.position = new Vector3(0, 0, 10.8f);
            Build("0 3.6", "Turret1");
            // The first build's output is discarded. The 1.5 s wait lets the new cells link and
            // the light pulse run along the chain before the dump.
            string chain = Build("0 7.2", "Turret1") + Play.More("wait 1.5", "show");
            // Link counts follow the chain: the core links to the inner turret, the inner turret
            // links to both neighbours, and the outer turret links to one.
            Assert.Contains("part Core at 0.00,0.00 hp 1000.00 links 1", chain);
            Assert.Contains("part GridPart_Turret1 at 0.00,3.60 hp 150.00 links 2", chain);
            Assert.Contains("part GridPart_Turret1 at 0.00,7.20 hp 150.00 links 1", chain);
            foreach (string cell in new[] { "3.10,5.40", "-3.10,5.40", "0.00,10.80", "3.10,9.00", "-3.10,9.00" })
                Assert.Contains("part GridPart_Empty at " + cell + " empty", chain);
            Assert.Contains("CoreConnect", chain);
            Assert.Equal(13, Count(Play.More("show"), "part "));
        }

        [Fact]
        public void EnergyModulesRaiseMaxEnergyAndRecharge()
        {
            // The energy module goes on the cell at (-3.1, -1.8), and one module brings MaxEnergy
            // to 1200.
            Play.Game("wait 0.9", "mouse -3.1 -1.8", "click", "send ShipBuilder SelectEnergy", "wait 0.5");
            Assert.Equal(1200, EnergyBank.instance.MaxEnergy);
            float before = EnergyBank.instance.Energy;

            string shown = Play.More("wait 1", "show");
            float energy = EnergyBank.instance.Energy;
            // 20 base plus 10 per energy module.
            Assert.InRange(energy - before, 29.9f, 30.1f);
            // The integer text may trail the live value by a few points, and the transparent bar
            // shows energy as a fraction of 1200.
            Assert.InRange(Number(shown, "text EnergyText: (\\d+)"), energy - 7, energy + 1);
            Assert.InRange(Number(shown, "slider EnergySliderTransparent ([\\d.]+)"), energy / 1200 - 0.01f, energy / 1200 + 0.01f);
        }

        [Fact]
        public void BoostsAndRotationCostEnergyWhileMaintenanceNetsOut()
        {
            Play.Game("wait 0.9");
            Build("0 3.6", "Turret1");
            EnergyBank bank = EnergyBank.instance;
            float start = bank.Energy;
            Play.More("wait 1");
            // With one turret and no boosts, the bank still gains the base 20 per second, so the
            // turret's maintenance nets out.
            Assert.InRange(bank.Energy - start, 19.9f, 20.1f);

            // With one turret: 20 - 50 x 1.15 = 20 - 57.5 = -37.5 per second.
            Play.More("slider FirePowerSlider 50");
            start = bank.Energy;
            Play.More("wait 1");
            // 20 - 50 x (1 + 0.15 per turret).
            Assert.InRange(bank.Energy - start, -37.6f, -37.4f);

            // With one counted module, the stick costs 8 x 1.05 = 8.4 more, giving -37.5 - 8.4 =
            // -45.9.
            Play.More("slider RotationStick 8");
            start = bank.Energy;
            Play.More("wait 1");
            // Less 8 x (1 + 0.05 per module).
            Assert.InRange(bank.Energy - start, -46f, -45.8f);
        }

        [Fact]
        public void SlidersBoostTurretsAndShieldsAndTheStickTurnsTheStation()
        {
            Play.Game("wait 0.9");
            Build("0 3.6", "Turret1");
            Build("0 -3.6", "Shield");
            // FirePowerSlider 50 enters as 0.5 and ShieldSlider 100 as 1, giving 25 x 2.5 x 2 =
            // 125 and 12 x 3.5 = 42.
            string still = Play.More("slider FirePowerSlider 50", "slider ShieldSlider 100", "show SpaceStation");
            // Range 25 x boost (1 + 3 x 0.5), doubled; force field 12 x (1 + 2.5 x 1).
            Assert.Equal(125f, SpaceStation.instance.Turrets[0].RangeCircle.localScale.x, 3);
            Assert.Equal(42f, SpaceStation.instance.Shields[0].ForceField.localScale.x, 3);
            Assert.Contains("rotation 0.00,0.00,0.00", still);

            // Releasing the stick returns it to about 0, and the station keeps the roughly 3
            // degrees it turned during the 2 s.
            string turned = Play.More("slider RotationStick 8", "send RotationStick OnPointerUp", "wait 2", "show", "show SpaceStation");
            Assert.InRange(Number(turned, "SpaceStation .* rotation [\\d.]+,([\\d.]+),"), 2.5f, 3.5f);
            Assert.InRange(Number(turned, "slider RotationStick ([\\d.]+)"), 0, 0.1f);
        }

        [Fact]
        public void EmpFiresAtTheStationAtMostOncePerFiveSeconds()
        {
            // Waits first: the cooldown also holds the first 5 s of game time.
            string fired = Play.Game("wait 5", "key Space", "show EMP(Clone)");
            Assert.Contains("EMP(Clone) active at 0.00,0.00,0.00", fired);

            // A press 1 s after the first shot adds no EMP. A press 5.5 s after it adds a second
            // one, and clones are counted by name across the scene.
            Play.More("wait 1", "key Space");
            Assert.Equal(1, Object.FindObjectsOfType<Transform>().Count(t => t.name == "EMP(Clone)"));
            Play.More("wait 4.5", "key Space");
            Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "EMP(Clone)"));
        }

        [Fact]
        public void WavesSpawnAroundTheStationApproachWithAnEtaAndOrbit()
        {
            // A new wave appears 77 to 80 units from the origin.
            Assert.InRange(Distance(Play.Game("show"), "wave Wave1(Clone)"), 77, 80);

            string far = Play.More("scroll -1", "wait 0.5", "show");
            // The word boundary stops an ETA of 20 or 30 from matching.
            Assert.Matches("text WaveETA: ETA: [23]\\b", far);

            string fight = Play.More("wait 5", "show");
            // The ETA disappears once the wave is attacking. Over the next 2 s its distance stays
            // within 0.1, so it circles rather than closing in.
            Assert.DoesNotContain("WaveETA", fight);
            // Station size 2 plus AttackDistance 15, reached within 1.
            float orbit = Distance(fight, "wave Wave1(Clone)");
            Assert.InRange(orbit, 17, 18.1f);
            Assert.InRange(Distance(Play.More("wait 2", "show"), "wave Wave1(Clone)"), orbit - 0.1f, orbit + 0.1f);
        }

        [Fact]
        public void AnExactEnergyBalanceCannotPay()
        {
            Play.Game("wait 0.9", "mouse 0 3.6", "click");
            EnergyBank bank = EnergyBank.instance;
            float all = bank.Energy;
            // Spending the whole balance is refused and leaves the energy unchanged.
            Assert.False(bank.UseEnergy(all));
            Assert.Equal(all, bank.Energy);

            // This leaves exactly 200, and the Turret1 build that follows is refused and the cell
            // stays empty.
            Assert.True(bank.UseEnergy(all - 200));
            string refused = Play.More("send ShipBuilder SelectTurret1", "show");
            Assert.Contains("part GridPart_Empty at 0.00,3.60 empty", refused);
            Assert.Empty(SpaceStation.instance.Turrets);
            Assert.Contains("button BuildEnergy not interactable", refused);
            Assert.Equal(Color.grey, ShipBuilder.instance.Energy.BuildLabel.color);
        }

        [Fact]
        public void TurretsAndShieldsStopAtTheCapButEnergyModulesDoNot()
        {
            Play.Game("wait 0.9");
            Build("0 3.6", "Turret1");
            Build("3.1 1.8", "Turret1");
            Build("3.1 -1.8", "Shield");
            // Two turrets and a shield reach the cap, so a third Turret1 is refused with a
            // warning. Energy modules stay buildable on the same cell.
            string cap = Build("0 -3.6", "Turret1");
            Assert.Contains("text EnergyWarning:", cap);
            Assert.Contains("button BuildTurret1 not interactable", cap);
            Assert.Contains("button BuildEnergy interactable", cap);
            Assert.Contains("part GridPart_Empty at 0.00,-3.60", cap);
            Assert.Equal(2, SpaceStation.instance.Turrets.Length);

            string raised = Play.More("send ShipBuilder SelectEnergy", "wait 0.1", "show");
            Assert.Contains("part GridPart_Energy at 0.00,-3.60", raised);
            Assert.DoesNotContain("EnergyWarning", raised);
        }

        [Fact]
        public void LosingAnEnergyModuleDestroysTheNearestPartsOverTheCap()
        {
            Play.Game("wait 0.9");
            Build("-3.1 -1.8", "Energy");
            foreach (string cell in new[] { "0 3.6", "3.1 1.8", "3.1 -1.8", "0 -3.6" })
                Build(cell, "Turret1");
            Assert.Equal(4, SpaceStation.instance.Turrets.Length);

            // Losing the module removes one turret. The turret at (0, -3.6) is 3.58 from the lost
            // module, while the others are 6.2 or more, so it is the nearest.
            string lost = Play.More("send Energy(Clone) ReceiveDamage 1000", "wait 4", "show");
            Assert.Contains("part GridPart_Energy at -3.10,-1.80 empty", lost);
            Assert.Contains("part GridPart_Turret1 at 0.00,-3.60 empty", lost);
            foreach (string cell in new[] { "0.00,3.60", "3.10,1.80", "3.10,-1.80" })
                Assert.Contains("part GridPart_Turret1 at " + cell + " hp", lost);
        }

        [Fact]
        public void PartsCutOffFromTheCoreSelfDestructAndBareCellsGo()
        {
            Play.Game("wait 0.9");
            Build("0 3.6", "Turret2");
            Build("0 7.2", "Turret1");

            // Destroying the inner Turret2 cuts the outer Turret1 off from the core. It
            // self-destructs, and its bare neighbour cells go too, leaving the core and its first
            // six cells: seven parts.
            string cut = Play.More("send Turret2(Clone) ReceiveDamage 1000", "wait 4", "show");
            Assert.Empty(SpaceStation.instance.Turrets);
            Assert.Contains("part GridPart_Turret2 at 0.00,3.60 empty", cut);
            Assert.DoesNotContain("at 0.00,7.20", cut);
            Assert.DoesNotContain("at 3.10,5.40", cut);
            Assert.Equal(7, Count(cut, "part "));
        }

        [Fact]
        public void SlidersAreForcedToZeroWhileTheBankIsTooLow()
        {
            Play.Game("wait 0.9");
            Build("0 3.6", "Turret1");
            Build("0 -3.6", "Shield");
            string set = Play.More("slider FirePowerSlider 50", "slider ShieldSlider 50", "slider RotationStick 8", "show");
            Assert.Contains("slider FirePowerSlider 50.00", set);
            Assert.Contains("slider ShieldSlider 50.00", set);
            Assert.Contains("slider RotationStick 8.00", set);

            // Leaves 5 energy. Within 0.1 s both sliders are forced to 0 and disabled, the stick
            // drops to 0, and the turret boost returns to 1.
            EnergyBank.instance.UseEnergy(EnergyBank.instance.Energy - 5);
            string low = Play.More("wait 0.1", "show");
            Assert.Contains("slider FirePowerSlider 0.00 disabled", low);
            Assert.Contains("slider ShieldSlider 0.00 disabled", low);
            Assert.Contains("slider RotationStick 0.00", low);
            Assert.Equal(1f, SpaceStation.instance.Turrets[0].BoostFactor);
        }
    }
}
