// Stand-in for the game engine (UnityEngine): the engine's side of the scene, its messages and its frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

        internal MethodInfo Awake;
        internal MethodInfo OnEnable;
        internal MethodInfo OnDisable;
        internal MethodInfo Start;
        internal MethodInfo Update;
        internal MethodInfo LateUpdate;
        internal MethodInfo OnDestroy;
        internal MethodInfo OnTriggerEnter;
        internal MethodInfo OnTriggerExit;

        internal static Messages Of(Type type)
        {
            if (!s_Cache.TryGetValue(type, out var m))
            {
                m = new Messages
                {
                    Awake = Find(type, "Awake", Type.EmptyTypes),
                    OnEnable = Find(type, "OnEnable", Type.EmptyTypes),
                    OnDisable = Find(type, "OnDisable", Type.EmptyTypes),
                    Start = Find(type, "Start", Type.EmptyTypes),
                    Update = Find(type, "Update", Type.EmptyTypes),
                    LateUpdate = Find(type, "LateUpdate", Type.EmptyTypes),
                    OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes),
                    OnTriggerEnter = Find(type, "OnTriggerEnter", new[] { typeof(Collider) }),
                    OnTriggerExit = Find(type, "OnTriggerExit", new[] { typeof(Collider) }),
                };
                s_Cache[type] = m;
            }
            return m;
        }

        // The most derived method of that name, whatever its access.
        internal static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var method = t.GetMethod(name, Flags, null, parameters, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }
    }

    internal sealed class InvokeCall
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal double due;
        internal int frame;
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<long, Collider[]> s_Contacts = new Dictionary<long, Collider[]>();
        private static readonly object[] s_NoArgs = new object[0];
        // Frame times add up float steps: a wait is due within this much of its end.
        private const double TimeTolerance = 1e-5;

        internal static int hold;
        internal static int busy;
        internal static bool inFrame;
        internal static int frameCount;
        internal static string pendingScene;

        // Errors that the engine would log: reported like an exception from a message.
        internal static void ReportProblem(string message)
        {
            Report(new InvalidOperationException(message));
        }

        internal static void Report(Exception e)
        {
            Host.Errors.Add(e);
            Debug.LogError(e);
        }

        internal static object Send(MonoBehaviour target, MethodInfo method, object[] args)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args ?? s_NoArgs, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        // Awake, OnEnable and OnDisable follow the component's state: live object, enabled component.
        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (hold > 0 || mb.destroyed)
            {
                return;
            }
            var live = mb.gameObject.IsLive;
            var messages = Messages.Of(mb.GetType());
            if (live)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, messages.Awake, null);
                    RefreshBehaviour(mb);
                    return;
                }
                if (mb.enabled && !mb.enabledState)
                {
                    mb.enabledState = true;
                    Send(mb, messages.OnEnable, null);
                }
                else if (!mb.enabled && mb.enabledState)
                {
                    mb.enabledState = false;
                    Send(mb, messages.OnDisable, null);
                }
            }
            else
            {
                if (mb.enabledState)
                {
                    mb.enabledState = false;
                    Send(mb, messages.OnDisable, null);
                }
                if (mb.coroutineCount > 0 && !mb.gameObject.IsLive)
                {
                    StopAllCoroutines(mb);
                }
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (hold > 0)
            {
                return;
            }
            foreach (var g in Hierarchy(go))
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        RefreshBehaviour(mb);
                    }
                }
            }
        }

        internal static void RefreshAll()
        {
            foreach (var mb in behaviours.ToArray())
            {
                RefreshBehaviour(mb);
            }
        }

        internal static List<GameObject> Hierarchy(GameObject go)
        {
            var list = new List<GameObject>();
            AddHierarchy(go, list);
            return list;
        }

        private static void AddHierarchy(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children)
            {
                AddHierarchy(child.gameObject, list);
            }
        }

        // Destroys wait for the end of the frame; outside a frame they happen at once.
        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (inFrame)
            {
                if (!obj.markedForDestroy)
                {
                    obj.markedForDestroy = true;
                    s_PendingDestroy.Add(obj);
                }
                return;
            }
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = Hierarchy(go);
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed)
                        {
                            mb.enabledState = false;
                            Send(mb, Messages.Of(mb.GetType()).OnDisable, null);
                        }
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            Send(mb, Messages.Of(mb.GetType()).OnDestroy, null);
                        }
                    }
                }
                if (go.destroyed)
                {
                    return;
                }
                var parent = go.transform.m_Parent;
                if (!(parent is null))
                {
                    parent.children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components)
                    {
                        Forget(c);
                    }
                }
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    ReportProblem("Destroying the Transform component is not allowed: destroy the GameObject instead");
                    return;
                }
                if (component is MonoBehaviour mb)
                {
                    var messages = Messages.Of(mb.GetType());
                    if (mb.enabledState)
                    {
                        mb.enabledState = false;
                        Send(mb, messages.OnDisable, null);
                    }
                    if (mb.awoken && !mb.destroyed)
                    {
                        Send(mb, messages.OnDestroy, null);
                    }
                }
                if (component.destroyed)
                {
                    return;
                }
                component.gameObject.components.Remove(component);
                Forget(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.enabledState = false;
                if (mb.coroutineCount > 0)
                {
                    StopAllCoroutines(mb);
                }
            }
        }

        internal static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            s_Invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static void BeginBusy()
        {
            busy++;
        }

        // When the outermost host call ends, a scene load asked for during it takes place.
        internal static void EndBusy()
        {
            try
            {
                if (busy == 1)
                {
                    for (var guard = 0; pendingScene != null && guard < 16; guard++)
                    {
                        var scene = pendingScene;
                        pendingScene = null;
                        LoadSceneNow(scene);
                    }
                }
            }
            finally
            {
                busy--;
            }
        }

        internal static void Build(Action build)
        {
            BeginBusy();
            try
            {
                hold++;
                try
                {
                    build();
                }
                finally
                {
                    hold--;
                }
                if (hold == 0)
                {
                    RefreshAll();
                }
            }
            finally
            {
                EndBusy();
            }
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                ReportProblem("Scene '" + name + "' couldn't be loaded: no scene of that name is registered");
                return;
            }
            if (busy > 0)
            {
                pendingScene = name;
            }
            else
            {
                BeginBusy();
                try
                {
                    LoadSceneNow(name);
                }
                finally
                {
                    EndBusy();
                }
            }
        }

        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                throw new ArgumentException("No scene named '" + name + "' is registered");
            }
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.m_Parent is null && !go.isPrefabRoot && !go.keptOnLoad)
                {
                    DestroyNow(go);
                }
            }
            UpdateContacts(true);
            Compact();
            Build(build);
        }

        internal static void Frame(float deltaTime)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Host.Frame cannot run inside a frame");
            }
            BeginBusy();
            try
            {
                inFrame = true;
                frameCount++;
                Time.Advance(deltaTime);
                StartPhase();
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.started && mb.enabledState && !mb.destroyed)
                    {
                        Send(mb, Messages.Of(mb.GetType()).Update, null);
                    }
                }
                InvokePhase();
                CoroutinePhase();
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.started && mb.enabledState && !mb.destroyed)
                    {
                        Send(mb, Messages.Of(mb.GetType()).LateUpdate, null);
                    }
                }
                // Bodies move and triggers are checked once per frame, after LateUpdate and with
                // the frame's delta time; Unity steps physics at a fixed time step before Update
                // and sends trigger messages from there.
                MoveBodies();
                UpdateContacts(false);
                inFrame = false;
                for (var i = 0; i < s_PendingDestroy.Count; i++)
                {
                    DestroyNow(s_PendingDestroy[i]);
                }
                s_PendingDestroy.Clear();
                UpdateContacts(true);
                Compact();
            }
            finally
            {
                inFrame = false;
                EndBusy();
            }
        }

        private static void StartPhase()
        {
            for (var pass = 0; pass < 16; pass++)
            {
                var any = false;
                foreach (var mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.awoken && mb.enabledState && !mb.destroyed)
                    {
                        mb.started = true;
                        any = true;
                        Send(mb, Messages.Of(mb.GetType()).Start, null);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            owner.coroutineCount++;
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            bool moved;
            try
            {
                moved = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                End(co);
                return;
            }
            if (co.done)
            {
                return;
            }
            if (!moved)
            {
                End(co);
                return;
            }
            co.waitFrame = frameCount;
            // Any yielded value other than WaitForSeconds, such as another IEnumerator, a
            // Coroutine or WaitForEndOfFrame, only waits for the next frame here, where Unity
            // waits for the nested routine to finish or for that point of the frame.
            co.waitUntil = co.routine.Current is WaitForSeconds wait ? Time.s_Time + wait.seconds : double.MinValue;
        }

        private static void End(Coroutine co)
        {
            if (!co.done)
            {
                co.done = true;
                co.owner.coroutineCount--;
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_Coroutines)
            {
                if (!co.done && ReferenceEquals(co.owner, owner) && ReferenceEquals(co.routine, routine))
                {
                    End(co);
                }
            }
        }

        private static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines)
            {
                if (!co.done && ReferenceEquals(co.owner, owner))
                {
                    End(co);
                }
            }
        }

        private static void CoroutinePhase()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.IsLive)
                {
                    End(co);
                    continue;
                }
                if (frameCount <= co.waitFrame || Time.s_Time < co.waitUntil - TimeTolerance)
                {
                    continue;
                }
                Step(co);
            }
            s_Coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            s_Invokes.Add(new InvokeCall { owner = owner, methodName = methodName, due = Time.s_Time + time, frame = frameCount });
        }

        private static void InvokePhase()
        {
            foreach (var call in s_Invokes.ToArray())
            {
                if (call.owner.destroyed)
                {
                    s_Invokes.Remove(call);
                    continue;
                }
                if (frameCount <= call.frame || Time.s_Time < call.due - TimeTolerance)
                {
                    continue;
                }
                s_Invokes.Remove(call);
                var method = Messages.Find(call.owner.GetType(), call.methodName, Type.EmptyTypes);
                if (method == null)
                {
                    ReportProblem("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.methodName + " couldn't be called.");
                    continue;
                }
                Send(call.owner, method, null);
            }
        }

        private static void MoveBodies()
        {
            foreach (var c in components.ToArray())
            {
                if (c is Rigidbody body && !body.destroyed && !body.isKinematic && body.gameObject.IsLive)
                {
                    var v = body.velocity;
                    var frozen = (int)body.constraints;
                    if ((frozen & 2) != 0)
                    {
                        v.x = 0f;
                    }
                    if ((frozen & 4) != 0)
                    {
                        v.y = 0f;
                    }
                    if ((frozen & 8) != 0)
                    {
                        v.z = 0f;
                    }
                    body.transform.position = body.transform.position + v * Time.deltaTime;
                }
            }
        }

        private static long Key(Collider a, Collider b)
        {
            return ((long)a.instanceId << 32) | (uint)b.instanceId;
        }

        private static bool Pairs(Collider a, Collider b)
        {
            if (!a.isTrigger && !b.isTrigger)
            {
                return false;
            }
            if (ReferenceEquals(a.gameObject, b.gameObject))
            {
                return false;
            }
            var ra = a.attachedRigidbody;
            var rb = b.attachedRigidbody;
            if (ra is null && rb is null)
            {
                return false;
            }
            return !ReferenceEquals(ra, rb);
        }

        // Trigger enter and exit, from the overlap of the colliders' world boxes; forgetOnly (after the
        // frame's destroys, on a scene load) only forgets the pairs of colliders that are gone.
        internal static void UpdateContacts(bool forgetOnly)
        {
            foreach (var pair in new List<KeyValuePair<long, Collider[]>>(s_Contacts))
            {
                Collider a = pair.Value[0], b = pair.Value[1];
                // A collider turned off, deactivated or destroyed leaves its pairs without an exit.
                if (!a.IsOn || !b.IsOn || Doomed(a) || Doomed(b))
                {
                    s_Contacts.Remove(pair.Key);
                }
                else if (!forgetOnly && !(Pairs(a, b) && a.bounds.Intersects(b.bounds)))
                {
                    s_Contacts.Remove(pair.Key);
                    SendTrigger(a, b, false);
                    SendTrigger(b, a, false);
                }
            }
            if (forgetOnly)
            {
                return;
            }
            var on = new List<Collider>();
            foreach (var c in components)
            {
                if (c is Collider collider && collider.IsOn && !Doomed(collider))
                {
                    on.Add(collider);
                }
            }
            // Overlap is tested on the colliders' world axis-aligned boxes, so a rotated box can
            // start a trigger contact that Unity, which tests the shapes themselves, would not.
            var boxes = new Bounds[on.Count];
            var bodies = new Rigidbody[on.Count];
            for (var i = 0; i < on.Count; i++)
            {
                boxes[i] = on[i].bounds;
                bodies[i] = on[i].attachedRigidbody;
            }
            for (var i = 0; i < on.Count; i++)
            {
                for (var j = i + 1; j < on.Count; j++)
                {
                    Collider a = on[i], b = on[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if ((bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j]) || ReferenceEquals(a.gameObject, b.gameObject))
                    {
                        continue;
                    }
                    var key = Key(a, b);
                    if (s_Contacts.ContainsKey(key) || !boxes[i].Intersects(boxes[j]) || !a.IsOn || !b.IsOn || Doomed(a) || Doomed(b))
                    {
                        continue;
                    }
                    s_Contacts[key] = new[] { a, b };
                    SendTrigger(a, b, true);
                    SendTrigger(b, a, true);
                }
            }
        }

        // Destroyed during this frame: the engine takes it out of the physics step at once.
        private static bool Doomed(Component c)
        {
            for (var t = c.transform; !(t is null); t = t.m_Parent)
            {
                if (t.gameObject.markedForDestroy)
                {
                    return true;
                }
            }
            return c.markedForDestroy;
        }

        // To the collider's own object and, when it is another one, the object of its rigidbody.
        private static void SendTrigger(Collider self, Collider other, bool enter)
        {
            SendTriggerTo(self.gameObject, other, enter);
            var body = self.attachedRigidbody;
            if (!(body is null) && !ReferenceEquals(body.gameObject, self.gameObject))
            {
                SendTriggerTo(body.gameObject, other, enter);
            }
        }

        private static void SendTriggerTo(GameObject go, Collider other, bool enter)
        {
            if (!go.IsLive || Doomed(go.transform))
            {
                return;
            }
            var args = new object[] { other };
            foreach (var c in go.components.ToArray())
            {
                // Only enabled behaviours get the message here; Unity also sends trigger messages
                // to disabled behaviours on the object.
                if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed && !mb.markedForDestroy)
                {
                    var messages = Messages.Of(mb.GetType());
                    Send(mb, enter ? messages.OnTriggerEnter : messages.OnTriggerExit, args);
                }
            }
        }

        internal static void Reset()
        {
            busy = 1;
            hold = 0;
            inFrame = false;
            try
            {
                foreach (var go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.m_Parent is null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            finally
            {
                foreach (var go in objects)
                {
                    go.destroyed = true;
                }
                foreach (var c in components)
                {
                    c.destroyed = true;
                }
                objects.Clear();
                components.Clear();
                behaviours.Clear();
                scenes.Clear();
                s_Coroutines.Clear();
                s_Invokes.Clear();
                s_PendingDestroy.Clear();
                s_Contacts.Clear();
                pendingScene = null;
                frameCount = 0;
                busy = 0;
            }
        }
    }
}
