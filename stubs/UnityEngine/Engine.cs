// Stand-in for the Unity engine: the frame loop, which the host calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        static int frame;

        /// <summary>
        /// Clears the scene, the time and the input for a fresh scene.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            touching.Clear();
            frame = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
        }

        /// <summary>
        /// One frame: time advances by seconds × timeScale; Start for new behaviours; agents move;
        /// trigger messages; Update; coroutines whose wait is over resume; destroyed components go;
        /// one-frame input is cleared.
        /// </summary>
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> behaviours = Active<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }

            foreach (NavMeshAgent agent in Active<NavMeshAgent>()) agent.Move(Time.deltaTime);

            SendTriggers();

            foreach (MonoBehaviour behaviour in behaviours)
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy) behaviour.Call("Update");

            foreach (Coroutine coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && frame > coroutine.frame && Time.time >= coroutine.until) Step(coroutine);

            coroutines.RemoveAll(c => c.owner.destroyed);
            foreach (GameObject obj in objects) obj.components.RemoveAll(c => c.destroyed);
            Input.EndFrame();
        }

        internal static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = frame;
            coroutine.until = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static IEnumerable<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        // Every pair of overlapping colliders on different objects, at least one a trigger, tells
        // the behaviours of both objects.
        static void SendTriggers()
        {
            List<SphereCollider> colliders = Active<SphereCollider>().ToList();
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    // Unlike Unity, which sends trigger messages only when at least one of the two
                    // objects has a Rigidbody, this stub sends them for any overlapping pair that
                    // includes a trigger.
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        now.Add((a, b));
                }

            foreach ((SphereCollider, SphereCollider) pair in now)
                Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach ((SphereCollider, SphereCollider) pair in touching.Except(now))
                Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((SphereCollider a, SphereCollider b) pair, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (self.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour behaviour in self.gameObject.Behaviours()) behaviour.Call(message, other);
        }
    }
}
