/*
 * Drives whole games through text command scripts and checks the text that comes back, along with
 * a few static singletons and the main camera. Each test begins with Play.Game or Play.Menu and
 * goes on with Play.More, so later calls in a test act on the state the earlier ones left. The
 * helpers Build and KillLevelOne bundle such command sequences. Nums pulls the numbers out of one
 * printed line, so assertions can pick positions, hitpoints or slider values by index.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        /// <summary>
        /// Takes the first output line that starts with prefix and drops the prefix, so digits in a
        /// name like Turret1 are not counted. It then parses every signed decimal in the rest with
        /// the invariant culture. A line such as "part X at 0.00,-3.60 hp 80.00" gives [0, -3.6,
        /// 80], so index 2 is the third number. First throws when no line matches, which fails the
        /// test.
        /// </summary>
        private static float[] Nums(string output, string prefix)
        {
            string line = output.Split('\n').First(l => l.StartsWith(prefix));
            return Regex.Matches(line.Substring(prefix.Length), @"-?\d+(\.\d+)?")
                .Select(m => float.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Places item at grid point x, z: a half-second wait, a click there, the builder message
        /// for item, then a move to 30 30 and a second click. It returns the text of the whole
        /// sequence, which one test joins with a later show.
        /// </summary>
        private static string Build(string x, string z, string item)
        {
            return Play.More("wait 0.5", "mouse " + x + " " + z, "click", "send ShipBuilder " + item, "mouse 30 30", "click");
        }

        /// <summary>
        /// Sends 999 damage to each of the two ships, well above the 200 hitpoints the
        /// ProjectileShip shows elsewhere; most callers ignore the returned text.
        /// </summary>
        private static string KillLevelOne()
        {
            return Play.More("send ProjectileShip ReceiveDamage 999", "send BeamShip ReceiveDamage 999");
        }

        [Fact]
        public void EnemyShipsCloseInAndDamageTheStation()
        {
            string start = Play.Game("show");
            string o = Play.More("wait 9", "show");
            // The BeamShip's second number starts above 50. After 9 s, both ships must be within
            // 15 of the origin on their first two numbers, and the Core's third number must have
            // dropped below 1000.
            Assert.True(Nums(start, "ship BeamShip")[1] > 50);
            foreach (string ship in new[] { "ship BeamShip", "ship ProjectileShip" })
            {
                float[] n = Nums(o, ship);
                Assert.True(new Vector2(n[0], n[1]).magnitude < 15);
            }
            Assert.True(Nums(o, "part Core")[2] < 1000);
        }

        [Fact]
        public void TurretShootsDownShipInRangeAndItsRangeCircleFades()
        {
            Play.Game();
            // The range circle is checked twice: active right after the turret is placed, then
            // inactive 2 s later.
            Assert.Contains("RangeCircle active", Build("0", "3.6", "SelectTurret3") + Play.More("show RangeCircle"));
            Assert.Contains("RangeCircle inactive", Play.More("wait 2", "show RangeCircle"));
            // Twelve more seconds must see the ProjectileShip gone with its explosion listed, and
            // the score of 10 stands for that single kill.
            string o = Play.More("wait 12", "show");
            Assert.DoesNotContain("ship ProjectileShip", o);
            Assert.Contains("ShipExplosion", o);
            Assert.Equal(10, GameStatistics.instance.Score);
        }

        [Fact]
        public void HoveredShipShowsRingAndHealthAndAClickTargetsIt()
        {
            // At 3.3 s the mouse sits over the ProjectileShip, so its show line must end in hover
            // and its health slider must read full, 1.00.
            string o = Play.Game("wait 3.3", "mouse -3.8 18.6", "wait 0.1", "show", "show HoverGraphic");
            Assert.Contains("ProjectileShip", o.Split('\n').First(l => l.EndsWith(" hover")));
            Assert.Contains("slider ShipHealth 1.00", o);
            Assert.Contains("HoverGraphic active", o);
            o = Play.More("click", "mouse 30 30", "wait 0.1", "show", "show TargetGraphic");
            Assert.Contains("hp 200.00 target", o);
            Assert.Contains("TargetGraphic active", o);
            Assert.Contains("slider ShipHealth", o);
            // Clicking a grid cell and then at 30 30 must leave the ship targeted and show no
            // BuildTurret1. The next bare click then clears both the target and its health slider.
            o = Play.More("mouse 0 -3.6", "click", "mouse 30 30", "click", "show");
            Assert.Contains("hp 200.00 target", o);
            Assert.DoesNotContain("BuildTurret1", o);
            o = Play.More("click", "show");
            Assert.DoesNotContain("target", o);
            Assert.DoesNotContain("ShipHealth", o);
        }

        [Fact]
        public void ClickingDamagedPartRepairsItForEnergy()
        {
            Play.Game();
            Build("0", "-3.6", "SelectTurret1");
            string o = Play.More("send Turret1(Clone) ReceiveDamage 100", "mouse 0 -3.6", "wait 0.1", "show");
            // With the mouse over the part hit for 100, the transparent energy slider must read
            // 0.10 above the plain one, to two decimal places.
            Assert.Equal(0.10f, Nums(o, "slider EnergySliderTransparent")[0] - Nums(o, "slider EnergySlider")[0], 2);
            float energy = EnergyBank.instance.Energy;
            o = Play.More("click", "show");
            Assert.Contains("sounds RepairStart", o);
            Assert.Contains("slider PartRepair 1.00", o);
            // Turret1 holds 150 hitpoints, so 100 damage leaves 50 at the click; 7 s later it is
            // back to 150 and the repair slider is gone.
            Assert.Equal(50, Nums(o, "part GridPart_Turret1")[2]);
            o = Play.More("mouse 30 30", "wait 7", "show");
            Assert.Equal(150, Nums(o, "part GridPart_Turret1")[2]);
            Assert.DoesNotContain("PartRepair", o);
            // 20 per second recharge for 7 s, less 100 for the repair
            Assert.InRange(EnergyBank.instance.Energy - energy, 140 - 100 - 2, 140 - 100 + 2);
        }

        [Fact]
        public void PartHitBelowHalfHealthStartsFlames()
        {
            Play.Game();
            Build("0", "-3.6", "SelectTurret1");
            string o = Play.More("send Turret1(Clone) ReceiveDamage 70", "show", "show Flames(Clone)");
            // 150 less 70 leaves 80, not below half of 150, so there are no flames yet. Ten more
            // makes 70, below 75, and flames appear at the part's spot 0, -3.6.
            Assert.Equal(80, Nums(o, "part GridPart_Turret1")[2]);
            Assert.Contains("no object Flames(Clone)", o);
            o = Play.More("send Turret1(Clone) ReceiveDamage 10", "show Flames(Clone)");
            Assert.Contains("Flames(Clone) active at 0.00,0.00,-3.60", o);
        }

        [Fact]
        public void ClearedLevelPausesAndContinueStartsTheNextLevel()
        {
            Play.Game("mouse 0 -3.6", "click");
            EnergyBank.instance.UseEnergy(500);
            // After a click at 0, -3.6, 500 energy spent and both kills, the build buttons and
            // waves must be gone. Energy must then stay exactly the same through a 10.5 s wait.
            string o = KillLevelOne() + Play.More("wait 1", "show");
            Assert.DoesNotContain("button BuildTurret1", o);
            Assert.DoesNotContain("wave ", o);
            float energy = EnergyBank.instance.Energy;
            o = Play.More("wait 10.5", "show");
            Assert.Equal(energy, EnergyBank.instance.Energy);
            Assert.Contains("text InfoText: Level completed.", o);
            // Continue clears the message and brings in two waves at once, Wave2 and Wave3.
            o = Play.More("send LevelScore OnContinueButtonPressed", "show");
            Assert.DoesNotContain("InfoText", o);
            Assert.Contains("wave Wave2(Clone)", o);
            Assert.Contains("wave Wave3(Clone)", o);
        }

        [Fact]
        public void LostCoreShowsToastAndRestartReloadsTheGame()
        {
            // 2000 damage is twice the Core's 1000, so after 2 s the toast text is up while the
            // end message only shows 9.5 s later.
            string o = Play.Game("send Core ReceiveDamage 2000", "wait 2", "show");
            Assert.Contains("text CoreIntegrityText: TOAST!", o);
            Assert.DoesNotContain("InfoText", o);
            o = Play.More("wait 9.5", "show");
            Assert.Contains("text InfoText: You fought bravely to the end.", o);
            Assert.Contains("button RestartButton interactable", o);
            Assert.DoesNotContain("ContinueButton", o);
            o = Play.More("send LevelScore OnRestartButtonPressed", "wait 0.1", "show");
            Assert.Contains("text CoreIntegrityText: 1000", o);
            Assert.Contains("wave Wave1(Clone)", o);
            Assert.DoesNotContain("InfoText", o);
        }

        [Fact]
        public void WheelZoomsOutAndBackInToFollowCloseShips()
        {
            Play.Game("wait 1");
            // The height must be 20 at the start, 200 within 1.2 s of scrolling down, and between
            // 25 and 100 after 1.5 s of scrolling back up.
            Assert.Equal(20, Camera.main.transform.position.y, 1);
            Play.More("scroll -1", "wait 1.2");
            Assert.Equal(200, Camera.main.transform.position.y, 1);
            Play.More("scroll 1", "wait 1.5");
            Assert.InRange(Camera.main.transform.position.y, 25, 100);
        }

        [Fact]
        public void MenuWidgetsDragSpinAndScroll()
        {
            // Both shows land in one output, so it holds 50 before and 57 after a 0.1 drag; drags
            // to 5 and -5 end at 100 and 0.
            string o = Play.Menu("show", "mouse 0 0", "send SliderHandler OnBeginDrag", "mouse 0.1 0", "send SliderHandler OnDrag", "show");
            Assert.Contains("text SliderValue: 50", o);
            Assert.Contains("text SliderValue: 57", o);
            Assert.Contains("text SliderValue: 100", Play.More("mouse 5 0", "send SliderHandler OnDrag", "show"));
            Assert.Contains("text SliderValue: 0", Play.More("mouse -5 0", "send SliderHandler OnDrag", "show"));
            string a = Play.More("show RotateMe", "show HologramMaterial");
            o = Play.More("wait 1", "show RotateMe", "show HologramMaterial");
            // 25 degrees and 30 frames of 0.01 per second
            Assert.Equal(Nums(a, "RotateMe active")[4] + 25, Nums(o, "RotateMe active")[4], 1);
            // Indexes 4 and 10 pick one number out of each printed line; only their change over
            // the one-second wait is checked.
            Assert.Equal(Nums(a, "HologramMaterial active")[10] + 0.3f, Nums(o, "HologramMaterial active")[10], 2);
        }

        [Fact]
        public void ZeroHitpointsSurviveAndBelowZeroDestroys()
        {
            Play.Game();
            Build("0", "-3.6", "SelectTurret1");
            string o = Play.More("send Turret1(Clone) ReceiveDamage 150", "send ProjectileShip ReceiveDamage 200", "wait 2", "show");
            // Damage that lands exactly on zero leaves both the part and the ship at 0 hitpoints
            // with no explosion. Then 0.01 more destroys each, empties the cell and scores the
            // ship's 10.
            Assert.Equal(0, Nums(o, "part GridPart_Turret1")[2]);
            Assert.Equal(0, Nums(o, "ship ProjectileShip")[2]);
            Assert.DoesNotContain("Explosion", o);
            o = Play.More("send Turret1(Clone) ReceiveDamage 0.01", "send ProjectileShip ReceiveDamage 0.01", "wait 1.5", "show", "show Explosion(Clone)");
            Assert.Contains("part GridPart_Turret1 at 0.00,-3.60 empty", o);
            Assert.DoesNotContain("ship ProjectileShip", o);
            Assert.Contains("ShipExplosion, PartExplosion", o);
            Assert.Contains("Explosion(Clone) active", o);
            Assert.Equal(10, GameStatistics.instance.Score);
        }

        [Fact]
        public void RepairShortOfEnergyEndsPartial()
        {
            Play.Game("send Core ReceiveDamage 900");
            EnergyBank.instance.UseEnergy(999);
            // The Core is left at 100 and the bank is drained by 999. The repair must be over
            // before 7.2 s and stop partway, with the Core between 120 and 300.
            string o = Play.More("mouse 0 0", "click", "mouse 30 30", "wait 7.2", "show");
            Assert.DoesNotContain("PartRepair", o);
            Assert.InRange(Nums(o, "part Core")[2], 120, 300);
        }

        [Fact]
        public void ScorePanelAddsHealthThenSizeThenEnergyThenSubmits()
        {
            Play.Game("send Core ReceiveDamage 300");
            KillLevelOne();
            // Core damage of 300 leaves 700. The total must read 720 at 6.5 s, 730 three seconds
            // on and 1730 after 2.5 s more. Only that last step submits the score and offers
            // Continue without Restart.
            string o = Play.More("wait 6.5", "show");
            Assert.Contains("text TotalScore: 720", o);
            Assert.Contains("text SizeBonus:", o);
            Assert.DoesNotContain("EnergyBonus", o);
            o = Play.More("wait 3", "show");
            Assert.Contains("text TotalScore: 730", o);
            Assert.Contains("text EnergyBonus:", o);
            Assert.DoesNotContain("call", o);
            Assert.DoesNotContain("Button", o);
            o = Play.More("wait 2.5", "show");
            Assert.Contains("text TotalScore: 1730", o);
            Assert.Contains("call kongregate.stats.submit(Score, 1730)", o);
            Assert.Contains("button ContinueButton interactable", o);
            Assert.DoesNotContain("RestartButton", o);
        }

        [Fact]
        public void LastLevelEndsInVictoryWithRestartOnly()
        {
            Play.Game();
            KillLevelOne();
            // Waiting 11.5 s and then pressing Continue reaches the next level, whose
            // LightningShip and AvoidingShip are killed the same way.
            Play.More("wait 11.5", "send LevelScore OnContinueButtonPressed", "send LightningShip ReceiveDamage 999", "send AvoidingShip ReceiveDamage 999");
            string o = Play.More("wait 11.5", "show");
            Assert.Contains("text InfoText: You rule the universe!!!", o);
            Assert.Contains("Victory", o);
            Assert.Contains("button RestartButton interactable", o);
            Assert.DoesNotContain("ContinueButton", o);
        }

        [Fact]
        public void TurretTakesTheStationTargetOverANearerShip()
        {
            Play.Game();
            Build("3.1", "1.8", "SelectTurret3");
            // After 2.5 s a click at -3.8, 21.5 is made. Four seconds later the ProjectileShip
            // must carry the target mark and be below 150, while the BeamShip keeps 190 or more.
            string o = Play.More("wait 2.5", "mouse -3.8 21.5", "click", "wait 4", "show");
            Assert.EndsWith("target", o.Split('\n').First(l => l.StartsWith("ship ProjectileShip")));
            Assert.True(Nums(o, "ship ProjectileShip")[2] < 150);
            Assert.True(Nums(o, "ship BeamShip")[2] >= 190);
        }

        [Fact]
        public void SmartShipTargetsTheEnergyModuleInSight()
        {
            Play.Game();
            Build("3.1", "-1.8", "SelectEnergy");
            Build("0", "3.6", "SelectTurret1");
            KillLevelOne();
            // With an energy module at 3.1, -1.8 and a turret at 0, 3.6, ten seconds into the next
            // level the module must be below 130 while the turret stays at 150.
            string o = Play.More("wait 11.5", "send LevelScore OnContinueButtonPressed", "wait 10", "show");
            Assert.True(Nums(o, "part GridPart_Energy")[2] < 130);
            Assert.Equal(150, Nums(o, "part GridPart_Turret1")[2]);
        }

        [Fact]
        public void ReusedBeamDamagesOnlyForItsNewOwner()
        {
            // The beam ship's beam goes back to the pool when it dies, and the beam turret reuses it.
            Play.Game("wait 5", "send BeamShip ReceiveDamage 999");
            Build("0", "3.6", "SelectTurret2");
            // Two one-second samples: the drop between them is one second of beam damage.
            float before = Nums(Play.More("wait 1", "show"), "ship ProjectileShip")[2];
            float after = Nums(Play.More("wait 1", "show"), "ship ProjectileShip")[2];
            // Turret2's beam deals 15 per second.
            Assert.Equal(15, before - after, 0);
        }
    }
}
