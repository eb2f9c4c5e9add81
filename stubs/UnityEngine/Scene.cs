// Stand-in for the Unity engine, not Unity: the running scene and the frame loop that the
// engine drives in Unity and the host (example/) drives here, physics included.
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal static Scene active;
        public List<GameObject> objects = new List<GameObject>();
        HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public Scene()
        {
            active = this;
            Time.Reset();
            Keyboard.Hold(new string[0]); // no key down, nor the frame before
            Keyboard.Hold(new string[0]);
            Application.quitting = false;
        }

        // A scene object (or a clone): its scripts wake at once, start before their first update.
        public void Add(GameObject gameObject)
        {
            objects.Add(gameObject);
            foreach (Component component in gameObject.components)
            {
                // Awake is sent even to objects added inactive, such as the hidden popups, whereas
                // Unity wakes a script only once its object is active.
                if (component is MonoBehaviour behaviour) { behaviour.Send("Awake"); }
            }
        }

        // One frame with these keys held; false once the application quits.
        public bool Frame(IEnumerable<string> keysHeld)
        {
            Keyboard.Hold(keysHeld);
            Time.Advance();

            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects)
            {
                if (!gameObject.activeSelf || gameObject.dying) { continue; }
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour behaviour) { behaviours.Add(behaviour); }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            // Physics runs once a frame with the frame's delta time, whereas Unity steps it at a
            // fixed interval, 0.02 s by default.
            Physics();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeSelf && !behaviour.gameObject.dying) { behaviour.Send("Update"); }
            }

            foreach (GameObject gameObject in objects) { gameObject.destroyed = gameObject.dying; }
            objects.RemoveAll(gameObject => gameObject.destroyed);
            return !Application.quitting;
        }

        // Bodies move by their velocity; two colliders that begin to overlap, one of them on a body, are told.
        void Physics()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject gameObject in objects)
            {
                if (!gameObject.activeSelf || gameObject.dying) { continue; }
                Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
                if (body != null) { gameObject.transform.position += (Vector3)(body.velocity * Time.deltaTime); }
                Collider2D collider = gameObject.GetComponent<Collider2D>();
                if (collider != null) { colliders.Add(collider); }
            }

            HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (a.gameObject.dying || b.gameObject.dying) { continue; }
                    // No trigger flag is checked, so any overlap involving a body is reported as
                    // OnTriggerEnter2D; Unity sends that only when one collider is a trigger.
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) { continue; }
                    Vector2 apart = a.transform.position - b.transform.position;
                    if (apart.x * apart.x + apart.y * apart.y >= (a.radius + b.radius) * (a.radius + b.radius)) { continue; }

                    overlapping.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Tell(a, b);
                        Tell(b, a);
                    }
                }
            }
            touching = overlapping;
        }

        static void Tell(Collider2D collider, Collider2D other)
        {
            foreach (Component component in collider.gameObject.components)
            {
                if (component is MonoBehaviour behaviour) { behaviour.Send("OnTriggerEnter2D", other); }
            }
        }
    }
}
