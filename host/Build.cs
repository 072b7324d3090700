// What the Unity editor's scene and prefab files hold, made in code: objects, components and their fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Cosmobot.Host
{
    public static class Build
    {
        public static GameObject Go(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// A new child object holding a component of type T (a RectTransform one for UI types).
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            bool ui = typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(CanvasGroup) || typeof(T) == typeof(Canvas) || typeof(T) == typeof(RectTransform);
            var go = ui ? Go(name, parent, typeof(RectTransform)) : Go(name, parent);
            return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        /// A button wired as the editor would: its onClick calls the target's method (with an argument if given).
        public static Button Button(string name, Transform parent, Object target, string method, object argument = null)
        {
            var b = Add<Button>(name, parent);
            b.gameObject.AddComponent<Image>();
            if (argument == null) b.onClick.AddPersistentListener(target, method);
            else b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }

        public static Sprite Sprite(string name) { return UnityEngine.Sprite.Blank(name); }

        /// Fields that the scripts instantiate: the editor wires prefabs (assets) to them, not scene objects.
        static readonly HashSet<string> s_prefabFields = new HashSet<string>
        {
            "m_successFX", "ImpactFX", "popupPrefab", "PopupPrefab", "ViewPrefab", "PowerUpBurstFX", "LootPanelPrefab", "JumpFeedback",
            "HyperJumpFeedback", "HyperLandFeedback", "Challenge", "BusrtFX", "BurstFX", "BulletPrefab", "BatteryPrefab", "AsteroidPrefab",
            "SubGauge", "SmallExplosion", "PropulsFX", "PlayerPrefab", "HitFX", "GlassBreak", "FeedbackPrefab", "EndPowerUp",
            "DrinkPrefab", "ChallengePanelPrefab", "m_miniReactorUI", "VisualPrefab", "WorldUIPrefab", "m_perfectTimeFX",
            "m_perfectTextFX", "m_okTextFX", "m_goodTextFX", "m_failTextFX", "m_failFX", "reactorTarget",
        };

        /// Fills, as the editor's wiring would, each serialized field of a script that is still empty: a blank sprite
        /// for a Sprite, a new child object with the component the field asks for (the scene's one where the scene
        /// already has a script of that type), a prefab asset for a field that the scripts instantiate.
        public class Filler
        {
            readonly Dictionary<Type, Component> m_shared = new Dictionary<Type, Component>();

            public void Share(Component c) { m_shared[c.GetType()] = c; }

            public T Fill<T>(T component, int depth = 0) where T : Component
            {
                if (IsGame(component.GetType()) && !m_shared.ContainsKey(component.GetType())) m_shared[component.GetType()] = component;
                if (depth > 12) return component;
                var fields = new List<FieldInfo>();
                for (var t = component.GetType(); t != null && IsGame(t); t = t.BaseType)
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
                foreach (var f in fields)
                {
                    var current = f.GetValue(component) as Object;
                    if (current != null || f.IsInitOnly || f.IsNotSerialized || f.GetCustomAttribute<HideInInspector>() != null) continue;
                    var value = Make(f.FieldType, f.Name, component.transform, depth);
                    if (value != null) f.SetValue(component, value);
                }
                return component;
            }

            Object Make(Type type, string name, Transform parent, int depth)
            {
                if (type == typeof(Sprite)) return Sprite(name);
                bool component = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
                if (type != typeof(GameObject) && !component) return null;
                if (s_prefabFields.Contains(name) || name.EndsWith("Prefab"))
                    return UnityStub.Engine.Asset(() => Node(type, name, null, depth, new Filler()));
                Component shared;
                if (IsGame(type) && m_shared.TryGetValue(type, out shared)) return shared;
                return Node(type, name, parent, depth, this);
            }

            static Object Node(Type type, string name, Transform parent, int depth, Filler filler)
            {
                if (type == typeof(GameObject)) return Go(name, parent, typeof(RectTransform));
                if (!IsGame(type)) return (Component)typeof(Build).GetMethod("Add").MakeGenericMethod(type).Invoke(null, new object[] { name, parent });
                return filler.Fill(Go(name, parent, typeof(RectTransform)).AddComponent(type), depth + 1);
            }
        }

        static bool IsGame(Type t) { return t.Assembly == typeof(Player).Assembly; }
    }
}
