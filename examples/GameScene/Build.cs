// Small helpers for putting scene objects and prefabs together in code (what the Unity editor
// does with scene and prefab files). Art is a blank placeholder: only the components, colliders,
// tags and inspector values the scripts look for.
using System.Collections.Generic;
using UnityEngine;

namespace GameSceneExample
{
    static class Build
    {
        /// <summary>A root object, inactive while it is put together (no Awake/OnEnable yet).</summary>
        public static GameObject Root(string name, Vector3 position = default)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            return go;
        }

        public static GameObject Child(Transform parent, string name, Vector3 localPosition = default, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            if (!active) go.SetActive(false);
            return go;
        }

        public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default, bool active = true)
        {
            return Child(parent.transform, name, localPosition, active);
        }

        public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>A child holding one trigger box, e.g. the tagged colliders of an item.</summary>
        public static GameObject TriggerChild(GameObject parent, string name, string tag, Vector3 localPosition, Vector3 size)
        {
            var go = Child(parent, name, localPosition);
            go.tag = tag;
            Box(go, Vector3.zero, size, true);
            return go;
        }

        public static ParticleSystem Particle(GameObject parent, string name, bool active = true)
        {
            return Child(parent, name, Vector3.zero, active).AddComponent<ParticleSystem>();
        }

        public static EasyFontTextMesh Text(GameObject parent, string name, string text = "", Vector3 localPosition = default)
        {
            var t = Child(parent, name, localPosition).AddComponent<EasyFontTextMesh>();
            t.text = text;
            return t;
        }

        public static tk2dSprite Sprite(GameObject parent, string name, string spriteName = "", Vector3 localPosition = default)
        {
            var s = Child(parent, name, localPosition).AddComponent<tk2dSprite>();
            s.spriteName = spriteName;
            return s;
        }

        public static tk2dSlicedSprite Sliced(GameObject parent, string name, Vector2 dimensions, Vector3 localPosition = default)
        {
            var s = Child(parent, name, localPosition).AddComponent<tk2dSlicedSprite>();
            s.dimensions = dimensions;
            return s;
        }

        /// <summary>A UI button: the object the taps hit, with its collider.</summary>
        public static GameObject Button(GameObject parent, string name, Vector3 localPosition, string spriteName)
        {
            var go = Child(parent, name, localPosition);
            Box(go, Vector3.zero, new Vector3(100, 100, 1), false);
            go.AddComponent<tk2dSprite>().spriteName = spriteName;
            return go;
        }

        /// <summary>An Animator with timed states; triggers named "XTrigger" enter state "X".</summary>
        public static Animator Animator(GameObject go, params (string state, float length, string next)[] states)
        {
            var anim = go.AddComponent<Animator>();
            foreach (var s in states)
            {
                anim.AddState(s.state, s.length, s.next);
                anim.AddTrigger(s.state + "Trigger", s.state);
            }
            return anim;
        }

        /// <summary>Activates the roots in order: Awake and OnEnable run, Start on the next frame.</summary>
        public static void ActivateAll(List<GameObject> roots)
        {
            foreach (var go in roots) go.SetActive(true);
        }
    }
}
