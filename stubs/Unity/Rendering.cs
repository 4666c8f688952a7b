// Stand-in for the Unity engine's rendering components: Camera (Camera.main), Canvas, Renderer,
// SpriteRenderer and Animator. Nothing is drawn or animated; the values set are kept for the host to show.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled Camera of the live objects, or a new one when the scene has none.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Live())
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.isActiveAndEnabled) return c;
                return new GameObject("Main Camera").AddComponent<Camera>();
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder;
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
        public int sortingOrder;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        // A sprite counts as one world unit square (100 pixels at 100 pixels per unit), scaled by the object.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = sprite != null ? transform.lossyScale : Vector3.zero;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        [NonSerialized] public string lastTrigger, state;

        public void SetTrigger(string name) { lastTrigger = name; }
        public void SetInteger(string name, int value) { }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }
        public void Update(float deltaTime) { }
    }
}
