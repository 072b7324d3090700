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
            bool ui = typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(CanvasGroup) || typeof(T) == typeof(Canvas);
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

        /// Fills each field of the component that the editor would have wired and that is still empty: a child
        /// object with the component the field asks for (a blank sprite for a Sprite, an empty list for a list).
        /// Fields whose type is one of the game's own scripts are left to the scene.
        public static T Fill<T>(T component) where T : Component
        {
            var type = component.GetType();
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || f.GetValue(component) != null && !(f.GetValue(component) is Object && !(Object)f.GetValue(component))) continue;
                var ft = f.FieldType;
                object value = null;
                if (ft == typeof(Sprite)) value = Sprite(f.Name);
                else if (ft == typeof(GameObject)) value = Go(f.Name, component.transform);
                else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(Object).Assembly && !ft.IsAbstract)
                    value = ft == typeof(Transform) ? Go(f.Name, component.transform).transform : typeof(Build).GetMethod("Add").MakeGenericMethod(ft).Invoke(null, new object[] { f.Name, component.transform });
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                if (value != null) f.SetValue(component, value);
            }
            return component;
        }
    }
}
