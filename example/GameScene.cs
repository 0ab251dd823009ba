// The example host, playing Unity's part: the "Game" scene, built in code with the game's classes.
// Prefab roots sit under the inactive "Prefabs" object; every collider has a parent; layers: 8 grid
// cells' mouse colliders (tagged "grid"), 10 enemy ships, 11 station parts.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>ExpandGrid's six offsets, in Connection1..6 order.</summary>
        private static readonly Vector3[] _Sides =
        {
            new Vector3(0, 0, 3.6f), new Vector3(3.1f, 0, 1.8f), new Vector3(3.1f, 0, -1.8f),
            new Vector3(0, 0, -3.6f), new Vector3(-3.1f, 0, -1.8f), new Vector3(-3.1f, 0, 1.8f),
        };
        /// <summary>
        /// Set in BuildGame and read by MakeCell, MakePart, MakeShip and MakeWave, so each must be
        /// assigned before the first helper that reads it runs; the helpers store whatever
        /// reference the field holds at that moment.
        /// </summary>
        private static Transform _Prefabs, _Flames, _Explosion;
        /// <summary>
        /// Filled by MakeGUIPrefabs, except _NewGrid, which BuildGame sets before the first
        /// MakeCell call so every cell gets the same template.
        /// </summary>
        private static GameObject _PartGUI, _ShipGUI, _WaveGUI, _NewGrid;
        private static Material _Unselected, _Selected;

        /// <summary>
        /// Builds the "Game" scene in an order the helpers depend on: the Prefabs root, effect
        /// templates, materials and GUI templates come before any cell, part, turret or ship that
        /// stores references to them.
        /// </summary>
        private static void BuildGame()
        {
            // Created first, so the pool awakes before the parts that spawn their GUI from it.
            Make<F3DPool>("F3DPool");
            Make<F3DTime>("F3DTime");
            GameObject cameraObject = Make("Main Camera");
            cameraObject.tag = "MainCamera";
            // The camera sits 20 above the origin and is rotated 90 degrees about x to look
            // straight down, so the XZ plane is the play field; Player's "mouse x z" projects the
            // point (x, 0, z) through this camera.
            cameraObject.transform.position = new Vector3(0, 20, 0);
            cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<CameraZoom>();

            AudioHandler audio = Make<AudioHandler>("AudioHandler");
            audio.gameObject.AddComponent<AudioSource>();
            // Ten slots indexed by the AudioClips numeric value; for i = 7 and 8, which no member
            // names, the enum's ToString yields "7" and "8", so those placeholder clips are named
            // by number.
            audio.Clips = new AudioClip[10];
            for (int i = 0; i < audio.Clips.Length; i++)
                audio.Clips[i] = Clip(((AudioHandler.AudioClips)i).ToString());
            Make<GameStatistics>("GameStatistics");

            _Prefabs = Make("Prefabs").transform;
            // Deactivated before any template is parented to it, so every template below is
            // inactive in the hierarchy from creation and takes no part in frames until a copy is
            // made elsewhere.
            _Prefabs.gameObject.SetActive(false);
            TurretFXController fx = Make<TurretFXController>("TurretFXController");
            // TurretFXController.Fire looks up WeaponFire on the spawned copy, and FireBeam and
            // FireProjectile cast it to F3DBeam and F3DProjectile, so each template carries the
            // matching component; Lightning reuses F3DBeam.
            fx.ProjectilePrefab = Make<F3DProjectile>("Projectile", _Prefabs).transform;
            fx.BeamPrefab = Make<F3DBeam>("Beam", _Prefabs).transform;
            fx.LightningPrefab = Make<F3DBeam>("Lightning", _Prefabs).transform;
            // Flames and Explosion are single templates that MakePart and MakeShip give to every
            // part and ship.
            _Flames = Make<ParticleSystem>("Flames", _Prefabs).transform;
            _Explosion = Make<ParticleSystem>("Explosion", _Prefabs).transform;
            _NewGrid = Make("NewGrid", _Prefabs);
            // A cell's mouse collider renderer starts with _Unselected; Player's "show" prints
            // "highlight" only when that renderer holds the cell's GridSelected material.
            _Unselected = new Material { color = Color.grey };
            _Selected = new Material { color = Color.green };
            // Needs _Prefabs, and must run before MakePart and MakeWave, which read _PartGUI and
            // _WaveGUI.
            MakeGUIPrefabs();

            // The station's controls and read-outs.
            Transform canvas = Make("Canvas").transform;
            SpaceStation station = Make<SpaceStation>("SpaceStation");
            station.ComponentMaintenanceCost = 2;
            station.FirePowerSlider = MakeSlider("FirePowerSlider", canvas, 0, 100);
            station.ShieldSlider = MakeSlider("ShieldSlider", canvas, 0, 100);
            // The rotation stick is centred on 0 with a range of -10 to 10, and SliderSnapBack
            // sits on the same object.
            station.RotationStick = MakeSlider("RotationStick", canvas, -10, 10);
            station.RotationStick.gameObject.AddComponent<SliderSnapBack>();
            station.EnergyText = MakeText("EnergyWarning", canvas, "Energy limit: build an energy module.").gameObject;
            station.EMP = Make("EMP", _Prefabs).transform;
            // EnergyBank shares the SpaceStation object, so its text and sliders live on the
            // canvas beside the station's own controls.
            EnergyBank bank = station.gameObject.AddComponent<EnergyBank>();
            bank.EnergyText = MakeText("EnergyText", canvas, "");
            bank.EnergySlider = MakeSlider("EnergySlider", canvas, 0, 1);
            bank.EnergySliderTransparent = MakeSlider("EnergySliderTransparent", canvas, 0, 1);

            // The core cell, and two copies of the cell prefab that name each other.
            GridBehaviour cellA = MakeCell("GridPart", _Prefabs), cellB = MakeCell("GridPart", _Prefabs);
            cellA.GirdPart = cellB.gameObject;
            cellB.GirdPart = cellA.gameObject;
            // Unlike the two templates, the core cell is parented to the station, so it is live
            // and is what Player's "show" lists through GetComponentsInChildren; eGridType.Main
            // sets it apart from the "GridPart" cells.
            GridBehaviour coreCell = MakeCell("Core", station.transform);
            coreCell.GridType = eGridType.Main;
            coreCell.GirdPart = cellA.gameObject;
            // The core gets 1000 hitpoints, build cost 0 and a hull radius of 2, with its Hull
            // collider added as a child of the core cell.
            Core core = MakePart<Core>(coreCell.gameObject, 1000, 0, 2);
            core.CoreIntegrityText = MakeText("CoreIntegrityText", canvas, "");

            // Station modules.
            Turret turret1 = MakeTurret("Turret1", eFXType.Projectile, 200, 25, 15, 0);
            Turret turret2 = MakeTurret("Turret2", eFXType.Beam, 300, 15, 0, 15);
            Turret turret3 = MakeTurret("Turret3", eFXType.LightningGun, 350, 20, 25, 0);
            Energy energy = MakePart<Energy>(Make("Energy", _Prefabs), 150, 250, 1.2f);
            Shield shield = MakePart<Shield>(Make("Shield", _Prefabs), 200, 300, 6);
            // MakePart creates the Hull collider before anything else, so child 0 is that radius-6
            // hull; ForceField must be added after it or GetChild(0) would return the wrong
            // object.
            shield.DamageCollider = shield.transform.GetChild(0).GetComponent<SphereCollider>();
            shield.ForceField = Make("ForceField", shield.transform).transform;
            shield.ForceField.localScale = new Vector3(12, 12, 12);

            // Updated before ShipBuilder, so the build panel follows a click in the same frame.
            MouseSelector selector = Make<MouseSelector>("MouseSelector");
            selector.RepairIcon = Make<Image>("RepairIcon", selector.transform);
            ShipBuilder builder = Make<ShipBuilder>("ShipBuilder");
            builder.BuildPanel = Make("BuildPanel", builder.transform);
            ShipComponent[] modules = { turret1, turret2, turret3, energy, shield };
            foreach (ShipComponent module in modules)
                Wire(builder, module.name, MakeBuildItem(builder.BuildPanel.transform, module));

            LevelScore score = Make<LevelScore>("LevelScore");
            Transform panel = Make("LevelScorePanel", score.transform).transform;
            score.LevelScorePanelVisual = panel.gameObject;
            // Each name is both the Text object's name and the LevelScore public field it is
            // written to; a missing field makes Wire throw.
            foreach (string text in new[] { "InfoText", "Score", "HealthBonus", "SizeBonus", "EnergyBonus", "TotalScore" })
                Wire(score, text, MakeText(text, panel, ""));
            score.ContinueButton = Make<Button>("ContinueButton", panel).gameObject;
            score.RestartButton = Make<Button>("RestartButton", panel).gameObject;
            // Both buttons start hidden on a visible panel.
            score.ContinueButton.SetActive(false);
            score.RestartButton.SetActive(false);

            // Level 1: a projectile ship and a beam ship. Level 2: a smart lightning ship, and a
            // ship that keeps out of beam turrets.
            Wave wave1 = MakeWave("Wave1");
            // Ship x is a local offset inside the wave, so these two fly 8 apart wherever the wave
            // is spawned.
            MakeShip("ProjectileShip", wave1, -4, eFXType.Projectile);
            MakeShip("BeamShip", wave1, 4, eFXType.Beam);
            Wave wave2 = MakeWave("Wave2");
            MakeShip("LightningShip", wave2, 0, eFXType.LightningGun).SmartTargeting = true;
            Wave wave3 = MakeWave("Wave3");
            // MakeShip has already created an empty AvoidTurrets list, so Add works here; it holds
            // the Turret2 template, not a built copy.
            MakeShip("AvoidingShip", wave3, 0, eFXType.Projectile).AvoidTurrets.Add(turret2);

            Game game = Make<Game>("Game");
            game.LevelScore = score;
            // Level 0 spawns wave1 and level 1 spawns wave2 and wave3 together. Game.StartLevel
            // places each copy at SpawnDistance (80) in a random direction, and Game.Update ends
            // the game after level index 1 (Levels.Count - 1).
            game.Levels = new List<Game.Level>
            {
                new Game.Level { Waves = new List<Wave> { wave1 } },
                new Game.Level { Waves = new List<Wave> { wave2, wave3 } },
            };
        }

        private static void MakeGUIPrefabs()
        {
            // A part's health bar: the root is what the part shows and hides, its child the bar.
            _PartGUI = Make("PartGUI", _Prefabs);
            HealthBar bar = Make<HealthBar>("PartHealthBar", _PartGUI.transform);
            bar.HealthBarMain = MakeSlider("PartHealth", bar.transform, 0, 1);
            bar.HealthBarRepair = MakeSlider("PartRepair", bar.transform, 0, 1);
            bar.RepairImage = Make<Image>("RepairBlink", bar.transform);

            EnemyGUI shipGUI = Make<EnemyGUI>("ShipGUI", _Prefabs);
            shipGUI.HoverGraphic = Make("HoverGraphic", shipGUI.transform);
            shipGUI.TargetGraphic = Make("TargetGraphic", shipGUI.transform);
            shipGUI.HealthBar = Make<HealthBar>("ShipHealthBar", shipGUI.transform);
            // The ship bar has only a main slider; unlike the part bar, it has no repair slider or
            // blink image.
            shipGUI.HealthBar.HealthBarMain = MakeSlider("ShipHealth", shipGUI.HealthBar.transform, 0, 1);
            _ShipGUI = shipGUI.gameObject;

            _WaveGUI = Make<WaveGUI>("WaveGUI", _Prefabs).gameObject;
            // The faction image and ETA text are unreferenced children under the WaveGUI template.
            Make<Image>("WaveFaction", _WaveGUI.transform);
            MakeText("WaveETA", _WaveGUI.transform, "");
        }

        private static GridBehaviour MakeCell(string name, Transform parent)
        {
            GridBehaviour cell = Make<GridBehaviour>(name, parent);
            cell.newGameObject = _NewGrid;
            cell.GridUnselected = _Unselected;
            cell.GridSelected = _Selected;
            // This is the layer 8 sphere of radius 1.5 that mouse picking hits, tagged "grid".
            cell.MouseCollider = MakeCollider("MouseCollider", cell.transform, 8, 1.5f).gameObject;
            cell.MouseCollider.tag = "grid";
            cell.MouseCollider.AddComponent<Renderer>().sharedMaterial = _Unselected;
            // ConnectionCheck1..6 and ConnectionVisual1..6 are wired by field name, as a scene file does.
            for (int i = 1; i <= 6; i++)
            {
                // The sides are indexed from i - 1; for i = 2, ConnectionCheck2 sits at (3.1, 1.8)
                // and ConnectionVisual2 halfway at (1.55, 0.9).
                Vector3 side = _Sides[i - 1];
                Wire(cell, "ConnectionCheck" + i, Make("ConnectionCheck" + i, cell.transform, side.x, side.z));
                GameObject visual = Make("ConnectionVisual" + i, cell.transform, side.x / 2, side.z / 2);
                // Visuals start inactive, and Player counts only active ConnectionVisual children
                // as links, so a new cell shows "links 0".
                visual.SetActive(false);
                Wire(cell, "ConnectionVisual" + i, visual);
            }
            return cell;
        }

        private static void Wire(Object owner, string field, Object value)
        {
            // GetField with no binding flags finds only public fields; an unknown name yields null
            // and a NullReferenceException, and a value of the wrong type makes SetValue throw.
            owner.GetType().GetField(field).SetValue(owner, value);
        }

        /// <summary>
        /// Adds a ship component to the object, with its hull collider on layer 11 as a child.
        /// </summary>
        private static T MakePart<T>(GameObject go, int hitpoints, int cost, float hullRadius) where T : ShipComponent, new()
        {
            // The hull is created before the component is added, so it is always the object's
            // first child.
            MakeCollider("Hull", go.transform, 11, hullRadius);
            T part = go.AddComponent<T>();
            part.MaxHitpoints = hitpoints;
            part.BuildCost = cost;
            part.DestructionExplosion = _Explosion;
            part.Flames = _Flames;
            part.DestructionAudioClip = Clip("PartExplosion");
            part.ShipComponentGUIPrefab = _PartGUI;
            return part;
        }

        private static Turret MakeTurret(string name, eFXType type, int cost, float range, float projectileDPS, float beamDPS)
        {
            // Every turret has 150 hitpoints and a hull radius of 1.2; only the cost and weapon
            // values differ.
            Turret turret = MakePart<Turret>(Make(name, _Prefabs), 150, cost, 1.2f);
            turret.TurretType = type;
            turret.Range = range;
            turret.ProjectileDPS = projectileDPS;
            turret.BeamDPS = beamDPS;
            turret.Barrels = Make("Barrels", turret.transform).transform;
            // The socket is 1.5 forward under Barrels, so it moves and turns with the barrels;
            // weapon effects spawn at its position and rotation.
            turret.TurretSockets = new[] { Make("Socket", turret.Barrels, 0, 1.5f).transform };
            turret.RangeCircle = Make("RangeCircle", turret.transform).transform;
            turret.RangeCircle.gameObject.AddComponent<Renderer>();
            return turret;
        }

        /// <summary>
        /// The build button "Build" + the module's name; the module's name is also its eGridType.
        /// </summary>
        private static BuildItem MakeBuildItem(Transform panel, ShipComponent module)
        {
            // The name comes out as "Build" + name, for example "BuildTurret2".
            BuildItem item = Make<BuildItem>("Build" + module.name, panel);
            // Enum.Parse throws ArgumentException when no eGridType member has the module's exact
            // name.
            item.Type = (eGridType)System.Enum.Parse(typeof(eGridType), module.name);
            item.Prefab = module.gameObject;
            item.BuildButton = item.gameObject.AddComponent<Button>();
            item.BuildButtonImage = item.gameObject.AddComponent<Image>();
            item.BuildButtonSprites = new[] { new Sprite(), new Sprite() };
            item.BuildLabel = MakeText(item.name + "Label", item.transform, "");
            // The label colour is opaque cyan (0, 1, 1, 1).
            item.BuildLabel.color = new Color(0, 1, 1, 1);
            return item;
        }

        private static Wave MakeWave(string name)
        {
            Wave wave = Make<Wave>(name, _Prefabs);
            // Game.StartLevel multiplies SpawnDistance by a unit direction to place the wave's
            // copy.
            wave.SpawnDistance = 80;
            wave.ApproachVelocity = 20;
            wave.AttackDistance = 15;
            wave.WaveGUIPrefab = _WaveGUI;
            wave.Faction = new Sprite();
            return wave;
        }

        private static EnemyShip MakeShip(string name, Wave wave, float x, eFXType weapon)
        {
            // The ship is placed at local (x, 0, 0) under the wave, so it moves with the wave.
            EnemyShip ship = Make<EnemyShip>(name, wave.transform, x, 0);
            // The hull is on layer 10, the layer the station's weapons are aimed at.
            MakeCollider("Hull", ship.transform, 10, 1.5f);
            // The socket is 2 forward of the ship's centre.
            ship.TurretSockets = new[] { Make("Socket", ship.transform, 0, 2).transform };
            ship.TurretFXType = weapon;
            ship.MaxHitpoints = 200;
            ship.ProjectileDPS = 10;
            ship.BeamDPS = 8;
            ship.DestructionExplosion = _Explosion;
            ship.DestructionAudioClip = Clip("ShipExplosion");
            ship.Flames = _Flames;
            ship.EnemyGUIPrefab = _ShipGUI;
            ship.AvoidTurrets = new List<Turret>();
            return ship;
        }
    }
}
