// Stand-in for Unity's engine (UnityEngine): camera, renderer, materials, particles, sprites and sound, written from the calls the game makes. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        private float Aspect { get { return (float)Screen.width / Screen.height; } }
        private float HalfHeight { get { return Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2); } }

        // Perspective: x and y run 0..1 across the view, z is the depth along the camera's forward.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(0.5f + 0.5f * p.x / (p.z * HalfHeight * Aspect), 0.5f + 0.5f * p.y / (p.z * HalfHeight), p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 direction = new Vector3((2 * position.x / Screen.width - 1) * HalfHeight * Aspect, (2 * position.y / Screen.height - 1) * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        // What the sound device was asked to play, one clip name a sound.
        public static List<string> Played = new List<string>();

        public void PlayOneShot(AudioClip clip)
        {
            Played.Add(clip.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Played.Add(clip.name);
        }
    }
}
