// Stand-in for the DragonBones skeleton runtime (renderer, not rebuilt): slots are child objects, animations are timed events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class EventObject
    {
        public const string COMPLETE = "complete";
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();
        public bool autoSearch;

        // Only the texture is kept: it goes on the slot.
        public void ReplaceSlotDisplay(string dragonBonesName, string armatureName, string slotName, string displayName, Slot slot, Texture2D texture, Material material)
        {
            if (slot != null) slot.texture = texture;
        }
    }

    // The display of a slot: a component on the armature's child named after the slot.
    public class Slot : MonoBehaviour
    {
        public Texture2D texture;

        public override string Summary()
        {
            return base.Summary() + " texture=" + (texture != null ? texture.name : "none");
        }
    }

    public class Armature
    {
        private readonly Transform m_root;

        public Armature(Transform root)
        {
            m_root = root;
        }

        public Slot GetSlot(string name)
        {
            var child = m_root.Find(name);
            if (child == null) return null;
            var slot = child.GetComponent<Slot>();
            // In this stub, any child with the slot's name becomes a slot, gaining a Slot
            // component on first lookup. DragonBones returns only slots defined by the armature's
            // data, and null otherwise.
            return slot != null ? slot : child.gameObject.AddComponent<Slot>();
        }
    }

    // Each play lasts 1 s; after playTimes plays the listeners get `complete` (never for playTimes <= 0).
    public class Animation
    {
        private readonly UnityArmatureComponent m_owner;
        private float m_left;

        public Animation(UnityArmatureComponent owner)
        {
            m_owner = owner;
        }

        public string lastAnimationName { get; private set; }
        public bool isPlaying { get; private set; }

        public void Play(string animationName, int playTimes = -1)
        {
            lastAnimationName = animationName;
            isPlaying = true;
            m_left = playTimes > 0 ? playTimes : -1;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying || m_left < 0) return;
            m_left -= deltaTime;
            if (m_left > 0.0001f) return;
            isPlaying = false;
            m_owner.Dispatch(EventObject.COMPLETE);
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        [NonSerialized] private Armature m_armature;
        [NonSerialized] private Animation m_animation;
        [NonSerialized] private Dictionary<string, List<Action<string, EventObject>>> m_listeners = new Dictionary<string, List<Action<string, EventObject>>>();

        public Armature armature { get { return m_armature ?? (m_armature = new Armature(transform)); } }
        public Animation animation { get { return m_animation ?? (m_animation = new Animation(this)); } }

        public void AddEventListener(string type, Action<string, EventObject> listener)
        {
            if (!m_listeners.ContainsKey(type)) m_listeners[type] = new List<Action<string, EventObject>>();
            m_listeners[type].Add(listener);
        }

        internal void Dispatch(string type)
        {
            List<Action<string, EventObject>> list;
            if (!m_listeners.TryGetValue(type, out list)) return;
            // Listeners get a bare EventObject with no type, armature or animation state, unlike
            // the runtime's. The type reaches them only as the first argument.
            var e = new EventObject();
            foreach (var listener in list.ToArray()) listener(type, e);
        }

        void Update()
        {
            animation.Advance(Time.deltaTime);
        }

        public override string Summary()
        {
            return base.Summary() + " animation=" + (animation.lastAnimationName ?? "none");
        }
    }
}
