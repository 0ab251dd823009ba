// The example host, playing Unity's part: it builds the scenes in code, wired as the scene files
// would wire them, with blank placeholders for art and sound. This file: helpers and "MainMenu".
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// These names are what Application.LoadLevel looks up. Player.Start loads "MainMenu", and
        /// "Game" is built only when it is loaded.
        /// </summary>
        public static void Register()
        {
            Application.RegisterScene("MainMenu", BuildMainMenu);
            Application.RegisterScene("Game", BuildGame);
        }

        private static void BuildMainMenu()
        {
            // The camera is placed at z -10 and tagged MainCamera, so Camera.main, which the mouse
            // command uses, finds it in this scene.
            Camera camera = Make<Camera>("MMCamera", null, 0, -10);
            camera.gameObject.tag = "MainCamera";
            MainMenu_Controller controller = Make<MainMenu_Controller>("MainMenu");
            controller.MMCamera = camera;
            controller.CameraCenter = Make("CameraCenter");
            // CameraTargets and InfoPanels are parallel three-slot arrays. Target 1 is at (0, 0)
            // and targets 2 and 3 at x 10 and -10 with z 5.
            controller.CameraTargets = new GameObject[3];
            controller.InfoPanels = new GameObject[3];
            string[] infos = { "Defend the space station.", "Build turrets, shields and energy on the grid.", "Survive every wave." };
            float[] targetX = { 0, 10, -10 };
            for (int i = 0; i < 3; i++)
            {
                controller.CameraTargets[i] = Make("CameraTarget" + (i + 1), null, targetX[i], i == 0 ? 0 : 5);
                controller.InfoPanels[i] = MakeText("InfoPanel" + (i + 1), null, infos[i]).gameObject;
            }
            // Info and Play are made but not given to the controller, so they can be reached only
            // by name.
            Make<Button>("Info", null);
            controller.next = Make<Button>("Next", null).transform;
            controller.previous = Make<Button>("Previous", null).transform;
            Make<Button>("Play", null);

            Make<RotateMe>("RotateMe", null, 0, 10);
            Make<HologramMaterial>("HologramMaterial", null, 5, 10).gameObject.AddComponent<Renderer>();
            SliderHandler handler = Make<SliderHandler>("SliderHandler");
            handler.StartValue = 50;
            MakeText("SliderValue", handler.transform, "");
        }

        private static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            // SetParent with false keeps local values. The localPosition below is therefore
            // relative to the parent, or the world position when there is no parent.
            if (parent)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, 0, z);
            return go;
        }

        private static T Make<T>(string name, Transform parent = null, float x = 0, float z = 0) where T : Component, new()
        {
            return Make(name, parent, x, z).AddComponent<T>();
        }

        private static Text MakeText(string name, Transform parent, string text)
        {
            Text label = Make<Text>(name, parent);
            label.text = text;
            return label;
        }

        private static Slider MakeSlider(string name, Transform parent, float min, float max)
        {
            Slider slider = Make<Slider>(name, parent);
            slider.maxValue = max;
            slider.minValue = min;
            return slider;
        }

        private static SphereCollider MakeCollider(string name, Transform parent, int layer, float radius)
        {
            // The layer goes on the collider's own object, which is a new child of parent.
            SphereCollider collider = Make<SphereCollider>(name, parent);
            collider.gameObject.layer = layer;
            collider.radius = radius;
            return collider;
        }

        private static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }
    }
}
